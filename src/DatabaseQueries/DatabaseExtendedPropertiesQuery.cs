/*
 * Provides the query for database-level extended properties and turns rows into models. GetQuery
 * returns the query text only when IsSupported reports true and throws otherwise. Read converts
 * the reader's current row with the base helper and stores it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DatabaseObjectModels;

namespace DatabaseQueries
{
    internal class DatabaseExtendedPropertiesQuery : ExtendedPropertyLoaderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseExtendedPropertiesQuery()
            : base("Database Extended Properties")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string filter)
        {
            // The filter argument is ignored, so the same text is returned for any value,
            // including null.
            if (IsSupported())
            {
                // Selects only class 0 rows with no join, so unlike the key queries it has no
                // parent, minor_id, string_value or dbcollation columns.
                return "SELECT\r\n  p.name,\r\n  p.class,\r\n  p.value AS property_value,\r\n  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,\r\n  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength\r\nFROM sys.extended_properties AS p WITH(NOLOCK)\r\nWHERE\r\n  p.class = 0\r\nORDER BY\r\n  p.name";
            }

            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            SqlExtendedPropertyModel property = ReadExtendedProperty(reader);
            // The second argument is null, since this query returns no parent column to pass.
            AddExtendedProperty(property, null);
        }
    }
}
