/*
 * Reads the latest full backup time and the latest transaction log backup time for one database
 * from the msdb backup history, and stores them on the root database model. BeforeFetch must run
 * first to capture that model. GetQuery groups backupset rows by type, which gives at most one row
 * per type. Read sends each row to the matching property.
 */
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;

namespace DatabaseBackupProperties
{
    internal class DatabaseBackupFetcher : DbObjectReader
    {
        private SqlDatabaseModel databaseModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseBackupFetcher() : base("Database Backup Properties")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string database = null)
        {
            // The database name goes through DoubleStringQuote before it is placed inside the
            // N'...' string literal of the query.
            string quotedDatabaseName = Context.NameConverter.DoubleStringQuote(database);
            return $"SELECT\r\n  type\r\n ,MAX(backup_start_date) AS last_backup_start_date\r\nFROM msdb.dbo.backupset\r\nWHERE database_name = N'{quotedDatabaseName}'\r\nAND type IN ('D', 'L')\r\nGROUP BY type";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeforeFetch()
        {
            base.BeforeFetch();
            databaseModel = (SqlDatabaseModel) Context.GetRootModel(DbObjectType.Database);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader dr)
        {
            // Ordinals 0 and 1 are the type and last_backup_start_date columns, in the query's
            // select order. 'D' sets LastBackupTime, 'L' sets LastTransactionLogBackupTime, and
            // any other character is ignored.
            char @char = dr.GetChar(0);
            if (@char == 'D')
            {
                databaseModel.LastBackupTime = dr.GetDateTime(1);
                return;
            }
            if (@char != 'L')
                return;
            databaseModel.LastTransactionLogBackupTime = dr.GetDateTime(1);
        }
    }
}
