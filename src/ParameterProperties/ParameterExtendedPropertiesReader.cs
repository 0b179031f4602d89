/*
 * Reads extended properties attached to parameters of database objects and documents each one
 * under its parameter. The query joins sys.parameters on the property's minor_id and returns rows
 * ordered by schema, object, parameter position and property name. Read builds the property model
 * and references the parameter through schema, object and parameter name.
 */
using System.Data;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using ParentTypeLookup;

namespace ParameterProperties
{
    class ParameterExtendedPropertiesReader : ParentTypeLookupBase
    {
        /// <summary>
        /// Parameter is the parent type for the first key; the second key combines Procedure and
        /// Parameter into one flag value.
        /// </summary>
        public ParameterExtendedPropertiesReader()
            : base("Parameter Extended Properties", DbObjectType.Parameter, DbObjectType.Procedure | DbObjectType.Parameter)
        {
        }

        public override string GetQuery(string queryModifier)
        {
            // Class 2 marks parameter properties; minor_id > 0 skips parameter_id 0, which
            // sys.parameters uses for a function's return value.
            return @"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name AS object_name,
  pm.name AS parameter_name,
  p.class,
  o.type,
  p.name,
  p.value AS property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.objects AS o WITH(NOLOCK) ON p.major_id = o.object_id
JOIN sys.parameters AS pm WITH(NOLOCK) ON p.major_id = pm.object_id AND p.minor_id = pm.parameter_id
WHERE p.class = 2 AND p.minor_id > 0 
ORDER BY
  schema_name,
  object_name,
  pm.parameter_id,
  p.name";
        }

        public override void Read(IDataReader reader)
        {
            SqlExtendedPropertyModel prop = ReadExtendedProperty(reader);

            string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
            string objectName = reader.GetString(reader.GetOrdinal("object_name"));
            string parameterName = reader.GetString(reader.GetOrdinal("parameter_name"));
	        string typeStr = reader.GetString(reader.GetOrdinal("type"));

            // The reference always uses DbObjectType.Parameter, whatever the owning object's type
            // code is.
            prop.Parent = GetObjectReference(schemaName, objectName, parameterName, DbObjectType.Parameter, null);
            AddDocumentation(prop, null);
        }
    }
}
