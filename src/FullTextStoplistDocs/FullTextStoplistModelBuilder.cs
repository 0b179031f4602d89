 /*
  * Produces documentation entries for a full-text stoplist. The one-argument Build gives a
  * template whose owner and script slots are null, while the three-argument Build fills the name,
  * owner and script from a SqlFullTextStoplistModel. BuildDependencies does nothing, so no links
  * are added to the entry afterwards.
  */
 #pragma warning disable 1591
namespace FullTextStoplistDocs {
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Devart.SytaTor;
	using Devart.SytaTor.DbObjectModels;
	using Devart.SytaTor.DbObjectModels.SqlServer;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
	using Devart.SytaTor.SqlServer;
	/// <summary>
	/// Builds the documentation entry for a full-text stoplist, with its owner and creation script.
	/// </summary>
	internal class FullTextStoplistModelBuilder : IModelBuilder, IEmptyModelBuilder {
		/// <summary>
		/// Set once in the constructor and only handed on to AddSqlScriptProperty when a filled
		/// entry is built.
		/// </summary>
		private ITextCache textCache;
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public FullTextStoplistModelBuilder(ITextCache cache) {
			this.textCache = cache;
		}

	#region IEmprtyModelBuilder
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public IDocModel Build(IDocModel owner) {
			// Uses the same type name and owner key as the filled entry below, so both entries
			// line up, but every value here is null.
			DocModel m = new DocModel("FullTextStoplist");
			m.Owner = owner;
			m.AddProperty(new IncludableProperty("UserOwner", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameOwner));
			m.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
			m.AddMember(new IncludableProperty("DependsOn", null, PresentationType.DocModelList, true, SqlDocumenterSR.PropertyNameDependsOn));
			m.AddMember(new IncludableProperty("UsedBy", null, PresentationType.DocModelList, true, SqlDocumenterSR.PropertyNameUsedBy));
			return m;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context) {
			// The cast throws InvalidCastException for any other model kind.
			SqlFullTextStoplistModel stoplist = (SqlFullTextStoplistModel)model;
			DocModel m = new DocModel("FullTextStoplist");
			m.Name = stoplist.ModelName.Name;
			m.ImageId = 3318;
			m.Owner = owner;
			m.AddProperty(new IncludableProperty("UserOwner", stoplist.Owner.Name, PresentationType.Normal, SqlDocumenterSR.PropertyNameOwner));
			// Adds the script member to m, with the container and connection support taken from
			// the context.
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, model, m);
			return m;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public void BuildDependencies(IDocModel target, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections) {
		}
	#endregion
	}
}
