// Stand-ins for the product family's object repository: it reads a server and its databases
// through the mapper, which runs the readers a provider registers (each after the readers it
// names as parents), puts each read model under its parent and, when all have run, finds the
// objects the models' references name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.SytaTor.Common.SqlServer;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Repository
{
	/// <summary>
	/// Registers the repository's services in the shell's container.
	/// </summary>
	public sealed class RepositoryRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			builder.Register<DbObjectSourceConnection, IDbObjectSourceConnection>("ServerSource");
			builder.Register<ObjectRepository, IObjectRepository>();
			builder.Register<ServerObjectMapper, IServerObjectMapper>();
			builder.Register<SqlObjectNameConverter, ISchemaObjectNameConverter>();
		}
	}

	internal sealed class DbObjectSourceConnection : IDbObjectSourceConnection, IServerLocation
	{
		private string database;

		public DbObjectSourceConnection(IDataConnectionSupport connection, string database)
		{
			Connection = connection;
			this.database = database;
		}

		public IDataConnectionSupport Connection { get; private set; }

		public IDataConnection DataConnection
		{
			get { return Connection.DataConnection; }
		}

		/// <summary>
		/// The database named, else the one the server opens for the connection.
		/// </summary>
		public string Database
		{
			get
			{
				if (string.IsNullOrEmpty(database))
				{
					IDbConnection connection = Connection.LockIDbConnection(null);
					database = connection.Database;
					Connection.UnlockIDbConnection(connection, false);
				}
				return database;
			}
		}

		IDbObjectSourceConnection IServerLocation.Connection
		{
			get { return this; }
		}
	}

	internal sealed class ObjectRepository : IObjectRepository
	{
		private readonly RepositoryOptions options;
		private IDbObjectModel server;

		public ObjectRepository(RepositoryOptions options)
		{
			this.options = options;
		}

		public IServerObjectMapper Mapper { get; set; }

		public async Task FillAsync(IProgress progress)
		{
			server = await Task.Run(() => Mapper.Fill(options.ErrorHandler, progress));
		}

		/// <summary>
		/// The server, or its databases.
		/// </summary>
		public IList<IDbObjectModel> GetRootObjects(DbObjectType type)
		{
			List<IDbObjectModel> roots = new List<IDbObjectModel>();
			if (server != null)
			{
				roots.Add(server);
				roots.AddRange(server.Members.GetMembersOfType(DbObjectType.Database));
			}
			return roots.Where(m => type.Contains(m.Type)).ToList();
		}

		public Task LoadUpAsync(IList<ModelLoadUpInfo> models, IProgress progress)
		{
			return Task.Run(() =>
			{
				foreach (ModelLoadUpInfo info in models)
					Mapper.LoadUp(server, info.Model, options.ErrorHandler, progress);
			});
		}

		public void Dispose()
		{
			server = null;
		}
	}

	internal sealed class ServerObjectMapper : IServerObjectMapper
	{
		private readonly IDbObjectSourceConnection source;

		public ServerObjectMapper(IDbObjectSourceConnection source)
		{
			this.source = source;
		}

		public IServerReaderProvider ReaderProvider { get; set; }

		public IDbObjectModel Fill(IErrorHandler errorHandler, IProgress progress)
		{
			IDbObjectModel server = ReaderProvider.GetServerModel((IServerLocation)source);
			Run(new ServerReaderContext(source, server, server), errorHandler, progress);
			return server;
		}

		public void LoadUp(IDbObjectModel server, IDbObjectModel database, IErrorHandler errorHandler, IProgress progress)
		{
			Run(new ServerReaderContext(source, server, database), errorHandler, progress);
		}

		/// <summary>
		/// An error goes to the handler (and the progress); the work goes on when the handler
		/// says so, else the error is thrown. A reader whose query the server does not support is
		/// passed over.
		/// </summary>
		private void Run(ServerReaderContext context, IErrorHandler errorHandler, IProgress progress)
		{
			Func<Exception, bool> report = e =>
			{
				progress?.SetMessage(e);
				return errorHandler != null && errorHandler.ProcessException(e, ErrorCategory.Error);
			};
			List<IServerReader> readers;
			IDbConnection connection;
			try
			{
				ReaderProvider.PrepareReaders(source.Connection, context);
				ReaderProvider.FillReaders(context);
				readers = Order(context.Readers);
				connection = source.Connection.LockIDbConnection(context.GetDatabaseName().Length == 0 ? null : context.GetDatabaseName());
			}
			catch (Exception e)
			{
				if (report(e))
					return;
				throw;
			}
			if (progress != null)
			{
				progress.StartValue = progress.CurrentValue = 0;
				progress.MaxValue = readers.Count;
				progress.StartProgress(context.Parent.Name);
			}
			try
			{
				foreach (IServerReader reader in readers)
				{
					progress?.CancellationToken.ThrowIfCancellationRequested();
					progress?.SetMessage(reader.Name);
					try
					{
						Fetch(reader, context, connection);
					}
					catch (NotSupportedException)
					{
					}
					catch (OperationCanceledException)
					{
						throw;
					}
					catch (Exception e)
					{
						e.Data["Reader"] = reader.Name;
						if (!report(e))
							throw;
					}
					if (progress != null)
						progress.CurrentValue++;
				}
			}
			finally
			{
				source.Connection.UnlockIDbConnection(connection, false);
			}
			context.Complete();
			progress?.FinishProgress();
		}

		private void Fetch(IServerReader reader, ServerReaderContext context, IDbConnection connection)
		{
			reader.Context = context;
			reader.BeforeFetch();
			string sql = reader.GetQuery(context.GetDatabaseName());
			using (Data.IDbCommandExtension command = source.Connection.CreateCommand(string.Empty))
			{
				command.Connection = connection;
				using (IDataReader rows = QueryHelper.ExecuteReader(command, sql, context.ServerInfo))
				{
					while (rows.Read())
						reader.Read(rows);
				}
			}
			reader.AfterFetch();
		}

		/// <summary>
		/// The readers in the order given, each moved after the readers it names as parents.
		/// </summary>
		private static List<IServerReader> Order(IList<IServerReader> readers)
		{
			List<IServerReader> ordered = new List<IServerReader>();
			List<IServerReader> waiting = readers.ToList();
			while (waiting.Count > 0)
			{
				IServerReader next = waiting.FirstOrDefault(r => r.ParentNames.All(p => !waiting.Any(w => w.Name == p && w != r))) ?? waiting[0];
				ordered.Add(next);
				waiting.Remove(next);
			}
			return ordered;
		}
	}

	internal sealed class DescribeModelCollection : List<IDbObjectModel>, IDescribeModelCollection
	{
		public DescribeModelCollection(IEnumerable<IDbObjectModel> models)
			: base(models)
		{
		}
	}

	internal sealed class ServerReaderContext : IServerReaderContext
	{
		private readonly IDbObjectSourceConnection source;
		private readonly IDbObjectModel server;
		private readonly List<IDbObjectModel> models = new List<IDbObjectModel>();
		private readonly Dictionary<Guid, IDbObjectModel> byUid = new Dictionary<Guid, IDbObjectModel>();
		private readonly List<IDbObjectModel> pending = new List<IDbObjectModel>();

		public ServerReaderContext(IDbObjectSourceConnection source, IDbObjectModel server, IDbObjectModel parent)
		{
			this.source = source;
			this.server = server;
			Parent = parent;
			NameConverter = new SqlObjectNameConverter();
			Readers = new List<IServerReader>();
			byUid[server.UID] = server;
			byUid[parent.UID] = parent;
		}

		public IDbObjectModel Parent { get; private set; }
		public ISchemaObjectNameConverter NameConverter { get; private set; }
		public List<IServerReader> Readers { get; private set; }

		/// <summary>
		/// None: the readers keep long texts in their models.
		/// </summary>
		public ITextCache TextCache
		{
			get { return null; }
		}

		public IServerInformation ServerInfo
		{
			get { return source.Connection.ServerInformation; }
		}

		public IServerLocation Location
		{
			get { return (IServerLocation)source; }
		}

		public string GetDatabaseName()
		{
			return Parent.Type == DbObjectType.Database ? Parent.Name : string.Empty;
		}

		public IDbObjectModel GetRootModel(DbObjectType type)
		{
			if (type == DbObjectType.Server)
				return server;
			return type == Parent.Type ? Parent : null;
		}

		public void AddReader(IServerReader reader)
		{
			Readers.Add(reader);
		}

		public bool IsPropertySupported(string name)
		{
			return ServerInfo.IsPropertySupported(name);
		}

		public IDescribeModelCollection GetCollection(IServerReader reader, DbObjectType type)
		{
			return new DescribeModelCollection(models.Where(m => type.Contains(m.Type)
				&& (type == m.Type || type.KindCount > 2 || (m.Parent?.Object != null && m.Parent.Object.Type != m.Type && type.Contains(m.Parent.Object.Type)))));
		}

		public void AddModel(IServerReader reader, IDbObjectModel model)
		{
			models.Add(model);
			byUid[model.UID] = model;
			IDbObjectModel parent = FindParent(model);
			if (parent == null)
				pending.Add(model);
			else
				Attach(model, parent);
		}

		/// <summary>
		/// Puts the models whose parents were read after them under their parents, and finds the
		/// objects of every reference the attached models hold, and of the parents the references
		/// name; the principals a role's memberships name are also its members (they stay under
		/// their database).
		/// </summary>
		public void Complete()
		{
			foreach (IDbObjectModel model in pending.ToList())
			{
				IDbObjectModel parent = FindParent(model);
				if (parent != null)
				{
					pending.Remove(model);
					Attach(model, parent);
				}
			}
			foreach (IDbObjectModel model in models.Except(pending))
			{
				foreach (IDbObjectReference reference in References(model))
				{
					if (reference.Object == null)
						reference.Object = Resolve(reference, model);
					for (IDbObjectReference named = reference; named.Parent != null && named.Object != null; named = named.Parent)
						named.Parent.Object = named.Parent.Object ?? named.Object.Parent?.Object;
					if (reference.Description == "RoleMember" && reference.Object != null)
						model.Members.Add(reference.Object);
				}
			}
		}

		private IDbObjectModel FindParent(IDbObjectModel model)
		{
			IDbObjectModel parent;
			if (model.ParentUID != Guid.Empty && byUid.TryGetValue(model.ParentUID, out parent))
				return parent;
			if (model.Parent != null)
				return Resolve(model.Parent, null);
			return model.ParentUID == Guid.Empty ? Parent : null;
		}

		private void Attach(IDbObjectModel model, IDbObjectModel parent)
		{
			parent.Members.Add(model);
			if (model.Parent == null)
				model.Parent = new DbObjectReference { Name = parent.Name, Type = parent.Type };
			model.Parent.Object = parent;
			if (model.ParentUID == Guid.Empty)
				model.ParentUID = parent.UID;
			if (model.RootUID == Guid.Empty)
				model.RootUID = parent.RootUID == Guid.Empty ? parent.UID : parent.RootUID;
		}

		/// <summary>
		/// The model of the reference's type and name whose parents match the reference's
		/// parents, among the models read and the server's; of several, the one beside the model
		/// that holds the reference.
		/// </summary>
		private IDbObjectModel Resolve(IDbObjectReference reference, IDbObjectModel holder)
		{
			IDbObjectModel found = null;
			foreach (IDbObjectModel candidate in new[] { server, Parent }.Concat(server.Members).Concat(models))
			{
				if (!Matches(candidate, reference))
					continue;
				if (holder == null || (holder.Parent != null && candidate.Parent?.Object == holder.Parent.Object))
					return candidate;
				found = found ?? candidate;
			}
			return found;
		}

		private static bool Matches(IDbObjectModel model, IDbObjectReference reference)
		{
			if (reference.Type == null || !reference.Type.Contains(model.Type) || !string.Equals(model.Name, reference.Name, StringComparison.Ordinal))
				return false;
			if (reference.Parent == null)
				return true;
			IDbObjectModel parent = model.Parent?.Object;
			return parent != null && Matches(parent, reference.Parent);
		}

		/// <summary>
		/// The references a model was given and those its own properties hold.
		/// </summary>
		private static IEnumerable<IDbObjectReference> References(IDbObjectModel model)
		{
			IEnumerable<IDbObjectReference> own = model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => typeof(IDbObjectReference).IsAssignableFrom(p.PropertyType) && p.Name != "Parent" && p.GetIndexParameters().Length == 0)
				.Select(p => (IDbObjectReference)p.GetValue(model));
			return model.References.Concat(own).Where(r => r != null).ToList();
		}
	}
}

