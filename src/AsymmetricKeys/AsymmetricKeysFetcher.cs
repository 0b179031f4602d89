/*
 * Reads asymmetric keys and their owner names from SQL Server 2005 or later and builds one
 * SqlAsymmetricKeyModel per row. Read maps the algorithm code and the private key encryption type.
 * It stores the key length and a hex thumbprint in the model's property bag under two byte keys.
 * It then passes the model and the row to the base Read overload.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Utils;
using AuthorizableModels;

namespace AsymmetricKeys
{
    internal class AsymmetricKeysFetcher : NamedFetcherBase
    {
        /// <summary>
        /// Property-bag keys under which Read stores the key length and the thumbprint; both values
        /// are stored as strings.
        /// </summary>
        private const byte KeySizeProperty = 135;
        private const byte ThumbPrintProperty = 136;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsymmetricKeysFetcher() : base("Asymmetric Keys")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string database = null)
        {
            if (IsSql2005OrLater())
            {
                // The owner comes from a left join, so it is null when no database principal
                // matches the key's principal_id.
                return "SELECT\r\n  ak.name,\r\n  p.name AS owner,\r\n  ak.algorithm as key_algorithm,\r\n  ak.pvt_key_encryption_type,\r\n  ak.key_length,\r\n  ak.thumbprint\r\nFROM\r\n  sys.asymmetric_keys AS ak\r\nLEFT JOIN sys.database_principals AS p WITH(NOLOCK)\r\n  ON p.principal_id = ak.principal_id\r\nORDER BY ak.name";
            }
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader dr)
        {
            SqlAsymmetricKeyModel sqlAsymmetricKeyModel = new SqlAsymmetricKeyModel(new ObjectModelName(Context.NameConverter), GetParentModel())
            {
                Algorithm = ParseAlgorithm(dr.GetString(dr.GetOrdinal("key_algorithm"))),
                EncryptionType = SqlAsymmetricKeyModel.GetEncryptionTypeFromString(dr.GetString(dr.GetOrdinal("pvt_key_encryption_type")))
            };
            // key_length arrives as an integer and is stored in the property bag as its string
            // form.
            sqlAsymmetricKeyModel.Properties.SetProperty(KeySizeProperty, dr.GetInt32(dr.GetOrdinal("key_length")).ToString());
            object value = dr.GetValue(dr.GetOrdinal("thumbprint"));
            // BitConverter.ToString writes each byte as two uppercase hex digits joined by
            // hyphens, so the bytes 0x0A 0xFF become "0A-FF"; a DBNull thumbprint would make the
            // byte[] cast throw.
            sqlAsymmetricKeyModel.Properties.SetProperty(ThumbPrintProperty, BitConverter.ToString((byte[]) value));
            Read(sqlAsymmetricKeyModel, dr);
        }

        /// <summary>
        /// The code is matched exactly and case-sensitively against the three codes, and any other
        /// value, including null, gives Unknown instead of an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AsymmetricAlgorithm ParseAlgorithm(string dr)
        {
            if (dr == "1R")
                return AsymmetricAlgorithm.RSA512;
            if (dr == "2R")
                return AsymmetricAlgorithm.RSA1024;
            if (dr == "3R")
                return AsymmetricAlgorithm.RSA2048;
            return AsymmetricAlgorithm.Unknown;
        }
    }
}
