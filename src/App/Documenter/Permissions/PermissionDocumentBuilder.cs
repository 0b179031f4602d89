/*
 * Builds documentation nodes for SQL Server permissions, measured against the object given to the
 * constructor. BuildPermissionDocsForObject picks the permissions that target that object and
 * builds an owned "Permission" node for each through Build. BuildDependencies then swaps the
 * grantee name in DatabaseOwner for the matching user or schema node. BuildDatabasePermissionDocs
 * and BuildObjectPermissionDocs treat the object as a principal and split its own permissions into
 * database-level and object-level lists, and these nodes get no Owner or grantee.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;

namespace App.Documenter.Permissions
{
	// IModelBuilder
	internal class PermissionDocumentBuilder : IModelBuilder
	{
		/// <summary>
		/// Both principal methods cast this object to SqlPrincipalModel, so they throw unless it is
		/// a principal.
		/// </summary>
		private IDbObjectModel ModelObject;

		public PermissionDocumentBuilder(IDbObjectModel modelObject)
		{
			ModelObject = modelObject;
		}

		/// <summary>
		/// Builds PermissionModel in specified Doc Model.
		/// </summary>
		public IDocModel Build(IDbObjectModel modelObject, IDocModel parentDocModel, BuilderContext context)
		{
			SqlPermissionModel permissionModel = (SqlPermissionModel) modelObject;
			DocModel docModel = new DocModel("Permission") {Owner = parentDocModel};

			docModel.AddProperty(new IncludableProperty("PermissionState", permissionModel.State,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameType));

			docModel.AddProperty(new IncludableProperty("Action", permissionModel.Permission,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameAction));

			// Grantee must be non-null. Its name is stored as a plain string until
			// BuildDependencies resolves it.
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", permissionModel.Grantee.Name,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameOwner));

			return docModel;
		}

		/// <summary>
		/// Builds PermissionModel dependencies in specified Doc Model.
		/// </summary>
		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// The string cast assumes this is the first run. After a successful match Value holds
			// a node, and a second call would throw InvalidCastException.
			string granteeName = (string)docModel.GetProperty("DatabaseOwner").Value;

			// Users are searched first, with an exact, case-sensitive match. Schemas are searched
			// only when no user matches. A dictionary missing the User key, or the Schema key when
			// the fallback runs, throws KeyNotFoundException.
			IDocModel user = docCollections[DbObjectType.User].FirstOrDefault(u => string.Equals(u.Name, granteeName, StringComparison.Ordinal));
			if (user == null)
				user = docCollections[DbObjectType.Schema].FirstOrDefault(s => string.Equals(s.Name, granteeName, StringComparison.Ordinal));

			// When nothing matches, the plain grantee name stays as the value.
			if (user != null)
				docModel.GetProperty("DatabaseOwner").Value = user;
		}

		/// <summary>
		/// Gets a list of ModelObject members of specified object.
		/// </summary>
		public IncludableList<IDocModel> BuildPermissionDocsForObject(IList<IDbObjectModel> permissionsCollection, IDocModel owner)
		{
			IncludableList<IDocModel> docCollection = new IncludableList<IDocModel>(permissionsCollection.Count);
			// foreach casts each item to SqlPermissionModel and throws for any other type.
			foreach (SqlPermissionModel permissionModel in permissionsCollection)
			{
				// A permission matches by identity, or by equal type plus an ordinal name match.
				// Target is dereferenced here without a null check.
				if (ReferenceEquals(permissionModel.Target, ModelObject) || (permissionModel.Target.Type == ModelObject.Type &&
				                                                             string.Equals(permissionModel.Target.Name, ModelObject.Name, StringComparison.Ordinal)))
				{
					docCollection.Add(Build(permissionModel, owner, null));
				}
			}

			return docCollection;
		}

		/// <summary>
		/// Gets a list of ModelObject members of specified object.
		/// </summary>
		public IncludableList<DocModel> BuildDatabasePermissionDocs()
		{
			// Count() enumerates the sequence once to size the list, and the foreach enumerates it
			// again.
			IEnumerable<IDbObjectModel> permissionsCollection = ((SqlPrincipalModel)ModelObject).Permissions;
			IncludableList<DocModel> docCollection = new IncludableList<DocModel>(permissionsCollection.Count());
			foreach (SqlPermissionModel permissionModel in permissionsCollection)
			{
				// Only permissions granted on the database itself are kept.
				if (permissionModel.Target == null || permissionModel.Target.Type != DbObjectType.Database)
					continue;

				DocModel docModel = new DocModel("Permission");
				docModel.AddProperty(new IncludableProperty("PermissionState", permissionModel.State,
					PresentationType.MultiLine, SqlDocumenterSR.PropertyNameType));

				docModel.AddProperty(new IncludableProperty("Action", permissionModel.Permission,
					PresentationType.MultiLine, SqlDocumenterSR.PropertyNameAction));

				docCollection.Add(docModel);
			}

			return docCollection;
		}

		/// <summary>
		/// Gets a list of ModelObject members of Database object;
		/// </summary>
		public IncludableList<DocModel> BuildObjectPermissionDocs()
		{
			IEnumerable<IDbObjectModel> permissionsCollection = ((SqlPrincipalModel)ModelObject).Permissions;
			IncludableList<DocModel> docCollection = new IncludableList<DocModel>(permissionsCollection.Count());
			foreach (SqlPermissionModel permissionModel in permissionsCollection)
			{
				// Null targets, database-level targets, and targets whose parent is unresolved or
				// a system object are all skipped.
				if (permissionModel.Target == null || permissionModel.Target.Type == DbObjectType.Database || !CheckReferenceWithDatabase(permissionModel.Target.Parent))
					continue;

				DocModel docModel = new DocModel("Permission");
				docModel.AddProperty(new IncludableProperty("TargetName", permissionModel.Target.Name,
					PresentationType.MultiLine, SqlDocumenterSR.ObjectName));

				// When the target reference is unresolved, the reference's own type is used.
				docModel.AddProperty(new IncludableProperty("TargetType", (permissionModel.Target.Object == null) ? permissionModel.Target.Type : permissionModel.Target.Object.Type,
					PresentationType.MultiLine, SqlDocumenterSR.ObjectType));

				docModel.AddProperty(new IncludableProperty("PermissionState", permissionModel.State,
					PresentationType.MultiLine, SqlDocumenterSR.PropertyNameType));

				docModel.AddProperty(new IncludableProperty("Action", permissionModel.Permission,
					PresentationType.MultiLine, SqlDocumenterSR.PropertyNameAction));

				docCollection.Add(docModel);
			}

			// The result is sorted by target name, and equal names are ordered by target type.
			docCollection.Sort(PermissionDocComparison);
			return docCollection;
		}

		/// <summary>
		/// Returns true only when the reference resolves to a non-system object.
		/// </summary>
		private bool CheckReferenceWithDatabase(IDbObjectReference reference)
		{
			if ((reference == null) || (reference.Object == null))
				return false;

			return !reference.Object.IsSystem;
		}

		private int PermissionDocComparison(DocModel item1, DocModel item2)
		{
			string name1 = item1.GetPropertyValue<string>("TargetName");
			string name2 = item2.GetPropertyValue<string>("TargetName");

			// string.CompareTo is culture-sensitive and throws on a null name1. Two "Orders"
			// targets tie here and then compare by the enum's underlying values.
			int result = name1.CompareTo(name2);
			if (result == 0)
			{
				DbObjectType type1 = item1.GetPropertyValue<DbObjectType>("TargetType");
				DbObjectType type2 = item2.GetPropertyValue<DbObjectType>("TargetType");

				return type1.CompareTo(type2);
			}

			return result;
		}
	}
}
