/*
 * Base for readers whose objects sit directly under the database. BeforeFetch caches the database
 * root model, and Read then names each model from the row and attaches it to that cached root.
 */
using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;

namespace DatabaseObjectModels
{
	abstract class ExtendedPropertyLoaderBase : DbObjectReader
	{
		protected IDbObjectModel rootModel;
		public ExtendedPropertyLoaderBase(string description)
			: base(description)
		{ }

		public override void BeforeFetch()
		{
			base.BeforeFetch();
			// Must run before any Read, because AssignParent dereferences rootModel.
			rootModel = Context.GetRootModel(DbObjectType.Database);
		}
				
		protected void AssignParent(IDbObjectModel model, DbObjectType dbRootReferenceType = null)
		{
			model.Parent = GetDbObjectReference(rootModel.Name, DbObjectType.Database, null);
			model.RootUID = model.ParentUID = rootModel.UID;
			this.Read(model, dbRootReferenceType);
		}


		protected virtual void Read(IDbObjectModel model, IDataReader rdr) 
		{
			model.Name = rdr.GetString(rdr.GetOrdinal("name"));
			AssignParent(model);
		}
	}
}
