using System;
using System.Data;
using System.Globalization;
using Devart.SytaTor;
using Devart.SytaTor.Repository;

namespace ModelResolution
{
    /// <summary>
    /// Finds read models in a collection by name, schema and parent, and reads column values that
    /// may be NULL or missing. A lookup starts at the position the previous one stopped at (rows
    /// usually arrive in the collection's order) and goes round once, so unsorted rows are found
    /// too.
    /// </summary>
    internal static class ModelResolver
    {
        public static IDbObjectModel FindByName(IDescribeModelCollection collection, string name, ref int index)
        {
            return Find(collection, ref index, null, null, name);
        }

        public static IDbObjectModel GetModel(IDescribeModelCollection collection, string name, ref int index)
        {
            return Find(collection, ref index, null, null, name);
        }

        public static IDbObjectModel GetDescriptor(IDescribeModelCollection collection, string name, ref int index)
        {
            return Find(collection, ref index, null, null, name);
        }

        public static IDbObjectModel FindObjectModel(IDescribeModelCollection collection, string name, ref int index)
        {
            return Find(collection, ref index, null, null, name);
        }

        public static IDbObjectModel AddCacheModel(IDescribeModelCollection collection, string name, ref int index)
        {
            return Find(collection, ref index, null, null, name);
        }

        public static IDbObjectModel GetOrAddService(IDescribeModelCollection collection, string name, ref int index)
        {
            return Find(collection, ref index, null, null, name);
        }

        /// <summary>
        /// The model of the name whose parent (its schema, or for a database trigger its
        /// database) has the schema name; any parent when schemaName is null.
        /// </summary>
        public static IDbObjectModel GetSchemaModel(IDescribeModelCollection collection, string schemaName, string name, ref int index)
        {
            return Find(collection, ref index, schemaName, null, name);
        }

        /// <summary>
        /// The model of the name under the parent of parentName in the schema.
        /// </summary>
        public static IDbObjectModel GetChildModel(IDescribeModelCollection collection, string schemaName, string parentName, string name, ref int index)
        {
            return Find(collection, ref index, schemaName, parentName, name);
        }

        public static IDbObjectModel FindObjectModel(IDescribeModelCollection collection, string schemaName, string parentName, string name, ref int index)
        {
            return Find(collection, ref index, schemaName, parentName, name);
        }

        public static IDbObjectModel FindObjectModelWithPosition(IDescribeModelCollection collection, string schemaName, string parentName, string name, ref int index)
        {
            return Find(collection, ref index, schemaName, parentName, name);
        }

        private static IDbObjectModel Find(IDescribeModelCollection collection, ref int index, string schemaName, string parentName, string name)
        {
            if (collection == null)
            {
                return null;
            }
            for (int i = 0; i < collection.Count; i++)
            {
                int position = (Math.Max(index, 0) + i) % collection.Count;
                IDbObjectModel model = collection[position];
                IDbObjectReference parent = model.Parent;
                IDbObjectReference schema = parentName == null ? parent : parent?.Parent;
                if (model.Name == name
                    && (parentName == null || (parent != null && parent.Name == parentName))
                    && (schemaName == null || (schema != null && schema.Name == schemaName)))
                {
                    index = position;
                    return model;
                }
            }
            return null;
        }

        public static T GetValueOrDefault<T>(IDataReader reader, string column, T defaultValue)
        {
            return Get(reader, column, defaultValue);
        }

        public static T GetValue<T>(IDataReader reader, string column, T defaultValue)
        {
            return Get(reader, column, defaultValue);
        }

        public static T SafeGet<T>(IDataReader reader, string column, T defaultValue)
        {
            return Get(reader, column, defaultValue);
        }

        public static T SafeGetValue<T>(IDataReader reader, string column, T defaultValue)
        {
            return Get(reader, column, defaultValue);
        }

        /// <summary>
        /// The column's value as T; the default when the column is NULL or the query has no
        /// such column.
        /// </summary>
        public static T Get<T>(this IDataReader reader, string column, T defaultValue)
        {
            int ordinal;
            try
            {
                ordinal = reader.GetOrdinal(column);
            }
            catch (IndexOutOfRangeException)
            {
                return defaultValue;
            }
            object value = reader.GetValue(ordinal);
            if (value == null || value is DBNull)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
