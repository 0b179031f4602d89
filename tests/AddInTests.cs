using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AddInHost;
using Devart.Shell;
using Devart.SytaTor.Documenter.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// The add-in in the example's IDE: its menu on explorer nodes and its click.
    /// </summary>
    [Collection("Studio")]
    public class AddInTests
    {
        [Fact]
        public void MenuIsOnDatabaseNodesOnlyAndEachClickTriesToCreateTheServiceClient()
        {
            Ide ide = new Ide { SelectedNode = new ExplorerNode { NodeType = NodeType.Database, DatabaseName = "Shop", ConnectionString = "Data Source=SAMPLE;Initial Catalog=Shop" } };
            new DocumenterIntegrationModule().Start(ide);
            ToolStripMenuItem documenter = ide.OpenMenu().Items.OfType<ToolStripMenuItem>().Single();
            ErrorReports reports = new ErrorReports();
            ServiceManager.AddService(typeof(IErrorReportService).GUID, reports);
            documenter.DropDownItems[0].PerformClick();
            documenter.DropDownItems[0].PerformClick();
            ide.SelectedNode = new ExplorerNode { NodeType = NodeType.Table, DatabaseName = "Shop" };

            Assert.Equal("Documenter", documenter.Text);
            Assert.Equal(new[] { "New Documenter..." }, documenter.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Empty(ide.OpenMenu().Items);
            // Each click creates the service client (here its COM activation fails); the failure
            // goes to the error handler and the client stays uncreated, so the next click tries again.
            Assert.Equal(2, reports.Count);
            Assert.All(reports, exc => Assert.Contains("WcfServiceClient..ctor", exc.StackTrace));
        }

        private sealed class ErrorReports : List<Exception>, IErrorReportService
        {
            public void ReportError(Exception exc) { Add(exc); }
        }
    }
}
