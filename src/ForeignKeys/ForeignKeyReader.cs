using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using ModelResolution;
using ServerObjectLookup;

namespace ForeignKeys
{
    /// <summary>
    /// Reads the foreign keys of the tables, each under its table with a reference to the table
    /// it refers to; their columns are added by the reader below it.
    /// </summary>
    internal class ForeignKeyReader : ServerObjectLookupBase
    {
        public ForeignKeyReader()
            : base(DbObjectType.Table, "Foreign Keys")
        {
        }

        public override string GetQuery(string database)
        {
            if (IsSqlServer2005())
            {
                return PreprocessQuery(Queries.ForeignKeys, new KeyValuePair<string, object>[] { Is2012Parameter(), IsAzureParameter() });
            }
            return Queries.ForeingKeys2000;
        }

        public override void Read(IDataReader reader)
        {
            SqlForeignKeyModel model = new SqlForeignKeyModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            model.IsSystem = reader.Get("is_system", false);
            model.AddReference(GetObjectReference(reader.GetString(reader.GetOrdinal("referenced_schema")), reader.GetString(reader.GetOrdinal("referenced_table")), DbObjectType.Table, "FK_ReferencedTable"));
            AttachToParent(model, reader.GetString(reader.GetOrdinal("schema_name")), reader.GetString(reader.GetOrdinal("parent_name")));
        }
    }
}
