using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using DbObjectReaders;
using ModelResolution;

namespace Endpoints
{
    /// <summary>
    /// Reads the server's endpoints, with the login that owns each, under the server.
    /// </summary>
    internal class SqlServerEndpointReader : DbObjectReader
    {
        public SqlServerEndpointReader()
            : base("Endpoints")
        {
        }

        public override string GetQuery(string database)
        {
            if (IsSqlAzure() || !IsSqlServer2005())
            {
                throw new NotSupportedException();
            }
            return @"SELECT
  e.name,
  p.name AS owner
FROM sys.endpoints AS e WITH(NOLOCK)
LEFT JOIN sys.server_principals AS p WITH(NOLOCK) ON p.principal_id = e.principal_id
ORDER BY e.name";
        }

        public override void Read(IDataReader reader)
        {
            DbObjectModel model = new DbObjectModel(new ObjectModelName(Context.NameConverter), GetLocation(), DbObjectType.Endpoint);
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            string owner = reader.Get<string>("owner", null);
            if (owner != null)
            {
                model.Owner = CreateReference(owner, DbObjectType.Login, "Owner");
            }
            AddModel(model, DbObjectType.Server);
        }
    }
}
