/*
 * Loads the extended properties attached to XML schema collections into the model. GetQuery
 * supplies one SQL query, and only when the server is 2005 or later. Read is then called once per
 * result row. Each call builds a property model from the row, looks up the owning collection by
 * schema and collection name, and adds the property.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using ServerObjectLookup;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace SqlServer.ExtendedPropertyMetadata
{
    internal class XmlSchemaCollectionPropertyLoader : ServerObjectLookupBase
    {
		/// <summary>
		/// Registers this loader for the XmlSchemaCollection object type and passes the base class
		/// a display caption.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlSchemaCollectionPropertyLoader() : 
			base(DbObjectType.XmlSchemaCollection, "XML Schema Collection Extended Properties")
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetQuery(string filter)
		{
			// Older servers get no query: NotSupportedException propagates to whoever asked for
			// it.
			if (this.IsServer2005OrLater())
			{
				// The inner join on major_id drops any property row without a matching collection.
				// The SQL_VARIANT_PROPERTY columns describe the type of the variant value. NOLOCK
				// reads take no shared locks, so they can see uncommitted data.
				return "SELECT\r\n  SCHEMA_NAME(t.schema_id) AS schema_name,\r\n  t.name AS object_name,\r\n  p.name,\r\n  p.class,\r\n  p.value AS property_value,\r\n  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,\r\n  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength\r\nFROM sys.extended_properties AS p WITH(NOLOCK)\r\nJOIN sys.xml_schema_collections AS t WITH(NOLOCK) ON p.major_id = t.xml_collection_id\r\nWHERE\r\n  p.class = 10\r\nORDER BY\r\n  schema_name,\r\n  t.name,\r\n  p.name";
			}
			throw new NotSupportedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(IDataReader dr)
		{
			// Read reads only schema_name and object_name itself. The rest of the row reaches the
			// base helper through the same reader.
			SqlExtendedPropertyModel dbObject = this.CreateExtendedProperty(dr);
			string schemaName = dr.GetString(dr.GetOrdinal("schema_name"));
			string objectName = dr.GetString(dr.GetOrdinal("object_name"));
			// The parent is found by the schema and collection name pair, restricted to the
			// XmlSchemaCollection type.
			dbObject.Parent = this.FindSchemaObject(schemaName, objectName, DbObjectType.XmlSchemaCollection, null);
			this.AddExtendedProperty(dbObject, null);
		}
    }
}
