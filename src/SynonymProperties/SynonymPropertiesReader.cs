using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace SynonymProperties
{
    /// <summary>
    /// Sets the owner of the synonyms that have one of their own (not their schema's owner).
    /// </summary>
    internal class SynonymPropertiesReader : DbObjectReader
    {
        private IDescribeModelCollection synonyms;
        private int position;

        public SynonymPropertiesReader()
            : base("Synonym Properties")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            synonyms = Context.GetCollection(this, DbObjectType.Synonym);
        }

        public override string GetQuery(string database)
        {
            return @"SELECT
  SCHEMA_NAME(sn.schema_id) AS schema_name,
  sn.name,
  p.name AS owner
FROM sys.synonyms AS sn WITH(NOLOCK)
JOIN sys.database_principals AS p WITH(NOLOCK) ON p.principal_id = sn.principal_id
ORDER BY schema_name, sn.name";
        }

        public override void Read(IDataReader reader)
        {
            Devart.SytaTor.DbObjectModels.DbObjectModel synonym = ModelResolver.GetSchemaModel(synonyms, reader.GetString(reader.GetOrdinal("schema_name")),
                reader.GetString(reader.GetOrdinal("name")), ref position) as Devart.SytaTor.DbObjectModels.DbObjectModel;
            if (synonym != null)
            {
                synonym.Owner = CreateReference(reader.GetString(reader.GetOrdinal("owner")), DbObjectType.DatabasePrincipals, "ObjectOwner");
            }
        }
    }
}
