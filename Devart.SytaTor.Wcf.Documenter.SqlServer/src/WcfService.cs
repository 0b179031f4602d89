/*
 * Serves documentation requests on the far side of the pipe. It supplies the SQL Server debugger,
 * provider and editor factory ids to the base service. It maps parameters to and from SqlParameter
 * through an integer type code. For each request it registers a connection and opens the
 * Documenter command.
 */
using System;
using System.Data;
using Devart.Data.SqlServer;
using Devart.Shell;
using Devart.SytaTor.Wcf;
using Devart.SytaTor.Wcf.Interfaces;
using Devart.SytaTor.Wcf.Exceptions;

namespace Devart.SytaTor.Wcf.Documenter.SqlServer
{
  public class WcfService : SytaTorWcfService, IWcfDocumenterFeature
  {
    protected override Guid DebuggerId
    {
      get
      {
        return Devart.SytaTor.Constants.SqlServerDebuggerId;
      }
    }

    protected override Guid ProviderId
    {
      get
      {
        return Devart.SytaTor.Constants.SqlProviderId;
      }
    }

    protected override Guid EditorFactoryId
    {
      get
      {
        return Devart.SytaTor.Constants.DocumentFactoryIdSql;
      }
    }

    protected override IDataParameter CreateCommandParameter(string name, int type, ParameterDirection dir, object val)
    {
      // The type argument is the integer form of SqlType, and GetParameterType returns that same
      // code, so a type round-trips through the two methods.
      return new SqlParameter() { ParameterName = name, SqlType = (SqlType)type, Direction = dir, Value = val };
    }

    protected override int GetParameterType(IDbDataParameter parameter)
    {
      SqlParameter p = parameter as SqlParameter;
      // Parameters that are not SqlParameter fall back to the base class mapping.
      if (p == null)
      {
        return base.GetParameterType(parameter);
      }
      return (int)p.SqlType;
    }

    /// <summary>
    /// Opens a new documentation of the database: the shell's connection service gives the
    /// connection, and the Documenter command runs on the UI thread with it and the database name.
    /// </summary>
    public void GenerateDocumentation(string connectionString, string database)
    {
      IDataConnection connection = ServiceManager.GetService<IDataConnectionService>().AddConnection(ProviderId, connectionString);
      // The connection is added on the calling thread, and only the command and the window
      // activation go through SyncInvoke.
      ServiceManager.SyncInvoke.Invoke(new Action(() =>
      {
        ServiceManager.Commands.InvokeCommand("Documenter", "Documenter", Tuple.Create(connection, database));
        ServiceManager.MainWindow.Activate();
      }), null);
    }

    /// <summary>
    /// Every call throws, whatever the object or debug flag.
    /// </summary>
    protected override void Compile(IDbObject dbObject, bool debug)
    {
      //Not implemented at this moment
      throw new NotSupportedException();
    }
  }
}
