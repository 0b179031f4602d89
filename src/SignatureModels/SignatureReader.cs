/*
 * Reads signatures from sys.crypt_properties and builds one SqlSignatureModel per row. Each row
 * gives two references: a parent, which is an assembly by name or a schema-qualified module or
 * table, and the signing certificate or asymmetric key. The signing object is also recorded as a
 * crypto item whose spec is password or file. Crypt types starting with 'C' mark counter
 * signatures.
 */
using System;
using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;

namespace SignatureModels
{
	/// <summary>
	/// Retrieves signatures from the database
	/// </summary>
	class SignatureReader : DbObjectReader
	{
		public SignatureReader()
			: base("Signatures") { }

		public override string GetQuery(string options)
		{
			// Assembly rows have no sys.objects match, so object_name falls back to the assembly
			// name, schema_name stays NULL and type becomes 'ASM'. The key or certificate join is
			// chosen by crypt_type.
			return @"SELECT
  cp.crypt_type,
  COALESCE(o.name, a.name) AS object_name,
  CASE WHEN o.name IS NOT NULL THEN s.name ELSE NULL END AS schema_name,
  COALESCE(o.type, 'ASM') AS type,
  CASE WHEN c.name IS NOT NULL THEN c.name ELSE ask.name END AS crypto_name,
  CASE WHEN (CASE WHEN c.name IS NOT NULL THEN c.pvt_key_encryption_type ELSE ask.pvt_key_encryption_type END) = 'PW' THEN 1 ELSE 0 END AS password_specified
FROM
  sys.crypt_properties AS cp WITH(NOLOCK)
LEFT JOIN sys.objects AS o WITH(NOLOCK)
  ON o.object_id = cp.major_id
LEFT OUTER JOIN sys.assemblies a
  ON a.assembly_id = cp.major_id
LEFT JOIN sys.schemas AS s WITH(NOLOCK)
  ON o.schema_id = s.schema_id
LEFT JOIN sys.asymmetric_keys AS ask WITH(NOLOCK)
  ON (cp.crypt_type = 'SPVA' OR cp.crypt_type = 'CPVA') AND (ask.thumbprint = cp.thumbprint)
LEFT JOIN sys.certificates AS c WITH(NOLOCK)
  ON (cp.crypt_type = 'SPVC' OR cp.crypt_type = 'CPVC') AND (c.thumbprint = cp.thumbprint)
ORDER BY schema_name, object_name";
		}

		public override void Read(IDataReader rdr)
		{
			var signature = new SqlSignatureModel(new ObjectModelName(Context.NameConverter), GetModelRetriever());
			DbObjectType type = GetSignatureParentType(rdr.GetString(rdr.GetOrdinal("type")));
			string cryptType = rdr.GetString(rdr.GetOrdinal("crypt_type"));
			DbObjectType cryptoType = GetCryptType(cryptType);
			// password_specified is 1 only when the signer's private key is encrypted by password
			// ('PW'); Convert.ToInt32 accepts whichever numeric type the provider returns.
			bool isPassword = Convert.ToInt32(rdr.GetValue(rdr.GetOrdinal("password_specified"))) != 0;
			string objectName = rdr.GetString(rdr.GetOrdinal("object_name"));
			IDbObjectReference parentReference;
			// Only assemblies are referenced by name alone, which avoids reading the NULL
			// schema_name; every other parent type is schema-qualified.
			if (type == DbObjectType.Assembly)
				parentReference = GetDbObjectReference(objectName, type, "Parent");
			else
			{
				string schemaName = rdr.GetString(rdr.GetOrdinal("schema_name"));
				parentReference = GetReferenceUID(schemaName, objectName, type, "Parent");
			}
			signature.AddReference(parentReference);

			IDbObjectReference cryptoReference = GetDbObjectReference(rdr.GetString(rdr.GetOrdinal("crypto_name")), cryptoType, null);

			signature.AddReference(cryptoReference);
			signature.CryptoList.Add(new CryptoSpecItem()
			{
				Encryptor = cryptoReference,
				Specification = isPassword ? CryptoSpec.Password : CryptoSpec.FromFile
			});
			signature.IsCounter = cryptType.StartsWith("C");
			this.Read(signature);
		}

		/// <summary>
		/// SPVA and CPVA map to AsymmetricKey; any other code, including SPVC and CPVC, is treated
		/// as a certificate.
		/// </summary>
		private DbObjectType GetCryptType(string cryptType)
		{
			return (cryptType == "SPVA" || cryptType == "CPVA")
				? DbObjectType.AsymmetricKey
				: DbObjectType.Certificate;
		}

		DbObjectType GetSignatureParentType(string type)
		{
			switch (type.Trim().ToUpper())
			{
				case "P":
					return DbObjectType.Procedure;
				case "FN":
					return DbObjectType.Function;
				case "U":
					return DbObjectType.Table;
				case "TR":
					return DbObjectType.Trigger;
				case "TF":
					return DbObjectType.TableValuedFunction;
				case "AG":
					return DbObjectType.Aggregate;
				case "ASM":
					return DbObjectType.Assembly;
				default:
					return DbObjectType.Unknown;
			}
		}
	}
}
