using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using ModelResolution;
using SchemaScopedReport;

namespace DataTypes
{
    /// <summary>
    /// Reads the user-defined alias data types with their base type, size, nullability and the
    /// default and rule bound to them, each under its schema.
    /// </summary>
    internal class DataTypeReader : MetadataLoaderBase
    {
        public DataTypeReader()
            : base("Data Types")
        {
        }

        public override string GetQuery(string database)
        {
            return IsSqlServer2005() ? Queries.DataType : Queries.DataType2000;
        }

        public override void Read(IDataReader reader)
        {
            SqlAliasDataTypeModel model = new SqlAliasDataTypeModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            model.BaseType = CreateReference(reader.GetString(reader.GetOrdinal("type_name")), DbObjectType.UserDataType, "BaseType");
            model.Nullable = reader.Get("is_nullable", true);
            model.Length = reader.Get("type_length", 0);
            model.Precision = reader.Get("type_precision", 0);
            model.Scale = reader.Get("type_scale", 0);
            string defaultName = reader.Get<string>("default_name", null);
            if (!string.IsNullOrEmpty(defaultName))
            {
                model.AddReference(GetShortReference(reader.Get<string>("default_schema", null), defaultName, DbObjectType.Default, "DefaultObject"));
            }
            string ruleName = reader.Get<string>("rule_name", null);
            if (!string.IsNullOrEmpty(ruleName))
            {
                model.AddReference(GetShortReference(reader.Get<string>("rule_schema", null), ruleName, DbObjectType.Rule, "Rule"));
            }
            AttachToSchema(model, reader.GetString(reader.GetOrdinal("type_schema_name")));
        }
    }
}
