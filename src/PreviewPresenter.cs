using System;
using System.IO;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Documenter;
using DocumenterHost;
using DocumenterHtml2;
using DocumentUtilities;
using Preview;
using ResourceLocators;

/// <summary>
/// Shows the page of the selected model in the preview, as the HTML generator writes it, with
/// the document's style; a link followed in the page is published with the uid it names, for
/// the tree to select. As the progress host it shows the progress panel over the page while a
/// load, a description or a generation runs.
/// </summary>
internal class PreviewPresenter : IProgressHost, IDisposable
{
  private readonly PreviewControl control;
  private readonly Devart.Cef.WebBrowser browser;
  private readonly DesignDocument document;
  private DocModel model;
  private Control listener;

  public PreviewPresenter(PreviewControl control, DesignDocument document)
  {
    this.control = control;
    this.document = document;
    browser = control.GetWebBrowser();
    browser.BeforeBrowse += OnBeforeBrowse;
  }

  public DocModel Model
  {
    get { return model; }
    set
    {
      model = value;
      Refresh();
    }
  }

  /// <summary>
  /// True while the progress panel is shown.
  /// </summary>
  public bool HasHandle
  {
    get { return listener != null; }
  }

  public string GetMoniker()
  {
    return document.Moniker;
  }

  public void AddListener(Control listener)
  {
    this.listener = listener;
    listener.Dock = DockStyle.Fill;
    listener.Visible = true;
    if (listener.Parent != control)
      control.Controls.Add(listener);
    listener.BringToFront();
  }

  public void RemoveListener(Control listener)
  {
    control.Controls.Remove(listener);
    this.listener = null;
  }

  /// <summary>
  /// Writes the page again, e.g. in another style.
  /// </summary>
  public void Reload()
  {
    Refresh();
  }

  public void Refresh()
  {
    if (model == null)
    {
      Clear();
      return;
    }
    StringWriter html = new StringWriter();
    GenerationModel settings = document.GetSettings();
    IHtmlImageProvider images = document.GetIocContainer().Resolve<IHtmlImageProvider>();
    PathResourceLocator locator = new PathResourceLocator();
    if (model is GenerationModel)
    {
      new TitlePageBuilder
      {
        ResourceLocator = locator,
        Title = settings.Title,
        Description = settings.Description,
        TitleImage = Path.GetFileName(settings.TitleImage),
        Header = settings.Header,
        Author = settings.Author,
        Style = settings.Style,
        Copyright = settings.Copyright,
        CreatedDateFormat = settings.CreatedDateFormat
      }.Build(html);
    }
    else
    {
      new HtmlPageBuilder
      {
        ReferenceTable = locator,
        Autor = settings.Author,
        Copyright = settings.Copyright,
        FooterNote = DateTime.Now.ToString(settings.CreatedDateFormat),
        Title = model.DisplayName,
        TitleImage = images.GetImage(model.ObjectType),
        EnableBreadcrumbs = settings.EnableBreadcrumbs,
        Header = settings.Header,
        MainStyle = settings.Style,
        BreadcrumbPath = DocumentHelpers.GetDocModelPath(model),
        ContentBuilder = new HtmlModelRenderer(document.GetIocContainer()) { ImageProvider = images, ResourceLocator = locator, Model = model }
      }.Build(html);
    }
    control.ShowHtml(html.ToString());
  }

  public void Clear()
  {
    model = null;
    control.ShowHtml(string.Empty);
  }

  public void Dispose()
  {
    // Called also after the control was disposed, when a load had to stop first.
    browser.BeforeBrowse -= OnBeforeBrowse;
  }

  /// <summary>
  /// The preview's pages link to the uids of the models.
  /// </summary>
  private void OnBeforeBrowse(object sender, Devart.Cef.BeforeBrowseEventArgs e)
  {
    e.Cancel = true;
    ServiceManager.Events.GetEvent<TreeNodeEvents>().Publish(Tuple.Create(this, e.Url));
  }
}
