/*
 * Builds "ForeignKey" doc models from SQL Server foreign keys, each holding the key's name, a
 * comma-separated list of its columns and a description. BuildReferencedKeys runs Build for every
 * key under one owner, in input order, and BuildDependencies adds nothing afterwards.
 */
namespace ForeignKeyDocumentBuilders
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Documenter;
    using Devart.SytaTor.SqlServer;
	using Formatting;

	class ForeignKeyBuilder : IModelBuilder
	{
#region IModelBuilder Members

		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
            var foreignKey = (SqlForeignKeyModel)model;
            var docModel = new DocModel("ForeignKey");

			docModel.Owner = owner;
			var nameProperty = (Property)docModel.GetProperty("Name");
			nameProperty.Value = foreignKey.Name;
			nameProperty.Visible = true;

			var builder = new StringBuilder();

			// Only references whose Description equals "FK_ReferencesColumn" are listed, joined
			// with ", ", so columns A and B give "A, B"; with no match the list is empty.
			foreach (var reference in foreignKey.References.Where(reference => string.Equals(reference.Description, "FK_ReferencesColumn")))
			{
				if(builder.Length > 0)
				{
					builder.Append(", ");
				}

				builder.Append(reference.Name);
			}

			// The StringBuilder itself is stored as the value, not its string.
			docModel.AddProperty(new IncludableProperty("Columns", builder, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameColumns));

			// The description is hidden for system keys and whenever the owner hides its
			// Description member; owner must be non-null.
			var visible = !foreignKey.IsSystem && owner.GetMember("Description").Visible;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(foreignKey), PresentationType.ModelReferenceKey, visible, SqlDocumenterSR.PropertyNameDescription));

			return docModel;
		}

		public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{}

		public IncludableList<IDocModel> BuildReferencedKeys(IList<IDbObjectModel> keys, IDocModel dependentModel)
		{
			var result = new IncludableList<IDocModel>(keys.Count);

			foreach (IDbObjectModel key in keys)
			{
				result.Add(Build(key, dependentModel, null));
			}

			return result;
		}

#endregion
	}
}
