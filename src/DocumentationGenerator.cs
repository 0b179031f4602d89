/*
 * Writes an HTML documentation site into a chosen folder from a root documentation model. Generate
 * copies the bundled Html folder from beside the executing assembly. It then makes two passes over
 * the servers collection and each included server with its descendants: the first registers a
 * relative file path for every model with a PathResourceLocator, and the second renders one page
 * per model into that path. The cover page, treeview.html and main.html are written between the
 * passes. SetDocumentationPath must be called first, and the cover page settings read from the
 * root model style every page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Html;
using Devart.SytaTor.Repository;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using DocumenterHtml2;
using DocumentUtilities;
using ResourceLocators;
using TreeViewHtml;

internal class DocumentationGenerator : DocumentGeneratorBase
{
  readonly IIocContainer _container;

  IHtmlImageProvider _imgProvider;
  PathResourceLocator _resourceLocator;
  /// <summary>
  /// Output root folder; Generate checks it with FileUtils.IsFileOrFolderPathValid before creating
  /// anything.
  /// </summary>
  string _path;

  public DocumentationGenerator(IIocContainer container)
  {
    _container = container;
  }

  public string GetDocumentationPath()
  {
    return _path;
  }

  public void SetDocumentationPath(string path)
  {
    _path = path;
  }

  public DocumentationContext Context { get; set; }

  public Task GenerateAsync(IDocModel rootModel, IProgress progress)
  {
    // Runs Generate on a task; its exceptions, apart from the cancellations Generate reports and
    // swallows, fault the returned task.
    return Task.Factory.StartNew(() => Generate(rootModel, progress));
  }

  public void Generate(IDocModel rootModel, IProgress progress)
  {
    progress.StartProgress(DocumenterSR.Generating);

    try
    {
      GenerationModel generationModel = rootModel.GetPropertyValue<GenerationModel>("CoverPage");

      // A new locator for each run, so no registrations from an earlier run remain.
      _resourceLocator = new PathResourceLocator();
      _imgProvider = _container.Resolve<IHtmlImageProvider>();

      if (!FileUtils.IsFileOrFolderPathValid(_path))
        throw new DocumenterException(DocumenterSR.ErrorDocumentationPathInvalid);

      if (!Directory.Exists(GetDocumentationPath()))
        Directory.CreateDirectory(GetDocumentationPath());

      string currDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      DocumentHelpers.CopyDirectory(Path.Combine(currDir, "Html"), GetDocumentationPath(), true);

      // Only a custom title image that exists is copied into images; the cover page refers to it
      // by file name alone.
      if (generationModel.TitleImage != GenerationModel.ProjectLogoDefault && File.Exists(generationModel.TitleImage))
        File.Copy(generationModel.TitleImage, Path.Combine(GetDocumentationPath(), "images", Path.GetFileName(generationModel.TitleImage)), true);

      if (generationModel.Included)
      {
        // Root and cover page share startpage.html, which main.html then opens in its data frame.
        _resourceLocator.RegisterRef(rootModel, String.Format("startpage.html"));
        _resourceLocator.RegisterRef(generationModel, String.Format("startpage.html"));
      }

      DocModelCollection servers = rootModel.GetMemberValue<DocModelCollection>("Servers");

      progress.CurrentValue = 0;
      progress.StartValue = 0;

      // Sets MaxValue to the number of models VisitDocModels reaches under the included servers.
      CountModels(servers, generationModel, progress);

      // Every path is registered before any page is written, since the page writers and the
      // navigation look paths up in the locator.
      RegisterModelPath(servers, generationModel, progress);

      foreach (DocModel model in servers)
      {
        // Cancellation is checked once per server; the catch below reports it and ends generation
        // without rethrowing.
        progress.CancellationToken.ThrowIfCancellationRequested();

        if (model.Included)
        {
          RegisterModelPath(model, generationModel, progress);

          DocumentHelpers.VisitDocModels(model, generationModel, progress, RegisterModelPath);
        }
      }

      if (generationModel.Included)
        GenerateCoverPage(generationModel);

      GenerateNavigation(generationModel, servers);

      GenerateModel(servers, generationModel, progress);

      foreach (DocModel model in servers)
      {
        progress.CancellationToken.ThrowIfCancellationRequested();

        if (model.Included)
        {
          GenerateModel(model, generationModel, progress);

          DocumentHelpers.VisitDocModels(model, generationModel, progress, GenerateModel);
        }
      }
    }
    catch (DocumenterException ex)
    {
      // Path errors and other documenter failures are shown on the progress, then rethrown to the
      // caller.
      progress.SetMessage(ex);
      throw;
    }
    catch (Exception ex)
    {
      // Cancellation ends the run with a message only; any other exception propagates, and finally
      // still finishes the progress.
      if (ex is TaskCanceledException || ex is OperationCanceledException)
        progress.SetMessage(ex);
      else
        throw;
    }
    finally
    {
      progress.FinishProgress();
    }
  }

  private void CountModels(IEnumerable<IDocModel> servers, GenerationModel generationModel, IProgress progress)
  {
      progress.MaxValue = 0;
      foreach (var s in servers)
      {
          if (((DocModel)s).Included)
              DocumentHelpers.VisitDocModels((DocModel)s, generationModel, progress, IncrementMaxValue);
      }
  }

  /// <summary>
  /// Builds the path relative to the output root: one folder per owner below the Root object, an
  /// extra folder named after the model when it is a collection or holds one, then the model name
  /// plus .html. A plain model Orders owned by db1, which is owned by srv under Root, gives
  /// srv/db1/Orders.html; a collection srv directly under Root gives srv/srv.html. The owner chain
  /// must reach an object of type Root.
  /// </summary>
  private string GetModelFilePath(DocModel model)
  {
      var isServer = model is DocModelCollection || model.Members.Any(m => m.Value is DocModelCollection);
      StringBuilder sb = new StringBuilder(20);
      if (isServer)
          sb.Append(DocumentHelpers.SanitizeFileName(model.Name) + Path.DirectorySeparatorChar);
      // Owners are met nearest first, so each name is inserted at the front.
      for (var owner = model.Owner; owner.ObjectType != "Root"; owner = owner.Owner)
          sb.Insert(0, DocumentHelpers.SanitizeFileName(owner.Name) + Path.DirectorySeparatorChar);
      sb.Append(DocumentHelpers.SanitizeFileName(model.Name) + ".html");
      return sb.ToString();
  }

  private void IncrementMaxValue(DocModel model, GenerationModel generationModel, IProgress progress)
  {
      progress.MaxValue++;
  }

  private void RegisterModelPath(DocModel model, GenerationModel generationModel, IProgress progress) { _resourceLocator.RegisterRef(model, GetModelFilePath(model)); }

  private void GenerateModel(DocModel model, GenerationModel generationModel, IProgress progress)
  {
      progress.CurrentValue++;
      progress.SetMessage(String.Format("{0} is being generated", model.DisplayName));
      GeneratePage(model, generationModel);
  }

  private void GeneratePage(DocModel model, GenerationModel generationModel)
  {
      // BasePath stays empty while CreatePageWriter reads the model's registered path, and it is
      // set to the page's relative base only after the file is open.
      _resourceLocator.BasePath = String.Empty;
      using (StreamWriter writer = this.CreatePageWriter(model, _path))
      {
        _resourceLocator.BasePath = GetBasePath(model);
        HtmlModelRenderer pageContentBuilder = new HtmlModelRenderer(_container);
        pageContentBuilder.ImageProvider = _imgProvider;
        pageContentBuilder.ResourceLocator = _resourceLocator;
        pageContentBuilder.Model = model;

        HtmlPageBuilder pageTemplate = new HtmlPageBuilder();
        pageTemplate.ReferenceTable = _resourceLocator;
        pageTemplate.Autor = generationModel.Author;
        pageTemplate.Copyright = generationModel.Copyright;
        // The footer holds the generation time in the cover page's date format.
        pageTemplate.FooterNote = DateTime.Now.ToString(generationModel.CreatedDateFormat);
        pageTemplate.Title = model.DisplayName;
        pageTemplate.TitleImage = _imgProvider.GetImage(model.ObjectType);
        pageTemplate.EnableBreadcrumbs = generationModel.EnableBreadcrumbs;
        pageTemplate.Header = generationModel.Header;
        pageTemplate.MainStyle = generationModel.Style;
        pageTemplate.BreadcrumbPath = DocumentHelpers.GetDocModelPath(model);
        pageTemplate.ContentBuilder = pageContentBuilder;

        pageTemplate.Build(writer);
      }
  }

  private void GenerateNavigation(GenerationModel generationModel, DocModelCollection servers)
  {
    // Its Target DATA matches the data frame name given to main.html.
    using (StreamWriter stream = File.CreateText(Path.Combine(GetDocumentationPath(), "treeview.html")))
    {
      TreeViewBuilder template =
        new TreeViewBuilder
        {
          Model = generationModel,
          Servers = servers,
          OutputDirectory = GetDocumentationPath(),
          Target = "DATA",
          ResourceLocator = _resourceLocator,
          PrimaryStyle = generationModel.Style,
          ImageProvider = _imgProvider
        };

      template.Build(stream);
    }

    using (StreamWriter stream = File.CreateText(Path.Combine(GetDocumentationPath(), "main.html")))
    {
      // With no cover page, the data frame starts with an empty source.
      ContainerPageTemplate template = new ContainerPageTemplate()
      {
        Title = generationModel.Title,
        DataSource = generationModel.Included ? _resourceLocator.GetModelRefPath(generationModel) : String.Empty,
        DataFrameName = "DATA",
        TreeSource = "treeview.html"
      };

      template.Build(stream);
    }
  }

  void GenerateCoverPage(GenerationModel coverPage)
  {
    // The cover page is rendered relative to the output root, where startpage.html is written.
    _resourceLocator.BasePath = String.Empty;

    using (StreamWriter stream = CreatePageWriter(coverPage, _path))
    {
      TitlePageBuilder template = new TitlePageBuilder();
      template.ResourceLocator = _resourceLocator;
      template.Title = coverPage.Title;
      template.Description = coverPage.Description;
      template.TitleImage = Path.GetFileName(coverPage.TitleImage);
      template.Header = coverPage.Header;
      template.Author = coverPage.Author;
      template.Style = coverPage.Style;
      template.Copyright = coverPage.Copyright;
      template.CreatedDateFormat = coverPage.CreatedDateFormat;
      template.Build(stream);
    }
  }

  /// <summary>
  /// Gives the relative prefix back to the output root for a page at its GetModelFilePath location:
  /// one .. per owner below Root, plus one for a collection's own folder, joined by slashes.
  /// srv/db1/Orders.html gives ../.., and srv/srv.html gives ..
  /// </summary>
  private string GetBasePath(DocModel model)
  {
      var isServer = model is DocModelCollection || model.Members.Any(m => m.Value is DocModelCollection);
      IDocModel owner = model.Owner;
      StringBuilder sb = new StringBuilder(10);
      while (owner.ObjectType != "Root")
      {
          if (sb.Length > 0)
              sb.Append("/");
          sb.Append("..");

          owner = owner.Owner;
      }

      if (isServer)
      {
          if (sb.Length > 0)
              sb.Append("/");
          sb.Append("..");
      }
      return sb.ToString();
  }

  private StreamWriter CreatePageWriter(DocModel model, string rootPath)
  {
    // The registered path is split on the platform separator, matching GetModelFilePath; every
    // segment but the last is a folder created under the root, and the last is the file. For
    // srv/db1/Orders.html this creates srv and srv/db1.
    string[] segments = _resourceLocator.GetModelRefPath(model).Split(Path.DirectorySeparatorChar);
    string dir = rootPath;
    for (int i = 0; i < segments.Length - 1; i++)
    {
      dir = Path.Combine(dir, segments[i]);
              if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
    }
    return File.CreateText(Path.Combine(dir, segments[segments.Length - 1]));
  }
}
