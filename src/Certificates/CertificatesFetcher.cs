/*
 * Reads database certificates and their owner names, and builds one SqlCertificateModel per row.
 * The model gets the begin-dialog flag, subject, issuer, key encryption type, serial number, start
 * and expiry dates as text, and a hex thumbprint. It is then passed to the base Read. GetQuery
 * makes no server version check, so every server receives the same query.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Utils;
using AuthorizableModels;

namespace Certificates
{
    internal class CertificatesFetcher : NamedFetcherBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CertificatesFetcher() : base("Certificates")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string database = null)
        {
            return "\r\nSELECT\r\n  c.name,\r\n  p.name AS owner,\r\n  c.is_active_for_begin_dialog,\r\n  c.start_date,\r\n  c.expiry_date,\r\n  c.subject,\r\n  c.issuer_name,\r\n  c.pvt_key_encryption_type,\r\n  c.cert_serial_number,\r\n  c.thumbprint\r\nFROM sys.certificates AS c WITH(NOLOCK)\r\nLEFT JOIN sys.database_principals AS p WITH(NOLOCK)\r\n  ON p.principal_id = c.principal_id\r\nORDER BY c.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader dr)
        {
            SqlCertificateModel sqlCertificateModel = new SqlCertificateModel(new ObjectModelName(Context.NameConverter), GetParentModel())
            {
                IsBeginDialog = dr.GetBoolean(dr.GetOrdinal("is_active_for_begin_dialog")),
                Subject = dr.GetString(dr.GetOrdinal("subject")),
                StartDate = dr.GetDateTime(dr.GetOrdinal("start_date")).ToString(),
                ExpiryDate = dr.GetDateTime(dr.GetOrdinal("expiry_date")).ToString(),
                IssuerName = dr.GetString(dr.GetOrdinal("issuer_name")),
                KeyEncryptionType = dr.GetString(dr.GetOrdinal("pvt_key_encryption_type")),
                SerialNumber = dr.GetString(dr.GetOrdinal("cert_serial_number"))
            };
            // The thumbprint is stored as hyphen-separated uppercase hex pairs, for example
            // "0A-FF"; a DBNull value would make the byte[] cast throw.
            object value = dr.GetValue(dr.GetOrdinal("thumbprint"));
            sqlCertificateModel.ThumbPrint = BitConverter.ToString((byte[]) value);
            base.Read(sqlCertificateModel, dr);
        }
    }
}
