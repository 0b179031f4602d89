/*
 * Hosts an embedded web browser that fills the control and shows HTML strings passed to ShowHtml.
 * It also answers find requests by forwarding them to a BrowserTextSearch built on that same
 * browser in the constructor. Most search members only pass through to that helper. Replace
 * operations change nothing. Keystrokes from the page go to the shell's shortcut handling unless
 * an editable field has focus.
 */
namespace Preview
{
    using BrowserSearch;
    using Devart.Shell;
    using Devart.Shell.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    internal class PreviewControl : ScalableControl, ITextSearchProvider, ISearchable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreviewControl()
        {
            // InitializeComponent must come first: it creates browserHost, and GetWebBrowser reads
            // browserHost.WebBrowser, which the following lines use.
            this.InitializeComponent();
            this.textSearch = new BrowserTextSearch(this.GetWebBrowser());
            this.GetWebBrowser().DisableNextBackButtonNavigation = true;
            // The browser raises these events, so they are wired once here and live as long as
            // browserHost.
            this.GetWebBrowser().BeforeContextMenu += new EventHandler<Devart.Cef.BeforeContextMenuEventArgs>(this.OnBeforeContextMenu);
            this.GetWebBrowser().PreKeyEvent += new EventHandler<Devart.Cef.KeyboardEventArgs>(this.OnPreKeyEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public PreviewPresenter GetPresenter()
        {
            return this.presenter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetPresenter(PreviewPresenter value)
        {
            this.presenter = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public Devart.Cef.WebBrowser GetWebBrowser()
        {
            // browserHost is null after Dispose, so calling this afterwards throws
            // NullReferenceException.
            return this.browserHost.WebBrowser;
        }

        public int ItemCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // SearchTarget is textSearch, which the constructor sets; the null check yields 0
                // rather than throwing if no helper is present.
                if (this.SearchTarget == null)
                {
                    return 0;
                }
                return this.SearchTarget.ItemCount;
            }
        }

        public ITextSearchProvider NextTarget
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null means no further search target is chained after this control.
                return null;
            }
        }

        public ITextSearchProvider SearchTarget
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textSearch;
            }
        }

        public FindReplaceOperations SupportedOperations
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textSearch.SupportedOperations;
            }
        }

        public string Moniker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Depends on SetPresenter having been called first; with no presenter this throws
                // NullReferenceException.
                return this.GetPresenter().GetMoniker();
            }
        }

        public string DocumentView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textSearch.DocumentView;
            }
        }

        public Guid EditorFactoryId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textSearch.EditorFactoryId;
            }
        }

        public string CurrentText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textSearch.CurrentText;
            }
        }

        public ITargetSelection TargetSelection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textSearch.TargetSelection;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowHtml(string html)
        {
            // The HTML is loaded as a string and associated with StartUrl, which
            // InitializeComponent sets to about:blank, so no page is fetched.
            this.browserHost.WebBrowser.LoadString(html, this.browserHost.WebBrowser.StartUrl);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBeforeContextMenu(object sender, Devart.Cef.BeforeContextMenuEventArgs e)
        {
            // Clearing the menu model leaves no entries, so right-clicking the page offers no
            // browser menu items.
            e.Model.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Find(IFindReplaceParameters parameters)
        {
            return this.textSearch.Find(parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FindNext()
        {
            return this.textSearch.FindNext();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FindAll(IFindReplaceParameters parameters, ISearchResultSet resultSet)
        {
            return this.textSearch.FindAll(parameters, resultSet);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HighlightMatch(TextSpan span)
        {
            this.textSearch.HighlightMatch(span);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int MarkAll(IFindReplaceParameters parameters, bool mark)
        {
            return this.textSearch.MarkAll(parameters, mark);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReplaceCurrent(IFindReplaceParameters parameters)
        {
            // No text is changed; false is returned without consulting textSearch.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet resultSet)
        {
            // Nothing is replaced; -1 is returned directly, unlike the other search members, which
            // defer to textSearch.
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToResult(ISearchResult searchResult)
        {
            this.textSearch.GoToResult(searchResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackResults(IList<ISearchResult> results)
        {
            this.textSearch.TrackResults(results);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPreKeyEvent(object sender, Devart.Cef.KeyboardEventArgs e)
        {
            // The shortcut service may not implement IKeyboardProcessor, in which case the cast
            // yields null and the key is ignored here.
            IKeyboardProcessor processor = ServiceManager.Shortcuts as IKeyboardProcessor;
            // When focus is in an editable field of the page, keys are left to the page so typing
            // there does not trigger shell shortcuts.
            if (processor != null && !e.Event.FocusOnEditableField)
            {
                processor.ProcessKey(e.Event.WindowsKeyCode, e.Event.NativeKeyCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }
                if (this.browserHost != null)
                {
                    // browserHost is also in Controls; nulling the field after disposing makes
                    // repeated Dispose calls skip it.
                    this.browserHost.Dispose();
                    this.browserHost = null;
                }
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {

            this.browserHost = new Devart.Cef.WinForms.BrowserHost();
            this.SuspendLayout();
            // browser
            this.browserHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserHost.Location = new System.Drawing.Point(0, 0);
            this.browserHost.Name = "browser";
            this.browserHost.Size = new System.Drawing.Size(801, 732);
            this.browserHost.StartUrl = "about:blank";
            this.browserHost.TabIndex = 0;
            // PreviewView
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browserHost);
            this.Name = "PreviewView";
            this.Size = new System.Drawing.Size(801, 732);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shared by all search members; created in the constructor against the same browser
        /// instance that browserHost holds.
        /// </summary>
        private BrowserTextSearch textSearch;
        /// <summary>
        /// Set from outside through SetPresenter; only Moniker reads it.
        /// </summary>
        private PreviewPresenter presenter;
        private IContainer components;
        /// <summary>
        /// Created in InitializeComponent, docked to fill the control, and disposed in Dispose.
        /// </summary>
        private Devart.Cef.WinForms.BrowserHost browserHost;
    }
}
