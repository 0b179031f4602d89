using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using SqlServer.ViewMetadata;

/// <summary>
/// Recovers the text of the modules a database keeps encrypted (procedures, functions, views and
/// triggers created WITH ENCRYPTION) and keeps it where the readers keep the text of a module that
/// is not encrypted, so the builders and the script use it. SQL Server 2005 and later store it in
/// sys.sysobjvalues.imageval, which only the dedicated administrator connection (the server name
/// prefixed ADMIN:) reads: the UTF-16 text XORed with an RC4 key stream whose key is the SHA-1
/// hash of the database's family_guid (its 16 bytes as Guid.ToByteArray gives them, the order
/// SQL Server stores a uniqueidentifier in), the object id (4 bytes) and the sub-object id
/// (2 bytes), both little-endian. A module whose value can't be read (no administrator
/// connection, no rights, no value) keeps its missing text, and no failure is reported.
/// </summary>
internal class SourceDecryptor : ISourceDecryptor
{
    private const byte BodyPropertyKey = 2;

    // A module's text is sub-object 1; a procedure's model is its procedure number 1.
    private const short SubObjectId = 1;

    public void Decrypt(IDataConnectionSupport connection, IDbObjectModel databaseModel)
    {
        List<SourceObjectModel> modules = new List<SourceObjectModel>();
        FindEncrypted(databaseModel, modules);
        if (modules.Count == 0)
        {
            return;
        }
        SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connection.DataConnection.ConnectionString);
        builder.DataSource = "ADMIN:" + builder.DataSource;
        builder.InitialCatalog = databaseModel.Name;
        try
        {
            using (SqlConnection admin = new SqlConnection(builder.ConnectionString))
            {
                admin.Open();
                object familyGuid = Scalar(admin, "SELECT family_guid FROM sys.database_recovery_status WHERE database_id = DB_ID(@database)", "@database", databaseModel.Name);
                if (!(familyGuid is Guid))
                {
                    return;
                }
                foreach (SourceObjectModel module in modules)
                {
                    int objectId = (int)module.Properties.GetProperty<long>(ViewMetadataLoader.ObjectIdPropertyKey);
                    byte[] value = Scalar(admin, "SELECT imageval FROM sys.sysobjvalues WHERE valclass = 1 AND objid = @objid AND subobjid = @subobjid", "@objid", objectId, "@subobjid", SubObjectId) as byte[];
                    if (value != null)
                    {
                        module.SetCachedString(BodyPropertyKey, Decrypt(value, (Guid)familyGuid, objectId), null);
                    }
                }
            }
        }
        catch (SqlException)
        {
            // No administrator connection or no rights: the modules keep their missing text.
        }
    }

    private static void FindEncrypted(IDbObjectModel model, List<SourceObjectModel> modules)
    {
        foreach (IDbObjectModel member in model.Members)
        {
            if ((member as SqlProcedureModel)?.IsEncrypted == true || (member as SqlFunctionModel)?.IsEncrypted == true
                || (member as SqlViewModel)?.IsEncrypted == true || (member as SqlTriggerModel)?.IsEncrypted == true)
            {
                modules.Add((SourceObjectModel)member);
            }
            FindEncrypted(member, modules);
        }
    }

    /// <summary>
    /// The first value of the query's first row, with the parameters given as name, value pairs;
    /// null when there is no row.
    /// </summary>
    private static object Scalar(IDbConnection connection, string sql, params object[] parameters)
    {
        using (IDbCommand command = connection.CreateCommand())
        {
            command.CommandText = sql;
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = (string)parameters[i];
                parameter.Value = parameters[i + 1];
                command.Parameters.Add(parameter);
            }
            return command.ExecuteScalar();
        }
    }

    /// <summary>
    /// The module's text: the value XORed with the RC4 key stream of its key.
    /// </summary>
    private static string Decrypt(byte[] value, Guid familyGuid, int objectId)
    {
        byte[] key;
        using (SHA1 sha1 = SHA1.Create())
        {
            key = sha1.ComputeHash(familyGuid.ToByteArray().Concat(BitConverter.GetBytes(objectId)).Concat(BitConverter.GetBytes(SubObjectId)).ToArray());
        }
        byte[] state = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        for (int i = 0, j = 0; i < 256; i++)
        {
            j = (j + state[i] + key[i % key.Length]) & 255;
            Swap(state, i, j);
        }
        byte[] text = new byte[value.Length];
        for (int n = 0, i = 0, j = 0; n < value.Length; n++)
        {
            i = (i + 1) & 255;
            j = (j + state[i]) & 255;
            Swap(state, i, j);
            text[n] = (byte)(value[n] ^ state[(state[i] + state[j]) & 255]);
        }
        return Encoding.Unicode.GetString(text);
    }

    private static void Swap(byte[] state, int i, int j)
    {
        byte swapped = state[i];
        state[i] = state[j];
        state[j] = swapped;
    }
}
