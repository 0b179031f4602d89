/*
 * Loads SQL Server synonyms and links each one to the object it names. GetQuery lists every
 * synonym with its schema, dotted base object name and base type. Read splits that name on dots,
 * clears quotes, builds a chain of references from the last part outward, then attaches the
 * synonym to its schema.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ModelResolution;

namespace SynonymQueries
{
	internal class SynonymsQuery : SchemaScopedReport.MetadataLoaderBase
	{
		/// <summary>
		/// Types for the parts of a base name, counted from the right: object, schema, database;
		/// the second array adds server for four-part names.
		/// </summary>
		private static readonly DbObjectType[] _objectTypes = new[] { DbObjectType.SchemaLevelObjects, DbObjectType.Schema, DbObjectType.Database };
		private static readonly DbObjectType[] _objectTypesWithServer = new[] { DbObjectType.SchemaLevelObjects, DbObjectType.Schema, DbObjectType.Database, DbObjectType.Server };

		public SynonymsQuery() : base("Synonyms")
		{
		}
		
		public override string GetQuery(string id)
		{
			return
@"SELECT
  syn.name,
  schemas.name AS schema_name,
  syn.base_object_name,
  OBJECTPROPERTYEX(syn.object_id, N'BaseType') AS base_object_type
FROM sys.synonyms AS syn WITH (NOLOCK)
INNER JOIN sys.schemas AS schemas WITH (NOLOCK) ON schemas.schema_id = syn.schema_id
ORDER BY schemas.name, syn.name";
		}

		public override void Read(IDataReader r)
		{
			var synonym = new SqlSynonymModel(new ObjectModelName(Context.NameConverter), CreateDbObject());
			synonym.Name = r.GetString(r.GetOrdinal("name"));

			IList<string> nameList = Context.NameConverter.ClearQuotes(new List<string>(r.GetString(r.GetOrdinal("base_object_name")).Split(new[] { '.' })));
			DbObjectType type = GetBaseObjectType(r);

			int numOfParts = nameList.Count;
			DbObjectType[] source = nameList.Count == 4 ? _objectTypesWithServer : _objectTypes;

			IDbObjectReference reference = null;

			// For db.dbo.T, T takes the SchemaLevelObjects slot and the base type, dbo becomes its
			// Schema parent, and db the Database parent above that.
			for (int index = numOfParts - 1; index >= 0; index--)
			{
				string name = nameList[index];
				IDbObjectReference objectReference = CreateDbObjectReference(name, source[numOfParts - 1 - index], null);

				// In reference.Parent = reference = objectReference the receiver is read first, so
				// the previous link gets its parent before reference moves up.
				if (reference == null)
				{
					objectReference.Type = type;
					synonym.Target = reference = objectReference;
				}
				else
					reference.Parent = reference = objectReference;
			}
			AttachToSchema(synonym, r.GetString(r.GetOrdinal("schema_name")), null);
		}
		
		private DbObjectType GetBaseObjectType(IDataReader r)
		{
			DbObjectType toDbObjectType = DbObjectReaders.DbObjectReader.ToDbObjectType(r.Get<string>("base_object_type", null), false);
			// A null or unrecognized base type falls back to SchemaLevelObjects.
			if (toDbObjectType != DbObjectType.Unknown)
				return toDbObjectType;
			return DbObjectType.SchemaLevelObjects;
		}
	}
}
