/*
 * Turns check-constraint object models into documentation models. Build copies one constraint's
 * name, column list and logical expression into named properties. BuildCheckConstraintDocs runs
 * Build over a list and skips entries that are not SQL Server check constraints. The empty
 * Description member is shown or hidden according to the root document's own Description member.
 */
namespace CheckConstraintDocumentation
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Devart.SytaTor;
  using Devart.SytaTor.Documenter;
  using Devart.SytaTor.SqlServer;
  using Devart.SytaTor.DbObjectModels.SqlServer;

  internal class CheckConstraintModelBuilder : IModelBuilder
  {
    public IDocModel Build(IDbObjectModel objectRoot, IDocModel documentRoot, BuilderContext context)
    {
      SqlCheckConstraintModel checkConstraintModel = (SqlCheckConstraintModel) objectRoot;
      DocModel docModel = new DocModel("CheckConstraint");
      docModel.Owner = documentRoot;
      // Name is read from the new model rather than added, and cast to Property so its value and
      // visibility can be set.
      Property property = (Property) docModel.GetProperty("Name");
      property.Value = checkConstraintModel.Name;
      property.Visible = true;
      StringBuilder stringBuilder = new StringBuilder();
      // Column names are joined with ", ": columns A and B give "A, B", and with no columns the
      // text stays empty.
      foreach (IDbObjectReference column in checkConstraintModel.Columns)
      {
        if (stringBuilder.Length > 0)
          stringBuilder.Append(", ");
        stringBuilder.Append(column.Name);
      }
      docModel.AddProperty(new IncludableProperty("Columns", stringBuilder, PresentationType.Snippet, SqlDocumenterSR.PropertyNameColumns));
      docModel.AddProperty(new IncludableProperty("Condition", checkConstraintModel.LogicalExpression, PresentationType.Snippet, SqlDocumenterSR.PropertyNameCondition));
      // Description is shown only for non-system constraints, and only when the root document
      // shows its own Description.
      bool visible = !checkConstraintModel.IsSystem && documentRoot.GetMember("Description").Visible;
      docModel.AddMember(new IncludableProperty("Description", string.Empty, PresentationType.Snippet, visible, SqlDocumenterSR.PropertyNameDescription));
      return docModel;
    }

    public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
    }

    public IncludableList<IDocModel> BuildCheckConstraintDocs(IList<IDbObjectModel> checkConstraints, IDocModel documentRoot)
    {
      IncludableList<IDocModel> includableList = new IncludableList<IDocModel>(checkConstraints.Count);
      foreach (IDbObjectModel checkConstraint in checkConstraints)
      {
        // Other types are skipped, so the list may end up shorter than its capacity. A null
        // context is passed because Build does not read it.
        if (checkConstraint is SqlCheckConstraintModel)
          includableList.Add(this.Build(checkConstraint, documentRoot, null));
      }
      return includableList;
    }
  }
}