namespace Devart.SytaTor.Common.SqlServer
{
	/// <summary>
	/// SQL Server's quoting: [name] or "name" for names, N'..' for strings.
	/// </summary>
	public sealed class SqlObjectNameConverter : Repository.ISchemaObjectNameConverter
	{
		public string DoubleStringQuote(string text)
		{
			return text == null ? null : text.Replace("'", "''");
		}

		public IList<string> ClearQuotes(IList<string> names)
		{
			return names.Select(Unquote).ToList();
		}

		public string[] Split(string name, bool clearQuotes)
		{
			List<string> parts = new List<string>();
			int start = 0;
			char close = '\0';
			for (int i = 0; i <= name.Length; i++)
			{
				if (i == name.Length || (close == '\0' && name[i] == '.'))
				{
					parts.Add(name.Substring(start, i - start));
					start = i + 1;
				}
				else if (close == '\0' && (name[i] == '[' || name[i] == '"'))
					close = name[i] == '[' ? ']' : '"';
				else if (name[i] == close)
				{
					if (i + 1 < name.Length && name[i + 1] == close)
						i++;
					else
						close = '\0';
				}
			}
			return clearQuotes ? parts.Select(Unquote).ToArray() : parts.ToArray();
		}

		private static string Unquote(string name)
		{
			name = name.Trim();
			if (name.Length >= 2 && name[0] == '[' && name[name.Length - 1] == ']')
				return name.Substring(1, name.Length - 2).Replace("]]", "]");
			if (name.Length >= 2 && name[0] == '"' && name[name.Length - 1] == '"')
				return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
			return name;
		}
	}
}
