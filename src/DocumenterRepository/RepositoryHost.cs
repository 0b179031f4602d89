/*
 * Loads server and database object models through two repositories that it builds from an IoC
 * container over one connection. usingResource acts as an interlocked flag so that only one load
 * runs at a time. referenceCount counts the callers holding the database repository, which is
 * created and filled on first use and then reused. ReleaseReference disposes that repository once
 * both counters are zero. As the repositories' error handler, ProcessException decides which
 * errors a load may continue past.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.Shell;

namespace DocumenterRepository
{
	internal sealed class RepositoryHost : IDisposable, IErrorHandler
	{
		/// <summary>
		/// Guards creation and disposal of databaseRepository and changes to referenceCount.
		/// </summary>
		private object syncRoot = new object();

		private IObjectRepository serverRepository;

		private IObjectRepository databaseRepository;

		private IDataConnectionSupport connectionSupport;

		private IIocContainer container;

		/// <summary>
		/// Zero when idle. GetServerAsync fails at once if it is set, while GetDatabaseAsync waits
		/// for it to clear.
		/// </summary>
		private int usingResource;

		/// <summary>
		/// Incremented by each GetDatabaseAsync call that gets past the wait and decremented by
		/// ReleaseReference.
		/// </summary>
		private int referenceCount;

		public RepositoryHost(IIocContainer container, IDataConnectionSupport connection)
		{
			if (connection == null)
			{
				throw new InvalidOperationException("The connection is not specified.");
			}
			this.container = container;
			connectionSupport = connection;
			// Passing this as ErrorHandler routes the repository's errors through ProcessException
			// below.
			IDbObjectSourceConnection source = container.Resolve<IDbObjectSourceConnection>("ServerSource", new object[2] { connection, string.Empty });
			RepositoryOptions options = new RepositoryOptions(source);
			options.ErrorHandler = this;
			options.DetectDependencies = true;
			serverRepository = container.Resolve<IObjectRepository>(new object[1] { options });
			IServerObjectMapper mapper = container.Resolve<IServerObjectMapper>(new object[1] { source });
			mapper.ReaderProvider = container.Resolve<IServerReaderProvider>("DocumenterReaderProvider", new object[0]);
			serverRepository.Mapper = mapper;
		}

		public IDataConnectionSupport Connection
		{
			get
			{
				return connectionSupport;
			}
		}

		public bool IsBusy
		{
			get
			{
				// Busy while a load runs or while any caller still holds a database reference.
				return usingResource > 0 || referenceCount > 0;
			}
		}

		public async Task<IDbObjectModel> GetServerAsync(IProgress progress)
		{
			// Atomically moves the flag from 0 to 1. If any load already holds it, the error goes
			// to progress and is thrown before the try, so the finally doesn't release a flag this
			// call never took.
			if (Interlocked.CompareExchange(ref usingResource, 1, 0) != 0)
			{
				AlreadyRunningException ex = new AlreadyRunningException();
				progress.SetMessage(ex);
				throw ex;
			}
			try
			{
				if (connectionSupport.DataConnection == null)
				{
					InvalidOperationException error = new InvalidOperationException(DocumenterSR.ErrorConnectionNotSpecified);
					progress.SetMessage(error);
					throw error;
				}
				await serverRepository.FillAsync(progress);
				progress.CancellationToken.ThrowIfCancellationRequested();
				// First throws if the filled repository has no server root.
				return serverRepository.GetRootObjects(DbObjectType.Server).First();
			}
			finally
			{
				// Releases the flag on success, failure and cancellation alike, so a failed load
				// never blocks later ones.
				Interlocked.Decrement(ref usingResource);
			}
		}

		public async Task<IDbObjectModel> GetDatabaseAsync(string databaseName, IProgress progress)
		{
			try
			{
				// Claims the flag by incrementing. A result above 1 means another load holds it,
				// so the increment is undone and the call sleeps 500 ms on a pool task before
				// trying again.
				while (Interlocked.Increment(ref usingResource) > 1)
				{
					Interlocked.Decrement(ref usingResource);
					await Task.Factory.StartNew(() => Thread.Sleep(500));
				}
				bool isNewRepository = false;
				lock (syncRoot)
				{
					if (databaseRepository == null)
					{
						IDbObjectSourceConnection source = container.Resolve<IDbObjectSourceConnection>("ServerSource", new object[2] { connectionSupport, string.Empty });
						RepositoryOptions options = new RepositoryOptions(source);
						options.ErrorHandler = this;
						options.DetectDependencies = true;
						databaseRepository = container.Resolve<IObjectRepository>(new object[1] { options });
						IServerObjectMapper mapper = container.Resolve<IServerObjectMapper>(new object[1] { source });
						mapper.ReaderProvider = container.Resolve<IServerReaderProvider>("DocumenterReaderProvider", new object[0]);
						databaseRepository.Mapper = mapper;
						isNewRepository = true;
					}
					referenceCount++;
				}
				// The fill runs outside the lock. On failure the half-filled repository is
				// disposed and cleared, so the next call builds a new one.
				if (isNewRepository)
				{
					try
					{
						await databaseRepository.FillAsync(null);
					}
					catch
					{
						lock (syncRoot)
						{
							databaseRepository.Dispose();
							databaseRepository = null;
						}
						throw;
					}
				}
				progress.CancellationToken.ThrowIfCancellationRequested();
				IList<IDbObjectModel> rootObjects = databaseRepository.GetRootObjects(DbObjectType.Database);
				container.Resolve<ISchemaObjectNameConverter>(new object[0]);
				IDbObjectModel database = null;
				// Case-sensitive match on name; the first database with that name is used.
				for (int i = 0; i < rootObjects.Count; i++)
				{
					if (string.Equals(rootObjects[i].Name, databaseName, StringComparison.Ordinal))
					{
						database = rootObjects[i];
						database.Name = rootObjects[i].Name;
						break;
					}
				}
				if (database == null)
				{
					throw new MessageException(string.Format(DocumenterSR.ErrorDatabaseModelNotFound, databaseName));
				}
				// Loads the chosen database's contents, reporting to the caller's progress.
				await databaseRepository.LoadUpAsync(new List<ModelLoadUpInfo>
				{
					new ModelLoadUpInfo(database)
				}, progress);
				progress.CancellationToken.ThrowIfCancellationRequested();
				return database;
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
				// If cancellation was requested while another error occurred, the caller gets
				// OperationCanceledException instead of that error.
				progress.CancellationToken.ThrowIfCancellationRequested();
				throw;
			}
			finally
			{
				// Releases the flag that the wait loop took.
				Interlocked.Decrement(ref usingResource);
			}
		}

		/// <summary>
		/// Disposes both repositories, whatever the counters say.
		/// </summary>
		public void Dispose()
		{
			if (serverRepository != null)
			{
				serverRepository.Dispose();
				serverRepository = null;
			}
			if (databaseRepository != null)
			{
				databaseRepository.Dispose();
				databaseRepository = null;
			}
		}

		internal void ReleaseReference()
		{
			lock (syncRoot)
			{
				referenceCount--;
				// The repository is kept for reuse while a load runs or a reference remains, and
				// is dropped only when both are zero.
				if (databaseRepository != null && usingResource == 0 && referenceCount == 0)
				{
					databaseRepository.Dispose();
					databaseRepository = null;
				}
			}
		}

		bool IErrorHandler.ProcessException(Exception exception, ErrorCategory category)
		{
			// DbException and InvalidOperationException always ask CanContinue with stopOnError
			// true. A NullReferenceException does so only when its Source is "System.Data", and a
			// MessageException asks with false. Every other exception returns false.
			if (exception is DbException)
			{
				return CanContinue(exception, true);
			}
			if (exception is InvalidOperationException)
			{
				return CanContinue(exception, true);
			}
			if (exception is NullReferenceException)
			{
				return exception.Source == "System.Data" && CanContinue(exception, true);
			}
			return exception is MessageException && CanContinue(exception, false);
		}

		private bool CanContinue(Exception exception, bool stopOnError)
		{
			if (exception == null)
			{
				return true;
			}
			// With stopOnError true the result is always false; with false it is true only when
			// the connection doesn't judge the exception fatal. The non-short-circuit | still
			// calls IsFatalError in both cases.
			return !(connectionSupport.IsFatalError(exception) | stopOnError);
		}
	}
}
