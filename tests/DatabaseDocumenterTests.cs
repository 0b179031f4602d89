using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Compare;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using DocumenterImageMapping;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// Documenting a database: servers loaded and databases described through DatabaseDocumenter
    /// with the services the SQL Server module registers, then written as HTML.
    /// </summary>
    [Collection("SQL Server root")]
    public class DatabaseDocumenterTests
    {
        /// <summary>
        /// The included flags of a document.
        /// </summary>
        private sealed class IncludedSection : Dictionary<string, bool>, IIncludedSection
        {
            public void AddIncluded(string uid, bool includedState) { this[uid] = includedState; }
            public void RemoveIncluded(string uid) { Remove(uid); }
        }

        /// <summary>
        /// A container with the services the SQL Server module's IocModuleRegistration registers
        /// (its file, which also holds the module, is not in the build yet), the repository's and
        /// the comparison's.
        /// </summary>
        private static IIocContainer Container()
        {
            IIocContainer container = ServiceManager.Container.CreateChild();
            new RepositoryRegistration().Register(container);
            new CompareRegistration().Register(container);
            container.Register<App.ServerReaders.ServerReaderProvider, IServerReaderProvider>("DocumenterReaderProvider");
            container.Register<ModelBuilders.ModelDirector, DocModelDirector>();
            container.RegisterSingletone<SqlServerImageProvider, IHtmlImageProvider>();
            container.RegisterSingletone<DatabaseValidation.DatabaseStatusValidator, DocModelUtils>();
            container.RegisterSingletone<SourceDecryptor, ISourceDecryptor>();
            return container;
        }

        private static async Task<DocModel> Document(IIocContainer container, string connectionString, string database, IncludedSection section, Progress progress)
        {
            var documenter = new DatabaseDocumentation.DatabaseDocumenter(container, new TextCache(new ProductConfig.ProductInfo2()));
            documenter.ErrorOccurred += (sender, e) => progress.SetMessage(e.Value);
            documenter.InitializeControllers(new IDataConnection[] { new DataConnection(Constants.SqlProviderId, connectionString) });
            DocModel root = await documenter.BuildModelAsync(section, new IProgress[] { progress });
            IDocModel model = root.GetMemberValue<DocModelCollection>("Servers").SelectMany(s => s.GetMemberValue<DocModelCollection>("UserDatabases")).Single(d => d.Name == database);
            section.AddIncluded(UidHelper.CreateUid(model), true);
            ((DocModel)model).Included = true;
            await documenter.DescribeAsync(DocModelUtils.GetDatabasesForDocumentation(root).ToArray(), section, progress);
            documenter.DisposeControllers();
            return root;
        }

        [Fact]
        public async Task SampleShopIsDocumented()
        {
            Environment.SetEnvironmentVariable("DOCUMENTER_SQLSERVER_ROOT", Path.GetFullPath("../../../../stubs/SampleServers"));
            IIocContainer container = Container();
            Progress progress = new Progress();
            DocModel root = await Document(container, "Data Source=SAMPLE;Initial Catalog=Shop;User ID=sa;Password=Sample.2012", "Shop", new IncludedSection(), progress);
            string folder = "/tmp/shopdoc";
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            var generator = new DocumentationGenerator(container);
            generator.SetDocumentationPath(folder);
            generator.Generate(root, progress);
            File.WriteAllLines("/tmp/shopdoc.log", progress.Messages);
            Environment.SetEnvironmentVariable("DOCUMENTER_SQLSERVER_ROOT", null);
        }
    }
}
