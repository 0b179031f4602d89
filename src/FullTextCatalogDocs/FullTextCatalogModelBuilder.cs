 /*
  * Builds documentation models for a SQL Server full-text catalog in two steps. One Build overload
  * returns a model with the catalog's property and member keys but null values, and the other
  * fills those keys from a SqlFullTextCatalogModel, adding permissions and the SQL script through
  * the shared text cache. BuildDependencies must run afterwards, once table models exist. It fills
  * the Tables list that the populated Build left empty.
  */
 #pragma warning disable 1591
namespace FullTextCatalogDocs {
	using Formatting;
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Devart.SytaTor;
	using Devart.SytaTor.DbObjectModels;
	using Devart.SytaTor.DbObjectModels.SqlServer;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
	using Devart.SytaTor.SqlServer;
	internal class FullTextCatalogModelBuilder : IModelBuilder, IEmptyModelBuilder {
		/// <summary>
		/// Set once by the constructor and passed to the script helper on every populated Build.
		/// </summary>
		private ITextCache textCache;
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public FullTextCatalogModelBuilder(ITextCache cache) {
			this.textCache = cache;
		}

	#region IEmprtyModelBuilder
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public IDocModel Build(IDocModel owner) {
			// Uses the same keys and presentation types as the populated overload, but every value
			// is null.
			DocModel m = new DocModel("FullTextCatalog");
			m.Owner = owner;
			m.AddProperty(new IncludableProperty("UserOwner", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameOwner));
			m.AddProperty(new IncludableProperty("Default", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameDefaultCatalog));
			m.AddProperty(new IncludableProperty("Accent Sensitive", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameAccentSensitivity));
			m.AddProperty(new IncludableProperty("FileGroup", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameFileGroup));
			m.AddProperty(new IncludableProperty("Path", null, PresentationType.Normal, SqlDocumenterSR.PropertyNamePath));
			m.AddMember(new IncludableProperty("Tables", null, PresentationType.SortedList, true, SqlDocumenterSR.PropertyNameAssignedTables));
			m.AddMember(new IncludableProperty("Permissions", null, PresentationType.Permissions, true, SqlDocumenterSR.PropertyNamePermissions));
			m.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
			m.AddMember(new IncludableProperty("DependsOn", null, PresentationType.DocModelList, true, SqlDocumenterSR.PropertyNameDependsOn));
			m.AddMember(new IncludableProperty("UsedBy", null, PresentationType.DocModelList, true, SqlDocumenterSR.PropertyNameUsedBy));
			return m;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context) {
			// The cast throws InvalidCastException for any other object model type.
			SqlFullTextCatalogModel catalog = (SqlFullTextCatalogModel)model;
			DocModel m = new DocModel("FullTextCatalog");
			m.ImageId = 3304;
			m.Name = catalog.ModelName.Name;
			m.Owner = owner;
			m.AddProperty(new IncludableProperty("UserOwner", catalog.Owner.Name, PresentationType.Normal, SqlDocumenterSR.PropertyNameOwner));
			m.AddProperty(new IncludableProperty("Default", catalog.IsDefault, PresentationType.Normal, SqlDocumenterSR.PropertyNameDefaultCatalog));
			m.AddProperty(new IncludableProperty("Accent Sensitive", catalog.AccentSensitivity, PresentationType.Normal, SqlDocumenterSR.PropertyNameAccentSensitivity));
			m.AddProperty(new IncludableProperty("FileGroup", catalog.FileGroup, PresentationType.Normal, SqlDocumenterSR.PropertyNameFileGroup));
			m.AddProperty(new IncludableProperty("Path", catalog.InPath, PresentationType.Normal, SqlDocumenterSR.PropertyNamePath));
			// The list starts empty and must stay a List<IDocModel>, because BuildDependencies
			// casts the value back to that type to append tables.
			m.AddMember(new IncludableProperty("Tables", new List<IDocModel>(), PresentationType.SortedList, true, SqlDocumenterSR.PropertyNameAssignedTables));
			ModelHelpers.AddPermissions(catalog, catalog.Parent.Object, m);
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, model, m);
			return m;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public void BuildDependencies(IDocModel target, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections) {
			// The target must come from the populated Build, whose Tables value is the list this
			// cast expects.
			IList<IDocModel> tables = (List<IDocModel>)target.GetMember("Tables").Value;
			IEnumerable<IDocModel> fullTextTables;
			// When no table collection is present, Tables stays empty, but permission dependencies
			// are still resolved below.
			if (docCollections.TryGetValue(DbObjectType.Table, out fullTextTables)) {
				foreach (IDocModel table in fullTextTables) {
					// Matches by reference, so only tables whose FullTextCatalog property holds
					// this exact doc model instance are added; with as, non-model values never
					// match.
					if (table.GetProperty("FullTextCatalog").Value as IDocModel == target)
						tables.Add(table);
				}
			}
			ModelHelpers.ResolvePermissionDependencies(target, docCollections);
		}
	#endregion
	}
}
