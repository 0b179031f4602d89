/*
 * Reads object-level extended properties from SQL Server and documents each one against its owning
 * object. GetQuery builds the query only on a supported server version, limiting rows to object
 * types in PropertyParents. Read turns each row into a property model and points its Parent at the
 * object named by schema, name and type code. Rows come sorted by schema, object and property
 * name.
 */
using System;
using System.Data;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using ParentTypeLookup;

namespace ObjectExtendedProperties
{
    class ObjectExtendedPropertiesReader : ParentTypeLookupBase
    {
        /// <summary>
        /// Flags combined into one value so GetSqlInString can render them as the SQL list of type
        /// codes inside the IN clause.
        /// </summary>
        private static readonly DbObjectType PropertyParents = DbObjectType.Table |
                                                               DbObjectType.View |
                                                               DbObjectType.TableValuedFunction |
                                                               DbObjectType.Function |
                                                               DbObjectType.Procedure |
                                                               DbObjectType.Synonym |
                                                               DbObjectType.Trigger |
                                                               DbObjectType.Rule |
                                                               DbObjectType.UserTableType |
                                                               DbObjectType.Sequence |
                                                               DbObjectType.XmlSchemaCollection |
                                                               DbObjectType.Default;

        /// <summary>
        /// Each argument, including the combined flags, becomes its own key that the lookup base
        /// passes to Context.GetCollection in BeforeFetch.
        /// </summary>
        public ObjectExtendedPropertiesReader()
            : base("Object Extended Properties", DbObjectType.Table, DbObjectType.View,
                DbObjectType.TableValuedFunction,
                DbObjectType.Function,
                DbObjectType.Procedure,
                DbObjectType.Synonym,
                DbObjectType.Schema | DbObjectType.Trigger,
                DbObjectType.Rule,
                DbObjectType.UserTableType,
                DbObjectType.Sequence | DbObjectType.XmlSchemaCollection | DbObjectType.Default)
        {
        }

        public override string GetQuery(string queryModifier)
        {
            if (IsServerVersionSupported())
            {
                // The result is placed inside IN (...) and compared with RTRIM(o.type), because
                // sys.objects pads one-letter type codes with a trailing space.
                string parents = GetSqlInString(PropertyParents);
                // In sys.extended_properties, class 1 with minor_id 0 is a property on the object
                // itself rather than on one of its columns; the named tooling property is
                // excluded.
                return string.Format(@"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name AS object_name,
  o.type,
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
WHERE
  p.class = 1 AND
  p.minor_id = 0 AND
  RTRIM(o.type) IN ({0}) AND
  p.name <> 'microsoft_database_tools_support'
ORDER BY
  schema_name,
  object_name,
  p.name", parents);
            }
            
            // Unsupported server versions get no query at all, so the caller must expect this
            // exception.
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            SqlExtendedPropertyModel prop = ReadExtendedProperty(reader);

            string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
            string objectName = reader.GetString(reader.GetOrdinal("object_name"));
            string typeStr = reader.GetString(reader.GetOrdinal("type"));

            // The sys.objects type code from the row is turned into a DbObjectType, so the
            // reference carries the object's actual kind.
            prop.Parent = GetObjectReference(schemaName, objectName, ToDbObjectType(typeStr, true), null);
            // A null parent type is passed here; the reference set just above links the property
            // to its object.
            AddDocumentation(prop, null);
        }
    }
}
