/*
 * Builds one schema model per row and attaches each to the database root model. BeforeFetch
 * fetches the database model, which Read uses for the name parts and AttachToDatabase uses for the
 * parent identifiers, so BeforeFetch must run first. With catalog views each schema also gets an
 * owner reference; the fallback query returns names only.
 */
using DbObjectReaders;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Data;
using System.Runtime.CompilerServices;

namespace SchemasReport
{
    internal class SchemasReader : DbObjectReader
    {
        /// <summary>
        /// Root database model, set in BeforeFetch and read for every row.
        /// </summary>
        private IDbObjectModel database;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SchemasReader() : base("Schemas")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            if (!IsCatalogViewsSupported())
            {
                // The fallback query selects sysusers rows with a nonzero status. It has no
                // principal_name column, which is why Read checks catalog support again before
                // reading one.
                return "SELECT\r\n  name \r\nFROM dbo.sysusers WITH(NOLOCK)\r\nWHERE status != 0\r\nORDER BY name";
            }
            // The comma join acts as an inner join, so a schema whose owner's type is not S, U, R
            // or A is not returned.
            return "SELECT\r\n  s.name,\r\n  p.name AS principal_name\r\nFROM sys.schemas s WITH(NOLOCK), sys.database_principals p WITH(NOLOCK)\r\nWHERE s.principal_id = p.principal_id AND RTRIM(p.type) IN ('S','U','R','A')\r\nORDER BY s.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeforeFetch()
        {
            base.BeforeFetch();
            database = Context.GetRootModel(DbObjectType.Database);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            SqlSchemaModel schema = new SqlSchemaModel(GetLocation());
            ((DbObjectModel) schema).Name = reader.GetString(reader.GetOrdinal("name"));
            ((DbObjectModel) schema).ModelName.Parts.Add("database", database.Name);
            ((DbObjectModel) schema).ModelName.Parts.Add("name", ((DbObjectModel) schema).Name);
            if (IsCatalogViewsSupported())
            {
                // The owner reference is built directly, and its combined type lets it match a
                // user, a database role or an application role.
                schema.Owner = new DbObjectReference()
                {
                    Name = reader.GetString(reader.GetOrdinal("principal_name")),
                    Location = GetLocation(),
                    Type = DbObjectType.User | DbObjectType.DatabaseRole | DbObjectType.ApplicationRole
                };
            }
            AttachToDatabase(schema);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachToDatabase(IDbObjectModel model)
        {
            ((DbObjectModel) model).RootUID = ((DbObjectModel) model).ParentUID = database.UID;
            ((DbObjectModel) model).Parent = CreateReference(database.Name, DbObjectType.Database, null);
            // No object type is passed to AddModel; null is given instead.
            AddModel(model, null);
        }
    }
}
