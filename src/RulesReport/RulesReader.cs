/*
 * Loads rule objects. Each row gives a schema name, a rule name and, optionally, the rule's text.
 * Read builds a rule model, sets its definition when the text is present and hands it to
 * AttachToSchema. AttachToSchema adds the model only if the schema is found, so a rule in an
 * unknown schema is dropped.
 */
using SchemaScopedReport;
using Devart.SytaTor.DbObjectModels;
using System.Data;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Runtime.CompilerServices;

namespace RulesReport
{
    internal class RulesReader : MetadataLoaderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RulesReader() : base("Rules")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            if (!IsCatalogViewsSupported())
            {
                // Fallback for servers without catalog views. The LEFT JOIN to syscomments keeps
                // rules that have no stored text, returning a null expression.
                return "SELECT\r\n  schemas.name AS schema_name,\r\n  o.name AS rule_name,\r\n  dfn.text AS bound_object_expression\r\nFROM sysobjects AS o WITH (NOLOCK)\r\nINNER JOIN dbo.sysusers AS schemas WITH(NOLOCK) ON schemas.uid = o.uid\r\nLEFT JOIN dbo.syscomments AS dfn WITH(NOLOCK) ON dfn.id = o.id\r\nWHERE OBJECTPROPERTY(o.id, N'IsRule') != 0\r\nORDER BY schemas.name, o.name";
            }
            // RTRIM is needed because the type column is padded; without it, 'R' would not match
            // the stored value.
            return "SELECT\r\n  schemas.name AS schema_name,\r\n  o.name AS rule_name,\r\n  dfn.definition AS bound_object_expression\r\nFROM sys.objects AS o WITH (NOLOCK)\r\nINNER JOIN sys.schemas AS schemas WITH(NOLOCK) ON schemas.schema_id = o.schema_id\r\nLEFT JOIN sys.sql_modules AS dfn WITH(NOLOCK) ON dfn.object_id = o.object_id\r\nWHERE RTRIM(o.type) = 'R'\r\nORDER BY schemas.name, o.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            SqlRuleModel model = new SqlRuleModel(new ObjectModelName(Context.NameConverter), GetLocation());
            string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
            ((DbObjectModel) model).Name = reader.GetString(reader.GetOrdinal("rule_name"));
            int definitionOrdinal = reader.GetOrdinal("bound_object_expression");
            // With NULL text, SetDefinition is skipped and the model has no definition.
            if (!reader.IsDBNull(definitionOrdinal))
                SetDefinition(model, reader.GetString(definitionOrdinal));
            AttachToSchema(model, schemaName);
        }
    }
}
