/*
 * Adds encryption details to symmetric key models fetched in BeforeFetch, one key_encryptions row
 * at a time, on SQL Server 2005 and later only. Each row's crypt_type decides what is recorded: a
 * reference to the encrypting asymmetric key, certificate or symmetric key, a password entry, or
 * the master-key flag. Other crypt types change nothing.
 */
using System;
using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;
using ModelResolution;


namespace SymmetricKeyModels
{
	class SymmetricKeyMechanismReader : DbObjectReader
	{
		/// <summary>
		/// Cursor into _keys that carries over between rows; this class never resets it.
		/// </summary>
		private int _position;
		private IDescribeModelCollection _keys;
		public SymmetricKeyMechanismReader()
			: base("Symmetric Key Mechanism")
		{
		}

		/// <summary>
		/// sk1 is matched by casting its key_guid to the 16-byte thumbprint form, and COALESCE
		/// picks whichever of the three crypt_type-filtered joins produced a name.
		/// </summary>
		public override string GetQuery(string options)
		{
			if (!IsAtLeastSqlServer2005())
				throw new NotSupportedException();
			else
				return @"SELECT
  sk.name,
  ke.crypt_type,
  COALESCE(ak.name, c.name, sk1.name) AS crypt_name,
  ke.crypt_property
FROM
  sys.symmetric_keys AS sk WITH(NOLOCK)
INNER JOIN sys.key_encryptions ke WITH(NOLOCK) ON ke.key_id = sk.symmetric_key_id
LEFT JOIN sys.asymmetric_keys ak WITH(NOLOCK) ON ke.thumbprint = ak.thumbprint AND ke.crypt_type = 'EPUA'
LEFT JOIN sys.certificates c WITH(NOLOCK) ON ke.thumbprint = c.thumbprint AND ke.crypt_type = 'EPUC'
LEFT JOIN sys.symmetric_keys sk1 WITH(NOLOCK) ON ke.thumbprint = CAST(sk1.key_guid AS varbinary(16)) AND ke.crypt_type = 'ESKS'
ORDER BY sk.name";
		}

		public override void BeforeFetch()
		{
			base.BeforeFetch();
			_keys = Context.GetCollection(this, DbObjectType.SymmetricKey);
		}
		public override void Read(IDataReader rdr)
		{
			// A key can have several encryption rows; sorting by sk.name lets _position continue from
			// the previous lookup position.
			var key = ModelResolver.FindObjectModel(_keys, rdr.GetString(rdr.GetOrdinal("name")), ref _position) as SqlSymmetricKeyModel;

			// Every handled case dereferences key, so each such row's name is expected to resolve
			// in _keys.
			switch (rdr.GetString(rdr.GetOrdinal("crypt_type")))
			{
				case "EPUA":
				{
					string name = rdr.GetString(rdr.GetOrdinal("crypt_name"));
					if (name != null)
						key.AddReference(GetDbObjectReference(name, DbObjectType.AsymmetricKey, null));
					break;
				}
				case "EPUC":
				{
					string name = rdr.GetString(rdr.GetOrdinal("crypt_name"));
					if (name != null)
						key.AddReference(GetDbObjectReference(name, DbObjectType.Certificate, null));
					break;
				}
				case "ESKS":
				{
					string name = rdr.IsDBNull(rdr.GetOrdinal("crypt_name")) ? null : rdr.GetString(rdr.GetOrdinal("crypt_name"));
					if (name != null)
						key.AddReference(GetDbObjectReference(name, DbObjectType.SymmetricKey, null));
					break;
				}
				// For ESKP the binary crypt_property column is stored, as hex text, as the password
				// entry.
				case "ESKP":
				{
					key.Passwords.Add(BitConverter.ToString((byte[]) rdr.GetValue(rdr.GetOrdinal("crypt_property"))));
					break;
				}
				case "ESKM":
				{
					key.IsEncryptedByMasterKey = true;
					break;
				}
			}
		}
	}
}
