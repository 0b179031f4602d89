// Stand-ins for the product family's connection layer: a connection to a server with its pool of
// open provider connections and what the server tells about itself, kept by the shell's
// connection service, which asks the user for new connections in a small dialog, tells when
// connections are changed or removed, and lists them in the Connections window to do so.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.SqlServer;

namespace Devart.SytaTor
{
	public interface IDataConnectionSupport
	{
		IDataConnection DataConnection { get; }
		IServerInformation ServerInformation { get; }

		/// <summary>
		/// An open connection no one else holds, on the named database (the connection string's
		/// when null), until it is unlocked.
		/// </summary>
		IDbConnection LockIDbConnection(string database);
		void UnlockIDbConnection(IDbConnection connection, bool close);
		void RemoveIDbConnection(IDbConnection connection);
		IDbCommandExtension CreateCommand(string commandText);

		/// <summary>
		/// True when the error means the server cannot be worked with at all (not found, login
		/// refused, database gone).
		/// </summary>
		bool IsFatalError(Exception exception);
	}

	public interface IDataConnection
	{
		Guid Id { get; }
		string Name { get; }
		Guid ProviderId { get; }
		string ConnectionString { get; }
		IDataConnectionSupport ConnectionSupport { get; }
	}

	/// <summary>
	/// A connection named by the server its connection string names, with a pool of open
	/// connections to that server.
	/// </summary>
	public sealed class DataConnection : IDataConnection, IDataConnectionSupport
	{
		private static readonly int[] FatalErrors = { 53, 18456, 4060, 942 };
		private readonly List<IDbConnection> free = new List<IDbConnection>();
		private readonly List<IDbConnection> locked = new List<IDbConnection>();
		private IServerInformation serverInformation;

		public DataConnection(Guid providerId, string connectionString)
		{
			Id = Guid.NewGuid();
			ProviderId = providerId;
			SetConnectionString(connectionString);
		}

		public Guid Id { get; private set; }
		public string Name { get; private set; }
		public Guid ProviderId { get; private set; }
		public string ConnectionString { get; private set; }

		public IDataConnectionSupport ConnectionSupport
		{
			get { return this; }
		}

		/// <summary>
		/// Points the connection at another server or login: the pool's idle connections are
		/// closed and the server is asked about itself again.
		/// </summary>
		internal void SetConnectionString(string connectionString)
		{
			ConnectionString = connectionString;
			string server = new SqlConnectionStringBuilder(connectionString).DataSource;
			Name = server.Length > 0 ? server : connectionString;
			serverInformation = null;
			IDbConnection[] idle;
			lock (free)
			{
				idle = free.ToArray();
				free.Clear();
			}
			foreach (IDbConnection connection in idle)
				connection.Dispose();
		}

		IDataConnection IDataConnectionSupport.DataConnection
		{
			get { return this; }
		}

		/// <summary>
		/// Read from the server on first use; a server that refuses the connection throws its
		/// error here.
		/// </summary>
		public IServerInformation ServerInformation
		{
			get { return serverInformation ?? (serverInformation = new SqlServerInformation(this)); }
		}

		public IDbConnection LockIDbConnection(string database)
		{
			IDbConnection connection;
			lock (free)
			{
				connection = free.FirstOrDefault(c => database == null || c.Database == database) ?? free.FirstOrDefault();
				free.Remove(connection);
			}
			try
			{
				if (connection == null)
					connection = new SqlConnection(ConnectionString);
				if (connection.State != ConnectionState.Open)
					connection.Open();
				if (!string.IsNullOrEmpty(database) && connection.Database != database)
					connection.ChangeDatabase(database);
			}
			catch
			{
				connection.Dispose();
				throw;
			}
			lock (free)
				locked.Add(connection);
			return connection;
		}

		public void UnlockIDbConnection(IDbConnection connection, bool close)
		{
			lock (free)
			{
				if (!locked.Remove(connection))
					return;
				if (!close)
				{
					free.Add(connection);
					return;
				}
			}
			connection.Dispose();
		}

		public void RemoveIDbConnection(IDbConnection connection)
		{
			lock (free)
			{
				free.Remove(connection);
				locked.Remove(connection);
			}
			connection.Dispose();
		}

