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
        /// Runs the batch with the command's parameters as its variables.
        /// </summary>
        private TSqlBatch Run()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            }
            TSqlBatch batch = new TSqlBatch(Connection, parameters.Cast<SqlParameter>());
            ServerCatalog previous = ServerCatalog.Current;
            ServerCatalog.Current = Connection.Catalog;
            try
            {
                batch.Run(CommandText);
            }
            finally
            {
                ServerCatalog.Current = previous;
            }
            return batch;
        }
    }
}
