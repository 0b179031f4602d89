namespace SymmetricKeyDocumenter
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Devart.SytaTor;
	using Devart.SytaTor.DbObjectModels.SqlServer;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
	using Devart.SytaTor.SqlServer;
	using Formatting;
	
	/// <summary>
	/// Model builder for SqlSymmetricKeyModel.
	/// </summary>
	internal class SymmetricKeyModelBuilder : Devart.SytaTor.Documenter.IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// The SQL text cache.
		/// </summary>
		private readonly ITextCache sqlTextCache;
		
	    /// <summary>
	    /// Initializes a new instance of the <see cref="SymmetricKeyModelBuilder" /> class.
	    /// </summary>
	    /// <param name="sqlTextCache">The SQL text cache instance.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SymmetricKeyModelBuilder(ITextCache sqlTextCache)
		{
			this.sqlTextCache = sqlTextCache;
		}

		/// <summary>
		/// Gets a specific model for the <see cref="SqlSymmetricKeyModel"/> type.
		/// </summary>
		/// <param name="root">The root document model to take base along with template settings.
		/// If the value is <c>null</c>, the default base model with settings that fit best is used instead.</param>
		/// <returns>The document model prepared for the <see cref="SqlSymmetricKeyModel"/> type.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Devart.SytaTor.Documenter.IDocModel Build(Devart.SytaTor.Documenter.IDocModel root)
		{
			// Builds the empty template for symmetric key entries. Property names here must match
			// the ones filled in by the per-object Build and read back in BuildDependencies, since
			// they are looked up by string.
			var model = new DocModel("SymmetricKey") { Owner = root };
			model.AddProperty(new IncludableProperty("Authorization", null, PresentationType.Text, SqlDocumenterSR.PropertyNameAuthorization));
			model.AddProperty(new IncludableProperty("KeyAlgorithm", null, PresentationType.Text, SqlDocumenterSR.PropertyNameKeyAlgorithm));  
			model.AddProperty(new IncludableProperty("KeyLength", null, PresentationType.Text, SqlDocumenterSR.PropertyNameKeyLength));  
			model.AddProperty(new IncludableProperty("KeyGuid", null, PresentationType.Text, SqlDocumenterSR.PropertyNameKeyGuid));		
			model.AddProperty(new IncludableProperty("Created", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCreated));		
			model.AddProperty(new IncludableProperty("LastModified", null, PresentationType.Text, SqlDocumenterSR.PropertyNameLastModified));

			// Members carry the extra true flag, unlike the plain properties above, and list the
			// same names the per-object Build fills in.
			model.AddMember(new IncludableProperty("Permissions", null, PresentationType.DataTable, true, SqlDocumenterSR.PropertyNameObjectLevelPermissions));
			model.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlScript, true, DocumenterSR.PropertyNameSqlScript));
			model.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
			model.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
			return model;
		}

		/// <summary>
		/// Creates a document model based on the specified instance of the <see cref="SqlSymmetricKeyModel"/> type.
		/// </summary>
		/// <param name="dbObjectModel">DOM instance to create a document model for.</param>
		/// <param name="root">The root document provider instance to take base along with template settings.
		/// If the value is <c>null</c>, a default base is taken with settings that fit best.</param>
		/// <param name="builderContext">Document model creating context.</param>
		/// <returns>Document model for the specified DOM instance.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IDocModel Build(IDbObjectModel dbObjectModel, IDocModel root, BuilderContext builderContext)
		{
			// The cast throws InvalidCastException if a builder is ever handed a model that is not
			// a symmetric key.
			var model = (SqlSymmetricKeyModel)dbObjectModel;
			var docModel = new DocModel("SymmetricKey");
			docModel.ImageId = 3317;
			docModel.Name = dbObjectModel.Name;
			docModel.Owner = root;
			// The owner is stored here as the raw reference; BuildDependencies later replaces it
			// with the matching user entry or with the owner's name.
			docModel.AddProperty(new IncludableProperty("Authorization", model.Owner, PresentationType.Text, SqlDocumenterSR.PropertyNameAuthorization));
			docModel.AddProperty(new IncludableProperty("KeyAlgorithm", model.Algorithm, PresentationType.Text, SqlDocumenterSR.PropertyNameKeyAlgorithm));
			// Key length, GUID and the two dates are read from the generic property bag by their
			// byte keys, each with its own expected type, so a key must stay paired with its type.
			docModel.AddProperty(new IncludableProperty("KeyLength", model.Properties.GetProperty<string>((byte)135), PresentationType.Text, SqlDocumenterSR.PropertyNameKeyLength));  
			docModel.AddProperty(new IncludableProperty("KeyGuid", model.Properties.GetProperty<Guid>((byte)136), PresentationType.Text, SqlDocumenterSR.PropertyNameKeyGuid));		
			// The template labels this Created while the filled entry uses the create-date
			// caption, so the two captions can differ for the same property.
			docModel.AddProperty(new IncludableProperty("Created", model.Properties.GetProperty<DateTime>((byte)137), PresentationType.Text, SqlDocumenterSR.PropertyNameCreateDate));
			docModel.AddProperty(new IncludableProperty("LastModified", model.Properties.GetProperty<DateTime>((byte)138), PresentationType.Text, SqlDocumenterSR.PropertyNameModifyDate));
			
			// Permissions are resolved against the parent database object, so the key must have a
			// parent here.
			ModelHelpers.AddPermissions(model, model.Parent.Object, docModel);
			ModelBuilderUtils.AddSqlScriptProperty(builderContext.Container, builderContext.ConnectionSupport, this.sqlTextCache, model, docModel);
			return docModel;
		}

		/// <summary>
		/// Performs finalizing actions when building dependencies.
		/// </summary>
		/// <param name="documentModel">Document model that belongs to the root document.</param>
		/// <param name="docCollections">Document collection of the root document.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel documentModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			//update owner
			IProperty authorization = documentModel.GetProperty("Authorization");
			// A key with no owner gets an empty string, so the rendered value is never null after
			// this step.
			if (authorization.Value != null) 
			{
				// The owner value is assumed to still be the reference set in Build; calling this
				// twice would fail the cast once it holds a user entry or a string.
				var authorizationRef = (IDbObjectReference)authorization.Value;
				// Links to the first user entry whose name matches exactly and case-sensitively;
				// if no user entry exists, the plain owner name is kept. The indexer throws
				// KeyNotFoundException if the collections have no User entry at all.
				authorization.Value = (object)docCollections[DbObjectType.User].FirstOrDefault(u => string.Equals(u.Name, authorizationRef.Name)) ?? authorizationRef.Name;
			}
			else
			{
				authorization.Value = string.Empty;
			}

			// Runs after the owner is resolved and only touches permission data, so the order with
			// the owner step does not matter to either.
			ModelHelpers.ResolvePermissionDependencies(documentModel, docCollections);
		}
	}
}
