 /*
  * Turns a SqlPartitionFunctionModel into a documentation entry, and also offers a template entry
  * whose slots are all null. The filled Build reads the name, parent, range side and data type
  * directly and copies the boundary values through CopyValues. It then hands the entry to
  * ModelHelpers and ModelBuilderUtils to add extended properties and the SQL script.
  * BuildDependencies is empty, so this entry gains no links after building.
  */
 #pragma warning disable 1591
namespace PartitionFunctionDocs {
	using Formatting;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using Devart.SytaTor;
	using Devart.SytaTor.DbObjectModels;
	using Devart.SytaTor.DbObjectModels.SqlServer;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
	using Devart.SytaTor.SqlServer;
	/// <summary>
	/// Builds the documentation entry for a partition function, plus an empty template entry with
	/// the same property and member names.
	/// </summary>
	internal class PartitionFunctionModelBuilder : IModelBuilder, IEmptyModelBuilder {
		/// <summary>
		/// Kept from the constructor and used only by AddSqlScriptProperty in the filled Build.
		/// </summary>
		private ITextCache textCache;
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public PartitionFunctionModelBuilder(ITextCache cache) {
			this.textCache = cache;
		}

	#region IEmprtyModelBuilder
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public IDocModel Build(IDocModel owner) {
			// The template uses the same property and member keys as the filled Build but leaves
			// every value null.
			DocModel m = new DocModel("PartitionFunction");
			m.Owner = owner;
			m.AddProperty(new IncludableProperty("PartitionOwner", null, PresentationType.Normal, SqlDocumenterSR.PropertyNamePartitionOwner));
			m.AddProperty(new IncludableProperty("RangeSide", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameRangeSide));
			m.AddProperty(new IncludableProperty("InputParameterDataType", null, PresentationType.Normal, SqlDocumenterSR.PropertyNameInputParameterDataType));
			m.AddMember(new IncludableProperty("Description", null, PresentationType.Description, SqlDocumenterSR.PropertyNameDescription));
			m.AddMember(new IncludableProperty("Values", null, PresentationType.DocModelList, true, "Values"));
			m.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Permissions, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			m.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
			m.AddMember(new IncludableProperty("DependsOn", null, PresentationType.DocModelList, true, SqlDocumenterSR.PropertyNameDependsOn));
			m.AddMember(new IncludableProperty("UsedBy", null, PresentationType.DocModelList, true, SqlDocumenterSR.PropertyNameUsedBy));
			return m;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context) {
			// Throws InvalidCastException if any other model kind is passed in.
			SqlPartitionFunctionModel pf = (SqlPartitionFunctionModel)model;
			DocModel m = new DocModel("PartitionFunction");
			m.Name = pf.ModelName.Name;
			m.ImageId = 3311;
			m.Owner = owner;
			// Description is shown only when the parent object is not a system object; other
			// members stay visible.
			bool isVisible = !pf.Parent.Object.IsSystem;
			m.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(pf), PresentationType.Description, isVisible, SqlDocumenterSR.PropertyNameDescription));
			// The owner shown is the name of the function's parent, not a separate owner field.
			m.AddProperty(new IncludableProperty("PartitionOwner", pf.Parent.Name, PresentationType.Normal, SqlDocumenterSR.PropertyNamePartitionOwner));
			m.AddProperty(new IncludableProperty("RangeSide", pf.RangeSide, PresentationType.Normal, SqlDocumenterSR.PropertyNameRangeSide));
			// Only the data type's Name is stored, not the type object itself.
			m.AddProperty(new IncludableProperty("InputParameterDataType", pf.DataType.Name, PresentationType.Normal, SqlDocumenterSR.PropertyNameInputParameterDataType));
			// Values are passed as a copy, so later changes to the model's list do not reach the
			// entry.
			m.AddMember(new IncludableProperty("Values", CopyValues(pf.Values, m), PresentationType.SortedList, true, "Values"));

			ModelHelpers.AddExtendedProperties(pf, m);
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, model, m);
			return m;
		}
		/// <summary>
		/// Does nothing, so no links between this entry and others are made at this stage.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public void BuildDependencies(IDocModel target, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
		private List<object> CopyValues(IList<object> values, DocModel owner = null) {
			// Capacity is set to the source count, then AddRange copies the references in order.
			// For example, a list of three boundary values becomes a new list of capacity three
			// that holds the same three objects, so the list is new but the values are shared. A
			// null values list throws at values.Count.
			List<object> ret = new List<object>(values.Count);
			ret.AddRange(values);
			return ret;
		}
	#endregion
	}
}