		public IDbCommandExtension CreateCommand(string commandText)
		{
			return new DataCommand { CommandText = commandText };
		}

		public bool IsFatalError(Exception exception)
		{
			SqlException error = exception as SqlException;
			return error != null && FatalErrors.Contains(error.Number);
		}

		private sealed class DataCommand : SqlCommand, IDbCommandExtension
		{
		}
	}
}

namespace Devart.Shell
{
	/// <summary>
	/// The connections the studio keeps.
	/// </summary>
	public interface IDataConnectionService
	{
		IEnumerable<IDataConnection> Connections { get; }

		/// <summary>
		/// The kept connection of the provider with this connection string, else a new one that is
		/// then kept.
		/// </summary>
		IDataConnection AddConnection(Guid providerId, string connectionString);

		/// <summary>
		/// Asks the user for a server, database and login and keeps the connection; null when the
		/// user cancels. With test, the dialog stays open until the server accepts the connection.
		/// </summary>
		IDataConnection PromptAndAddConnection(Guid providerId, bool test);

		/// <summary>
		/// Forgets the connections unless a handler of ConnectionRemoving cancels; then raises
		/// ConnectionRemoved for each.
		/// </summary>
		bool RemoveConnections(IDataConnection[] connections);

		/// <summary>
		/// Gives the connection another connection string unless a handler of ConnectionModifying
		/// cancels; then raises ConnectionModified.
		/// </summary>
		bool ModifyConnection(IDataConnection connection, string connectionString);

		event EventHandler<ConnectionsCancelEventArgs> ConnectionRemoving;
		event EventHandler<IDataConnection> ConnectionRemoved;
		event EventHandler<ConnectionCancelEventArgs> ConnectionModifying;
		event EventHandler<IDataConnection> ConnectionModified;
	}

	public class ConnectionCancelEventArgs : CancelEventArgs
	{
		public ConnectionCancelEventArgs(IDataConnection connection)
		{
			Connection = connection;
		}

		public IDataConnection Connection { get; private set; }
	}

	public class ConnectionsCancelEventArgs : CancelEventArgs
	{
		public ConnectionsCancelEventArgs(IDataConnection[] connections)
		{
			Connections = connections;
		}

		public IDataConnection[] Connections { get; private set; }
	}

	internal sealed class DataConnectionService : IDataConnectionService
	{
		private readonly List<IDataConnection> connections = new List<IDataConnection>();

		public event EventHandler<ConnectionsCancelEventArgs> ConnectionRemoving;
		public event EventHandler<IDataConnection> ConnectionRemoved;
		public event EventHandler<ConnectionCancelEventArgs> ConnectionModifying;
		public event EventHandler<IDataConnection> ConnectionModified;

		public IEnumerable<IDataConnection> Connections
		{
			get { return connections.ToArray(); }
		}

		public IDataConnection AddConnection(Guid providerId, string connectionString)
		{
			IDataConnection connection = connections.FirstOrDefault(c => c.ProviderId == providerId && c.ConnectionString == connectionString);
			if (connection == null)
			{
				connection = new DataConnection(providerId, connectionString);
				connections.Add(connection);
			}
			return connection;
		}

		public IDataConnection PromptAndAddConnection(Guid providerId, bool test)
		{
			using (ConnectionDialog dialog = new ConnectionDialog(test))
			{
				if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return null;
				return AddConnection(providerId, dialog.ConnectionString);
			}
		}

		public bool RemoveConnections(IDataConnection[] connections)
		{
			ConnectionsCancelEventArgs args = new ConnectionsCancelEventArgs(connections);
			ConnectionRemoving?.Invoke(this, args);
			if (args.Cancel)
				return false;
			foreach (IDataConnection connection in connections)
			{
				this.connections.Remove(connection);
				ConnectionRemoved?.Invoke(this, connection);
			}
			return true;
		}

		public bool ModifyConnection(IDataConnection connection, string connectionString)
		{
			ConnectionCancelEventArgs args = new ConnectionCancelEventArgs(connection);
			ConnectionModifying?.Invoke(this, args);
			if (args.Cancel)
				return false;
			((DataConnection)connection).SetConnectionString(connectionString);
			ConnectionModified?.Invoke(this, connection);
			return true;
		}
	}

