/*
 * Adapts an embedded browser control to a find/replace interface that offers plain searching and
 * nothing else. Find and FindAll both start a new search through browser.Find, with case
 * sensitivity read from the option flags, and store the parameters so FindNext can repeat the same
 * pattern. Replace, mark and result-navigation members throw NotSupportedException, and the text
 * and geometry properties return empty or fixed values. Find or FindAll must run before FindNext,
 * because FindNext reads the stored parameters.
 */
using Devart.Shell;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace BrowserSearch {

  class BrowserTextSearch : ITextSearchProvider, ISearchable, ITargetSelection {

    private Devart.Cef.WebBrowser browser;
    /// <summary>
    /// Written by Find and FindAll and read by FindNext. It stays null until one of those two runs.
    /// </summary>
    private IFindReplaceParameters lastParameters;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BrowserTextSearch(Devart.Cef.WebBrowser browser) {
      this.browser = browser;
    }

    public Rectangle ContentRect {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Rectangle.Empty; }
    }

    public string CurrentText {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return string.Empty; }
    }

    public string DocumentView {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return "PageDesign"; }
    }

    public Guid EditorFactoryId {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Guid.Empty; }
    }

    public bool IsEmpty {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return false; }
    }

    public int ItemCount {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return 0; }
    }

    public string Moniker {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// No further target follows this one. SearchTarget and TargetSelection return this object
    /// itself, so one instance serves as provider, searchable and selection.
    /// </summary>
    public ITextSearchProvider NextTarget {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return null; }
    }

    public Rectangle ScreenRect {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Rectangle.Empty; }
    }

    public ITextSearchProvider SearchTarget {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return this; }
    }

    /// <summary>
    /// Only Find is advertised, matching the replace, mark and result members below that throw.
    /// </summary>
    public FindReplaceOperations SupportedOperations {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FindReplaceOperations.Find; }
    }

    public ITargetSelection TargetSelection {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return this; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Find(IFindReplaceParameters parameters) {
      lastParameters = parameters;
      // Masking leaves only the CaseSensitive bit, so other option flags set alongside it do not
      // change the result.
      var caseSensitive = (lastParameters.Options & FindReplaceOptions.CaseSensitive) == FindReplaceOptions.CaseSensitive;
      // Starts a fresh search with the last argument false, where FindNext passes true. The method
      // returns true in every case.
      browser.Find(0, parameters.Pattern, true, caseSensitive, false);
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results) {
      lastParameters = parameters;
      var caseSensitive = (lastParameters.Options & FindReplaceOptions.CaseSensitive) == FindReplaceOptions.CaseSensitive;
      // Makes the same call as Find, so a find-all request here searches the page the same way a
      // single find does.
      browser.Find(0, parameters.Pattern, true, caseSensitive, false);
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FindNext() {
      var caseSensitive = (lastParameters.Options & FindReplaceOptions.CaseSensitive) == FindReplaceOptions.CaseSensitive;
      // Reuses the stored pattern and case flag and passes true as the last argument to continue
      // the earlier search.
      browser.Find(0, lastParameters.Pattern, true, caseSensitive, true);
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GoToResult(ISearchResult searchResult) {
      // Result navigation is not offered, consistent with SupportedOperations.
      throw new NotSupportedException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HighlightMatch(TextSpan span) {
      throw new NotSupportedException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int MarkAll(IFindReplaceParameters parameters, bool windowOnly) {
      throw new NotSupportedException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results) {
      throw new NotSupportedException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ReplaceCurrent(IFindReplaceParameters parameters) {
      throw new NotSupportedException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrackResults(IList<ISearchResult> results) {
      throw new NotSupportedException();
    }
  }
}
