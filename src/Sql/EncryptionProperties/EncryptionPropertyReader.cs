/*
 * On SQL Server 2008 and later, reads the key_algorithm of the encryption key for the named
 * database and stores it on the root database model. Other versions throw NotSupportedException.
 */
using System;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Data;
using Devart.SytaTor.Repository;
using DbObjectReaders;

namespace Sql.EncryptionProperties {
  class EncryptionPropertyReader : DbObjectReader {

    public EncryptionPropertyReader() : base("Encryption Properties") {
    }

    public override string GetQuery(string orderBy) {
      if (IsSqlServer2008()) {
        // Here orderBy carries the database name. It passes through DoubleStringQuote before going
        // inside the N'...' literal given to DB_ID.
        string quotedName = this.Context.NameConverter.DoubleStringQuote(orderBy);
        return string.Format(
@"SELECT
  key_algorithm
FROM sys.dm_database_encryption_keys
WHERE database_id = DB_ID(N'{0}')", quotedName);
      }

      throw new NotSupportedException();
    }

    /// <summary>
    /// Only column 0, key_algorithm, is read, and it is set on the model from
    /// GetRootModel(DbObjectType.Database).
    /// </summary>
    public override void Read(IDataReader reader) {
      ((SqlDatabaseModel)this.Context.GetRootModel(DbObjectType.Database)).EncryptionAlgorithm = reader.GetString(0);
    }
  }
}
