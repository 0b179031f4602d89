/*
 * Reads user-defined Service Broker message types with their owner and optional XML schema
 * collection. The query skips message_type_id values up to 65535 and orders by id. Read maps the
 * validation code and the collection into a MessageValidationType and adds a ValidationSchema
 * reference when a collection is named. It then passes the model and row to the inherited Read
 * overload.
 */
namespace SqlServerMessageTypeReaders
{
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using AuthorizableModels;

    class MessageTypeReader : NamedFetcherBase
    {
        public MessageTypeReader() : base("Message Types") { }

        public override string GetQuery(string safeDb)
        {
            return @"SELECT
  mt.name,
  p.name AS owner,
  mt.validation,
  x.name AS xml_schema_collection,
  s.name AS xml_schema_name
FROM sys.service_message_types as mt WITH(NOLOCK)
LEFT JOIN sys.database_principals as p WITH(NOLOCK)
  ON p.principal_id = mt.principal_id
LEFT JOIN sys.xml_schema_collections as x WITH(NOLOCK)
  ON mt.xml_collection_id = x.xml_collection_id
LEFT JOIN sys.schemas as s WITH(NOLOCK)
  ON x.schema_id = s.schema_id
WHERE
  mt.message_type_id > 65535
ORDER BY
  mt.message_type_id";
        }

        public override void Read(System.Data.IDataReader reader)
        {
            SqlMessageTypeModel mType = new SqlMessageTypeModel(new ObjectModelName(Context.NameConverter), CRG);
            // The LEFT JOIN can leave the collection name NULL, so a NULL name is read as null.
            int xmlSchemaCollectionOrdinal = reader.GetOrdinal("xml_schema_collection");
            string xmlSchemaCollection = reader.IsDBNull(xmlSchemaCollectionOrdinal) ? null : reader.GetString(xmlSchemaCollectionOrdinal);
            mType.ValidationType = GetValidationType(reader.GetString(reader.GetOrdinal("validation")), xmlSchemaCollection);

            // The collection's schema name is read only in this branch, where a collection name
            // was found.
            if (!string.IsNullOrEmpty(xmlSchemaCollection))
            {
                string schemaName = reader.GetString(reader.GetOrdinal("xml_schema_name"));
                mType.AddReference(CreateSchemaObjectName(schemaName, xmlSchemaCollection, DbObjectType.XmlSchemaCollection, "ValidationSchema"));
            }

            // The inherited overload receives the same row to finish the model.
            Read(mType, reader);
        }

        /// <summary>
        /// The code is trimmed before matching. "X" with a collection gives W, while "X" without
        /// one breaks out of the switch and gives XML. "E" gives E, and any other code gives N. For
        /// example, "X " with collection "C1" trims to "X" and returns W.
        /// </summary>
        MessageValidationType GetValidationType(string validation, string xmlSchemaCollection)
        {
            switch (validation.Trim())
            {
                case "X":
                    if (!string.IsNullOrEmpty(xmlSchemaCollection))
                        return MessageValidationType.W;
                    break;
                case "E":
                    return MessageValidationType.E;
                default:
                    return MessageValidationType.N;
            }
            return MessageValidationType.XML;
        }
    }
}
