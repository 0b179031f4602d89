using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Documenter.ViewModel;
using DocumenterHost;

namespace Documenter.Tests
{
    /// <summary>
    /// A running studio's documentation screen as a user works it: waits on the UI thread, finds
    /// its controls, and checks and selects tree nodes as the tree control tells its presenter.
    /// </summary>
    internal static class DocumentationScreen
    {
        public const string Sa = "Data Source=SAMPLE;User ID=sa;Password=Sample.2012";

        /// <summary>
        /// The probe's first value other than null or false, asked on the UI thread.
        /// </summary>
        public static T WaitFor<T>(RunningStudio studio, Func<T> probe)
        {
            for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(20))
            {
                T value = studio.Invoke(probe);
                if (value != null && !Equals(value, false))
                    return value;
            }
            throw new TimeoutException();
        }

        public static void Run(RunningStudio studio, Action action)
        {
            studio.Invoke(() => { action(); return 0; });
        }

        /// <summary>
        /// Starts the action without waiting, for one that shows a dialog.
        /// </summary>
        public static void Start(RunningStudio studio, Action action)
        {
            studio.Shell.MainForm.BeginInvoke(action);
        }

        public static T Form<T>(RunningStudio studio, Func<T, bool> match = null) where T : Form
        {
            return WaitFor(studio, () => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f))));
        }

        public static IEnumerable<Control> All(Control control)
        {
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));
        }

        public static T Find<T>(Control root, string name = null) where T : Control
        {
            return All(root).OfType<T>().FirstOrDefault(c => name == null || c.Name == name);
        }

        public static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        /// <summary>
        /// The documentation of SAMPLE, opened by the Documenter command as the service asks for
        /// it, with the database checked, once loaded.
        /// </summary>
        public static DesignDocument Open(RunningStudio studio, string database, string connectionString = Sa)
        {
            IDataConnection connection = ServiceManager.GetService<IDataConnectionService>().AddConnection(Constants.SqlProviderId, connectionString);
            Run(studio, () => ServiceManager.Commands.InvokeCommand("Documenter", "Documenter", Tuple.Create(connection, database)));
            return Loaded(studio);
        }

        /// <summary>
        /// The open documentation once its tree is loaded and no progress is shown.
        /// </summary>
        public static DesignDocument Loaded(RunningStudio studio)
        {
            return WaitFor(studio, () => ServiceManager.Documents.OpenDocuments.OfType<DesignDocument>()
                .FirstOrDefault(d => Tree(d).IsLoaded() && Find<ProgressControl>(d.Control) == null));
        }

        public static TreePresenter Tree(DesignDocument document)
        {
            var view = Find<Devart.SytaTor.Documenter.Views.TreeView>(document.Control);
            return (TreePresenter)view.GetType().GetField("presenter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        }

        public static TreeNodeViewModel Node(DesignDocument document, string text)
        {
            return Tree(document).GetNodes().First(n => n.Text == text);
        }

        /// <summary>
        /// Selects the database and waits until it is described.
        /// </summary>
        public static void Describe(RunningStudio studio, DesignDocument document, string database)
        {
            Run(studio, () => Tree(document).NavigateTo(Node(document, database).Uid));
            WaitFor(studio, () => Node(document, database).Nodes.Count > 0 && Find<ProgressControl>(document.Control) == null);
        }

        /// <summary>
        /// The text the preview shows.
        /// </summary>
        public static string Page(DesignDocument document)
        {
            return Find<Devart.Cef.WebBrowser>(document.Control).Controls[0].Text;
        }

        /// <summary>
        /// The error list's rows: category, description, document.
        /// </summary>
        public static string[] Errors(RunningStudio studio)
        {
            return studio.Invoke(() => Find<ListView>(ServiceManager.ErrorList.Window, "errors").Items.Cast<ListViewItem>()
                .Select(i => string.Join(" | ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
        }
    }
}
