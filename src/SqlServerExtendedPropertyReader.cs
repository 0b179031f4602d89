using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;

/// <summary>
/// Base of the readers of extended properties on objects that are named without a schema
/// (assemblies, keys, certificates, Service Broker objects): the query given returns one row per
/// property with the name of its object in the parent column.
/// </summary>
internal abstract class SqlServerExtendedPropertyReader : DbObjectReader
{
  private readonly DbObjectType parentType;
  private readonly string query;

  protected SqlServerExtendedPropertyReader(DbObjectType parentType, string query)
    : base("Extended Properties of " + DbObjectType.ToString(parentType, true))
  {
    this.parentType = parentType;
    this.query = query;
  }

  public override string GetQuery(string database)
  {
    return query;
  }

  public override void Read(IDataReader reader)
  {
    SqlExtendedPropertyModel model = ReadExtendedProperty(reader);
    Read(reader, model);
    AddExtendedProperty(model, null);
  }

  /// <summary>
  /// Makes the object of the parent column the property's parent; derived readers add the
  /// parent's own parent where its name alone does not tell the object.
  /// </summary>
  protected virtual void Read(IDataReader reader, SqlExtendedPropertyModel model)
  {
    model.Parent = GetObjectReference(reader.GetString(reader.GetOrdinal("parent")), parentType, null);
  }
}
