/*
 * Supplies the shared two-pass document build for objects whose page needs only owner,
 * description, extended properties and script. Build(parent) returns a skeleton whose properties
 * hold null values. The virtual Build(objectModel, …) fills a model named by docName, which each
 * derived constructor sets before any build runs. BuildDependencies runs afterwards against the
 * documents of every type and turns the owner name into a link to its schema document.
 */
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace ModelBuilders2
{
	internal abstract class BaseModelBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Assigned by each derived constructor; it stays null if a subclass never sets it, and the
		/// filled Build hands it straight to the DocModel constructor.
		/// </summary>
		protected string docName;
		private ITextCache _scriptCache;

		public BaseModelBuilder(ITextCache scriptCache)
		{
			_scriptCache = scriptCache;
		}

		public IDocModel Build(IDocModel parent)
		{
			var docModel = new DocModel("Source")
			{
				Owner = parent
			};

			// Properties
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Header, SqlDocumenterSR.PropertyNameOwner));

			// Members
			docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Default, SqlDocumenterSR.PropertyNameDescription));
			docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Default, SqlDocumenterSR.PropertyNameExtendedProperties));
			docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.ScriptRTF, true, DocumenterSR.PropertyNameSqlScript));
			docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Default, SqlDocumenterSR.PropertyNameDependsOn));
			docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Default, SqlDocumenterSR.PropertyNameUsedBy));

			return docModel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual IDocModel Build(IDbObjectModel objectModel, IDocModel parent, BuilderContext builderContext)
		{
			DocModel docModel = new DocModel(docName);
			docModel.Name = objectModel.ModelName.FullName;
			docModel.Owner = parent;
			// True unless the object two Parent.Object levels up is flagged IsSystem; it becomes
			// the include flag of the description entry.
			var includeEmptyDescription = !objectModel.Parent.Object.Parent.Object.IsSystem;

			// Left sections
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(objectModel), PresentationType.Default, includeEmptyDescription, SqlDocumenterSR.PropertyNameDescription));

			// Upper section
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", objectModel.Parent.Name, PresentationType.Header, SqlDocumenterSR.PropertyNameOwner));

			// Lower section
			ModelHelpers.AddExtendedProperties(objectModel, docModel);
			ModelBuilderUtils.AddSqlScriptProperty(builderContext.Container, builderContext.ConnectionSupport, _scriptCache, objectModel, docModel);

			return docModel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel rootModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// Expects Value to still be the owner name string written by the filled Build;
			// docCollections must contain a Schema entry or the indexer throws.
			IProperty ownerProperty = rootModel.GetProperty("DatabaseOwner");
			string ownerName = (string) ownerProperty.Value;
			foreach (DocModel owner in docCollections[DbObjectType.Schema])
			{
				// Case-sensitive comparison that stops at the first matching schema document; when
				// none matches, the owner stays a plain string.
				if (string.Equals(owner.Name, ownerName))
				{
					ownerProperty.Value = owner;
					return;
				}
			}
		}
	}
}
