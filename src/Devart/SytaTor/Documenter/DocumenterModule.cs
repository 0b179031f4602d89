/*
 * Registers a documentation designer with the shell and creates design documents when its command
 * runs. Attach registers one design-document factory under two GUIDs and binds the "Documenter"
 * command handlers, and SetupUI adds that command group and its commands only if they are not
 * already there. When the command is invoked, CreateDocument_Invoke creates a document, opens a
 * window for it, and fills its export properties with connections taken from the command's
 * instance. The instance may be an explorer node, a connection, a list, or a
 * connection/database-name tuple, depending on whether an explorer service is registered. Attach
 * must run before invocation, since the handlers are bound there.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.Model;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using ExportModel;

namespace Devart.SytaTor.Documenter
{
  public abstract class DocumenterModule : CommandTargetHelper, ICommandLineSupport, IModule
  {
    /// <summary>
    /// Set once by the constructor through the private setter and handed to the design-document
    /// factory in Attach.
    /// </summary>
    private Guid provider;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static DocumenterModule()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DocumenterModule(Guid provider)
    {
      Provider = provider;
    }

    protected Guid Provider
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => provider;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private set => provider = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Attach()
    {
      // A single factory instance backs both registrations, so documents requested under either
      // GUID are built with the same provider.
      IDocumentFactory documentFactory = new DocumenterDesign.DesignDocumentFactory(Provider);

      ServiceManager.Documents.RegisterDocumentFactory(typeof(DocumenterDesign.DesignDocumentFactory).GUID, documentFactory);
      ServiceManager.Documents.RegisterDocumentFactory(GetType().GUID, documentFactory);

      // Binds the invoke and update handlers to the command that SetupUI adds under the same name
      // and group.
      RegisterCommandHandlers("Documenter", "Documenter",
        CreateDocument_Invoke, CreateDocument_Update);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Detach()
    {
    }

    /// <summary>
    /// No tool windows are offered; every window id yields null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IToolWindowControl CreateToolWindowControl(Guid windowId)
    {
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetService(Guid serviceId)
    {
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupUI()
    {
      ICommandService commands = ServiceManager.Commands;

      // An existing command means the UI was already set up, so returning here keeps repeated
      // calls from adding duplicate groups and commands.
      var commandGroup = commands.FindCommand("Documenter", "Documenter");
      if (commandGroup is not null)
        return;

      commands.RegisterCommandGroup("Documenter", GetType().GUID);

      commands.AddCommand("Documenter", "Documenter", "Documenter", DocumenterSR.DocumenterCommandText, DocumenterSR.DocumenterCommandToolTipText, 4800);
      commands.AddCommand("Refresh", "Documenter", "Documenter", ShellSR.RefreshCmdText, ShellSR.RefreshCmdTooltip, 53, CommandBehaviour.ToolWindow);
      commands.AddCommand("DocumenterTool", "Standard", null, DocumenterSR.DocumenterCommandText, DocumenterSR.DocumenterCommandToolTipText, 4800);
    }

    /// <summary>
    /// Matches the exact runtime type, so subclasses of T are skipped; yields default, which is
    /// null for reference types, when no window matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private T GetWindow<T>()
    {
      foreach (object window in ServiceManager.Windows)
      {
        if (window.GetType() == typeof(T))
          return (T)window;
      }

      return default;
    }

    /// <summary>
    /// The command is always shown, enabled and supported, whatever the instance is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CreateDocument_Update(ICommand command, ref CommandStatus status, object instance)
    {
      command.Visible = true;
      command.Enabled = true;
      
      status = CommandStatus.Supported;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CreateDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      // The cast expects the factory to return a DesignDocument; any other type throws
      // InvalidCastException. The default name uses the ".ddoc" extension.
      var document = (DocumenterHost.DesignDocument)ServiceManager.Documents.CreateDocument(
        DocumentUtils.GetDefaultFileName(null, DocumenterSR.DocumenterMoniker, ".ddoc", false),
        "Design",
        new Guid("D710C7F8-D88F-48F7-A8F5-E6442AD14B22"),
        true,
        null,
        null,
        null);

      ServiceManager.Windows.CreateDocumentWindow(document);
      // With an explorer service the instance is decoded by ConnectionsFromInstance; without one,
      // only a connection/database-name tuple is accepted.
      if (ServiceManager.Container.IsRegistered<IExplorerService>())
      {
        string databaseName = null;
        List<IDataConnection> connections = new List<IDataConnection>();
        ConnectionsFromInstance(connections, ref databaseName, instance);
        if (connections.Count > 0)
        {
          document.Properties = new ExportProperties(connections);

          // A null name passes null to Update instead of an array; a node for a table named
          // "Orders" gives Update(new[] { "Orders" }).
          if (databaseName is null)
            document.Connections().Update(null);
          else
            document.Connections().Update(new[] { databaseName });

          // These early returns skip the publish below, so DocumentCreatedEvent is raised only
          // when no connection was applied to the document.
          status = CommandStatus.Supported;
          return;
        }
      }
      else
      {
        var connectionWithDatabaseName = instance as Tuple<IDataConnection, string>;
        if (connectionWithDatabaseName is not null)
        {
          document.Properties = new ExportProperties(new List<IDataConnection>(1) { connectionWithDatabaseName.Item1 });
          document.Connections().Update(new[] { connectionWithDatabaseName.Item2 });

          status = CommandStatus.Supported;
          return;
        }
      }
      
      status = CommandStatus.Supported;
      ServiceManager.Events.GetEvent<DocumentCreatedEvent>().Publish(document);
    }

    /// <summary>
    /// Checks the instance in order: a node first, then a single connection, then a list whose
    /// connection items are kept and other items dropped. databaseName stays null except when the
    /// node wraps a database object, where it becomes that object's Name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ConnectionsFromInstance(List<IDataConnection> connections, ref string databaseName, object instance)
    {
      var node = instance as INode;
      if (node is null)
      {
        var dataConnection = instance as IDataConnection;
        if (dataConnection is not null)
          connections.Add(dataConnection);
        else
        {
          var elements = instance as IList;
          if (elements is not null)
          {
            foreach (object obj in elements)
            {
              var connection = obj as IDataConnection;
              if (connection is not null)
                connections.Add(connection);
            }
          }
        }

        databaseName = null;
        return;
      }

      var dbObject = node.NodeObject as IDbObject;
      if (dbObject is null)
      {
        var dataConnection = node.NodeObject as IDataConnection;
        if (dataConnection is not null)
          connections.Add(dataConnection);

        databaseName = null;
        return;
      }

      // A null connection is skipped, but the object's name is still reported.
      var dbObjectConnection = dbObject.ConnectionSupport.DataConnection;
      if (dbObjectConnection is not null)
        connections.Add(dbObjectConnection);

      databaseName = dbObject.Name;
    }

    #region ICommandLineSupport Members

    /// <summary>
    /// Every argument is rejected, so this type provides no command-line provider.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ICommandLineProvider GetCommandLineProvider(string argument)
    {
      throw new ArgumentException($"argument {argument} is not supported");
    }

    #endregion
  }
}
