/*
 * Loads extended properties on database-level DDL triggers and puts each property model under its
 * trigger, which in turn goes under the current database. Only SQL Server 2005 and later are
 * handled. Other versions throw NotSupportedException from GetQuery.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using ServerObjectLookup;

namespace Sql.DdlTriggerExtendedProperties {
  internal class DdlTriggerExtendedPropertyReader: ServerObjectLookupBase {

    public DdlTriggerExtendedPropertyReader() : base(DbObjectType.Database | DbObjectType.Trigger, "DDL Trigger Extended Properties") {
    }

    public override string GetQuery(string orderBy) {
      if (IsSqlServer2005()) {
        // Keeps only properties on a whole object (class 1, minor_id 0) whose trigger has
        // parent_class 0, which marks a database-scoped DDL trigger. Rows named
        // microsoft_database_tools_support are excluded. Rows come sorted by trigger, then by
        // property name.
        return @"SELECT
  t.name AS object_name,
  t.type,
  p.class,
  p.name,
  p.value AS property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.triggers AS t WITH(NOLOCK) ON p.major_id = t.object_id
WHERE
  p.class = 1 AND
  p.minor_id = 0 AND
  t.parent_class = 0 AND
  p.name <> 'microsoft_database_tools_support'
ORDER BY
  object_name,
  p.name";
      }

      throw new NotSupportedException();
    }

    public override void Read(IDataReader reader) {
      SqlExtendedPropertyModel model = ReadModel(reader);

      string objName = reader.GetString(reader.GetOrdinal("object_name"));
      string objType = reader.GetString(reader.GetOrdinal("type"));

      // The parent chain is set before AddToParent runs: first the trigger found or added by its
      // name, then that trigger's own parent, the database named by Context.GetDatabaseName().
      model.Parent = GetOrAdd(objName, DbObjectType.Trigger, null);
      model.Parent.Parent = GetOrAdd(Context.GetDatabaseName(), DbObjectType.Database, null);

      AddToParent(model, null);
    }
  }
}
