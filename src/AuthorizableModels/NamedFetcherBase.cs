/*
 * Base for readers whose models get a name and the database as parent, plus, on SQL Server 2005
 * and later, an owner taken from the row's owner column.
 */
using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DatabaseObjectModels;

namespace AuthorizableModels
{
	abstract class NamedFetcherBase : ExtendedPropertyLoaderBase
	{
		public NamedFetcherBase(string description)
			: base(description)
		{ }

		/// <summary>
		/// On 2005 and later the model must implement ISqlAuthorizableModel, or the cast throws.
		/// </summary>
		protected override void Read(IDbObjectModel model, IDataReader rdr)
		{
			base.Read(model, rdr);

			// check owner support & get it
			if (IsAtLeastSqlServer2005())
			{
				((ISqlAuthorizableModel)model).Owner = GetDbObjectReference(rdr.GetString(rdr.GetOrdinal("owner")),
				  DbObjectType.User | DbObjectType.DatabaseRole | DbObjectType.ApplicationRole, null);
			}
		}
	}
}
