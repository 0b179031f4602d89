/*
 * Reads database users into user models, choosing one of four queries. The Azure query lacks
 * login, language and authentication columns. The 2012+ query adds default language and
 * authentication type to the 2005+ query over sys.database_principals. The legacy query reads
 * sysusers and drops SQL and application roles. Read repeats these checks so it reads only columns
 * the chosen query returns, then passes each model to SetDefaultSchema and AddDatabaseModel.
 */
using System.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DatabaseObjectModels;
using ModelResolution;

namespace UsersReport
{
    internal class UsersQuery : ExtendedPropertyLoaderBase
    {
        public UsersQuery()
            : base("Users")
        {
        }

        public override string GetQuery(string schemaName)
        {
            // Azure is tested before the version checks, so an Azure database gets this query
            // whatever those checks report.
            if (IsAzureDatabase())
            {
                return 
                    @"SELECT
    dp.name AS name,
    CASE WHEN dp.type IN ('U', 'G') THEN 1 ELSE 0 END AS is_windows_user,
    null AS certificate_name,
    null AS asym_key_name,
    dp.default_schema_name AS default_schema
FROM sys.database_principals AS dp WITH (NOLOCK)
WHERE dp.type IN ('U', 'S', 'G', 'C', 'K')";
            }
            if (IsSQLServer2012OrHigher())
            {
                return
                    @"SELECT
    dp.name AS name,
    CASE WHEN dp.type IN ('U', 'G') THEN 1 ELSE 0 END AS is_windows_user,
    suser_sname(dp.sid) AS login_name,
    cert.name AS certificate_name,
    ak.name AS asym_key_name,
    dp.authentication_type AS authentication_type,
    dp.default_schema_name AS default_schema,
    dp.default_language_name AS default_language
FROM sys.database_principals AS dp WITH (NOLOCK)
LEFT JOIN sys.certificates AS cert  WITH (NOLOCK) ON cert.sid = dp.sid
LEFT JOIN sys.asymmetric_keys AS ak  WITH (NOLOCK) ON ak.sid = dp.sid
WHERE dp.type IN ('U', 'S', 'G', 'C', 'K')";
            }
            if (IsSQLServer2005OrHigher())
            {
                return
                    @"SELECT
    dp.name AS name,
    CASE WHEN dp.type IN ('U', 'G') THEN 1 ELSE 0 END AS is_windows_user,
    suser_sname(dp.sid) AS login_name,
    cert.name AS certificate_name,
    ak.name AS asym_key_name,
    dp.default_schema_name AS default_schema
FROM sys.database_principals AS dp WITH (NOLOCK)
LEFT JOIN sys.certificates AS cert  WITH (NOLOCK) ON cert.sid = dp.sid
LEFT JOIN sys.asymmetric_keys AS ak  WITH (NOLOCK) ON ak.sid = dp.sid
WHERE dp.type IN ('U', 'S', 'G', 'C', 'K')";
            }
            return
                @"SELECT
    name,
    CASE WHEN isntuser = 1 OR isntgroup = 1 THEN 1 ELSE 0 END AS is_windows_user,
    suser_sname(sid) AS login_name,
    NULL AS certificate_name,
    NULL AS asym_key_name,
    NULL AS default_schema
FROM dbo.sysusers WITH (NOLOCK)
WHERE issqlrole = 0 AND isapprole = 0";
        }

        public override void Read(IDataReader reader)
        {
            var model = new SqlUserModel(new ObjectModelName(Context.NameConverter), GetErrorInfo());
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            // Every query computes is_windows_user as 1 for Windows users and groups (types U and
            // G, or isntuser/isntgroup) and 0 otherwise, so any nonzero value means a Windows
            // account.
            model.IsWindowUser = reader.GetInt32(reader.GetOrdinal("is_windows_user")) != 0;
            if (!IsAzureDatabase())
            {
                // login_name is present in every query except Azure's; the certificate and key
                // columns exist in all four, null-filled where no join supplies them.
                model.LoginName = ModelResolver.GetValue<string>(reader, "login_name", null);
            }
            model.CertificateName = ModelResolver.GetValue<string>(reader, "certificate_name", null);
            model.AsymmetricKey = ModelResolver.GetValue<string>(reader, "asym_key_name", null);
            // default_language and authentication_type exist only in the 2012+ query, which is
            // chosen only off Azure, so the same two checks gate these reads.
            if (IsSQLServer2012OrHigher() && !IsAzureDatabase())
            {
                model.DefaultLanguage = ModelResolver.GetValue<string>(reader, "default_language", null);
                // Only database authentication (authentication_type 2) counts as having a password;
                // GetInt32 would throw on a null value.
                model.HasPassword = reader.GetInt32(reader.GetOrdinal("authentication_type")) == 2;
            }
            SetDefaultSchema(model, ModelResolver.GetValue<string>(reader, "default_schema", null));
            AddDatabaseModel(model, null);
        }
    }
}
