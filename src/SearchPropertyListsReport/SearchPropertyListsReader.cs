/*
 * Creates one search property list model per registered list and leaves reading of the row to the
 * inherited Read overload.
 */
using AuthorizableModels;
using Devart.SytaTor.DbObjectModels;
using System.Data;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Runtime.CompilerServices;

namespace SearchPropertyListsReport
{
    internal class SearchPropertyListsReader : NamedFetcherBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SearchPropertyListsReader() : base("Search Property Lists")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            // The LEFT JOIN keeps lists whose principal has no match, returning a null owner.
            // Results are ordered by list name.
            return "SELECT\r\n  pl.name,\r\n  p.name AS owner\r\nFROM \r\n  sys.registered_search_property_lists AS pl WITH (NOLOCK)\r\nLEFT JOIN \r\n  sys.database_principals p WITH(NOLOCK) ON p.principal_id = pl.principal_id\r\nORDER BY pl.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            // The model starts with a fresh name object built from the context's name converter
            // and the current location.
            var model = new SqlSearchPropertyListModel(new ObjectModelName(Context.NameConverter), GetLocation());
            Read(model, reader);
        }
    }
}
