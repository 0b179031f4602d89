/*
 * Drives one shared ProgressControl through three kinds of work: loading connections
 * (BeginLoading), retrieving metadata for one model (StartDocument) and generating documentation
 * (StartGeneration). Each start clears the shared tasks list and fills it with the new progress
 * object's rows between BeginUpdate and EndUpdate. It then registers the view with the host and
 * returns the object as IProgress. Runners are kept per model name so that ShowProgress can switch
 * the list back to a model's rows later, and View.Tag holds that model's name. Cancel, StopAll and
 * Dispose signal the progress objects, while ResetProgress, RemoveDocument and the OK click clear
 * the list and detach the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Repository;

using Devart.Shell;

namespace DocumenterUi
{
    internal class DocumentationPresenter : IProgressControlPresenter, IDisposable
    {
        /// <summary>
        /// There is one runner per model name. StartDocument adds runners with Dictionary.Add, so a
        /// name already present throws ArgumentException.
        /// </summary>
        private Dictionary<string, DocumentRunner> runners;
        private BindingList<TaskViewModel> tasks;
        private IProgressHost host;
        /// <summary>
        /// The current generation run. It is kept so that Cancel and StopAll can reach it, and
        /// ShowOkButton clears it.
        /// </summary>
        private DocumenterProgress.GenerationProgress generationProgress;
        /// <summary>
        /// The loaders from the last BeginLoading. ResetProgress clears them.
        /// </summary>
        private ConnectionLoader[] loaders;
        private ProgressControl view;

        internal ProgressControl View
        {
            get { return view; }
            private set { view = value; }
        }

        public DocumentationPresenter(IProgressHost progressHost)
        {
            host = progressHost;

            tasks = new BindingList<TaskViewModel>();

            View = new ProgressControl();
            View.Presenter = this;

            runners = new Dictionary<string, DocumentRunner>();

            View.OkClick += OnOkClick;
        }

        public BindingList<TaskViewModel> DataSource
        {
            get { return tasks; }
        }

        public void Dispose()
        {
            // StopAll must run while View is still set, because it writes View.CancelEnabled.
            StopAll();

            if (View != null)
            {
                View.Dispose();
                View = null;
            }

            if (runners != null)
            {
                foreach (var runner in runners.Values)
                {
                    if (runner != null)
                        runner.Dispose();

                }
            }
        }

        public bool HasTasksFor(DocModel model)
        {
            return runners.ContainsKey(model.Name);
        }

        public bool IsHostReady()
        {
            return host.HasHandle;
        }

        public void ShowProgress(DocModel model)
        {
            DocumentRunner runner;
            if (runners.TryGetValue(model.Name, out runner))
            {
                // The list holds one runner's rows at a time, so finding this runner's first row
                // means its rows are already shown. In that case only the listener is attached
                // again.
                if (tasks.Contains(runner.GetSteps().FirstOrDefault()))
                {
                    host.AddListener(View);
                    return;
                }

                View.BeginUpdate();

                try
                {
                    View.Tag = model.Name;
                    // Cancel is offered only if this runner has not already been asked to cancel.
                    View.CancelEnabled = !runner.CancellationToken.IsCancellationRequested;

                    tasks.Clear();
                    tasks.AddRange(runner.GetSteps());

                    host.AddListener(View);
                }
                finally
                {
                    View.EndUpdate();
                }
            }
            else
                throw new InvalidOperationException();
        }

        public void StopAll()
        {
            // Unlike Cancel, StopAll signals every runner, the generation run and all loaders,
            // whichever list is shown.
            View.CancelEnabled = false;

            foreach (var item in runners)
            {
                item.Value.CancelProgress();
            }

            if (generationProgress != null)
                generationProgress.CancelProgress();

            if (loaders != null)
            {
                foreach (var loader in loaders)
                {
                    loader.CancelProgress();
                }
            }
        }

        public void Cancel()
        {
            // While any shown row is running, the cancel button stops work. Otherwise it dismisses
            // a failed model: the runner is dropped and the list cleared, so the next
            // StartDocument for that name starts fresh.
            if (tasks.Any(task => task.Status == TaskState.Running))
            {
                View.CancelEnabled = false;

                // Only the runner named by View.Tag is cancelled; a tag that names no runner, or
                // none, cancels none.
                DocumentRunner runner;
                if (View.Tag is string name && runners.TryGetValue(name, out runner))
                    runner.CancelProgress();

                if (generationProgress != null)
                    generationProgress.CancelProgress();

                if (loaders != null)
                {
                    foreach (var loader in loaders)
                    {
                        loader.CancelProgress();
                    }
                }
            }
            else
            {
                if (HasFailures(View.Tag as string))
                {
                    runners.Remove(View.Tag as string);

                    View.BeginUpdate();

                    try
                    {
                        tasks.Clear();
                        host.RemoveListener(View);
                    }
                    finally
                    {
                        View.EndUpdate();
                    }
                }
            }
        }
        public void HideView()
        {
            if (View.Parent != null)
                View.Visible = false;
        }

        public bool HasFailures(string name = null)
        {
            // With no name, only the rows now shown are checked. With a name, that runner's rows
            // are checked whether shown or not, and an unknown name gives false.
            if (name == null)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    if (tasks[i].Status == TaskState.Failed)
                        return true;
                }
            }
            else
            {
                DocumentRunner runner;
                if (runners.TryGetValue(name, out runner))
                {
                    foreach (var step in runner.GetSteps())
                    {
                        if (step.Status == TaskState.Failed)
                            return true;
                    }
                }
            }

            return false;
        }

        internal IProgress[] BeginLoading(IDataConnection[] connections)
        {
            // Cancel stays disabled while loading. Each connection adds one row, and the loaders
            // array is indexed like the connections array.
            loaders = new ConnectionLoader[connections.Length];

            View.CancelEnabled = false;
            View.Title = DocumenterSR.Loading;

            View.BeginUpdate();

            try
            {
                tasks.Clear();
                for (int i = 0; i < connections.Length; i++)
                {
                    ConnectionLoader loader = new ConnectionLoader(connections[i].Name);
                    tasks.Add(loader.GetStep());
                    loaders[i] = loader;
                }
            }
            finally
            {
                View.EndUpdate();
            }

            host.AddListener(View);

            return loaders;
        }

        internal IProgress StartDocument(DocModel model)
        {
            // A failed earlier run for this name is dropped so that the Add below succeeds. A
            // runner that has not failed is kept, and Add then throws.
            if (HasFailures(model.Name))
                runners.Remove(model.Name);

            View.CancelEnabled = true;
            View.Title = DocumenterSR.RetrievingMetadata;
            View.Tag = model.Name;

            View.BeginUpdate();

            DocumentRunner runner;

            try
            {
                tasks.Clear();
                // The runner is created inside the try block so that EndUpdate still runs if
                // building it throws.
                runner = new DocumentRunner(model.Name);

                for (int i = 0; i < runner.GetSteps().Length; i++)
                {
                    tasks.Add(runner.GetSteps()[i]);
                }

                runners.Add(model.Name, runner);
            }
            finally
            {
                View.EndUpdate();
            }

            host.AddListener(View);

            return runner;
        }

        internal IProgress StartGeneration(IEnumerable<IDocModel> databases)
        {
            View.CancelEnabled = true;
            View.Title = DocumenterSR.Generating;

            View.BeginUpdate();

            DocumenterProgress.GenerationProgress progress;

            try
            {
                tasks.Clear();
                progress = new DocumenterProgress.GenerationProgress(databases);

                for (int i = 0; i < progress.GetSteps().Length; i++)
                {
                    tasks.Add(progress.GetSteps()[i]);
                }

                generationProgress = progress;
            }
            finally
            {
                View.EndUpdate();
            }

            host.AddListener(View);

            return progress;
        }
        internal void ResetProgress()
        {
            View.BeginUpdate();

            try
            {
                tasks.Clear();
                host.RemoveListener(View);

                // Only the loaders are dropped; runners and generationProgress stay.
                loaders = null;
            }
            finally
            {
                View.EndUpdate();
            }
        }

        internal void RemoveDocument(DocModel model)
        {
            // With a single runner, that runner is removed and the list cleared. Otherwise the
            // named runner must exist, or the indexer throws KeyNotFoundException, and the list is
            // cleared only if its rows are the ones shown.
            if (runners.Count == 1)
            {
                runners.Remove(model.Name);

                View.BeginUpdate();

                try
                {
                    tasks.Clear();
                    host.RemoveListener(View);
                }
                finally
                {
                    View.EndUpdate();
                }
            }
            else
            {
                var firstStep = runners[model.Name].GetSteps().FirstOrDefault();
                runners.Remove(model.Name);

                if (tasks.Contains(firstStep))
                {
                    tasks.Clear();
                    host.RemoveListener(View);
                }
            }
        }

        internal void ShowOkButton()
        {
            // Dropping the reference stops later Cancel and StopAll calls from reaching the
            // finished run.
            generationProgress = null;
            View.SetOkVisible();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // The list is cleared and the view detached before DocumentationCompletedEvent is
            // published.
            ResetProgress();
            ServiceManager.Events.GetEvent<DocumentationCompletedEvent>().Publish(this);
        }
    }
}
