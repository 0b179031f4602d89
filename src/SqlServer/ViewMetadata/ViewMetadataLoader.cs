/*
 * Loads views into the model, one SqlViewModel per result row. GetQuery picks one of three
 * queries. A backup source reads the definition from sys.sql_modules. A 2005-or-later server uses
 * OBJECT_DEFINITION and OBJECTPROPERTY. Older servers read dbo.sysobjects. Read maps the common
 * columns first, takes the extra columns only when one of the first two queries ran, and finally
 * attaches the view to its schema by name.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ModelResolution;
using SchemaScopedReport;

namespace SqlServer.ViewMetadata
{
    internal class ViewMetadataLoader : MetadataLoaderBase
    {
        /// <summary>
        /// Property-bag key under which each view's numeric object id is stored as a long.
        /// </summary>
        public static byte ObjectIdPropertyKey = 200;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ViewMetadataLoader() : 
			base("Views")
		{
		}

		/// <summary>
		/// IsBackup is tested before the version, so a backup source always gets the
		/// sys.sql_modules query whatever the server version. The legacy query omits
		/// with_check_option, has_opaque_metadata, view_definition, is_schema_bound and
		/// principal_name. It filters out shipped and system objects itself. Its status-bit tests
		/// are cast to bit, so any nonzero masked value reads as true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetQuery(string filter) => 
			this.IsBackup ? "SELECT\r\n    o.name AS view_name\r\n  , SCHEMA_NAME(o.schema_id) AS schema_name\r\n  , o.create_date\r\n  , o.modify_date\r\n  , o.object_id\r\n  , o.has_opaque_metadata\r\n  , o.with_check_option\r\n  , s.definition AS view_definition\r\n  , CAST (OBJECTPROPERTY(o.object_id, 'ExecIsQuotedIdentOn') AS bit) AS uses_quoted_identifier\r\n  , CAST (OBJECTPROPERTY(o.object_id, 'ExecIsAnsiNullsOn') AS bit)AS uses_ansi_nulls\r\n  , s.is_schema_bound\r\n  , OBJECTPROPERTY(o.object_id, 'IsEncrypted') is_encrypted\r\n  , isnull(p.name, N'') AS principal_name\r\nFROM\r\n  sys.views AS o WITH(NOLOCK)\r\nLEFT JOIN\r\n  sys.sql_modules AS s WITH(NOLOCK)\r\n  ON o.object_id = s.object_id\r\nLEFT JOIN\r\n  sys.database_principals AS p WITH(NOLOCK)\r\n  ON p.principal_id = o.principal_id\r\nORDER BY\r\n  schema_name,\r\n  view_name" : 
			(this.IsServer2005OrLater() ? "SELECT\r\n    o.name AS view_name\r\n  , SCHEMA_NAME(o.schema_id) AS schema_name\r\n  , o.create_date\r\n  , o.modify_date\r\n  , o.object_id\r\n  , o.has_opaque_metadata\r\n  , o.with_check_option\r\n  , OBJECT_DEFINITION(o.object_id) AS view_definition\r\n  , CAST (OBJECTPROPERTY(o.object_id, 'ExecIsQuotedIdentOn') AS bit) AS uses_quoted_identifier\r\n  , CAST (OBJECTPROPERTY(o.object_id, 'ExecIsAnsiNullsOn') AS bit) AS uses_ansi_nulls\r\n  , OBJECTPROPERTY(o.object_id, 'IsSchemaBound') AS is_schema_bound\r\n  , OBJECTPROPERTY(o.object_id, 'IsEncrypted') AS is_encrypted\r\n  , isnull(p.name, N'') AS principal_name\r\nFROM sys.views o WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id = o.principal_id\r\nORDER BY\r\n  schema_name,\r\n  view_name" : "SELECT\r\n    o.name AS view_name\r\n  , USER_NAME(o.uid) AS schema_name\r\n  , o.crdate AS create_date\r\n  , o.refdate AS modify_date\r\n  , o.id AS object_id\r\n  , CAST(o.status & 1073741824 AS bit) AS uses_quoted_identifier\r\n  , CAST(o.status & 536870912 AS bit) AS uses_ansi_nulls\r\n  , OBJECTPROPERTY(o.id, 'IsEncrypted') is_encrypted\r\nFROM\r\n  dbo.sysobjects AS o WITH(NOLOCK)\r\nWHERE\r\n  RTRIM(o.xtype) = 'V' AND OBJECTPROPERTY(o.id, 'IsMSShipped') = 0 AND OBJECTPROPERTY(o.id, 'IsSystemTable') = 0\r\nORDER BY\r\n  schema_name,\r\n  view_name");

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(IDataReader dr)
		{
			SqlViewModel dbObject = new SqlViewModel(new ObjectModelName(this.Context.NameConverter), this.GetDatabaseModel());
			string schemaName = dr.GetString(dr.GetOrdinal("schema_name"));
			dbObject.Name = dr.GetString(dr.GetOrdinal("view_name"));
			// A missing create or modify date falls back to DateTime.MinValue rather than
			// throwing.
			dbObject.CreateDate = ModelResolver.SafeGet<DateTime>(dr, "create_date", DateTime.MinValue);
			dbObject.ModifyDate = ModelResolver.SafeGet<DateTime>(dr, "modify_date", DateTime.MinValue);
			// object_id is read as an int and widened to long, with -1 as the SafeGet default.
			dbObject.Properties.SetProperty<long>(ObjectIdPropertyKey, (long) ModelResolver.SafeGet<int>(dr, "object_id", -1));
			// These two flags use GetBoolean directly, with no default, so they rely on the column
			// being present. All three queries emit both as bit.
			dbObject.AnsiQuotes = dr.GetBoolean(dr.GetOrdinal("uses_quoted_identifier"));
			dbObject.AnsiNulls = dr.GetBoolean(dr.GetOrdinal("uses_ansi_nulls"));
			dbObject.IsEncrypted = ModelResolver.SafeGet<bool>(dr, "is_encrypted", false);
			// This condition mirrors GetQuery's branching, because the legacy query lacks these
			// columns. For example, IsBackup on a pre-2005 server still enters this block, since
			// the backup query supplied them.
			if (this.IsServer2005OrLater() || this.IsBackup)
			{
				dbObject.CheckOption = dr.GetBoolean(dr.GetOrdinal("with_check_option"));
				dbObject.ViewMetadata = dr.GetBoolean(dr.GetOrdinal("has_opaque_metadata"));
				dbObject.IsSchemaBound = ModelResolver.SafeGet<bool>(dr, "is_schema_bound", false);
				// Encrypted views skip reading the definition entirely.
				if (!dbObject.IsEncrypted)
				{
					string value = dr.GetString(dr.GetOrdinal("view_definition"));
					// The definition is stored through the loader's Cache rather than assigned as
					// a plain field.
					dbObject.SetCachedString(2, value, this.Cache);
				}
				// The query turns a missing principal into an empty name. Such views, and null
				// values, are left without an Owner.
				string principal = ModelResolver.SafeGet<string>(dr, "principal_name", null);
				if (!string.IsNullOrEmpty(principal))
				{
					dbObject.Owner = this.ResolveReference(principal, DbObjectType.User, "ObjectOwner");
				}
			}
			// The view is attached last, after every field has been set.
			this.AttachToSchema(dbObject, schemaName, null);
		}
    }
}
