/*
 * Builds documentation models for SQL Server DML triggers. One Build overload returns a
 * "DmlTrigger" template with null values, and the other fills the same names from a
 * SqlTriggerModel. BuildTriggers runs the filled overload over a list, making the given parent the
 * owner of every document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;

namespace TriggerDocs
{
    internal class TriggerModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        #region IModelBuilder Members

        public IDocModel Build(IDocModel parentDoc)
        {
            return new DocModel("DmlTrigger")
                .AddMember(new IncludableProperty("Description", null, PresentationType.List, SqlDocumenterSR.PropertyNameDescription))
                .AddProperty(new IncludableProperty("AnsiNulls", null, PresentationType.List, SqlDocumenterSR.PropertyNameANSINulls))
                .AddProperty(new IncludableProperty("QuotedIdentifier", null, PresentationType.List, SqlDocumenterSR.PropertyNameQuotedIdentifierOn))
                .AddProperty(new IncludableProperty("OnTrigger", null, PresentationType.List, SqlDocumenterSR.PropertyNameOn))
                .AddProperty(new IncludableProperty("NotForReplication", null, PresentationType.List, SqlDocumenterSR.PropertyNameNotForReplication));
        }

        public IDocModel Build(IDbObjectModel model, IDocModel modelOwner, BuilderContext context)
        {
            var dbTrigger = (SqlTriggerModel)model;
            var doc = new DocModel("DmlTrigger") { Owner = modelOwner };

            // The cast assumes DocModel already holds a "Name" entry of the concrete Property
            // type, so the name is set in place rather than added.
            var nameProperty = (Property)doc.GetProperty("Name");
            nameProperty.Value = dbTrigger.Name;
            nameProperty.Visible = true;

            doc.AddProperty(new IncludableProperty("AnsiNulls", dbTrigger.AnsiNulls, PresentationType.List, SqlDocumenterSR.PropertyNameANSINulls))
                .AddProperty(new IncludableProperty("QuotedIdentifier", dbTrigger.AnsiQuotes, PresentationType.List, SqlDocumenterSR.PropertyNameQuotedIdentifierOn))
                .AddProperty(new IncludableProperty("OnTrigger", string.Format("{0} {1}", dbTrigger.ExecutionTime, dbTrigger.ExecutionEvents.ToString()), PresentationType.List, SqlDocumenterSR.PropertyNameOn))
                .AddProperty(new IncludableProperty("NotForReplication", dbTrigger.IsNotForReplication, PresentationType.List, SqlDocumenterSR.PropertyNameNotForReplication));

            // The description value is always empty, and it is shown only for a non-system trigger
            // whose owner document has a visible Description member.
            bool isDescriptionVisible = !dbTrigger.IsSystem && (bool)modelOwner.GetMember("Description").Visible;
            doc.AddMember(new IncludableProperty("Description", String.Empty, PresentationType.List, isDescriptionVisible, SqlDocumenterSR.PropertyNameDescription));

            return doc;
        }

        /// <summary>
        /// Nothing to resolve: every value set above is a plain value, not a reference to another
        /// document.
        /// </summary>
        public void BuildDependencies(IDocModel modelObject, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
        }

        #endregion

        public IncludableList<IDocModel> BuildTriggers(IList<IDbObjectModel> triggerCollection, IDocModel parentDoc)
        {
            var dmlTriggerDocCollection = new IncludableList<IDocModel>(triggerCollection.Count);
            foreach (TriggerModel schemaObjectModel in triggerCollection)
                dmlTriggerDocCollection.Add(Build(schemaObjectModel, parentDoc, null));
            return dmlTriggerDocCollection;
        }

    }
}
