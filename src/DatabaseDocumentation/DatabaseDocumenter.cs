/*
 * Builds documentation models for database servers and their databases, using one repository host
 * per connection. InitializeControllers must run first. BuildModelAsync then loads each server,
 * builds the server-level model and records in cuids which host produced which server name.
 * DescribeAsync depends on that map: it groups the requested databases by server name, finds each
 * group's host through the private indexer, fetches and builds each database model on a background
 * task, adds dependency data and copies finished models back to their sources. Failures that do
 * not stop the run go to ErrorOccurred or progress messages, while cancellation surfaces as
 * OperationCanceledException.
 */
using Devart.SytaTor.Documenter.SectionToInclude;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Devart;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using Devart.Shell;
using DocumenterDependencies;
using DocumenterRepository;

namespace DatabaseDocumentation {
    internal sealed class DatabaseDocumenter {
        private IIocContainer container;
        private RepositoryHost[] controllers;
        /// <summary>
        /// Runs parallel to controllers: null for a host whose server failed to load, otherwise the
        /// server name set in BuildModelAsync, which the indexer matches against.
        /// </summary>
        private string[] cuids;
        private DocModelDirector dmDirector;
        /// <summary>
        /// This is a public delegate field, not an event; RaiseError invokes it for failures that
        /// let the run continue.
        /// </summary>
        public EventHandler<EventArgs<Exception>> ErrorOccurred;

        public DatabaseDocumenter(IIocContainer container, ITextCache textCache) {
            this.container = container;
            this.dmDirector = container.Resolve<DocModelDirector>(textCache);
        }

        /// <summary>
        /// Requires InitializeControllers to have run, since controllers is null until then.
        /// </summary>
        public void DisposeControllers() {
            foreach (var ctr in controllers) {
                ctr.Dispose();
            }
        }

        public void InitializeControllers(IDataConnection[] connections) {
            controllers = new RepositoryHost[connections.Length];
            // Starts all null, so no host can be found by name until BuildModelAsync maps it.
            cuids = new string[connections.Length];
            for (int i = 0; i < connections.Length; i++) {
                controllers[i] = new RepositoryHost(container, connections[i].ConnectionSupport);
            }
        }

        public async Task<DocModel> BuildModelAsync(IIncludedSection includedSection, 
                                                     IProgress[] progress) {
            Guard.ArgumentNotNull(progress, "progress");
            // Progress reporters are paired with hosts by index, so both arrays must have the same
            // length.
            if(progress.Length != controllers.Length) {
                throw new InvalidOperationException();
            }

            var itasks = new Task<IDbObjectModel>[controllers.Length];

            DocModel result = null;

            for(int i = 0; i < controllers.Length; i++) {
                itasks[i] = controllers[i].GetServerAsync(progress[i]);
            }

            // Runs once every server load has finished, whether it succeeded, faulted or was
            // canceled, so one failed host does not block the others.
            var task = Task.Factory.ContinueWhenAll(itasks, t => {
                var includedDBs = new List<IDbObjectModel>(t.Length);
                for (int i = 0; i < t.Length; i++) {
                    var serverTask = t[i];
                    // Only servers that loaded go into the model; a faulted or canceled host gets
                    // a null cuid so the tagging loop and the indexer skip it.
                    if (serverTask.Status == TaskStatus.RanToCompletion) {
                        cuids[i] = string.Empty;;
                        includedDBs.Add(serverTask.Result);
                    } else {
                        cuids[i] = null;
                    }
                }

                result = dmDirector.Build(includedDBs);

                // Checked after the build, so a cancel on any connection stops the run before
                // servers are tagged.
                foreach(var p in progress) {
                    p.CancellationToken.ThrowIfCancellationRequested();
                }

                var servers = result.GetMemberValue<IEnumerable<IDocModel>>("Servers");
                int index = 0;
                // Pairs the n-th built server with the n-th host whose load succeeded. Example:
                // with three hosts where host 1 failed, cuids is ["", null, ""]; the first server
                // maps to index 0 and the second skips the null at 1 and maps to index 2.
                foreach (var server in servers) {
                    while (cuids[index] == null) {
                        index++;
                    }
                    progress[index].CancellationToken.ThrowIfCancellationRequested();
                    if(cuids[index] != null) {
                        cuids[index] = server.Name;
                    }
                    // Records which connection the server came from by the connection's Id.
                    server.AddProperty(new Property("ConnectionName", controllers[index].Connection.DataConnection.Id, false));
                    index++;
                    SectionToIncludeUtils.ApplyObjectsIncluded(server, includedSection);
                    SectionToIncludeUtils.ApplyDatabaseObjectsIncluded(server, includedSection);
                }
                SectionToIncludeUtils.ApplyObjectsIncluded(result.GetPropertyValue<DocModel>("CoverPage"), includedSection);
            });

            // Exceptions thrown inside the continuation, including the cancellation checks, are
            // rethrown here.
            await task;

            // A faulted server is reported and the partial model is still returned, but a canceled
            // load aborts the call.
            foreach (var ctask in itasks) {
                if (ctask.IsFaulted && ctask.Exception != null) {
                    this.RaiseError(new DocumenterException(string.Format(Devart.SytaTor.DocumenterSR.ErrorServerDescribe, ctask.Exception.InnerException.Message), ctask.Exception));
                }
                else if (ctask.IsCanceled) {
                    throw new OperationCanceledException();
                }
            }

            return result;
        }

