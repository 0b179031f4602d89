/*
 * Loads SQL Server symmetric keys into SqlSymmetricKeyModel objects. GetQuery supplies a catalog
 * query joined to the owning principal on SQL Server 2005 and newer and throws otherwise. Read
 * turns one result row into a model, maps the algorithm code through ToSymmetricAlgorithm, stores
 * length, GUID and dates as numbered properties and then hands the row to the base Read(key, r).
 */
using System;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace SymmetricKeyQueries2
{
	internal class SymmetricKeysQuery : AuthorizableModels.NamedFetcherBase
	{
		public SymmetricKeysQuery() : base("Symmetric Keys")
		{
		}
		
		public override string GetQuery(string id)
		{
			if (Is2005AndNewer())
			{
				return
@"SELECT
  sk.name,
  p.name AS owner,
  sk.key_algorithm,
  sk.key_length,
  sk.key_guid,
  sk.create_date,
  sk.modify_date
FROM
  sys.symmetric_keys AS sk WITH(NOLOCK)
LEFT JOIN sys.database_principals AS p WITH(NOLOCK)
  ON p.principal_id = sk.principal_id
ORDER BY sk.name";
			}
			// Servers older than 2005 have no query here, so the fetch fails with
			// NotSupportedException.
			throw new NotSupportedException();
		}

		public override void Read(IDataReader r)
		{
			SqlSymmetricKeyModel key = new SqlSymmetricKeyModel(new ObjectModelName(Context.NameConverter), CreateDbObject());
			key.Algorithm = ToSymmetricAlgorithm(r.GetString(r.GetOrdinal("key_algorithm")));
			key.Properties.SetProperty(135, r.GetInt32(r.GetOrdinal("key_length")).ToString());
			key.Properties.SetProperty(136, r.GetGuid(r.GetOrdinal("key_guid")));
			key.Properties.SetProperty(137, r.GetDateTime(r.GetOrdinal("create_date")));
			key.Properties.SetProperty(138, r.GetDateTime(r.GetOrdinal("modify_date")));
			Read(key, r);
			// string.Equals is ordinal and case-sensitive, so only a name exactly equal to
			// ##MS_DatabaseMasterKey## marks the key as system.
			key.IsSystem = string.Equals(key.Name, "##MS_DatabaseMasterKey##");
		}

		private SymmetricAlgorithm ToSymmetricAlgorithm(string algorithm)
		{
			// Normalizing lets padded or lower-case codes match: " a1 " becomes "A1" and maps to
			// Aes128.
			string key = algorithm.Trim().ToUpper();

			switch(key)
			{
				case "D":
					return SymmetricAlgorithm.DES;
					
				case "D3":
					return SymmetricAlgorithm.TripleDES;
					
				case "DT":
					return SymmetricAlgorithm.TripleDES3Key;
					
				case "R2":
					return SymmetricAlgorithm.RC2;
					
				case "R4": 
					return SymmetricAlgorithm.RC4;
					
				case "RX":
					return SymmetricAlgorithm.RC4_128;
					
				case "DX":
					return SymmetricAlgorithm.DESX;
					
				case "A1":
					return SymmetricAlgorithm.Aes128;
					
				case "A2":
					return SymmetricAlgorithm.Aes192;

				case "A3":
					return SymmetricAlgorithm.Aes256;

				// Unrecognized codes yield the enum's default value instead of an exception.
				default:
					return default(SymmetricAlgorithm);
			}
		}
	}
}
