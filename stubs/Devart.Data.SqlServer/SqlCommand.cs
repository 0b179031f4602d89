// Stands in for the SQL Server data provider's command (Devart.Data.SqlServer): it runs its
// T-SQL batch on the connection's server folder.
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// A T-SQL batch with its parameters; the reader holds one result set per SELECT or
    /// result-returning EXEC.
    /// </summary>
    public class SqlCommand : DbCommand
    {
        private readonly SqlParameterCollection parameters = new SqlParameterCollection();

        public SqlCommand()
        {
            CommandText = string.Empty;
            CommandType = CommandType.Text;
            CommandTimeout = 30;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlConnection Connection { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (SqlConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlParameter();
        }

        public override int ExecuteNonQuery()
        {
            return Run().RecordsAffected;
        }

        public override object ExecuteScalar()
        {
            TSqlBatch batch = Run();
            return batch.Results.Count == 0 || batch.Results[0].Rows.Count == 0 ? null : batch.Results[0].Rows[0][0];
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            TSqlBatch batch = Run();
            return new SqlDataReader(batch.Results, batch.RecordsAffected);
        }

        /// <summary>
        /// Runs the batch (a stored procedure's name alone when CommandType says so) and hands
        /// OUTPUT variables back to their parameters.
        /// </summary>
        private TSqlBatch Run()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            }
            SqlParameter[] list = parameters.Cast<SqlParameter>().ToArray();
            string text = CommandText;
            if (CommandType == CommandType.StoredProcedure)
            {
                text = "EXEC " + text + " " + string.Join(", ", list.Select(p => p.VariableName + " = " + p.VariableName + (p.Direction == ParameterDirection.Input ? string.Empty : " OUTPUT")));
            }
            TSqlBatch batch = new TSqlBatch(Connection, list);
            ServerCatalog previous = ServerCatalog.Current;
            ServerCatalog.Current = Connection.Catalog;
            try
            {
                batch.Run(text);
            }
            finally
            {
                ServerCatalog.Current = previous;
            }
            foreach (SqlParameter parameter in list.Where(p => p.Direction != ParameterDirection.Input))
            {
                object value;
                if (batch.Variables.TryGetValue(parameter.VariableName, out value))
                {
                    parameter.Value = value ?? DBNull.Value;
                }
            }
            return batch;
        }
    }
}
