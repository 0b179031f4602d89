// Stand-in for the shell framework's text search and shortcuts: the contracts a window's search
// target implements, the Find dialog (Edit > Find) that drives the active window's target, and
// the shortcut service that runs commands by their keys.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell
{
	[Flags]
	public enum FindReplaceOptions
	{
		None = 0,
		CaseSensitive = 1
	}

	[Flags]
	public enum FindReplaceOperations
	{
		None = 0,
		Find = 1
	}

	public interface IFindReplaceParameters
	{
		string Pattern { get; }
		FindReplaceOptions Options { get; }
	}

	public interface ISearchResult
	{
	}

	/// <summary>
	/// Where Find All puts what it finds.
	/// </summary>
	public interface ISearchResultSet : ICollection<ISearchResult>
	{
	}

	public interface ITargetSelection
	{
	}

	/// <summary>
	/// A window whose text can be searched.
	/// </summary>
	public interface ISearchable
	{
		ITextSearchProvider SearchTarget { get; }
	}

	public interface ITextSearchProvider
	{
		FindReplaceOperations SupportedOperations { get; }
		int ItemCount { get; }

		/// <summary>
		/// The selected text, which the Find dialog offers as the pattern.
		/// </summary>
		string CurrentText { get; }

		bool Find(IFindReplaceParameters parameters);
		bool FindNext();
		bool FindAll(IFindReplaceParameters parameters, ISearchResultSet resultSet);
	}

	public interface IKeyboardProcessor
	{
		/// <summary>
		/// Runs the command whose shortcut is the key with the modifiers held now; false when no
		/// command has it.
		/// </summary>
		bool ProcessKey(int windowsKeyCode, int nativeKeyCode);
	}

	/// <summary>
	/// The commands' shortcut keys.
	/// </summary>
	public sealed class ShortcutService : IKeyboardProcessor
	{
		private readonly Dictionary<Keys, ICommand> shortcuts = new Dictionary<Keys, ICommand>();

		public void Register(Keys keys, string name, string group)
		{
			shortcuts[keys] = ServiceManager.Commands.FindCommand(name, group);
		}

		public bool ProcessKey(int windowsKeyCode, int nativeKeyCode)
		{
			return Process((Keys)windowsKeyCode | Control.ModifierKeys);
		}

		internal bool Process(Keys keys)
		{
			ICommand command;
			return shortcuts.TryGetValue(keys, out command) && ServiceManager.Commands.InvokeCommand(command.Name, command.Group, null);
		}

		internal string GetText(ICommand command)
		{
			return shortcuts.Where(s => s.Value == command).Select(s => new KeysConverter().ConvertToString(s.Key)).FirstOrDefault();
		}
	}
}

namespace Devart.Shell.Studio
{
	/// <summary>
	/// Finds text in the active window: Find Next starts a search, or goes on with the last one
	/// while the pattern, options and window stay the same; Find All asks for every match.
	/// </summary>
	internal sealed class FindDialog : Form
	{
		private sealed class Parameters : IFindReplaceParameters
		{
			public string Pattern { get; set; }
			public FindReplaceOptions Options { get; set; }
		}

		private sealed class ResultSet : List<ISearchResult>, ISearchResultSet
		{
		}

		private readonly TextBox pattern = new TextBox { Name = "pattern", Location = new Point(90, 12), Width = 250 };
		private readonly CheckBox matchCase = new CheckBox { Name = "matchCase", Text = "Match &case", Location = new Point(90, 40), AutoSize = true };
		private readonly Label status = new Label { Name = "status", Location = new Point(12, 100), Size = new Size(330, 20) };
		private ITextSearchProvider lastTarget;
		private Parameters last;

		public FindDialog()
		{
			Text = "Find";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new Size(354, 126);
			Button findNext = new Button { Name = "findNext", Text = "Find &Next", Location = new Point(90, 68), Width = 80 };
			Button findAll = new Button { Name = "findAll", Text = "Find &All", Location = new Point(175, 68), Width = 80 };
			Button close = new Button { Name = "close", Text = "Close", Location = new Point(260, 68), Width = 80 };
			findNext.Click += (sender, e) => FindNext();
			findAll.Click += (sender, e) => FindAll();
			close.Click += (sender, e) => Hide();
			Controls.Add(new Label { Text = "Fi&nd what:", Location = new Point(12, 15), AutoSize = true });
			Controls.AddRange(new Control[] { pattern, matchCase, findNext, findAll, close, status });
			AcceptButton = findNext;
			CancelButton = close;
		}

		/// <summary>
		/// Shows the dialog with the active window's selected text as the pattern, if it has one.
		/// </summary>
		public void Open(Form owner)
		{
			string selected = FindTarget()?.CurrentText;
			if (!string.IsNullOrEmpty(selected))
				pattern.Text = selected;
			status.Text = string.Empty;
			if (!Visible)
				Show(owner);
			Activate();
			pattern.Focus();
			pattern.SelectAll();
		}

		/// <summary>
		/// The next match of the pattern; without a pattern, the dialog opens to ask for one.
		/// </summary>
		public void FindNext()
		{
			Parameters parameters = new Parameters { Pattern = pattern.Text, Options = matchCase.Checked ? FindReplaceOptions.CaseSensitive : FindReplaceOptions.None };
			ITextSearchProvider target = GetTarget(parameters);
			if (target == null)
				return;
			bool found = target == lastTarget && last != null && last.Pattern == parameters.Pattern && last.Options == parameters.Options
				? target.FindNext() : target.Find(parameters);
			lastTarget = target;
			last = parameters;
			status.Text = found ? string.Empty : "The text was not found.";
		}

		private void FindAll()
		{
			Parameters parameters = new Parameters { Pattern = pattern.Text, Options = matchCase.Checked ? FindReplaceOptions.CaseSensitive : FindReplaceOptions.None };
			ITextSearchProvider target = GetTarget(parameters);
			if (target == null)
				return;
			ResultSet results = new ResultSet();
			bool found = target.FindAll(parameters, results);
			lastTarget = target;
			last = parameters;
			status.Text = !found ? "The text was not found." : results.Count > 0 ? results.Count + " matches found." : string.Empty;
		}

		private ITextSearchProvider GetTarget(Parameters parameters)
		{
			if (parameters.Pattern.Length == 0)
			{
				if (!Visible)
					Open(ServiceManager.MainWindow);
				return null;
			}
			ITextSearchProvider target = FindTarget();
			if (target == null || (target.SupportedOperations & FindReplaceOperations.Find) == 0)
			{
				status.Text = "The active window has no text to search.";
				return null;
			}
			return target;
		}

		/// <summary>
		/// The searchable control that has the focus in the active window, else the first visible
		/// one in it.
		/// </summary>
		private static ITextSearchProvider FindTarget()
		{
			Control window = ServiceManager.Windows?.ActiveWindow;
			if (window == null)
				return null;
			Control control = ServiceManager.MainWindow.ActiveControl;
			while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
				control = ((ContainerControl)control).ActiveControl;
			while (control != null && !(control is ISearchable))
				control = control.Parent;
			if (control == null || (control != window && !window.Contains(control)))
				control = Descendants(window).FirstOrDefault(c => c is ISearchable && c.Visible);
			return (control as ISearchable)?.SearchTarget;
		}

		private static IEnumerable<Control> Descendants(Control control)
		{
			return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));
		}

		/// <summary>
		/// Once hidden, the main window takes the keys again (Find Next's F3 among them).
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible && Owner != null)
			{
				Owner.Activate();
				Owner.ActiveControl?.Focus();
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