        public async Task DescribeAsync(IDocModel[] databases, IIncludedSection includedSection, IProgress progress) {
            DatabaseEntry[] models = await prepareModels(databases, progress);
            DocumenterException error = null;
            // Error keeps the last per-database failure. Any failure skips dependency description
            // and the copy-back for every database, not only the one that failed.
            await Task.Factory.StartNew(() => {
                generateModels(models, progress, ref error);
                if (error == null) {
                    DescribeDependecies(models, progress, ref error);
                }
                // Reached only when nothing threw; the cancellation paths inside the helpers
                // release their references themselves before rethrowing.
                DeleteNotDescribed(models);
                if (error == null) {
                    applyObjectsIncluded(models, databases, includedSection, progress);
                }
            });

            if (error != null) {
                RaiseError(error);
            }

            // A cancel that the helpers did not observe still ends the call with
            // OperationCanceledException.
            progress.CancellationToken.ThrowIfCancellationRequested();
       }

        /// <summary>
        /// Groups the databases by server so each batch uses one controller. Models are numbered
        /// per group, so the entry order can differ from the order of the databases array; each
        /// entry keeps the database it was made from.
        /// </summary>
        private async Task<DatabaseEntry[]> prepareModels(IDocModel[] databases, IProgress progress) {

            // group by server name and create empty doc models
            var serversmap = new Dictionary<string, IList<IDocModel>>(databases.Length);
            foreach(var docmodel in databases) {

                // An already described database needs no fetching but still advances progress by
                // one empty step.
                if(isDescribed(docmodel)) {
                    progress.StartProgress(string.Empty);
                    progress.FinishProgress();
                }

                // Example: databases A on S1, B on S2 and C on S1 group as S1:[A, C] and S2:[B],
                // giving entries A, C, B.
                var servername = docmodel.GetServer().Name;
                if(serversmap.ContainsKey(servername)) {
                    serversmap[servername].Add(docmodel);
                } else {
                    serversmap[servername] = new List<IDocModel> { docmodel };
                }
            }

            var models = new DatabaseEntry[databases.Length];
            

            try {
                RepositoryHost ctr;

                int index = 0;

                IDbObjectModel includedDb;


                foreach (KeyValuePair<string, IList<IDocModel>> serverpack in serversmap) {
                    // Throws ArgumentException when BuildModelAsync did not map this server name
                    // to any host.
                    ctr = this[serverpack.Key];
                    foreach (IDocModel database in serverpack.Value) {
                        // DatabaseEntry is a struct, so fields are set through the array element
                        // itself; copying it to a local first would lose the writes. The
                        // placeholder is a new model of the same type, filled from the source by
                        // TransferTo.
                        models[index].Model = new DocModel(database.ObjectType);
                        models[index].Source = database;
                        ((DocModel)database).TransferTo((DocModel)models[index].Model);

                        // Only databases still to be described get a host, which later drives
                        // building, dependencies and reference release.
                        if(!isDescribed(database)) {
                            models[index].Controller = ctr;

                            includedDb = await ctr.GetDatabaseAsync(database.Name, progress);
                            models[index].DbObject = includedDb;
                        }

                        index++;
                        progress.CancellationToken.ThrowIfCancellationRequested();
                    }
                }

            } catch (OperationCanceledException) {
                // Releases the references taken so far before the cancellation propagates.
                DeleteNotDescribed(models);
                throw;
            }

            // No groups means no databases, so an empty array is returned.
            if (serversmap.Count == 0) {
                models = new DatabaseEntry[0];
            }

            return models;
        }

        private void applyObjectsIncluded(DatabaseEntry[] models, IDocModel[] databases, IIncludedSection includedSection, IProgress progress) {
            if (progress != null) {
                progress.StartProgress(DocumenterSR.Processing);
            }
            try {
                for (int i = 0; i < models.Length; i++) {
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    // Only models marked Described, whether at the start or by
                    // DescribeDependecies, are copied back into the caller's source model.
                    if (isDescribed(models[i].Model)) {
                        ((DocModel)models[i].Model).TransferTo((DocModel)models[i].Source);
                    }
                    SectionToIncludeUtils.ApplyObjectsIncluded(models[i].Model, includedSection);
                    // Property filtering is applied relative to the owner of the model's server.
                    SectionToIncludeUtils.ApplyPropertiesIncluded(models[i].Model.GetServer().Owner, models[i].Model, includedSection);
                }
            } finally {
                if (progress != null) {
                    progress.FinishProgress();
                }
            }
        }

