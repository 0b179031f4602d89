/*
 * Loads server logins into SqlLoginModel objects. It uses one of three queries: sys.sql_logins on
 * SQL Azure, sys.server_principals joined to SQL logins, asymmetric keys and certificates on 2005
 * or higher, and syslogins on older servers. BeforeFetch must run before Read, because it fetches
 * the server root model that every login is parented to. Read fills the fields common to all three
 * queries, and reads the policy flags and the certificate or key source only for the two newer
 * query shapes.
 */
namespace SqlServerLoginReaders
{
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using DbObjectReaders;

    class LoginReader : DbObjectReader
    {
        /// <summary>
        /// Set in BeforeFetch and stays null until then; Read dereferences it for every row.
        /// </summary>
        IDbObjectModel server;
        public LoginReader() : base("Logins") { }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            server = Context.GetRootModel(DbObjectType.Server);
        }

        public override string GetQuery(string safeDb)
        {
            // Azure is checked first, so an Azure connection gets this query even when the version
            // check would also pass.
            if (IsSqlAzure()) // SQL Azure
            {
                return @"SELECT 
  logins.name,
  logins.principal_id,
  logins.sid,
  logins.type,
  logins.type_desc,
  logins.is_disabled,
  logins.create_date,
  logins.modify_date,
  logins.default_database_name,
  logins.default_language_name,
  COALESCE(logins.is_policy_checked, 0) as is_policy_checked,
  COALESCE(logins.is_expiration_checked, 0) as is_expiration_checked,
  logins.password_hash,
  '' as sourceName
FROM 
  sys.sql_logins logins
ORDER BY
  logins.name";
            }
            else if (IsServer2005OrHigher())
            {
                // Group ('G') and role ('R') principals are excluded. COALESCE turns the policy
                // flags of non-SQL logins, which the LEFT JOIN leaves NULL, into 0, so GetBoolean
                // in Read does not meet NULL. sourceName holds the certificate name for 'C', the
                // asymmetric key name for 'K' and '' otherwise.
                return @"SELECT
  princ.name,
  princ.sid,
  princ.type,
  princ.default_database_name,
  princ.default_language_name,
  COALESCE(logins.is_policy_checked, 0) as is_policy_checked,
  COALESCE(logins.is_expiration_checked, 0) as is_expiration_checked,
 
  logins.password_hash,
  princ.is_disabled,
  CASE princ.type
  WHEN 'C' THEN certs.name
  WHEN 'K' THEN asm_keys.name
   ELSE ''
END as sourceName
FROM 
  sys.server_principals princ
LEFT JOIN
  sys.sql_logins logins
ON
  princ.principal_id = logins.principal_id
LEFT JOIN 
  sys.asymmetric_keys asm_keys
ON 
  princ.sid = asm_keys.sid
LEFT JOIN 
  sys.certificates certs
ON 
  princ.sid = certs.sid
WHERE 
  princ.type <> 'G' AND princ.type <> 'R'
ORDER BY
  princ.name";
            }
            else
            {
                // This legacy shape has no type or policy columns, which is why Read reads them
                // only on Azure or 2005 and higher.
                return @"SELECT
  s.name
 ,s.sid
 ,s.dbname AS default_database_name
 ,s.language AS default_language_name
 ,s.password AS password_hash
FROM syslogins s";
            }
        }

        public override void Read(System.Data.IDataReader reader)
        {
            SqlLoginModel model = new SqlLoginModel(new ObjectModelName(Context.NameConverter), CRG);
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            // The password column of every query holds a hash, so the value is stored as hashed.
            // Password and SID are taken with GetValue, keeping the raw provider value.
            model.IsHashedPassword = true;
            model.Password = reader.GetValue(reader.GetOrdinal("password_hash"));
            model.SID = reader.GetValue(reader.GetOrdinal("sid"));
            int languageOrdinal = reader.GetOrdinal("default_language_name");
            model.DefaultLanguage = reader.IsDBNull(languageOrdinal) ? null : reader.GetString(languageOrdinal);
            SqlLoginModel login = model;

            // The default database is recorded by name as a Database reference under the role
            // DefaultDatabase.
            login.AddReference(CreateReferenceName(reader.GetString(reader.GetOrdinal("default_database_name")), DbObjectType.Database, "DefaultDatabase", CRG));
            if (IsSqlAzure() || IsServer2005OrHigher())
            {
                login.CheckPolicy = reader.GetBoolean(reader.GetOrdinal("is_policy_checked"));
                login.CheckExpiration = reader.GetBoolean(reader.GetOrdinal("is_expiration_checked"));
                // On Azure, sourceName is always '', so even a 'C' or 'K' login gets no source
                // reference there.
                string typeStr = reader.GetString(reader.GetOrdinal("type"));
                // get certificate reference
                if (typeStr == "C" || typeStr == "K")
                {
                    string objectName = reader.GetString(reader.GetOrdinal("sourceName"));
                    // An empty name skips the reference. Certificate and asymmetric key sources
                    // are both stored under the role "Certificate", and the object type tells them
                    // apart.
                    if (!string.IsNullOrEmpty(objectName))
                        login.AddReference(CreateReferenceName(objectName, typeStr == "C" ? DbObjectType.Certificate : DbObjectType.AsymmetricKey, "Certificate", CRG));
                }
            }
            // The parent is the server root model captured in BeforeFetch.
            login.Parent = CreateModelName(server.Name, server.Type, "Parent");
            AddRef(login, null);
        }
    }
}
