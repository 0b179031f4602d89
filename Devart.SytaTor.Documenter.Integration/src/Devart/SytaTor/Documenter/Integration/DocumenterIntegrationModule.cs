/*
 * Connects the documenter to Visual Studio through the integration framework. The module builds a
 * DocumenterShell from the host's DTE2 automation object and a product-info object. On Start, the
 * shell registers its service provider and an error-report helper, runs the trial check, and then
 * adds a Documenter menu with one submenu item to Database nodes in the database explorer.
 * Clicking that item creates a COM-activated service client on first use and keeps it for later
 * clicks. It then asks the client to generate documentation for the selected node's connection
 * string and database name.
 */
using System;
using System.Drawing;

using Devart.SytaTor.Integration;
using Devart.Shell;
using EnvDTE80;
using System.Windows.Forms;
using Devart.SytaTor.Documenter.Integration.Resources;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Wcf;
using SytaTorWcf;

namespace Devart.SytaTor.Documenter.Integration
{
    public class DocumenterIntegrationModule : IntegrationModuleBase
    {
        protected override ShellBase CreateShell(IIntegratedServiceProvider serviceProvider)
        {
            DTE2 dte = serviceProvider.GetService<DTE2>();
            // The product info and the DTE2 object travel together in AddInInitParameters, which
            // the shell hands to its base constructor.
            AddInInitParameters initParams = new AddInInitParameters((IProductInfo)new DocumenterProductSource.AboutDocumenter(), dte);

            return new DocumenterShell(initParams, serviceProvider);
        }

        protected override void FillCommandMap(CommandMap commandMap)
        {
        }
    }

    public class DocumenterShell : AddInShellBase
    {
        public DocumenterShell(AddInInitParameters initParams, IIntegratedServiceProvider serviceProvider)
            : base(initParams, serviceProvider)
        {
        }

        /// <summary>
        /// Holds the client after the first successful click. It stays null if creation failed, so
        /// the next click tries again.
        /// </summary>
        WcfServiceClient documenterFeatures;

        protected override string RootConfigurationFile
        {
            get { return String.Empty; }
        }

        protected override bool NeedNavigation
        {
            get { return false; }
        }

        public override void Start()
        {
            // Both services are registered under their interface GUIDs before the error handler,
            // trial check and menu setup run.
            ServiceManager.AddService(typeof(IIntegratedServiceProvider).GUID, serviceProvider);
            UnhandledExceptionAddInHelper helper = new UnhandledExceptionAddInHelper();
            ServiceManager.AddService(typeof(IErrorReportService).GUID, helper);

            helper.AddErrorHandler(new AddInErrorHandler(this));
            TrialChecks.Check();
            this.SetupUI();
        }

        public override void SetupUI()
        {
            Bitmap app = Resource.AddInApp;

            IObjectExplorerMenuHandler handler = GetExplorerMenuHandler();
            // The root item is offered only on Database nodes, and the submenu item below hangs
            // under it.
            IDbExplorerMenuItem rootMenuItem = handler.AddMenuItem("Documenter", app, Devart.SytaTor.Integration.Interfaces.NodeType.Database, null);

            Bitmap resIcon = Resource.AddInApp;
            handler.AddSubMenuItem(rootMenuItem, "New Documenter...", resIcon, (sender, e) =>
            {
                if (documenterFeatures == null)
                {
                    // On InvalidComObjectException the message is shown and the click ends with
                    // the field still null.
                    try
                    {
                        documenterFeatures = new WcfServiceClient(new Guid("DA43DA12-B043-4496-8824-48B4574418E5"));
                    }
                    catch (System.Runtime.InteropServices.InvalidComObjectException ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
                IDbExplorerNode node = GetExplorerHelper().GetSelectedNode();
                // Nothing happens without a selected node. Otherwise the node must also implement
                // IDbExplorerNodeConnectionProperties, and the service must implement
                // IDocumenterFeature, or the casts throw InvalidCastException.
                if (node != null)
                {
                    ((IDocumenterFeature)documenterFeatures.GetService()).GenerateDocumentation(((IDbExplorerNodeConnectionProperties)node).ConnectionString, node.DatabaseName);
                }
            });
            handler.Start();
        }
    }
}
