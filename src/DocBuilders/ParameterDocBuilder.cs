/*
 * Builds doc models for routine parameters. BuildParameters is the entry point used by owners such
 * as procedures: it skips system and unnamed parameters and calls Build for each one with a null
 * context. Build records the data type name and length and keeps the data type model as a hidden
 * placeholder. BuildDependencies later turns that placeholder into the matching XML schema
 * collection doc model or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Formatting;

namespace DocBuilders
{
	/// <summary>
	/// Routine parameter doc model builder
	/// </summary>
	
	class ParameterDocBuilder : IModelBuilder
	{
		/// <summary>
		/// Builds db object doc model
		/// </summary>
		/// <param name="model">Db object model</param>
		/// <param name="owner">Parent doc model</param>
		/// <param name="context">Builder context</param>
		/// <returns>Db object doc model</returns>
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
			SqlParameterModel typedModel = (SqlParameterModel)model;
			DocModel result = new DocModel("Parameter");
			Property nameProperty = (Property) result.GetProperty("Name");
			nameProperty.Value = typedModel.Name;
			nameProperty.Visible = true;
			result.Owner = owner;

			result.AddProperty(new IncludableProperty("DataType", typedModel.DataType.Name, PresentationType.Object, SqlDocumenterSR.PropertyNameDataType));
			
			IDataTypeModel dataType = typedModel.DataType.Object as IDataTypeModel;
			// Length stays "max" when the data type object is not an IDataTypeModel; otherwise the
			// model's Length is used.
			object length = "max";
			
			if (dataType != null)
				length = dataType.Length;

			result.AddProperty(new IncludableProperty("Length", length, PresentationType.Object, SqlDocumenterSR.PropertyNameLength));			
			// Hidden placeholder holding the SqlDataTypeModel, or null for other data type
			// objects; BuildDependencies resolves it.
			result.AddProperty(new IncludableProperty("XmlSchemaCollection", typedModel.DataType.Object as SqlDataTypeModel, false));


			// Shown only for non-output, non-system parameters whose owner's Description is
			// visible; the owner must already have a "Description" member when parameters are
			// built.
			bool descriptionVisible = !typedModel.IsSystem && 
				typedModel.Direction != ParameterDirection.Output && owner.GetMember("Description").Visible;
			result.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(typedModel), PresentationType.Object, descriptionVisible, SqlDocumenterSR.PropertyNameDescription));

			return result;
		}

		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			SqlDataTypeModel dataTypeModel = (SqlDataTypeModel)docModel.GetProperty("XmlSchemaCollection").Value;//set SQL reference type.
			// docCollections must contain an XmlSchemaCollection entry, or the indexer throws.
			docModel.GetProperty("XmlSchemaCollection").Value = GetXmlSchemaCollectionDocModelFor(dataTypeModel, docCollections[DbObjectType.XmlSchemaCollection]);
		}

		public IncludableList<IDocModel> BuildParameters(IList<IDbObjectModel> parametersCollection, IDocModel owner)
		{
			// parameter must have a name.
			IncludableList<IDocModel> result = new IncludableList<IDocModel>(parametersCollection.Count);
			foreach (IDbObjectModel parameter in parametersCollection)
			{
				// A null context is acceptable because Build never reads it; the list capacity is
				// the full count even when some parameters are skipped.
				if (!parameter.IsSystem && parameter.Name != null)
					result.Add(Build(parameter, owner, null));
			}
			return result;
		}
		
		private object GetXmlSchemaCollectionDocModelFor(SqlDataTypeModel dataTypeModel, IEnumerable<IDocModel> xmlSchemaCollections)
		{
			if (dataTypeModel != null && dataTypeModel.XmlSchemaCollection != null)
			{
				foreach (IDocModel schemaCollectionDocModel in xmlSchemaCollections)
				{
					// Doc models are matched by "parent.name" with an ordinal comparison, e.g.
					// collection "Orders" under parent "dbo" matches a doc model named
					// "dbo.Orders".
					if (string.Equals(schemaCollectionDocModel.Name, String.Format("{0}.{1}", dataTypeModel.XmlSchemaCollection.Parent.Name,
																				   dataTypeModel.XmlSchemaCollection.Name)))
						return schemaCollectionDocModel;
				}
			}
			// An empty string, not null, covers a missing data type, no schema collection and no
			// match.
			return string.Empty;
		}
	}
}
