using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using DocumenterImageMapping;
using Newtonsoft.Json.Linq;
using ResourceLocators;
using TextCaching;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// A documentation tree shaped as the model builders make it, built through DocModelDirector
    /// (cover page, server SAMPLE, user database Shop with tables and an empty Views folder) and
    /// written as HTML once for the tests that read the output.
    /// </summary>
    public sealed class ShopDocumentation : IDisposable
    {
        public ShopDocumentation()
        {
            Folder = Path.Combine(Path.GetTempPath(), "html-doc-" + Guid.NewGuid().ToString("N"));
            Cache = new TextCache(new ProductConfig.ProductInfo2());
            DocModelDirector director = new DocModelDirector(Cache);
            director.Register(DbObjectType.Unknown, new Builder(owner => new GenerationModel { Title = "Shop documentation", Owner = owner }));
            director.Register(DbObjectType.Server, new Builder(BuildServer));
            Root = director.Build(new[] { new DbObjectModel(new ObjectModelName(null), null, DbObjectType.Server) });
            IIocContainer container = ServiceManager.Container.CreateChild();
            container.Register<SqlServerImageProvider, IHtmlImageProvider>();
            var generator = new DocumentationGenerator(container);
            generator.SetDocumentationPath(Folder);
            generator.Generate(Root, Progress);
        }

        public string Folder { get; private set; }
        public DocModel Root { get; private set; }
        public TextCache Cache { get; private set; }
        public Progress Progress { get; } = new Progress();

        public string Read(string path)
        {
            return File.ReadAllText(Path.Combine(Folder, path));
        }

        private IDocModel BuildServer(IDocModel owner)
        {
            DocModel server = new DocModel("Server") { Name = "SAMPLE", Owner = owner };
            DocModel shop = new DocModel("Database") { Name = "Shop" };
            AddCollection(server, "SystemDatabases");
            AddCollection(server, "UserDatabases", shop);
            DocModel customer = Table("dbo.Customer", "CREATE TABLE dbo.Customer (Id int NOT NULL)", "Id", "Name");
            DocModel order = Table("dbo.Order", "CREATE TABLE dbo.[Order] (CustomerId int NULL)", "Id", "CustomerId");
            DocModel archive = Table("dbo.Archive", "CREATE TABLE dbo.Archive (Id int)", "Id");
            archive.Included = false;
            order.AddMember(new IncludableProperty("DependsOn", new List<IDocModel> { customer, archive }, PresentationType.References, true, DocumenterSR.PropertyNameDependsOn));
            AddCollection(shop, "Tables", customer, order, archive);
            AddCollection(shop, "Views");
            var collections = new List<IDocModelCollection>();
            DocModelUtils.ExtractCollections(collections, shop);
            shop.AddMember(new Property("ObjectTypes", collections, PresentationType.Collection, true, DocumenterSR.ObjectTypes));
            server.AddMember(new IncludableProperty("Databases", new List<DocModel> { shop }, PresentationType.Short, true, DocumenterSR.PropertyNameDatabases));
            var properties = new IncludableList<IProperty>(1) { new IncludableProperty("ProductVersion", "16.0", PresentationType.Detailed, "Version") };
            server.AddMember(new IncludableProperty("ServerProperties", properties, PresentationType.Standard, true, DocumenterSR.Properties));
            return server;
        }

        private DocModel Table(string name, string sql, params string[] columns)
        {
            DocModel table = new DocModel("Table") { Name = name };
            table.AddProperty(new IncludableProperty("RowsCount", 3, PresentationType.Text, "Row Count"));
            table.AddMember(new IncludableProperty("Description", "Rows of " + name, PresentationType.Html, "Description"));
            var columnModels = new IncludableList<IDocModel>(columns.Length);
            foreach (string column in columns)
            {
                DocModel model = new DocModel("Column") { Name = column, Owner = table };
                ((Property)model.GetProperty("Name")).Visible = true;
                model.AddProperty(new IncludableProperty("DataType", "int", PresentationType.ModelReferenceKey, "Data Type"));
                columnModels.Add(model);
            }
            table.AddMember(new IncludableProperty("Columns", columnModels, PresentationType.Model, true, "Columns"));
            IProperty script = new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript);
            script.Value = new CachedText(Cache, script, sql);
            table.AddMember(script);
            return table;
        }

        private static void AddCollection(DocModel parent, string name, params IDocModel[] objects)
        {
            var collection = new DocModelCollection { Name = name, DisplayName = name, Owner = parent };
            collection.AddObjects(objects, DocumenterSR.Objects, PresentationType.Group);
            parent.AddMember(new IncludableProperty(name, collection, PresentationType.Text, false, name));
        }

        public void Dispose()
        {
            Cache.Clear();
            Directory.Delete(Folder, true);
        }

        private sealed class Builder : IModelBuilder
        {
            private readonly Func<IDocModel, IDocModel> build;

            public Builder(Func<IDocModel, IDocModel> build)
            {
                this.build = build;
            }

            public IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext builderContext)
            {
                return build(owner);
            }

            public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
            {
            }
        }
    }

    /// <summary>
    /// Records what the generator reports.
    /// </summary>
    public sealed class Progress : IProgress
    {
        public CancellationToken CancellationToken { get; set; }
        public int CurrentValue { get; set; }
        public int MaxValue { get; set; }
        public int StartValue { get; set; }
        public List<string> Messages { get; } = new List<string>();
        public int Finished { get; private set; }

        public void StartProgress(string message) { Messages.Add(message); }
        public void FinishProgress() { Finished++; }
        public void SetMessage(string message) { Messages.Add(message); }
        public void SetMessage(Exception exception) { Messages.Add(exception.Message); }
    }

    /// <summary>
    /// The HTML documentation: the generated folder, the tree's data, the page content by
    /// presentation. The shell's container is shared with the studio tests.
    /// </summary>
    [Collection("Studio")]
    public class HtmlDocumentationTests : IClassFixture<ShopDocumentation>
    {
        private const string Tables = "Servers/SAMPLE/UserDatabases/Shop/Tables/";
        private readonly ShopDocumentation shop;

        public HtmlDocumentationTests(ShopDocumentation shop)
        {
            this.shop = shop;
        }

        [Fact]
        public void GenerateWritesLinkedPagesWithTheirAssets()
        {
            string order = shop.Read(Tables + "dbo.Order.html");
            string[] pages = Directory.GetFiles(shop.Folder, "*.html", SearchOption.AllDirectories);

            Assert.Contains(Path.Combine(shop.Folder, Tables + "dbo.Customer.html"), pages);
            Assert.DoesNotContain(Path.Combine(shop.Folder, Tables + "dbo.Archive.html"), pages);
            Assert.Matches("<frame src=\"treeview.html\"[^<>]* name=\"TREE\">", shop.Read("main.html"));
            Assert.Contains("src=\"startpage.html\"", shop.Read("main.html"));
            Assert.Contains("Shop documentation", shop.Read("startpage.html"));
            Assert.Contains("<td>CustomerId</td><td>int</td>", order);
            Assert.Contains("<font color=\"Blue\">CREATE</font>", order);
            Assert.Contains("btn-clipboard", order);
            Assert.Contains(">dbo.Customer</span></a>", order);
            Assert.Contains("<span class=\"text-muted\">dbo.Archive</span>", order);
            Assert.Equal(new[] { DocumenterSR.Generating }, shop.Progress.Messages.Take(1));
            Assert.Equal(1, shop.Progress.Finished);
            // Every page's scripts, styles, images and links, and the tree's, are files of the output.
            foreach (string page in pages.Concat(new[] { Path.Combine(shop.Folder, "scripts", "treeview-data.js") }))
            {
                string folder = page.EndsWith(".js") ? shop.Folder : Path.GetDirectoryName(page);
                foreach (Match link in Regex.Matches(File.ReadAllText(page), "(?:src|href|icon)\"?[=:] ?\"([^\"#]+)\""))
                    Assert.True(File.Exists(Path.Combine(folder, link.Groups[1].Value)), page + " refers to a missing " + link.Groups[1].Value);
            }
        }

        [Fact]
        public void TreeDataListsIncludedObjectsAndSkipsEmptyFolders()
        {
            string script = shop.Read("scripts/treeview-data.js");
            JArray data = JArray.Parse(Regex.Match(script, "var data = (.*);").Groups[1].Value);
            JToken server = data[2];
            JToken database = server["nodes"].Single()["nodes"].Single();

            Assert.Equal(new[] { "Cover Page", "Servers", "SAMPLE" }, data.Select(n => (string)n["text"]));
            Assert.Equal("startpage.html", (string)data[0]["href"]);
            Assert.Equal("UserDatabases", (string)server["nodes"][0]["text"]);
            Assert.Equal("Shop", (string)database["text"]);
            Assert.Equal(new[] { "Tables" }, database["nodes"].Select(n => (string)n["text"]));
            Assert.Equal(new[] { "dbo.Customer", "dbo.Order" }, database["nodes"][0]["nodes"].Select(n => (string)n["text"]));
            Assert.Equal("images/table.svg", (string)database["nodes"][0]["nodes"][0]["icon"]);
            Assert.All(data.Descendants().OfType<JObject>(), n => Assert.Equal("DATA", (string)n["target"]));
        }

        [Fact]
        public void RendererPresentsMembersByPresentationAndLeavesOutHiddenOnes()
        {
            DocModel customer = shop.Root.GetMemberValue<DocModelCollection>("Servers").Single().GetMemberValue<DocModelCollection>("UserDatabases")
                .Single().GetMemberValue<DocModelCollection>("Tables").First() as DocModel;
            DocModel model = new DocModel("Table") { Name = "dbo.T" };
            var settings = new IncludableList<IProperty>(2) { new IncludableProperty("Ansi", true, PresentationType.Detailed, "ANSI"), new IncludableProperty("Gone", 1, PresentationType.Detailed, "Gone") { Included = false } };
            model.AddMember(new IncludableProperty("Settings", settings, PresentationType.NameValueCollection, true, "Settings"));
            model.AddMember(new Property("Hidden", "hidden text", false));
            model.AddMember(new IncludableProperty("Excluded", "excluded text", PresentationType.Text, "Excluded") { Included = false });
            model.AddMember(new Property("Sections", new[] { "sections" }, PresentationType.SelfAuxiliary, true, "Sections"));
            model.AddMember(new IncludableProperty("Uses", new List<IDocModel> { customer }, PresentationType.Link, true, "Uses"));
            model.AddMember(new IncludableProperty("Files", new List<IDocModel> { new DocModel("DatabaseFile") { Name = "shop.mdf", Owner = model } }, PresentationType.List, true, "Files"));
            var locator = new PathResourceLocator();
            locator.RegisterRef(customer, "Customer.html");
            StringWriter output = new StringWriter();

            new HtmlModelRenderer(ServiceManager.Container) { Model = model, ResourceLocator = locator, ImageProvider = new SqlServerImageProvider() }.Build(output);
            string html = output.ToString();

            Assert.Contains("<th>ANSI</th><td>True</td>", html);
            Assert.DoesNotContain("Gone", html);
            Assert.DoesNotContain("hidden text", html);
            Assert.DoesNotContain("excluded text", html);
            Assert.DoesNotContain("sections", html);
            Assert.Contains("<a href=\"Customer.html\" data-mapping-enabled=\"true\"><span>dbo.Customer</span></a>", html);
            // Models without pages of their own are not linked: they are shown in a table.
            Assert.Contains("<tr><th>Name</th></tr>", html);
            Assert.Contains("<tr><td>shop.mdf</td></tr>", html);
        }
    }
}
