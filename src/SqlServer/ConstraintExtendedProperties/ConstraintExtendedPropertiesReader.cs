/*
 * Reads extended properties placed directly on constraints (unique keys, defaults, checks and
 * foreign keys) and attaches each one to its constraint. The constructor passes its base a set of
 * parent and child type pairs. Foreign keys are paired only with tables, while the other three
 * kinds are also paired with user table types and table-valued functions. GetQuery works only on
 * 2005+ servers and joins each property to its constraint and to the constraint's parent object.
 * Read finds the constraint by schema, parent name, constraint name and converted type code, then
 * adds the descriptor.
 */
using System;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ParentTypeLookup;
using DbObjectReaders;

namespace SqlServer.ConstraintExtendedProperties
{
	internal class ConstraintExtendedPropertiesReader : ParentTypeLookupBase
	{
		/// <summary>
		/// These are the constraint types whose properties are read. ConstructTSQLDbTypeList turns
		/// them into the IN list of the query.
		/// </summary>
		private static readonly DbObjectType
		KeysMask = DbObjectType.DefaultConstraint | DbObjectType.UniqueKey | DbObjectType.CheckConstraint | DbObjectType.ForeignKey;

		public ConstraintExtendedPropertiesReader() : base("Constraint Extended Properties", new[]
		{
			DbObjectType.Table | DbObjectType.UniqueKey,
			DbObjectType.Table | DbObjectType.DefaultConstraint,
			DbObjectType.Table | DbObjectType.CheckConstraint,
			DbObjectType.Table | DbObjectType.ForeignKey,
			DbObjectType.UserTableType | DbObjectType.UniqueKey,
			DbObjectType.UserTableType | DbObjectType.DefaultConstraint,
			DbObjectType.UserTableType | DbObjectType.CheckConstraint,
			DbObjectType.TableValuedFunction | DbObjectType.UniqueKey,
			DbObjectType.TableValuedFunction | DbObjectType.DefaultConstraint,
			DbObjectType.TableValuedFunction | DbObjectType.CheckConstraint,
		})
		{
		}

		public override string GetQuery(string schemaName)
		{
			if (IsServer2005OrGreater())
			{
				var types = DbObjectReader.ConstructTSQLDbTypeList(KeysMask);
				// minor_id = 0 keeps properties set on the constraint itself rather than on one of
				// its columns. Properties named microsoft_database_tools_support are skipped.
				return $@"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name AS object_name,
  o.type,
  po.name AS parent_name,
  po.type AS parent_type,
  p.name,
  p.class,
  p.value AS property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.objects AS o WITH(NOLOCK) ON p.major_id = o.object_id
JOIN sys.objects AS po WITH(NOLOCK) ON po.object_id = o.parent_object_id
WHERE
  p.class = 1 AND
  p.minor_id = 0 AND
  RTRIM(o.type) IN ({types}) AND
  p.name <> 'microsoft_database_tools_support'
ORDER BY
  schema_name,
  object_name,
  p.name";
			}

			// Servers older than 2005 are not handled.
			throw new NotSupportedException();
		}

		public override void Read(IDataReader reader)
		{
			var desc = GetExtendedPropertyDescriptor(reader);
			var schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
			var parentName = reader.GetString(reader.GetOrdinal("parent_name"));
			var name = reader.GetString(reader.GetOrdinal("object_name"));
			var tp = reader.GetString(reader.GetOrdinal("type"));
			reader.GetString(reader.GetOrdinal("parent_type"));
			desc.Parent = GetParent(schemaName, parentName, name, DbObjectReader.ConvertToDbObjectType(tp, true), null);
			AddToCollection(desc, null);
		}
	}
}
