/*
 * Attaches extended properties stored on table type columns to the column models loaded earlier.
 * BeforeFetch takes the table type column collection from the context. Read then looks up each
 * query row's column in that collection by schema, type and column name, and links the new
 * property model to the column.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

internal class TableTypeColumnExtPropReader : DbObjectReader
{
  /// <summary>
  /// Set in BeforeFetch, so Read needs BeforeFetch to have run first.
  /// </summary>
  private IDescribeModelCollection columnCollection;
  /// <summary>
  /// Kept across Read calls and passed by ref, so each lookup's position carries over to the next
  /// row.
  /// </summary>
  private int startPosition;

  public TableTypeColumnExtPropReader()
    : base("Table Type Column Extended Properties")
  {
  }

  public override void BeforeFetch()
  {
    base.BeforeFetch();

    columnCollection = Context.GetCollection(this, DbObjectType.UserTableType | DbObjectType.Column);
  }

  public override string GetQuery(string schemaName)
  {
    // Class 8 with minor_id > 0 keeps only properties on a column of a table type. The ORDER BY
    // groups rows by schema, type and column.
    return
@"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name AS object_name,
  c.name AS column_name,
  p.name,
  p.class,
  p.value AS property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.table_types AS o WITH(NOLOCK) ON p.major_id = o.user_type_id
JOIN sys.columns AS c WITH(NOLOCK) ON o.type_table_object_id = c.object_id AND p.minor_id = c.column_id
WHERE p.class = 8 AND p.minor_id > 0 
ORDER BY
  schema_name,
  o.name,
  p.minor_id,
  p.name";
  }

  public override void Read(IDataReader reader)
  {
    SqlExtendedPropertyModel model = CreateModel(reader);
    string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
    string tableName = reader.GetString(reader.GetOrdinal("object_name"));
    string columnName = reader.GetString(reader.GetOrdinal("column_name"));
    
    // Searches from the saved position and updates it, so rows arriving in the query's order
    // continue where the last lookup stopped.
    IDbObjectModel columnModel = ModelResolver.FindObjectModelWithPosition(columnCollection, schemaName, tableName, columnName, ref startPosition);
    // When no matching column model is found, the row is dropped and nothing is attached.
    if (columnModel != null)
    {
      model.RootUID = columnModel.RootUID;
      model.ParentUID = columnModel.UID;
      model.Parent = CreateReference(schemaName, tableName, columnName, DbObjectType.Column, null);
      Read(model, null);
    }
  }
}
