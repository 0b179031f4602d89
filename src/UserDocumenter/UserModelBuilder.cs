namespace UserDocumenter
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Devart.SytaTor;
	using Devart.SytaTor.DbObjectModels;
	using Devart.SytaTor.DbObjectModels.SqlServer;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
	using Devart.SytaTor.SqlServer;
	using Formatting;
	using App.Documenter.Permissions;
	
	/// <summary>
	/// Model builder for SqlUserModel.
	/// </summary>
	internal class UserModelBuilder : Devart.SytaTor.Documenter.IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// The SQL text cache.
		/// </summary>
		private readonly ITextCache sqlTextCache;
		
	    /// <summary>
	    /// Initializes a new instance of the <see cref="UserModelBuilder" /> class.
	    /// </summary>
	    /// <param name="sqlTextCache">The SQL text cache instance.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public UserModelBuilder(ITextCache sqlTextCache)
		{
			this.sqlTextCache = sqlTextCache;
		}

		/// <summary>
		/// Gets a specific model for the <see cref="SqlUserModel"/> type.
		/// </summary>
		/// <param name="root">The root document model to take base along with template settings.
		/// If the value is <c>null</c>, the default settings that fit model are used.</param>
		/// <returns>The document model prepared for the <see cref="SqlUserModel"/> type.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Devart.SytaTor.Documenter.IDocModel Build(Devart.SytaTor.Documenter.IDocModel root )
		{
			// Builds the empty template for user entries; names must match those used in the
			// per-object Build and in BuildDependencies.
			var model = new DocModel("User") { Owner = root };

			// Description is added as a member, not a property, matching the per-object Build.
			model.AddMember(new IncludableProperty("Description", null, PresentationType.Html, SqlDocumenterSR.PropertyNameDescription));
			model.AddProperty(new IncludableProperty("Type", null, PresentationType.Text, SqlDocumenterSR.PropertyNameType));
			model.AddProperty(new IncludableProperty("LoginName", null, PresentationType.Text, SqlDocumenterSR.PropertyNameLoginName));
			model.AddProperty(new IncludableProperty("AsymmetricKey", null, PresentationType.Text, SqlDocumenterSR.PropertyNameAsymmetricKey));
			model.AddProperty(new IncludableProperty("Certificate", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCertificate));
			model.AddProperty(new IncludableProperty("DefaultSchema", null, PresentationType.Text, SqlDocumenterSR.PropertyNameDefaultSchema));

			model.AddMember(new IncludableProperty("DatabaseLevelPermissions", null, PresentationType.DataTable, SqlDocumenterSR.PropertyNameDatabaseLevelPermissions));
			model.AddMember(new IncludableProperty("ObjectLevelPermissions", null, PresentationType.DataTable, true, SqlDocumenterSR.PropertyNameObjectLevelPermissions));
			model.AddMember(new IncludableProperty("OwnedSchemas", null, PresentationType.ReferenceList, true, SqlDocumenterSR.PropertyNameOwnedSchemas));
			model.AddMember(new IncludableProperty("RoleMemberships", null, PresentationType.DataTable, true, SqlDocumenterSR.MemberNameRoleMemberships));
			model.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.DataTable, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			model.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlScript, true, DocumenterSR.PropertyNameSqlScript));
			model.AddMember(new IncludableProperty("DependsOn", null, PresentationType.ReferenceList, true, SqlDocumenterSR.PropertyNameDependsOn));
			model.AddMember(new IncludableProperty("UsedBy", null, PresentationType.ReferenceList, true, SqlDocumenterSR.PropertyNameUsedBy));
			return model;
		}

		/// <summary>
		/// Creates a document model based on the specified instance of the <see cref="SqlUserModel"/> type.
		/// </summary>
		/// <param name="dbObjectModel">The DOM instance to create a document model for.</param>
		/// <param name="root">The root document provider instance to take base along with template settings.
		/// If the value is <c>null</c>, a default base is taken with settings that fit best.</param>
		/// <param name="builderContext">Document model creating context.</param>
		/// <returns>Document model for the specified DOM instance.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IDocModel Build(IDbObjectModel dbObjectModel, IDocModel root, BuilderContext builderContext)
		{
			// The cast throws InvalidCastException for anything other than a user model.
			var model = (SqlUserModel)dbObjectModel;
			var docModel = new DocModel("User");
			docModel.ImageId = 1600;
			docModel.Name = dbObjectModel.Name;
			docModel.Owner = root;
			
			// Only users of non-system databases get a generated description.
			bool isGeneratedModel = !model.Parent.Object.IsSystem;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dbObjectModel), PresentationType.Html, isGeneratedModel, SqlDocumenterSR.PropertyNameDescription));
			// The type is derived from the key and certificate fields; see GetUserType for the
			// order in which they win.
			docModel.AddProperty(new IncludableProperty("Type", GetUserType(model), PresentationType.Text, SqlDocumenterSR.PropertyNameType));
			docModel.AddProperty(new IncludableProperty("LoginName", model.LoginName, PresentationType.Text, SqlDocumenterSR.PropertyNameLoginName));
			docModel.AddProperty(new IncludableProperty("AsymmetricKey", model.AsymmetricKey, PresentationType.Text, SqlDocumenterSR.PropertyNameAsymmetricKey));
			docModel.AddProperty(new IncludableProperty("Certificate", model.CertificateName, PresentationType.Text, SqlDocumenterSR.PropertyNameCertificate));
			// The default schema is stored as a name string here so BuildDependencies can match it
			// by name to a schema entry.
			docModel.AddProperty(new IncludableProperty("DefaultSchema", model.DefaultSchema.GetNameOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameDefaultSchema));

			// One collector serves both permission tables for the same user.
			var namesCollector = new PermissionDocumentBuilder(model);
			docModel.AddMember(new IncludableProperty("DatabaseLevelPermissions", namesCollector.BuildDatabasePermissionDocs(), PresentationType.DataTable, true, SqlDocumenterSR.PropertyNameDatabaseLevelPermissions));
			docModel.AddMember(new IncludableProperty("ObjectLevelPermissions", namesCollector.BuildObjectPermissionDocs(), PresentationType.DataTable, true, SqlDocumenterSR.PropertyNameObjectLevelPermissions));
			// Owned schemas hold raw references until BuildDependencies turns them into schema
			// entries.
			docModel.AddMember(new IncludableProperty("OwnedSchemas", model.References, PresentationType.ReferenceList, true, SqlDocumenterSR.PropertyNameOwnedSchemas));
			docModel.AddMember(new IncludableProperty("RoleMemberships", GetRoleMemberships(model), PresentationType.DataTable, true, SqlDocumenterSR.MemberNameRoleMemberships));
			ModelHelpers.AddExtendedProperties(model, docModel);
			ModelBuilderUtils.AddSqlScriptProperty(builderContext.Container, builderContext.ConnectionSupport, this.sqlTextCache, model, docModel);
			return docModel;
		}

		/// <summary>
		/// Performs finalizing actions when building dependencies.
		/// </summary>
		/// <param name="documentModel">The document model that belongs to the root document.</param>
		/// <param name="docCollections">Document collection of the root document.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel documentModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// If the default schema is not a string, the name is null and no schema entry matches,
			// so the value stays as is.
			IProperty schemaProperty = documentModel.GetProperty("DefaultSchema");
			string schemaName = schemaProperty.Value as string;
			
			// The indexer throws KeyNotFoundException if the collections have no Schema entry.
			foreach (DocModel schemaModel in docCollections[DbObjectType.Schema])
			{
				// Matching is exact and case-sensitive; the first schema with that name wins and
				// the loop stops there.
				if (string.Equals(schemaModel.Name, schemaName))
				{
					schemaProperty.Value = schemaModel;
					break;
				}
			}

			//update owned schemas
			IProperty ownedSchemas = documentModel.GetMember("OwnedSchemas");
			// Assumes the member still holds the raw references from Build; a second call would
			// fail this cast.
			ownedSchemas.Value = GetDocPropertyCollection((IEnumerable<IDbObjectReference>)ownedSchemas.Value, docCollections[DbObjectType.Schema]);
		}
		
		/// <summary>
		/// Gets the type of the user being built.
		/// </summary>
		/// <param name="model">The model that represents the user.</param>
		/// <returns>The object that represents the user type.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string GetUserType(SqlUserModel model)
		{
			// An asymmetric key takes priority over a certificate, and a user with neither counts
			// as a plain SQL user. For example, a user with both a key and a certificate is
			// reported as AsymmetricKeyUser.
			if (!string.IsNullOrEmpty(model.AsymmetricKey))
			{
				return "AsymmetricKeyUser";
			}
			else if (!string.IsNullOrEmpty(model.CertificateName))
			{
				return "CertificateUser";
			}

			return "SqlUser";
		}
		
		/// <summary>
		/// Gets the list of roles the user is a member of.
		/// </summary>
		/// <param name="model">The model that represents the user.</param>
		/// <returns>Collection of the <see cref="DocModel"/> objects that represent roles.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private IncludableList<DocModel> GetRoleMemberships(SqlUserModel model)
		{
			// Scans every database role in the user's parent database, so the cost grows with the
			// number of roles.
			IList<IDbObjectModel> list = model.Parent.Object.Members.GetMembersOfType(DbObjectType.DatabaseRole);
			var memberships = new IncludableList<DocModel>(list.Count);

			foreach (IDbObjectModel roleModel in list)
			{
				// HasMemberOfType is checked first so roles without user members skip fetching the
				// member list. Contains compares against this exact user model instance.
				if (roleModel.Members.HasMemberOfType(DbObjectType.User) && roleModel.Members.GetMembersOfType(DbObjectType.User).Contains(model))
				{
					// Each membership is a small entry holding only the role name.
					var docModel = new DocModel("RoleMemberships");
					docModel.AddProperty(new IncludableProperty("RoleName", roleModel.Name, PresentationType.Text, DocumenterSR.NameProperty));
					memberships.Add(docModel);
				}
			}

			return memberships;
		}
		
		/// <summary>
		/// Filters the specified collection of the <see cref="DocModel"/> objects by the <paramref name="referenceCollection"/>.
		/// </summary>
		/// <param name="referenceCollection">The collection of the objects to filter the <paramref name="schemaCollection"/> collection by.</param>
		/// <param name="schemaCollection">The collection to filter.</param>
		/// <returns>Collection of the schema <see cref="DocModel"/> objects that exist in both <paramref name="referenceCollection"/> and <paramref name="schemaCollection"/> collections.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private IncludableList<IDocModel> GetDocPropertyCollection(IEnumerable<IDbObjectReference> referenceCollection, IEnumerable<IDocModel> schemaCollection)
		{
			// The capacity is only a size hint; references that are not schemas, or have no
			// matching entry, are dropped, so the result can be shorter than the input or empty.
			var list = new IncludableList<IDocModel>(referenceCollection.Count());

			foreach (var schema in referenceCollection)
			{
				if (schema.Type == DbObjectType.Schema)
				{
					// Name matching is ordinal and case-sensitive; the first match is taken when
					// names repeat.
					IDocModel docModel = schemaCollection.FirstOrDefault(s => string.Equals(s.Name, schema.Name, StringComparison.Ordinal));

					if (docModel != null)
					{
						list.Add(docModel);
					}
				}
			}

			return list;
		}
	}
}
