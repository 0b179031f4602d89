// Stands in for SQL Server's built-in metadata and string functions inside the data provider
// stand-in (Devart.Data.SqlServer): each is a SQLite function answered from the catalog rows
// of the current database and the server's rows.
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// Registers the T-SQL functions the queries call, once per process.
    /// </summary>
    internal static class TSqlFunctions
    {
        private static readonly object registering = new object();
        private static bool registered;

        internal static void Register()
        {
            // Connections opened on other threads wait until the whole list is registered: SQLite
            // enumerates it when a connection opens.
            lock (registering)
            {
                if (registered)
                {
                    return;
                }
                foreach (Type type in typeof(TSqlFunctions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                {
                    if (type.IsDefined(typeof(SqliteFunctionAttribute), false))
                    {
                        SqliteFunction.RegisterFunction(type);
                    }
                }
                registered = true;
            }
        }

        private static ServerCatalog Catalog
        {
            get { return ServerCatalog.Current; }
        }

        /// <summary>
        /// A function whose value is one catalog lookup; the arguments are bound as @p0, @p1, ...
        /// </summary>
        internal abstract class Lookup : SqliteFunction
        {
            private readonly string sql;

            protected Lookup(string sql)
            {
                this.sql = sql;
            }

            public override object Invoke(object[] args)
            {
                return Catalog.Scalar(sql, args);
            }
        }

        /// <summary>
        /// A function of a named property: each property is a lookup taking the other arguments.
        /// A property it doesn't know gives NULL, as in SQL Server.
        /// </summary>
        internal abstract class Property : SqliteFunction
        {
            private readonly Dictionary<string, string> properties;
            private readonly string format;

            protected Property(string format, Dictionary<string, string> properties)
            {
                this.format = format;
                this.properties = properties;
            }

            public override object Invoke(object[] args)
            {
                string expression;
                string name = Convert.ToString(args[args.Length - 1]);
                if (!properties.TryGetValue(name, out expression))
                {
                    return null;
                }
                object[] values = new object[args.Length - 1];
                Array.Copy(args, values, values.Length);
                return Catalog.Scalar(string.Format(format, expression), values);
            }
        }

        private static Dictionary<string, string> Map(params string[] pairs)
        {
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pairs.Length; i += 2)
            {
                map[pairs[i]] = pairs[i + 1];
            }
            return map;
        }

        private static string TriggerEvent(string type, string flag)
        {
            return "EXISTS (SELECT 1 FROM sys.trigger_events e WHERE e.object_id = o.object_id AND e.type_desc = '" + type + "'" + (flag == null ? string.Empty : " AND e." + flag + " = 1") + ")";
        }

        private static readonly Dictionary<string, string> ObjectProperties = Map(
            "IsEncrypted", "CASE WHEN m.object_id IS NOT NULL AND m.definition IS NULL THEN 1 ELSE 0 END",
            "IsSchemaBound", "ifnull(m.is_schema_bound, 0)",
            "IsQuotedIdentOn", "m.uses_quoted_identifier",
            "ExecIsQuotedIdentOn", "m.uses_quoted_identifier",
            "ExecIsAnsiNullsOn", "m.uses_ansi_nulls",
            "IsMSShipped", "o.is_ms_shipped",
            "IsDefault", "o.type = 'D' AND o.parent_object_id = 0",
            "IsRule", "o.type = 'R'",
            "IsSystemTable", "o.type = 'S'",
            "BaseType", "CASE WHEN o.type = 'SN' THEN (SELECT b.type FROM sys.synonyms sn JOIN sys.objects b ON replace(replace(sn.base_object_name, '[', ''), ']', '') = "
                + "(SELECT s.name FROM sys.schemas s WHERE s.schema_id = b.schema_id) || '.' || b.name WHERE sn.object_id = o.object_id) ELSE o.type END",
            "ExecIsTriggerDisabled", "t.is_disabled",
            "ExecIsTriggerNotForRepl", "t.is_not_for_replication",
            "ExecIsInsteadOfTrigger", "t.is_instead_of_trigger",
            "ExecIsAfterTrigger", "CASE WHEN t.object_id IS NULL THEN NULL ELSE t.is_instead_of_trigger = 0 END",
            "ExecIsInsertTrigger", TriggerEvent("INSERT", null),
            "ExecIsUpdateTrigger", TriggerEvent("UPDATE", null),
            "ExecIsDeleteTrigger", TriggerEvent("DELETE", null),
            "ExecIsFirstInsertTrigger", TriggerEvent("INSERT", "is_first"),
            "ExecIsFirstUpdateTrigger", TriggerEvent("UPDATE", "is_first"),
            "ExecIsFirstDeleteTrigger", TriggerEvent("DELETE", "is_first"),
            "ExecIsLastInsertTrigger", TriggerEvent("INSERT", "is_last"),
            "ExecIsLastUpdateTrigger", TriggerEvent("UPDATE", "is_last"),
            "ExecIsLastDeleteTrigger", TriggerEvent("DELETE", "is_last"),
            "CnstIsDisabled", "coalesce(c.is_disabled, f.is_disabled)",
            "CnstIsNotTrusted", "coalesce(c.is_not_trusted, f.is_not_trusted)",
            "CnstIsNotRepl", "coalesce(c.is_not_for_replication, f.is_not_for_replication)",
            "TableHasActiveFulltextIndex", "ifnull(fi.is_enabled, 0)",
            "TableFullTextCatalogId", "ifnull(fi.fulltext_catalog_id, 0)",
            "TableFullTextPopulateStatus", "CASE WHEN fi.object_id IS NULL THEN NULL ELSE 0 END",
            "TableFullTextBackgroundUpdateIndexOn", "ifnull(fi.change_tracking_state = 'A', 0)",
            "TableFullTextChangeTrackingOn", "ifnull(fi.change_tracking_state IN ('M', 'A'), 0)");

        private const string ObjectRow = @"SELECT {0} FROM sys.objects o
LEFT JOIN sys.sql_modules m ON m.object_id = o.object_id
LEFT JOIN sys.triggers t ON t.object_id = o.object_id
LEFT JOIN sys.check_constraints c ON c.object_id = o.object_id
LEFT JOIN sys.foreign_keys f ON f.object_id = o.object_id
LEFT JOIN sys.fulltext_indexes fi ON fi.object_id = o.object_id
WHERE o.object_id = @p0";

        [SqliteFunction(Name = "OBJECTPROPERTY", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class ObjectProperty : Property
        {
            public ObjectProperty() : base(ObjectRow, ObjectProperties) { }
        }

        [SqliteFunction(Name = "OBJECTPROPERTYEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class ObjectPropertyEx : Property
        {
            public ObjectPropertyEx() : base(ObjectRow, ObjectProperties) { }
        }

        [SqliteFunction(Name = "INDEXPROPERTY", Arguments = 3, FuncType = FunctionType.Scalar)]
        internal sealed class IndexProperty : Property
        {
            public IndexProperty() : base(@"SELECT {0} FROM sys.stats s LEFT JOIN sys.indexes i ON i.object_id = s.object_id AND i.name = s.name
WHERE s.object_id = @p0 AND s.name = @p1", Map(
                "IsStatistics", "i.object_id IS NULL",
                "IsAutoStatistics", "s.auto_created",
                "IsHypothetical", "ifnull(i.is_hypothetical, 0)",
                "IsFulltextKey", "EXISTS (SELECT 1 FROM sys.fulltext_indexes f WHERE f.object_id = i.object_id AND f.unique_index_id = i.index_id)"))
            {
            }
        }

        [SqliteFunction(Name = "COLUMNPROPERTY", Arguments = 3, FuncType = FunctionType.Scalar)]
        internal sealed class ColumnProperty : Property
        {
            public ColumnProperty() : base(@"SELECT {0} FROM (SELECT object_id, column_id, name, is_identity, 0 AS is_output FROM sys.columns
UNION ALL SELECT object_id, parameter_id, name, 0, is_output FROM sys.parameters) c
WHERE c.object_id = @p0 AND c.name = @p1", Map(
                "IsIdentity", "c.is_identity",
                "IsOutParam", "c.is_output",
                "IsFulltextIndexed", "EXISTS (SELECT 1 FROM sys.fulltext_index_columns f WHERE f.object_id = c.object_id AND f.column_id = c.column_id)",
                "IsTypeForFullTextBlob", "EXISTS (SELECT 1 FROM sys.fulltext_index_columns f WHERE f.object_id = c.object_id AND f.type_column_id = c.column_id)"))
            {
            }
        }

        [SqliteFunction(Name = "DATABASEPROPERTYEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class DatabasePropertyEx : Property
        {
            public DatabasePropertyEx() : base("SELECT {0} FROM sys.databases d WHERE d.name = @p0", Map(
                "Collation", "d.collation_name",
                "Edition", "(SELECT p.value FROM server.properties p WHERE p.name = 'Edition')"))
            {
            }
        }

        [SqliteFunction(Name = "INDEXKEY_PROPERTY", Arguments = 4, FuncType = FunctionType.Scalar)]
        internal sealed class IndexKeyProperty : Property
        {
            public IndexKeyProperty() : base("SELECT {0} FROM sys.index_columns ic WHERE ic.object_id = @p0 AND ic.index_id = @p1 AND ic.key_ordinal = @p2", Map(
                "IsDescending", "ic.is_descending_key"))
            {
            }
        }

        [SqliteFunction(Name = "FILEPROPERTY", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class FileProperty : Property
        {
            public FileProperty() : base("SELECT {0} FROM sys.database_files f WHERE f.name = @p0", Map(
                "SpaceUsed", "f.space_used"))
            {
            }
        }

        [SqliteFunction(Name = "SERVERPROPERTY", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class ServerProperty : Lookup
        {
            public ServerProperty() : base("SELECT value FROM server.properties WHERE name = @p0") { }
        }

        [SqliteFunction(Name = "GLOBAL_VARIABLE", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class GlobalVariable : Lookup
        {
            public GlobalVariable() : base("SELECT value FROM server.properties WHERE name = '@@' || @p0") { }
        }

        [SqliteFunction(Name = "FULLTEXTSERVICEPROPERTY", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class FullTextServiceProperty : Lookup
        {
            public FullTextServiceProperty() : base("SELECT value FROM server.fulltext_service WHERE property = @p0") { }
        }

        [SqliteFunction(Name = "SCHEMA_NAME", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class SchemaName : Lookup
        {
            public SchemaName() : base("SELECT name FROM sys.schemas WHERE schema_id = @p0") { }
        }

        [SqliteFunction(Name = "USER_NAME", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class UserName : Lookup
        {
            public UserName() : base("SELECT name FROM sys.database_principals WHERE principal_id = @p0") { }
        }

        [SqliteFunction(Name = "TYPE_NAME", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class TypeName : Lookup
        {
            public TypeName() : base("SELECT name FROM sys.types WHERE user_type_id = @p0") { }
        }

        [SqliteFunction(Name = "SUSER_SNAME", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class SuserSname : Lookup
        {
            public SuserSname() : base("SELECT name FROM sys.server_principals WHERE sid = @p0") { }
        }

        [SqliteFunction(Name = "SUSER_ID", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class SuserId : Lookup
        {
            public SuserId() : base("SELECT principal_id FROM sys.server_principals WHERE name = @p0") { }
        }

        [SqliteFunction(Name = "OBJECT_DEFINITION", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class ObjectDefinition : Lookup
        {
            public ObjectDefinition() : base("SELECT definition FROM sys.sql_modules WHERE object_id = @p0") { }
        }

        [SqliteFunction(Name = "STATS_DATE", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class StatsDate : Lookup
        {
            public StatsDate() : base("SELECT last_updated FROM sys.stats WHERE object_id = @p0 AND stats_id = @p1") { }
        }

        [SqliteFunction(Name = "XML_SCHEMA_NAMESPACE", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class XmlSchemaNamespace : Lookup
        {
            public XmlSchemaNamespace() : base("SELECT x.schema_definition FROM sys.xml_schema_collections x JOIN sys.schemas s ON s.schema_id = x.schema_id WHERE s.name = @p0 AND x.name = @p1") { }
        }

        [SqliteFunction(Name = "DB_NAME", Arguments = 0, FuncType = FunctionType.Scalar)]
        internal sealed class DbName : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Catalog.Database;
            }
        }

        [SqliteFunction(Name = "DB_ID", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class DbId : Lookup
        {
            public DbId() : base("SELECT database_id FROM sys.databases WHERE name = @p0") { }
        }

        /// <summary>
        /// IDENT_SEED and IDENT_INCR take a table name such as [dbo].[Orders].
        /// </summary>
        internal abstract class Identity : SqliteFunction
        {
            private readonly string column;

            protected Identity(string column)
            {
                this.column = column;
            }

            public override object Invoke(object[] args)
            {
                List<Token> name = TSqlText.Significant(TSqlText.Tokenize(Convert.ToString(args[0])));
                if (name.Count != 1)
                {
                    return null;
                }
                string[] parts = name[0].Parts ?? new[] { "dbo", name[0].Value };
                return Catalog.Scalar("SELECT ic." + column + @" FROM sys.identity_columns ic JOIN sys.objects o ON o.object_id = ic.object_id
JOIN sys.schemas s ON s.schema_id = o.schema_id WHERE s.name = @p0 AND o.name = @p1", parts[parts.Length - 2], parts[parts.Length - 1]);
            }
        }

        [SqliteFunction(Name = "IDENT_SEED", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class IdentSeed : Identity
        {
            public IdentSeed() : base("seed_value") { }
        }

        [SqliteFunction(Name = "IDENT_INCR", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class IdentIncr : Identity
        {
            public IdentIncr() : base("increment_value") { }
        }

        /// <summary>
        /// The sql_variant properties of a value, from the type SQLite holds it in: text is
        /// nvarchar in the database's collation, integers int or bigint, reals float, blobs
        /// varbinary.
        /// </summary>
        [SqliteFunction(Name = "SQL_VARIANT_PROPERTY", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class SqlVariantProperty : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                object value = args[0];
                if (value == null || value is DBNull)
                {
                    return null;
                }
                string baseType;
                int precision = 0;
                int length;
                if (value is string)
                {
                    baseType = "nvarchar";
                    length = Encoding.Unicode.GetByteCount((string)value);
                }
                else if (value is byte[])
                {
                    baseType = "varbinary";
                    length = ((byte[])value).Length;
                }
                else if (value is double || value is float)
                {
                    baseType = "float";
                    precision = 53;
                    length = 8;
                }
                else
                {
                    long number = Convert.ToInt64(value);
                    bool small = number >= int.MinValue && number <= int.MaxValue;
                    baseType = small ? "int" : "bigint";
                    precision = small ? 10 : 19;
                    length = small ? 4 : 8;
                }
                switch (Convert.ToString(args[1]).ToLowerInvariant())
                {
                    case "basetype":
                        return baseType;
                    case "precision":
                        return precision;
                    case "scale":
                        return 0;
                    case "maxlength":
                        return length;
                    case "collation":
                        return value is string ? Catalog.Scalar("SELECT collation_name FROM sys.databases WHERE name = @p0", Catalog.Database) : null;
                    default:
                        return null;
                }
            }
        }

        [SqliteFunction(Name = "QUOTENAME", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class QuoteName : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] == null || args[0] is DBNull ? null : "[" + Convert.ToString(args[0]).Replace("]", "]]") + "]";
            }
        }

        [SqliteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class CharIndex : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull)
                {
                    return null;
                }
                return Convert.ToString(args[1]).IndexOf(Convert.ToString(args[0]), StringComparison.OrdinalIgnoreCase) + 1;
            }
        }

        [SqliteFunction(Name = "TSQL_LEFT", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class Left : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull)
                {
                    return null;
                }
                string text = Convert.ToString(args[0]);
                return text.Substring(0, Math.Min(Math.Max(Convert.ToInt32(args[1]), 0), text.Length));
            }
        }
    }
}
