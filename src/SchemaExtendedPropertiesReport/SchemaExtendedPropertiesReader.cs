/*
 * Attaches extended properties to the schemas they belong to, using class 3 rows from
 * sys.extended_properties. For each row, Read builds the property with ReadExtendedProperty and
 * finds the schema by name through FindModel. Only when the schema is found does it set the UIDs
 * and the parent reference and then add the property; properties of schemas that are not found are
 * dropped.
 */
using ServerObjectLookup;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using System.Data;
using System;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Runtime.CompilerServices;

namespace SchemaExtendedPropertiesReport
{
    internal class SchemaExtendedPropertiesReader : ServerObjectLookupBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SchemaExtendedPropertiesReader() : base(DbObjectType.Schema, "Schema Extended Properties")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            if (IsCatalogViewsSupported())
            {
                // Besides the value itself, the query returns the sql_variant metadata of that
                // value: base type, precision, scale, collation and maximum length.
                return "SELECT\r\n  SCHEMA_NAME(p.major_id) as schema_name,\r\n  p.name,\r\n  p.class,\r\n  p.value AS property_value,\r\n  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,\r\n  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength\r\nFROM sys.extended_properties AS p WITH(NOLOCK)\r\nWHERE\r\n  p.class = 3\r\nORDER BY\r\n  schema_name,\r\n  p.name";
            }
            // There is no fallback query; without catalog views this reader throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            SqlExtendedPropertyModel property = ReadExtendedProperty(reader);
            string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
            IDbObjectModel schema = FindModel(schemaName, null);
            if (schema != null)
            {
                // The root UID and parent UID both become the schema's UID, so the property hangs
                // directly under the schema.
                property.RootUID = property.ParentUID = schema.UID;
                property.Parent = CreateReference(schema.Name, DbObjectType.Schema, null);
                AddModel(property, null);
            }
        }
    }
}