	/// <summary>
	/// Server, database, user and password; an empty user means Windows authentication.
	/// </summary>
	internal sealed class ConnectionDialog : Form
	{
		private readonly TextBox[] boxes = new TextBox[4];
		private readonly bool test;

		public ConnectionDialog(bool test, string connectionString = null)
		{
			this.test = test;
			Text = "Connect to Server";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 180);
			string[] labels = { "Server:", "Database:", "User name:", "Password:" };
			for (int i = 0; i < labels.Length; i++)
			{
				Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + i * 30), AutoSize = true });
				boxes[i] = new TextBox { Location = new Point(100, 12 + i * 30), Width = 248, UseSystemPasswordChar = i == 3 };
				Controls.Add(boxes[i]);
			}
			Button ok = new Button { Text = "Connect", Location = new Point(192, 140) };
			Button cancel = new Button { Text = "Cancel", Location = new Point(273, 140), DialogResult = DialogResult.Cancel };
			ok.Click += OnConnect;
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			if (connectionString != null)
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
				boxes[0].Text = builder.DataSource;
				boxes[1].Text = builder.InitialCatalog;
				boxes[2].Text = builder.UserID;
				boxes[3].Text = builder.Password;
			}
		}

		public string ConnectionString
		{
			get
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = boxes[0].Text.Trim(), InitialCatalog = boxes[1].Text.Trim() };
				if (boxes[2].Text.Trim().Length == 0)
					builder.IntegratedSecurity = true;
				else
				{
					builder.UserID = boxes[2].Text.Trim();
					builder.Password = boxes[3].Text;
				}
				return builder.ConnectionString;
			}
		}

		/// <summary>
		/// Closes the dialog; with test, only once the server accepts the connection, else it
		/// shows the server's error and stays.
		/// </summary>
		private void OnConnect(object sender, EventArgs e)
		{
			if (test)
			{
				try
				{
					using (SqlConnection connection = new SqlConnection(ConnectionString))
						connection.Open();
				}
				catch (Exception exc)
				{
					MessageBox.Show(this, exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			DialogResult = DialogResult.OK;
		}
	}

	/// <summary>
	/// The kept connections, to change or remove (Tools > Connections).
	/// </summary>
	internal sealed class ConnectionManagerForm : Form
	{
		private readonly ListBox list = new ListBox { Name = "connections", Location = new Point(12, 12), Size = new Size(300, 216), SelectionMode = SelectionMode.MultiExtended };
		private readonly IDataConnectionService service;
		private IDataConnection[] shown;

		public ConnectionManagerForm(IDataConnectionService service)
		{
			this.service = service;
			Text = "Connections";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 240);
			Button edit = new Button { Name = "edit", Text = "&Edit...", Location = new Point(324, 12), Width = 84 };
			Button remove = new Button { Name = "remove", Text = "&Remove", Location = new Point(324, 44), Width = 84 };
			Button close = new Button { Name = "close", Text = "Close", Location = new Point(324, 204), Width = 84, DialogResult = DialogResult.Cancel };
			edit.Click += OnEdit;
			remove.Click += (sender, e) =>
			{
				if (list.SelectedIndices.Count > 0)
					service.RemoveConnections(list.SelectedIndices.Cast<int>().Select(i => shown[i]).ToArray());
				Fill();
			};
			Controls.AddRange(new Control[] { list, edit, remove, close });
			CancelButton = close;
			Fill();
		}

		private void Fill()
		{
			shown = service.Connections.ToArray();
			list.Items.Clear();
			foreach (IDataConnection connection in shown)
			{
				string database = new SqlConnectionStringBuilder(connection.ConnectionString).InitialCatalog;
				list.Items.Add(connection.Name + (database.Length > 0 ? " - " + database : string.Empty));
			}
		}

		/// <summary>
		/// The connection dialog with the selected connection's settings; what it accepts is the
		/// connection's new connection string.
		/// </summary>
		private void OnEdit(object sender, EventArgs e)
		{
			if (list.SelectedIndex < 0)
				return;
			IDataConnection connection = shown[list.SelectedIndex];
			using (ConnectionDialog dialog = new ConnectionDialog(true, connection.ConnectionString))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					service.ModifyConnection(connection, dialog.ConnectionString);
			}
			Fill();
		}
	}
}
