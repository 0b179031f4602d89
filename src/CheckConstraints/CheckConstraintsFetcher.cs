/*
 * Reads CHECK constraints that belong to parent objects of one given type and attaches each
 * constraint to its parent's model. GetQuery uses a catalog-view query on SQL Server 2005 or
 * later, and a sysconstraints query limited to user tables on older servers. Read takes the schema
 * and parent names from the row, builds the constraint with CreateCheckConstraint, and hands all
 * three to AttachToParent. The FindModel override redirects a match that is a table-valued
 * function to the object referenced by the data type of its first parameter.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Utils;
using DbObjectReaders;

namespace CheckConstraints
{
    internal class CheckConstraintsFetcher : SqlServerObjectReaders.IndexAndConstraintReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckConstraintsFetcher(DbObjectType dbObjectType) : base(dbObjectType, $"Check Contstraints of {dbObjectType}", false, false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string database = null)
        {
            if (IsSql2005OrLater())
            {
                // The template is processed first, and string.Format then fills {0} with the type
                // codes of ParentObjectType. This works because {0} is the template's only brace
                // pair. is_system is computed from FileTable system-defined objects only on SQL
                // Server 2012 or later outside Azure; in every other case it is null.
                return string.Format(ProcessQueryTemplate("SELECT\r\n    s.name AS schema_name\r\n  , o.name AS parent_name\r\n  , c.name\r\n  , c.is_system_named\r\n  , c.is_not_for_replication\r\n  , c.is_disabled\r\n  , c.is_not_trusted\r\n  , c.definition AS check_definition\r\n  , col.name AS column_name\r\n#if(is_2012&&!is_azure)#\r\n  , CAST(CASE WHEN fsd.parent_object_id IS NULL THEN 0 ELSE 1 END AS bit) AS is_system\r\n#else#\r\n  , null AS is_system\r\n#endif#\r\nFROM sys.check_constraints c WITH (NOLOCK)\r\n  JOIN sys.schemas s WITH (NOLOCK) ON c.schema_id = s.schema_id\r\n  JOIN sys.objects o WITH (NOLOCK) ON c.parent_object_id = o.object_id\r\n  LEFT JOIN sys.columns col WITH (NOLOCK) ON col.object_id = c.parent_object_id AND col.column_id = c.parent_column_id\r\n#if(is_2012&&!is_azure)#\r\n  LEFT JOIN sys.filetable_system_defined_objects fsd WITH (NOLOCK) ON fsd.parent_object_id = c.parent_object_id AND fsd.object_id = c.object_id\r\n#endif#\r\nWHERE\r\n#if(is_backup)#\r\n  RTRIM(o.type) IN ({0})\r\n#else#\r\n  o.type IN ({0})\r\n#endif#\r\nORDER BY\r\n  s.name, parent_name, c.name", new[] { Sql2012TemplateParameter(), AzureTemplateParameter(), BackupTemplateParameter() }), DbObjectReader.GetObjectTypeCodes(ParentObjectType));
            }
            // The legacy query ignores ParentObjectType and always reads constraints on user
            // tables ('U'). It reads the definition text from syscomments and returns is_system as
            // NULL.
            return "SELECT\r\n  s.name AS [schema_name]\r\n ,o.name AS parent_name\r\n ,cstr.name\r\n ,CAST(o.status & 4 AS BIT) AS is_system_named\r\n ,OBJECTPROPERTY(c.constid, N'CnstIsNotRepl') AS is_not_for_replication\r\n ,CAST(OBJECTPROPERTY(c.constid, 'CnstIsDisabled') AS BIT) AS is_disabled\r\n ,CAST(OBJECTPROPERTY(c.constid, 'CnstIsNotTrusted') AS BIT) AS is_not_trusted\r\n ,cmnt.text AS check_definition\r\n ,col.name AS column_name\r\n ,NULL AS is_system\r\nFROM sysconstraints c WITH (NOLOCK)\r\nJOIN sysobjects o WITH (NOLOCK)\r\n  ON c.id = o.id\r\nJOIN sysusers s WITH (NOLOCK)\r\n  ON o.uid = s.uid\r\nJOIN (SELECT\r\n    name\r\n   ,parent_obj\r\n   ,id\r\n  FROM sysobjects WITH (NOLOCK)\r\n  WHERE type = 'C') AS cstr\r\n  ON cstr.id = c.constid\r\nLEFT JOIN syscolumns col WITH (NOLOCK)\r\n  ON col.id = c.id\r\n  AND col.colid = c.colid\r\nLEFT JOIN dbo.syscomments AS cmnt WITH (NOLOCK)\r\n  ON cmnt.id = c.constid\r\nWHERE o.type IN ('U')\r\nORDER BY s.name,\r\no.name\r\n, cstr.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader dr)
        {
            // The schema and parent names are read before the constraint is built, and
            // AttachToParent uses them to place the constraint under its parent.
            string schemaName = dr.GetString(dr.GetOrdinal("schema_name"));
            string parentName = dr.GetString(dr.GetOrdinal("parent_name"));
            SqlCheckConstraintModel sqlCheckConstraintModel = CreateCheckConstraint(dr);
            AttachToParent(sqlCheckConstraintModel, schemaName, parentName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDbObjectModel FindModel(string schema, string name = null)
        {
            IDbObjectModel dbObjectModel = base.FindModel(schema, name);
            // A null result is returned unchanged. For a table-valued function, the code casts the
            // first Parameter member to SqlParameterModel and indexes [0], so it expects at least
            // one such member.
            if (dbObjectModel != null && dbObjectModel.Type == DbObjectType.TableValuedFunction)
            {
                dbObjectModel = ((SqlParameterModel) dbObjectModel.Members.GetMembersOfType(DbObjectType.Parameter)[0]).DataType.Object;
            }
            return dbObjectModel;
        }
    }
}