        private void generateModels(DatabaseEntry[] models, IProgress progress, ref DocumenterException error) {
            if (progress != null) {
                progress.StartProgress(DocumenterSR.Building);
            }
            try {
                for (int i = 0; i < models.Length; i++) {
                    try {
                        progress.CancellationToken.ThrowIfCancellationRequested();

                        if (isDescribed(models[i].Model)) {
                            continue;
                        }

                       // Decryption runs before building so the builder sees the decrypted source.
                       DecriptIfNeeded(models[i].Controller.Connection, models[i].DbObject);
                       var dmodel = dmDirector.Build(models[i].DbObject, null, new BuilderContext(
                       container, models[i].Controller.Connection));

                        var textModel = (DocModel)models[i].Model;
                        // The owner is read before TransferTo and written back after, so the
                        // placeholder keeps its original parent.
                        var textModelParent = textModel.Owner;
                        ((DocModel)dmodel).TransferTo(textModel);
                        textModel.GetProperty("Owner").Value = textModelParent;
                    } catch (OperationCanceledException) {
                        DeleteNotDescribed(models);
                        throw;
                    } catch (Exception ex) {
                        error = new DocumenterException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        DocumenterSR.ErrorDescribeDatabaseModel, models[i].Model.Name), ex, models[i].Model.Name);
                        progress.SetMessage(error);
                    }
                }
            } finally {
                if (progress != null) {
                    progress.FinishProgress();
                }
            }
        }

        private void DescribeDependecies(DatabaseEntry[] models, IProgress progress, ref DocumenterException error) {
            if (progress != null) {
                progress.StartProgress(DocumenterSR.Building);
            }
            try {
                for (int i = 0; i < models.Length; i++) {
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    if(isDescribed(models[i].Model)) {
                        continue;
                    }

                    // A separate dependency documenter is created for each database.
                    var describer = new DependencyDocumenter(container);
                    try {
                        describer.AddDependencyProperties(models[i].DbObject, models[i].Model, models[i].Model.Name, models[i].Controller.Connection);
                        // Set only after dependencies succeed; isDescribed then skips this
                        // database in later passes.
                        models[i].Model.AddProperty(new Property("Described", true, false));
                    } catch (DocumenterException ex) {
                        error = new DocumenterException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture, Devart.SytaTor.DocumenterSR.ErrorDescribeDependecies, models[i].Model.Name), ex, models[i].Model.Name);
                        progress.SetMessage(error);
                    }
                }
            } catch (OperationCanceledException) {
                DeleteNotDescribed(models);
 		        throw;
            } finally {
                if (progress != null) {
                    progress.FinishProgress();
                }
            }
        }

        private void DeleteNotDescribed(DatabaseEntry[] models) {
            for(int i = 0; i < models.Length; i++) {
                // Only entries that were not described at preparation time have a host, so only
                // their references are released.
                if(models[i].Controller != null) {
                    models[i].Controller.ReleaseReference();
                }
            }
        }

        private void DecriptIfNeeded(IDataConnectionSupport ds, IDbObjectModel model) {
            // Registration can only be checked through the builder interface, so the container is
            // cast to it; without a registered decryptor the model is left as it is.
            var container = (IIocContainerBuilder)this.container;
            if(!container.IsRegistered<ISourceDecryptor>()) {
                return;
            }
            var sourceDecryptor = this.container.Resolve<ISourceDecryptor>();
            sourceDecryptor.Decrypt(ds, model);
        }

        private bool isDescribed(IDocModel model) {
            // Only the presence of the property counts, not its value.
            return model.GetProperty("Described") != null;
        }

        private RepositoryHost this[string uid] {
            get {
                // The lookup is a linear, ordinal match; null entries never equal a server name.
                for(int i = 0; i < cuids.Length; i++) {
                    if (string.Equals(cuids[i], uid, StringComparison.Ordinal)) {
                        return controllers[i];
                    }
                }
                throw new ArgumentException("Cannot find repository controller for " + uid);
            }
        }

        private void RaiseError(Exception error) {
            // The handler is copied to a local so a concurrent unsubscribe between the check and
            // the call cannot cause a null invocation.
            var handler = ErrorOccurred;
            if (handler != null) {
                handler(this, new EventArgs<Exception>(error));
            }
        }

        /// <summary>
        /// Links the placeholder model, the host that fetched it, the fetched database object and
        /// the caller's source model.
        /// </summary>
        private struct DatabaseEntry {
            public IDocModel Model;
            public RepositoryHost Controller;
            public IDbObjectModel DbObject;
            public IDocModel Source;
        }
    }
}
