/*
 * Collects registered search properties into the property lists they belong to. Rows come sorted
 * by list name, so Read groups consecutive rows. When the list name changes, it flushes the
 * collected properties onto the previous list and resolves the next one. AfterFetch flushes the
 * last group. BeforeFetch loads the list collection that Read searches.
 */
using DbObjectReaders;
using ModelResolution;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace SearchPropertyListPropertiesReport
{
    internal class SearchPropertyListPropertiesReader : DbObjectReader
    {
        private IDescribeModelCollection propertyLists;
        /// <summary>
        /// The group being filled. FlushProperties replaces it with a new list each time, so a list
        /// already assigned to a model receives no further rows.
        /// </summary>
        private List<SqlSearchProperty> properties;
        /// <summary>
        /// The list that the current group belongs to. It is null before the first row, and also
        /// after a lookup that found nothing; in that case every row of that list flushes again and
        /// looks the list up again, and its properties are discarded.
        /// </summary>
        private SqlSearchPropertyListModel currentList;
        private int listIndex;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SearchPropertyListPropertiesReader() : base("Search Property List Properties")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeforeFetch()
        {
            propertyLists = Context.GetCollection(this, DbObjectType.SearchPropertyList);
            base.BeforeFetch();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AfterFetch()
        {
            // Without this call, the properties of the last list in the result would never be
            // assigned.
            FlushProperties();
            base.AfterFetch();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            // Grouping in Read depends on this ORDER BY list name; the order of properties within
            // a list is not fixed.
            return "SELECT\r\n  rpl.name as list_name,\r\n  rp.property_int_id,\r\n  rp.property_name,\r\n  rp.property_set_guid,\r\n  rp.property_description\r\nFROM \r\n  sys.registered_search_properties AS rp WITH (NOLOCK)\r\nINNER JOIN \r\n  sys.registered_search_property_lists AS rpl WITH (NOLOCK) ON rp.property_list_id = rpl.property_list_id\r\nORDER BY \r\n  rpl.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            string listName = reader.GetString(reader.GetOrdinal("list_name"));
            // Example: for rows with list names A, A, B, the first A flushes an empty state and
            // resolves A. B assigns the two collected properties to A and resolves B. AfterFetch
            // then assigns B's single property.
            if (currentList == null || ((DbObjectModel) currentList).Name != listName)
            {
                FlushProperties();
                currentList = (SqlSearchPropertyListModel) ModelResolver.FindByName(propertyLists, listName, ref listIndex);
            }
            SqlSearchProperty property = new SqlSearchProperty();
            property.Description = reader.IsDBNull(reader.GetOrdinal("property_description")) ? null : reader.GetString(reader.GetOrdinal("property_description"));
            property.IntId = reader.GetInt32(reader.GetOrdinal("property_int_id"));
            property.Name = reader.GetString(reader.GetOrdinal("property_name"));
            property.SetGuid = reader.GetGuid(reader.GetOrdinal("property_set_guid"));
            // properties is never null here, because the first row always passes the check above
            // and flushes.
            properties.Add(property);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FlushProperties()
        {
            // properties is null only before the first row, when no list has been resolved yet.
            // Each later call assigns the collected group to its list, if one was found, and then starts a new list.
            if (properties != null && currentList != null)
            {
                // The assignment replaces whatever SearchProperties the list held before.
                currentList.SearchProperties = properties;
            }
            properties = new List<SqlSearchProperty>();
        }
    }
}
