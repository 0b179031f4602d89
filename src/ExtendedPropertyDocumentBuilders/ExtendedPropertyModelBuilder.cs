/*
 * Wraps SQL Server extended properties as "ExtendedProperty" doc models holding a name and a
 * value. BuildExtendedProperties builds one model per property under a shared owner, and
 * BuildDependencies is empty, so nothing is linked after Build.
 */
namespace ExtendedPropertyDocumentBuilders
{
	using System;
	using System.Collections.Generic;
    using Devart.SytaTor.Documenter.Model;
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Documenter;
    using Devart.SytaTor.SqlServer;

	class ExtendedPropertyModelBuilder : IModelBuilder
	{
		#region IModelBuilder Members

		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
			// Throws InvalidCastException unless the model is a SqlExtendedPropertyModel.
			var extendedProperty = (SqlExtendedPropertyModel)model;
			var docModel = new DocModel("ExtendedProperty"){Owner = owner};
			var nameProperty = (Property)docModel.GetProperty("Name");
			nameProperty.Value = extendedProperty.Name;
			nameProperty.Visible = true;
			docModel.AddProperty(new IncludableProperty("Value", extendedProperty.Value, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameValue));

			return docModel;
		}

		public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
		}

		public IncludableList<IDocModel> BuildExtendedProperties(IList<IDbObjectModel> extendedProperties, IDocModel owner)
		{
			var modelList = new IncludableList<IDocModel>(extendedProperties.Count);

			foreach (IDbObjectModel model in extendedProperties)
			{
				// MS_Description is left out; the ordinal comparison is case-sensitive, so a
				// property named "ms_description" is still listed.
				if (!string.Equals(model.Name, "MS_Description", StringComparison.Ordinal))
				{
					modelList.Add(Build(model, owner, null));
				}
			}
			return modelList;
		}

		#endregion
	}
}
