using System.Data;
using AuthorizableModels;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using ModelResolution;

namespace FulltextCatalogs
{
    /// <summary>
    /// Reads the database's full-text catalogs.
    /// </summary>
    internal class FulltextCatalogReader : NamedFetcherBase
    {
        public FulltextCatalogReader()
            : base("Fulltext Catalogs")
        {
        }

        public override string GetQuery(string database)
        {
            return IsSqlServer2005() ? Queries.FullTextCatalog2005 : Queries.FullTextCatalog2000;
        }

        public override void Read(IDataReader reader)
        {
            SqlFullTextCatalogModel model = new SqlFullTextCatalogModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.IsDefault = reader.Get("is_default", false);
            model.AccentSensitivity = reader.Get("accent_sensitivity", false);
            model.InPath = reader.Get<string>("path", null);
            model.FileGroup = reader.Get<string>("filegroup", null);
            Read(model, reader);
        }
    }
}
