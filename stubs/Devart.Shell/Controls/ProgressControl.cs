// Stand-in for the product family's progress control (Devart.SytaTor.Controls): a titled list
// of steps with their state and message, a progress bar for the running step, and Cancel and OK.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.SytaTor.Controls
{
	public enum TaskState
	{
		Pending,
		Running,
		Passed,
		Failed
	}

	/// <summary>
	/// One step: what it does, its state and image, what it is doing now and how far it got.
	/// </summary>
	public class TaskViewModel : ViewModelBase
	{
		private string description;
		private string progressDescription;
		private TaskState status;
		private Image image;
		private int minimum;
		private int maximum;
		private int position;

		public string Description
		{
			get { return description; }
			set { Set(ref description, value, "Description"); }
		}

		public string ProgressDescription
		{
			get { return progressDescription; }
			set { Set(ref progressDescription, value, "ProgressDescription"); }
		}

		public TaskState Status
		{
			get { return status; }
			set { Set(ref status, value, "Status"); }
		}

		public Image Image
		{
			get { return image; }
			set { Set(ref image, value, "Image"); }
		}

		public int Minimum
		{
			get { return minimum; }
			set { Set(ref minimum, value, "Minimum"); }
		}

		public int Maximum
		{
			get { return maximum; }
			set { Set(ref maximum, value, "Maximum"); }
		}

		public int Position
		{
			get { return position; }
			set { Set(ref position, value, "Position"); }
		}

		private void Set<T>(ref T field, T value, string name)
		{
			if (!Equals(field, value))
			{
				field = value;
				OnPropertyChanged(name);
			}
		}
	}

	/// <summary>
	/// What the progress control shows and whom its Cancel button tells.
	/// </summary>
	public interface IProgressControlPresenter
	{
		BindingList<TaskViewModel> DataSource { get; }
		void Cancel();
	}

	/// <summary>
	/// Shows the presenter's steps as they change; between BeginUpdate and EndUpdate it waits.
	/// OK, once SetOkVisible shows it in place of Cancel, goes back to Cancel and raises OkClick.
	/// </summary>
	public class ProgressControl : UserControl
	{
		private readonly Label title = new Label { Name = "title", Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };
		private readonly ListView steps = new ListView { Name = "steps", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None, SmallImageList = new ImageList() };
		private readonly ProgressBar bar = new ProgressBar { Name = "progress", Dock = DockStyle.Fill };
		private readonly Button cancel = new Button { Name = "cancel", Text = "Cancel", Dock = DockStyle.Right };
		private readonly Button ok = new Button { Name = "ok", Text = "OK", Dock = DockStyle.Right, Visible = false };
		private IProgressControlPresenter presenter;
		private int updating;

		public ProgressControl()
		{
			title.Font = new Font(Font.FontFamily, Font.Size * 1.2f, FontStyle.Bold);
			steps.Columns.Add("Step", 260);
			steps.Columns.Add("State", 80);
			steps.Columns.Add("Message", 400);
			Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 30, Padding = new Padding(6, 4, 6, 4) };
			bottom.Controls.AddRange(new Control[] { bar, new Panel { Dock = DockStyle.Right, Width = 8 }, cancel, ok });
			cancel.Click += (sender, e) => presenter?.Cancel();
			ok.Click += (sender, e) =>
			{
				ok.Visible = false;
				cancel.Visible = true;
				OkClick?.Invoke(this, EventArgs.Empty);
			};
			Controls.Add(steps);
			Controls.Add(bottom);
			Controls.Add(title);
		}

		public event EventHandler OkClick;

		public IProgressControlPresenter Presenter
		{
			get { return presenter; }
			set
			{
				if (presenter != null)
					presenter.DataSource.ListChanged -= OnListChanged;
				presenter = value;
				if (presenter != null)
					presenter.DataSource.ListChanged += OnListChanged;
				Fill();
			}
		}

		public string Title
		{
			get { return title.Text; }
			set { title.Text = value; }
		}

		public bool CancelEnabled
		{
			get { return cancel.Enabled; }
			set { cancel.Enabled = value; }
		}

		public void BeginUpdate()
		{
			updating++;
		}

		public void EndUpdate()
		{
			if (--updating == 0)
				Fill();
		}

		public void SetOkVisible()
		{
			ok.Visible = true;
			cancel.Visible = false;
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (updating > 0)
				return;
			if (InvokeRequired)
				BeginInvoke((MethodInvoker)Fill);
			else
				Fill();
		}

		/// <summary>
		/// A row for each step; the bar follows the running step.
		/// </summary>
		private void Fill()
		{
			TaskViewModel[] tasks = presenter == null ? new TaskViewModel[0] : presenter.DataSource.ToArray();
			steps.BeginUpdate();
			steps.Items.Clear();
			foreach (TaskViewModel task in tasks)
			{
				string key = null;
				if (task.Image != null)
				{
					key = RuntimeHelpers.GetHashCode(task.Image).ToString();
					if (!steps.SmallImageList.Images.ContainsKey(key))
						steps.SmallImageList.Images.Add(key, task.Image);
				}
				steps.Items.Add(new ListViewItem(new[] { task.Description, task.Status == TaskState.Pending ? string.Empty : task.Status.ToString(), task.ProgressDescription }) { ImageKey = key });
			}
			steps.EndUpdate();
			TaskViewModel running = tasks.FirstOrDefault(t => t.Status == TaskState.Running);
			if (running != null && running.Maximum > running.Minimum)
			{
				bar.Minimum = running.Minimum;
				bar.Maximum = running.Maximum;
				bar.Value = Math.Max(running.Minimum, Math.Min(running.Maximum, running.Position));
			}
			else
				bar.Value = bar.Minimum;
		}
	}
}
