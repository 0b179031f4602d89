/*
 * Hosts a database-documentation document. It places a tree view and a preview control in the
 * document's view container, builds a documentation model from the document's connections, and
 * lets the user pick connections, change the style and generate output. ApplyState turns the view
 * commands and the tree on or off for the Normal, Preview, Loading, Generating, Stopping and
 * NotConnected states. Event subscriptions filtered by this instance's tree, preview or progress
 * presenter bring selection, check, link and completion events back here, and data-connection
 * events protect connections that a running load is using. InitializeViews must run before any
 * load, because _tree and _preview are used without null checks; _progress and _documenter are
 * created during loading and released in DisposeResources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using Devart.SytaTor.Documenter.ViewModel;
using Devart.SytaTor.Repository;
using DatabaseDocumentation;
using DocumentGeneration;
using DocumenterHost;
using DocumenterUi;
using ExportModel;
using GenerateDocumentation;
using Preview;

namespace Documenter.Presentation
{
    internal class DocumenterPresenter : IDisposable
    {
        #region Fields

        /// <summary>
        /// The document this presenter serves; Guard in the constructor ensures it is not null, and
        /// it is never reassigned.
        /// </summary>
        private DesignDocument _document;
        /// <summary>
        /// Created by InitializeViews; IsOwnSelection and IsOwnCheck compare incoming event senders
        /// against it.
        /// </summary>
        private TreePresenter _tree;
        /// <summary>
        /// Created by InitializeViews, handed to DocumentationPresenter, used by IsOwnLink, and
        /// disposed and nulled in DisposeResources.
        /// </summary>
        private PreviewPresenter _preview;
        /// <summary>
        /// Created lazily by InitializeDocument once the document has connections; null before the
        /// first such load and after disposal, which is why several paths check it for null.
        /// </summary>
        private DocumentationPresenter _progress;
        /// <summary>
        /// Created on the first InitializeDocument and handed to the documenter when that is
        /// created; cleared and nulled on disposal.
        /// </summary>
        private ITextCache _cache;
        /// <summary>
        /// Created on the first LoadModelAsync and reused for every later load, model build and
        /// generation.
        /// </summary>
        private DatabaseDocumentation.DatabaseDocumenter _documenter;
        /// <summary>
        /// Assigned from outside through View; ApplyState uses it without a null check, so it must
        /// be set before any state change.
        /// </summary>
        private DocumenterView _view;

        #endregion

        /// <summary>
        /// Subscribes to everything this presenter listens to; each subscription is undone in
        /// Dispose.
        /// </summary>
        public DocumenterPresenter(DesignDocument document)
        {
            Guard.ArgumentNotNull(document, "document");
            this._document = document;

            // When the connection service does not exist yet, OnServiceCreated attaches the same
            // four handlers once it appears.
            IDataConnectionService service = ServiceManager.TryGetService<IDataConnectionService>();
            if (service == null)
            {
                ServiceManager.ServiceCreated += OnServiceCreated;
            }
            else
            {
                service.ConnectionRemoving += OnConnectionRemoving;
                service.ConnectionRemoved += OnConnectionRemoved;
                service.ConnectionModifying += OnConnectionModifying;
                service.ConnectionModified += OnConnectionModified;
            }

            // The filters read _tree, _preview and _progress each time an event arrives, so they
            // follow the current field values rather than the values at subscription time.
            ServiceManager.Events.GetEvent<SelectedNodeChangedEvent>().Subscribe(OnTreeNodeSelected, ThreadOption.UI, true,
                                                                              // Filter the events published by the events publishers not from this document
                                                                              IsOwnSelection);
            // Check-state changes reach OnTreeNodeChecked through this subscription.
            ServiceManager.Events.GetEvent<TreeNodeRenameEvent>().Subscribe(OnTreeNodeChecked, ThreadOption.UI,
                                                                             true,
                                                                             // Filter the events published by the events publishers not from this document
                                                                             IsOwnCheck);
            ServiceManager.Events.GetEvent<TreeNodeEvents>().Subscribe(OnDocumentLinkClicked, ThreadOption.UI, true,
                                                                              // Filter the events published by the events publishers not from this document
                                                                              IsOwnLink);
            // The lambda captures the constructor argument, which is the same object stored in
            // _document.
            ServiceManager.Events.GetEvent<DocumentCreatedEvent>().Subscribe(ShowConnectionsDialog, ThreadOption.UI, true,
                                                                             // Filter the events published by the events publishers not from this document
                                                                             args => ReferenceEquals(args, document));
            // Only completions whose sender is this presenter's _progress are handled.
            ServiceManager.Events.GetEvent<DocumentationCompletedEvent>().Subscribe(OnDocumentationCompleted, ThreadOption.UI, true,
                                                                            // Filter the events published by the events publishers not from this document
                                                                            IsOwnDocumentation);
        }

        #region API

        /// <summary>
        /// The tree presenter, text cache and document generator all resolve their dependencies
        /// from this container.
        /// </summary>
        public IIocContainer GetIocContainer()
        {
            return _document.GetIocContainer();
        }

        /// <summary>
        /// ApplyState reads this property, so the owner must assign it before loading or opening
        /// dialogs.
        /// </summary>
        public DocumenterView View
        {
            get
            {
                return _view;
            }
            set
            {
                _view = value;
            }
        }

        /// <summary>
        /// Reports loading from the documentation presenter's host readiness. It is false before
        /// the first load creates _progress and after disposal.
        /// </summary>
        public bool IsLoading()
        {
            return _progress != null && _progress.IsHostReady();
        }

        /// <summary>
        /// Holds the state most recently passed to ApplyState; BuildModelAsync reads it to decide
        /// whether to return to Normal.
        /// </summary>
        private ViewState State { get; set; }

        /// <summary>
        /// Removing a delegate that was never added is harmless for C# events, so every handler is
        /// removed whichever path attached it. DisposeResources is async void, so Dispose can
        /// return while a running load is still being stopped.
        /// </summary>
        public void Dispose()
        {
            ServiceManager.Events.GetEvent<SelectedNodeChangedEvent>().Unsubscribe(OnTreeNodeSelected);
            ServiceManager.Events.GetEvent<TreeNodeRenameEvent>().Unsubscribe(OnTreeNodeChecked);
            ServiceManager.Events.GetEvent<TreeNodeEvents>().Unsubscribe(OnDocumentLinkClicked);
            ServiceManager.Events.GetEvent<DocumentCreatedEvent>().Unsubscribe(ShowConnectionsDialog);
            ServiceManager.Events.GetEvent<DocumentationCompletedEvent>().Unsubscribe(OnDocumentationCompleted);
            ServiceManager.ServiceCreated -= OnServiceCreated;

            IDataConnectionService service = ServiceManager.TryGetService<IDataConnectionService>();
            if (service != null)
            {
                service.ConnectionRemoving -= OnConnectionRemoving;
                service.ConnectionRemoved -= OnConnectionRemoved;
                service.ConnectionModifying -= OnConnectionModifying;
                service.ConnectionModified -= OnConnectionModified;
            }

            DisposeResources();
        }

        /// <summary>
        /// Does nothing before InitializeViews or after disposal.
        /// </summary>
        public void Refresh()
        {
            if (_preview != null)
            {
                _preview.Refresh();
            }
        }

        /// <summary>
        /// Starts a reload straight away; unlike RefreshDocumentAsync, it neither waits for a
        /// running load nor disables the tree first.
        /// </summary>
        public void Reload()
        {
            InitializeDocument(null);
        }

        public void SetModel(DocModel model)
        {
            // A null model shows the not-connected state. Requires InitializeViews to have created
            // _preview.
            _preview.Model = model;
            ApplyState(model != null ? ViewState.Normal : ViewState.NotConnected);
        }

        /// <summary>
        /// Creates the tree first and the preview second. Each control gets its presenter before it
        /// is added to the document's view container, and layout is suspended while margin, tab
        /// index and docking are set.
        /// </summary>
        public void InitializeViews()
        {
            Devart.SytaTor.Documenter.Views.TreeView treeView = new Devart.SytaTor.Documenter.Views.TreeView();
            treeView.SetPresenter(_tree = new TreePresenter(GetIocContainer(), treeView, this));
            treeView.SuspendLayout();
            treeView.Margin = new Padding(0);
            treeView.TabIndex = 1;
            treeView.Dock = DockStyle.Fill;
            _document.GetViewContainer().AddView(treeView);
            treeView.ResumeLayout(false);
            PreviewControl previewControl = new PreviewControl();
            previewControl.SetPresenter(_preview = new PreviewPresenter(previewControl, _document));
            previewControl.SuspendLayout();
            previewControl.Margin = new Padding(0);
            previewControl.TabIndex = 1;
            previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _document.GetViewContainer().AddView(previewControl);
            previewControl.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the full path of every file in the Html/styles/bootstrap folder next to the
        /// executing assembly; Directory.GetFiles throws DirectoryNotFoundException when that
        /// folder is absent.
        /// </summary>
        public string[] GetBootstrapStyles()
        {
            string resourcesPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Html//styles//bootstrap");
            return Directory.GetFiles(resourcesPath);
        }

        /// <summary>
        /// Describes one model while the view is in Preview. Error-list entries for the model's
        /// database are cleared first, so only errors from this run remain. Cancellation and
        /// recorded failures both reach the caller as OperationCanceledException.
        /// </summary>
        public async Task BuildModelAsync(DocModel model)
        {
            RemoveErrors(model.Name);
            try
            {
                IProgress progress = _progress.StartDocument(model);
                ApplyState(ViewState.Preview);
                await _documenter.DescribeAsync(new IDocModel[] { model }, _document.GetIncludedSection(), progress);
                // If the progress token was cancelled, the run counts as cancelled even when
                // DescribeAsync completed normally.
                progress.CancellationToken.ThrowIfCancellationRequested();
            }
            finally
            {
                // _progress may be null if the presenter was disposed while the description was
                // awaited, so every use after the await is guarded.
                if (_progress != null)
                {
                    if (_progress.HasFailures(model.Name))
                    {
                        ShowErrorList();
                        // Thrown from the finally block, this replaces any exception from the try,
                        // and RemoveDocument is then skipped for a model that has failures.
                        throw new OperationCanceledException();
                    }
                    _progress.RemoveDocument(model);
                }
                // Returns to Normal only if nothing else changed the state in the meantime; a
                // Stopping or Loading state set during the await is kept.
                if (State == ViewState.Preview)
                {
                    ApplyState(ViewState.Normal);
                }
            }
        }

        /// <summary>
        /// Builds the model for all connections of the given document. The documenter is created
        /// once, so the cache passed on the first call is the one it keeps; its controllers are
        /// re-initialized for the current connections on every call.
        /// </summary>
        public async Task<DocModel> LoadModelAsync(DesignDocument document, ITextCache cache)
        {
            ServiceManager.ErrorList.RemoveErrors(document.Moniker);
            var connections = document.Properties.Connections;
            if (_documenter == null)
            {
                _documenter = new DatabaseDocumentation.DatabaseDocumenter(document.GetIocContainer(), cache);
                // Added only when the documenter is created, so the handler is attached once per
                // documenter instance.
                _documenter.ErrorOccurred += OnErrorOccurred;
            }

            _documenter.InitializeControllers(connections);
            // Requires _progress, which InitializeDocument creates before this call.
            var progress = _progress.BeginLoading(connections);
            try
            {
                return await _documenter.BuildModelAsync(document.GetIncludedSection(), progress);
            }
            finally
            {
                // Called with a null name, the same call ShowGenerateDialogAsync makes after
                // generation; progress is reset whether the build succeeded or threw.
                if (_progress.HasFailures(null))
                {
                    ShowErrorList();
                }
                _progress.ResetProgress();
            }
        }

        /// <summary>
        /// Runs when called directly with null or when DocumentCreatedEvent carries this document,
        /// and returns for any other document. The dialog is preselected with the current
        /// connections. Any result other than Cancel replaces the connection set, which starts a
        /// refresh.
        /// </summary>
        public void ShowConnectionsDialog(DesignDocument document)
        {
            if (document != null && document != _document)
            {
                return;
            }
            var container = ServiceManager.GetContainer(_document.GetContainerId());
            var connectionSelection = ConnectionSelection.Create(container,
                _document.Properties != null ? _document.Properties.Connections : null);
            var form = new ConnectionsForm(connectionSelection);
            if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.Cancel)
            {
                var selectedConnections = connectionSelection.GetSelectedConnections();
                // Properties is null for a document without connections, either new or after its
                // last connection was removed; only that case gets a moniker built from the chosen
                // connections.
                if (_document.Properties == null)
                {
                    SetConnections(selectedConnections);
                    // GetDefaultMoniker needs at least one connection, so the moniker is left
                    // unchanged when nothing was selected.
                    if (selectedConnections.Any())
                    {
                        _document.SetMoniker(GetDefaultMoniker(selectedConnections));
                    }
                }
                else
                {
                    // An existing document keeps its generation options when its connections
                    // change.
                    SetConnections(connectionSelection.GetSelectedConnections(),
                        _document.Properties.GetOptions());
                }
            }
            // Runs even after Cancel, so the state always matches whether the document has
            // connections.
            if (_document.Properties != null && _document.Properties.Connections.Length > 0)
            {
                ApplyState(ViewState.Normal);
            }
            else
            {
                ApplyState(ViewState.NotConnected);
            }
        }

        /// <summary>
        /// Async void, so callers cannot await it. A running load is first stopped (Stopping state,
        /// cancellation, polling); then the document is reloaded from its current connections with
        /// no initial databases.
        /// </summary>
        public async void RefreshDocumentAsync()
        {
            if (IsLoading())
            {
                await WaitForLoadingAsync();
            }

            _tree.SetEnabled(false);
            InitializeDocument();
        }

        /// <summary>
        /// Like RefreshDocumentAsync but passes the initial databases through. _document.Properties
        /// must be non-null here. Because InitializeDocument is async void, the moniker is set once
        /// loading reaches its first await, not after the model is built.
        /// </summary>
        public async void InitializeAsync(string[] initialDatabases = null)
        {
            if (IsLoading())
            {
                await WaitForLoadingAsync();
            }

            _tree.SetEnabled(false);
            InitializeDocument(initialDatabases);
            if (_document.Properties.Connections.Any())
            {
                _document.SetMoniker(GetDefaultMoniker(_document.Properties.Connections));
            }
        }

        /// <summary>
        /// For example, the name "dark" is stored as "bootstrap/dark.css", using the invariant
        /// culture; the document is marked modified and the preview reloads.
        /// </summary>
        public void SetStyle(string name)
        {
            _document.GetSettings().Style = string.Format(System.Globalization.CultureInfo.InvariantCulture, "bootstrap/{0}.css", name);
            _document.SetModified(true);
            _preview.Reload();
        }

        /// <summary>
        /// Commands stay disabled while the dialog is open; anything other than OK restores Normal.
        /// </summary>
        public async void ShowGenerateDialogAsync()
        {
            ApplyState(ViewState.Generating);

            GenerateDocumentationForm form = new GenerateDocumentationForm();
            form.SetDocument(_document);

            if (form.ShowDialog() != DialogResult.OK)
            {
                ApplyState(ViewState.Normal);
                return;
            }

            var generator = new DocumentGenerator(GetIocContainer());
            // Requires an earlier load, because _progress and _documenter are created during
            // loading.
            var databases = DocModelUtils.GetDatabasesForDocumentation(_document.Model);

            try
            {
                IProgress progress = _progress.StartGeneration(databases);
                await generator.GenerateAsync(_document, _documenter, progress);
            }
            finally
            {
                // _progress is rechecked because disposal may have run during generation. The OK button
                // is shown whether or not generation failed.
                if (_progress != null)
                {
                    if (_progress.HasFailures(null))
                    {
                        ShowErrorList();
                    }
                    _progress.ShowOkButton();
                }
            }
        }

        /// <summary>
        /// Records the state and sets command availability. Normal and Preview differ only in that
        /// Preview disables the connections command. Stopping matches Loading and Generating but
        /// also clears the preview. NotConnected leaves only the connections command enabled. Any
        /// other value throws NotSupportedException.
        /// </summary>
        public void ApplyState(ViewState state)
        {
            State = state;
            switch (state)
            {
                case ViewState.Normal:
                    // Generate also depends on CanGenerate, which needs an idle host and at least
                    // one included server.
                    View.SetGenerateEnabled(CanGenerate());
                    View.SetRefreshEnabled(true);
                    View.SetConnectionsEnabled(true);
                    View.SetStyleEnabled(true);
                    _tree.SetEnabled(true);
                    break;

                case ViewState.Stopping:
                    View.SetGenerateEnabled(false);
                    View.SetRefreshEnabled(false);
                    View.SetConnectionsEnabled(false);
                    View.SetStyleEnabled(false);
                    _tree.SetEnabled(false);
                    _preview.Clear();
                    break;
                case ViewState.Loading:
                case ViewState.Generating:
                    View.SetGenerateEnabled(false);
                    View.SetRefreshEnabled(false);
                    View.SetConnectionsEnabled(false);
                    View.SetStyleEnabled(false);
                    _tree.SetEnabled(false);
                    break;
                case ViewState.Preview:
                    View.SetGenerateEnabled(CanGenerate());
                    View.SetRefreshEnabled(true);
                    View.SetConnectionsEnabled(false);
                    View.SetStyleEnabled(true);
                    _tree.SetEnabled(true);
                    break;
                case ViewState.NotConnected:
                    View.SetGenerateEnabled(false);
                    View.SetRefreshEnabled(false);
                    View.SetConnectionsEnabled(true);
                    View.SetStyleEnabled(false);
                    _tree.SetEnabled(false);
                    break;
                default:
                    throw new NotSupportedException("Unknown state.");
            }
        }

        #endregion

        /// <summary>
        /// Polls at most 20 times, 500 ms apart, so it gives up after about 10 seconds even if the
        /// load is still running. The sleep runs on a worker task, which keeps the UI thread free.
        /// Passing false skips the Stopping state, which DisposeResources uses to avoid touching
        /// the views.
        /// </summary>
        private async Task WaitForLoadingAsync(bool updateState = true)
        {
            if (updateState)
            {
                ApplyState(ViewState.Stopping);
            }
            if (_progress != null)
            {
                _progress.StopAll();
            }
            int attempts = 0;
            // The attempt counter is only incremented while loading continues; 20 passes of the
            // condition succeed before it fails.
            while (IsLoading() && attempts++ < 20)
            {
                await System.Threading.Tasks.Task.Factory.StartNew(() => Thread.Sleep(500));
            }
        }

        /// <summary>
        /// Async void: it waits for any load without changing state, then releases the documenter
        /// controllers, progress presenter, preview and cache. Each field is nulled, so IsLoading
        /// returns false afterwards and the null checks elsewhere skip them.
        /// </summary>
        private async void DisposeResources()
        {
            if (IsLoading())
            {
                await WaitForLoadingAsync(false);
            }
            if (_documenter != null)
            {
                _documenter.DisposeControllers();
                _documenter = null;
            }
            if (_progress != null)
            {
                _progress.Dispose();
                _progress = null;
            }
            if (_preview != null)
            {
                _preview.Dispose();
                _preview = null;
            }
            if (_cache != null)
            {
                _cache.Clear();
                _cache = null;
            }
        }

        /// <summary>
        /// Assumes a load has already created _progress. A model with running documentation tasks
        /// shows its progress; otherwise the progress view is hidden and the preview shows the
        /// model.
        /// </summary>
        private void OnTreeNodeSelected(Tuple<TreePresenter, TreeNodeViewModel> nodeClickEventArgs)
        {
            TreeNodeViewModel node = nodeClickEventArgs.Item2;
            if (node == null)
            {
                return;
            }

            DocModel model = node.DocModel;
            if (_progress.HasTasksFor(model))
            {
                _progress.ShowProgress(model);
            }
            else
            {
                _progress.HideView();
                _preview.Model = model;
            }
        }


        /// <summary>
        /// Keeps node.Checked in line with CheckState, with indeterminate counting as checked, and
        /// records inclusion overrides keyed by Uid. An entry is true for explicit include, false
        /// for explicit exclude, or null for no entry. Overrides are written only when the
        /// effective value differs from what the ancestors give, so children of a fully checked or
        /// unchecked node inherit instead of holding their own entries.
        /// </summary>
        private void OnTreeNodeChecked(Tuple<TreePresenter, TreeNodeViewModel> selectionChangedEventArgs)
        {
            TreeNodeViewModel node = selectionChangedEventArgs.Item2;

            bool oldChecked = node.Checked;
            node.Checked = node.CheckState != CheckState.Unchecked;

            if (oldChecked != node.Checked && node.CheckState != CheckState.Indeterminate)
            {
                if (node.Checked)
                {
                    // For example, if the parent is stored as false, NeedsExplicitInclude returns
                    // true and this node is stored as true.
                    if (NeedsExplicitInclude(node.Parent) || node.Parent?.CheckState != CheckState.Checked)
                    {
                        _document.GetIncludedSection().AddIncluded(node.Uid, true);
                    }
                }
                else
                {
                    // Unchecking a node that has children removes the children's entries and
                    // stores false on the node itself, so they inherit the exclusion.
                    if (node.HasNodes)
                    {
                        for (int n = 0; n < node.Nodes.Count; n++)
                        {
                            _document.GetIncludedSection().RemoveIncluded(node.Nodes[n].Uid);
                        }

                        _document.GetIncludedSection().AddIncluded(node.Uid, false);
                    }
                    else
                    {
                        var parent = node.Parent;
                        // A leaf under an explicitly excluded parent already inherits exclusion,
                        // so its own entry is only removed.
                        if (parent != null && _document.GetIncludedSection().GetIncluded(parent.Uid) == false)
                        {
                            _document.GetIncludedSection().RemoveIncluded(node.Uid);
                        }
                        else
                        {
                            _document.GetIncludedSection().AddIncluded(node.Uid, false);
                        }
                    }
                }

                _document.SetModified(true);
            }
            else if (node.CheckState == CheckState.Checked && node.HasNodes)
            {
                if (NeedsExplicitInclude(node.Parent))
                {
                    _document.GetIncludedSection().AddIncluded(node.Uid, true);
                }
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    _document.GetIncludedSection().RemoveIncluded(node.Nodes[i].Uid);
                }
            }

            // Recomputes command availability, because the included servers decide whether
            // Generate is enabled.
            ApplyState(ViewState.Normal);
        }

        /// <summary>
        /// Walks from the node up through its ancestors, and the first explicit entry decides: true
        /// means an ancestor already includes it, so the result is false; false returns true. With
        /// no entry on any level, or a null node, the result is true. For example, a node with no
        /// entry under a parent stored as true gives false.
        /// </summary>
        private bool NeedsExplicitInclude(TreeNodeViewModel node)
        {
            for (TreeNodeViewModel n = node; n != null; n = n.Parent)
            {
                bool? explicitIncluded = _document.GetIncludedSection().GetIncluded(n.Uid);

                if (explicitIncluded == true)
                {
                    return false;
                }

                if (explicitIncluded == false)
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// IsHostReady is also the condition behind IsLoading, so Generate stays off while loading.
        /// The model's "Servers" member is read by name, and each server is cast to IIncludable.
        /// </summary>
        private bool CanGenerate()
        {
            if (_progress == null || _document.Model == null)
            {
                return false;
            }

            if (_progress.IsHostReady())
            {
                return false;
            }

            var servers = _document.Model.GetMemberValue<IEnumerable<IDocModel>>("Servers");
            return servers.Any(s => ((IIncludable)s).Included);
        }

        /// <summary>
        /// Replaces Properties as a whole; options is null for a new document. The refresh is async
        /// void, so this returns before loading finishes.
        /// </summary>
        private void SetConnections(IEnumerable<IDataConnection> connections, GenerationOptions options = null)
        {
            _document.Properties = new ExportProperties(connections, options);
            RefreshDocumentAsync();
        }

        /// <summary>
        /// Item2 is the link target string passed straight to the tree.
        /// </summary>
        private void OnDocumentLinkClicked(Tuple<PreviewPresenter, string> documentLinkClickEventArgs)
        {
            _tree.NavigateTo(documentLinkClickEventArgs.Item2);
        }

        /// <summary>
        /// Message: the formatted ConnectionIsUsedInDocument text with the document name, a line
        /// break, then the question. The result is compared with 0, the index of YesButton in the
        /// button array, so only Yes returns true.
        /// </summary>
        private bool ConfirmConnectionChange(string question)
        {
            return ServiceManager.Messages.ShowCustomMessage(null,
                new StringBuilder(128).AppendFormat(DocumenterSR.ConnectionIsUsedInDocument, _document.Name).AppendLine().Append(
                    question).ToString(), ServiceManager.Messages.DefaultCaption, new[] { GlossaryRes.YesButton, GlossaryRes.NoButton }, 0, 0, MessageBoxIcon.Exclamation) ==
                   0;
        }

        /// <summary>
        /// Handles the first IDataConnectionService to be created, then unsubscribes, so later
        /// service creations are ignored.
        /// </summary>
        private void OnServiceCreated(Guid serviceId, object service)
        {
            IDataConnectionService dataConnectionService = service as IDataConnectionService;
            if (dataConnectionService != null)
            {
                dataConnectionService.ConnectionRemoving += OnConnectionRemoving;
                dataConnectionService.ConnectionRemoved += OnConnectionRemoved;
                dataConnectionService.ConnectionModifying += OnConnectionModifying;
                dataConnectionService.ConnectionModified += OnConnectionModified;
                ServiceManager.ServiceCreated -= OnServiceCreated;
            }
        }

        /// <summary>
        /// Cancels only when the connection belongs to this document, a load is running, and the
        /// user answers No; all other changes go ahead without a prompt.
        /// </summary>
        private void OnConnectionModifying(object sender, ConnectionCancelEventArgs e)
        {
            if (_document.Properties == null)
            {
                return;
            }
            if (_document.Properties.Connections.Contains(e.Connection) && IsLoading() && !ConfirmConnectionChange(DocumenterSR.ContinueModifyingConnection))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A change to one of this document's connections marks it modified and updates the
        /// matching tree entry.
        /// </summary>
        private void OnConnectionModified(object sender, IDataConnection e)
        {
            if (_document.Properties == null)
            {
                return;
            }
            if (_document.Properties.Connections.Contains(e))
            {
                _document.SetModified(true);
                _tree.UpdateConnection(e);
            }
        }

        /// <summary>
        /// For each of this document's connections in the removal set: during a load the user is
        /// asked, and No cancels and stops the loop; Yes waits for the load to stop. The document
        /// is then closed without saving.
        /// </summary>
        private async void OnConnectionRemoving(object sender, ConnectionsCancelEventArgs e)
        {
            if (_document.Properties == null)
            {
                return;
            }
            foreach (var conn in _document.Properties.Connections)
            {
                if (e.Connections.Contains(conn))
                {
                    if (IsLoading())
                    {
                        if (!ConfirmConnectionChange(DocumenterSR.ContinueRemovingConnection))
                        {
                            e.Cancel = true;
                            break;
                        }

                        if (IsLoading())
                        {
                            await WaitForLoadingAsync();
                        }
                    }

                    ServiceManager.Documents.CloseDocument(_document, SaveOptions.NoSave);
                }
            }
        }

        /// <summary>
        /// Does nothing while the document is closing. List.Remove drops the first matching
        /// connection, or nothing if it is not there. When no connections remain, Properties is
        /// cleared and the views are emptied; otherwise the rest are kept with the existing options
        /// and reloaded.
        /// </summary>
        private void OnConnectionRemoved(object sender, IDataConnection e)
        {
            if (_document.Properties == null)
            {
                return;
            }

            if (!_document.IsClosing())
            {
                var approved = new List<IDataConnection>(_document.Properties.Connections);
                approved.Remove(e);

                if (approved.Count == 0)
                {
                    _document.Properties = null;

                    _preview.Clear();
                    _tree.Clear();
                    ApplyState(ViewState.NotConnected);
                }
                else
                {
                    SetConnections(approved, _document.Properties.GetOptions());
                    if (_document.Properties != null &&
                        _document.Properties.Connections.Length > 0)
                    {
                        ApplyState(ViewState.Normal);
                    }
                    else
                    {
                        ApplyState(ViewState.NotConnected);
                    }
                }
            }
        }

        /// <summary>
        /// Async void. Loading is set first and the finally block always picks the final state:
        /// Normal only when the tree is loaded and a model exists. An exception still propagates
        /// after the finally runs.
        /// </summary>
        private async void InitializeDocument(string[] initialDatabases = null)
        {
            ApplyState(ViewState.Loading);
            try
            {
                if (_cache == null)
                {
                    _cache = new TextCache(GetIocContainer().Resolve<IProductInfo>());
                }
                // With no connections there is nothing to load. The return leaves through the
                // finally block, which then sets NotConnected.
                if (_document.Properties == null || _document.Properties.Connections.Length == 0)
                {
                    return;
                }
                if (_progress == null)
                {
                    _progress = new DocumentationPresenter(_preview);
                }

                _document.Model = await LoadModelAsync(_document, _cache);

                // The first connection's name is used as the default title, and only when no title
                // is set.
                IDataConnection connection = _document.Properties.Connections.First();
                if (string.IsNullOrEmpty(_document.GetSettings().Title))
                {
                    _document.GetSettings().Title = connection.Name;
                }
                _tree.Load(_document.Model, _document.Properties.Connections, initialDatabases);
                // The stored style path such as "bootstrap/dark.css" becomes the style name
                // "dark".
                View.SelectStyle(Path.GetFileNameWithoutExtension(_document.GetSettings().Style));
                // When initial databases were given, each tree node's current checked state is
                // written as an explicit entry.
                if (initialDatabases != null)
                {
                    foreach (TreeNodeViewModel node in _tree.GetNodes())
                    {
                        _document.GetIncludedSection().AddIncluded(UidHelper.CreateUid(node.DocModel), node.Checked);
                    }
                }
            }
            finally
            {
                ApplyState(_tree.IsLoaded() && _document.Model != null ? ViewState.Normal : ViewState.NotConnected);
            }
        }

        /// <summary>
        /// Shows the tree's selected model in the preview; a null selection puts the view into
        /// NotConnected through SetModel.
        /// </summary>
        private void OnDocumentationCompleted(object sender)
        {
            SetModel(_tree.GetSelectedModel());
        }

        /// <summary>
        /// For example, servers "srvA" and "srvB" build "srvA_srvB_", the trailing underscore is
        /// removed to give "srvA_srvB", and that is passed on with the ".ddoc" extension. An empty
        /// sequence makes Remove throw ArgumentOutOfRangeException, so callers check Any first.
        /// </summary>
        private string GetDefaultMoniker(IEnumerable<IDataConnection> connections)
        {
            StringBuilder sb = new StringBuilder(20);
            foreach (var conn in connections)
            {
                var info = conn.ConnectionSupport.ServerInformation;
                string serverName;
                // Uses the server's ServerName property when supported, otherwise the connection's
                // Name.
                if (info.IsPropertySupported("ServerName"))
                {
                    serverName = (string)info.GetProperty("ServerName");
                }
                else
                {
                    serverName = conn.Name;
                }

                sb.Append(serverName).Append("_");
            }
            sb.Remove(sb.Length - 1, 1);
            return DocumentUtils.GenerateMoniker(sb.ToString(), ".ddoc");
        }

        /// <summary>
        /// Traces the exception and adds an error-list entry tied to this document and its moniker.
        /// </summary>
        private void OnErrorOccurred(object sender, EventArgs<Exception> error)
        {
            Tracer.WriteException(error.Value);
            ServiceManager.ErrorList.Add(new DocumenterError(ErrorCategory.Error, error.Value) { ErrorProvider = _document, Moniker = _document.Moniker });
        }

        /// <summary>
        /// Removes only DocumenterError entries whose exception is a DocumenterException with an
        /// ordinally equal DatabaseName; static String.Equals treats two nulls as equal.
        /// </summary>
        private void RemoveErrors(string databaseName)
        {
            ServiceManager.ErrorList.RemoveErrors(error =>
            {
                var documenterError = error as DocumenterError;
                if (documenterError == null)
                {
                    return false;
                }

                var documentationException = documenterError.GetException() as DocumenterException;
                if (documentationException == null)
                {
                    return false;
                }

                return String.Equals(databaseName, documentationException.DatabaseName, StringComparison.Ordinal);
            });
        }

        /// <summary>
        /// Activates the error list only if its window already exists; it does not create one.
        /// </summary>
        private void ShowErrorList()
        {
            if (ServiceManager.ErrorList.Window != null)
            {
                ServiceManager.ErrorList.Window.Activate();
            }
        }

        /// <summary>
        /// Accepts a selection only when it comes from this presenter's tree.
        /// </summary>
        private bool IsOwnSelection(Tuple<TreePresenter, TreeNodeViewModel> args)
        {
            return args.Item1 == _tree;
        }

        /// <summary>
        /// Accepts a check change only when it comes from this presenter's tree.
        /// </summary>
        private bool IsOwnCheck(Tuple<TreePresenter, TreeNodeViewModel> args)
        {
            return args.Item1 == _tree;
        }

        /// <summary>
        /// Accepts a link click only when it comes from this presenter's preview.
        /// </summary>
        private bool IsOwnLink(Tuple<PreviewPresenter, string> args)
        {
            return args.Item1 == _preview;
        }

        /// <summary>
        /// Accepts a completion only when its sender is this presenter's progress presenter.
        /// </summary>
        private bool IsOwnDocumentation(object sender)
        {
            return sender == _progress;
        }
    }
}
