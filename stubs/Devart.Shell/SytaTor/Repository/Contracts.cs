// Stand-ins for the product family's object repository contracts: the repository that reads a
// server and loads databases on demand, the mapper that runs a provider's readers, the readers
// and the context they work in.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor.Repository
{
	/// <summary>
	/// The server connection models are read from, and the database named for it (the
	/// connection's own when none is named).
	/// </summary>
	public interface IDbObjectSourceConnection
	{
		IDataConnectionSupport Connection { get; }
		IDataConnection DataConnection { get; }
		string Database { get; }
	}

	/// <summary>
	/// The repository reads through its mapper, which has the source of its own.
	/// </summary>
	public sealed class RepositoryOptions
	{
		public RepositoryOptions(IDbObjectSourceConnection source)
		{
		}

		public IErrorHandler ErrorHandler { get; set; }
		public bool DetectDependencies { get; set; }
	}

	public interface IObjectRepository : IDisposable
	{
		IServerObjectMapper Mapper { get; set; }

		/// <summary>
		/// Reads the server and its databases; a database's objects are read by LoadUpAsync.
		/// </summary>
		Task FillAsync(IProgress progress);
		IList<IDbObjectModel> GetRootObjects(DbObjectType type);
		Task LoadUpAsync(IList<ModelLoadUpInfo> models, IProgress progress);
	}

	public sealed class ModelLoadUpInfo
	{
		public ModelLoadUpInfo(IDbObjectModel model)
		{
			Model = model;
		}

		public IDbObjectModel Model { get; private set; }
	}

	/// <summary>
	/// Runs the readers its provider registers for a server or a database and hands on their models.
	/// </summary>
	public interface IServerObjectMapper
	{
		IServerReaderProvider ReaderProvider { get; set; }

		/// <summary>
		/// The server model, with the models of the server-level readers as its members.
		/// </summary>
		IDbObjectModel Fill(IErrorHandler errorHandler, IProgress progress);

		/// <summary>
		/// Reads the database's objects into it.
		/// </summary>
		void LoadUp(IDbObjectModel server, IDbObjectModel database, IErrorHandler errorHandler, IProgress progress);
	}

	public interface IServerReaderProvider
	{
		void PrepareReaders(IDataConnectionSupport connectionSupport, IServerReaderContext context);
		IDbObjectModel GetServerModel(ILocation context);
		void FillReaders(IServerReaderContext context);
	}

	/// <summary>
	/// A reader of one kind of rows; it runs after the readers it names as parents.
	/// </summary>
	public interface IServerReader
	{
		string Name { get; }
		IEnumerable<string> ParentNames { get; }
		IServerReaderContext Context { get; set; }
		void BeforeFetch();

		/// <summary>
		/// The query for the database being read; NotSupportedException when the server has no
		/// such objects.
		/// </summary>
		string GetQuery(string database);
		void Read(IDataReader reader);
		void AfterFetch();
	}

	public interface IServerReaderContext
	{
		/// <summary>
		/// The model being filled: the server or a database.
		/// </summary>
		IDbObjectModel Parent { get; }
		IServerInformation ServerInfo { get; }
		IServerLocation Location { get; }
		ISchemaObjectNameConverter NameConverter { get; }
		ITextCache TextCache { get; }
		string GetDatabaseName();
		IDbObjectModel GetRootModel(DbObjectType type);
		void AddReader(IServerReader reader);
		bool IsPropertySupported(string name);

		/// <summary>
		/// The models read so far of the type's kind; for two kinds, of the one kind whose parent
		/// is of the other (Table | Index: the indexes of tables).
		/// </summary>
		IDescribeModelCollection GetCollection(IServerReader reader, DbObjectType type);

		/// <summary>
		/// Adds a read model under its parent: the model of ParentUID, else the one its Parent
		/// reference names, else the model being filled. A model whose parent is not found is
		/// left out.
		/// </summary>
		void AddModel(IServerReader reader, IDbObjectModel model);
	}

	public interface IDescribeModelCollection : IReadOnlyList<IDbObjectModel>
	{
	}

	public interface ISchemaObjectNameConverter
	{
		/// <summary>
		/// Doubles the single quotes, so the text can stand in an N'..' literal.
		/// </summary>
		string DoubleStringQuote(string text);
		IList<string> ClearQuotes(IList<string> names);

		/// <summary>
		/// The parts of a dotted name ([dbo].[Proc] gives dbo, Proc); with clearQuotes, without
		/// their brackets or quotes.
		/// </summary>
		string[] Split(string name, bool clearQuotes);
	}

	public enum ErrorCategory
	{
		Error
	}

	public interface IErrorHandler
	{
		/// <summary>
		/// True lets the work go on after the error.
		/// </summary>
		bool ProcessException(Exception exception, ErrorCategory category);
	}

	public class AlreadyRunningException : InvalidOperationException
	{
		public AlreadyRunningException()
			: base("The server is already being read.")
		{
		}
	}
}
