/*
 * Loads XML schema collections into the model, one SqlXmlSchemaCollectionModel per result row. The
 * query pairs each collection with its schema name and its XML_SCHEMA_NAMESPACE text. Read stores
 * the name and text and then attaches the model to the named schema.
 */
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using SchemaScopedReport;

namespace SqlServer.XmlSchemaCollectionMetadata
{
    internal class XmlSchemaCollectionLoader : MetadataLoaderBase
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlSchemaCollectionLoader() : 
			base("XML Schema Collections")
		{
		}

		/// <summary>
		/// The inner join drops any collection whose schema_id has no sys.schemas row. One schema
		/// id is excluded outright. Rows arrive ordered by schema name, then collection name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetQuery(string filter) => 
			"SELECT\r\n  c.name AS name,\r\n  s.name AS schema_name,\r\n  XML_SCHEMA_NAMESPACE(s.name, c.name) AS text\r\nFROM sys.xml_schema_collections c WITH(NOLOCK)\r\nINNER JOIN sys.schemas s WITH(NOLOCK)\r\n  ON c.schema_id = s.schema_id\r\nWHERE\r\n  s.schema_id <> 4\r\nORDER BY\r\n  schema_name, name";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(IDataReader dr)
		{
			SqlXmlSchemaCollectionModel dbObject = new SqlXmlSchemaCollectionModel(new ObjectModelName(this.Context.NameConverter), this.GetDatabaseModel());
			dbObject.Name = dr.GetString(dr.GetOrdinal("name"));
			// The text column is read with GetString and no default, so this assumes
			// XML_SCHEMA_NAMESPACE returned a value.
			dbObject.XmlData = dr.GetString(dr.GetOrdinal("text"));
			this.AttachToSchema(dbObject, dr.GetString(dr.GetOrdinal("schema_name")), null);
		}
    }
}
