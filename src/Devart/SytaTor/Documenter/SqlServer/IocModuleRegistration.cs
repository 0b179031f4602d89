/*
 * Registers the SQL Server documenter's implementations against their service types in an IoC
 * container builder, and declares the module that ties them to the SQL provider id. Register pairs
 * each concrete type with the type it is resolved as. Most pairs go through RegisterSingletone,
 * while the reader provider and the model director go through Register, the reader provider under
 * the name "DocumenterReaderProvider". Module passes Constants.SqlProviderId to its
 * DocumenterModule base and leaves Attach to the base class.
 */
using Devart.SytaTor.Data.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer;
using Devart.SytaTor.Repository;
using Devart.Shell;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Documenter.SqlServer
{
    class IocModuleRegistration : IIocModuleRegistration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(IIocContainerBuilder builder)
        {
            builder.RegisterSingletone<global::ConnectionPrompts.ConnectionController, IConnectionController>();
            builder.Register<global::App.ServerReaders.ServerReaderProvider, IServerReaderProvider>("DocumenterReaderProvider");
            builder.Register<global::ModelBuilders.ModelDirector, DocModelDirector>();
            builder.RegisterSingletone<global::DocumenterImageMapping.SqlServerImageProvider, IHtmlImageProvider>();


            builder.RegisterSingletone<global::DescriptionSaveController, IDescriptionSaveController>();
            builder.RegisterSingletone<global::ViewModelFactories.ViewModelFactory, IViewModelFactory>();
            builder.RegisterSingletone<global::DocumenterTreeBuilding.DocumentTreeBuilder, IDocumentTreeBuilder>();
            builder.RegisterSingletone<global::DatabaseTreeBuilder, IDatabaseTreeBuilder>();
            builder.RegisterSingletone<global::DatabaseValidation.DatabaseStatusValidator, DocModelUtils>();
            builder.RegisterSingletone<global::SourceDecryptor, ISourceDecryptor>();
        }
    }

    [Guid("D7EBBBA9-8EBF-47F7-8913-FF0EDE37C704")]
    public class Module : DocumenterModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Module()
            : base(Constants.SqlProviderId)
        {
        }

        /// <summary>
        /// Overrides Attach only to call the base implementation, so attaching behaves exactly as
        /// in DocumenterModule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Attach()
        {
            base.Attach();
        }
    }
}
