using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace UserLoginMappings
{
    /// <summary>
    /// Adds to each user the login it is mapped to (the server principal of the same SID).
    /// </summary>
    internal class UserLoginMappingReader : DbObjectReader
    {
        private IDescribeModelCollection users;
        private int position;

        public UserLoginMappingReader()
            : base("User Login Mappings")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            users = Context.GetCollection(this, DbObjectType.User);
        }

        public override string GetQuery(string database)
        {
            return @"SELECT
  dp.name,
  sp.name AS login_name
FROM sys.database_principals AS dp WITH(NOLOCK)
JOIN sys.server_principals AS sp WITH(NOLOCK) ON sp.sid = dp.sid
WHERE dp.type IN ('S', 'U', 'G')
ORDER BY dp.name";
        }

        public override void Read(IDataReader reader)
        {
            IDbObjectModel user = ModelResolver.FindByName(users, reader.GetString(reader.GetOrdinal("name")), ref position);
            if (user != null)
            {
                user.AddReference(CreateReference(reader.GetString(reader.GetOrdinal("login_name")), DbObjectType.Login, "Login"));
            }
        }
    }
}
