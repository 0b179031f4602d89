/*
 * Builds documentation entries for message types in three steps. Build(parentModel) returns an
 * empty template whose properties all hold null, and Build(dbModel, ...) returns a filled entry
 * from a SqlMessageTypeModel. BuildDependencies then replaces the raw XML schema collection value
 * with the matching documented entry. That last step searches docCollections, so it can only run
 * after the XML schema collection entries have been built and collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

internal class MessageTypeModelBuilder : IModelBuilder, IEmptyModelBuilder
{
    /// <summary>
    /// Kept for the builder's lifetime and passed to ModelBuilderUtils.AddSqlScriptProperty
    /// whenever a filled entry's script is added.
    /// </summary>
    private ITextCache textCache;
    public MessageTypeModelBuilder(ITextCache textCache)
    {
        this.textCache = textCache;
    }
    public IDocModel Build(IDocModel parentModel)
    {
        DocModel msgTypeModel = new DocModel("MessageType")
        {
            Owner = parentModel
        };
        // Every template value is null; only the keys, presentation types and display names are
        // set, so a layout exists without any database object behind it.
        msgTypeModel.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Text, SqlDocumenterSR.PropertyNameOwner));
        msgTypeModel.AddProperty(new IncludableProperty("Validation", null, PresentationType.Text, SqlDocumenterSR.PropertyNameValidation));
        msgTypeModel.AddProperty(new IncludableProperty("XmlSchemaCollection", null, PresentationType.Text, SqlDocumenterSR.PropertyNameXmlSchemaCollection));
        msgTypeModel.AddMember(new IncludableProperty("Description", null, PresentationType.ExplicitLongText, SqlDocumenterSR.PropertyNameDescription));
        msgTypeModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
        msgTypeModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
        msgTypeModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
        msgTypeModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
        msgTypeModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
        return msgTypeModel;
    }
    public IDocModel Build(IDbObjectModel dbModel, IDocModel parentModel, BuilderContext context)
    {
        // The cast assumes only message type models reach this builder; any other IDbObjectModel
        // throws InvalidCastException here.
        SqlMessageTypeModel msgTypeModel = (SqlMessageTypeModel)dbModel;
        DocModel resultModel = new DocModel("MessageType");
        resultModel.ImageId = 3310;
        resultModel.Name = dbModel.Name;
        resultModel.Owner = parentModel;
        // The description is flagged visible only when the parent object is not a system object;
        // the template's Description passes no such flag.
        var schemaIsVisible = !msgTypeModel.Parent.Object.IsSystem;
        resultModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dbModel), PresentationType.ExplicitLongText, schemaIsVisible, SqlDocumenterSR.PropertyNameDescription));
        resultModel.AddProperty(new IncludableProperty("DatabaseOwner", msgTypeModel.Parent.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameOwner));
        resultModel.AddProperty(new IncludableProperty("Validation", msgTypeModel.ValidationType, PresentationType.Text, SqlDocumenterSR.PropertyNameValidation));
        // The raw ValidationSchema value is stored here; BuildDependencies later swaps it for a
        // documented entry or an empty string.
        resultModel.AddProperty(new IncludableProperty("XmlSchemaCollection", msgTypeModel.ValidationSchema, PresentationType.Text, SqlDocumenterSR.PropertyNameXmlSchemaCollection));
        ModelHelpers.AddPermissions(msgTypeModel, msgTypeModel.Parent.Object, resultModel);
        ModelHelpers.AddExtendedProperties(msgTypeModel, resultModel);
        ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, msgTypeModel, resultModel);
        return resultModel;
    }
    public void BuildDependencies(IDocModel entry, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
        var verificationSchemeProperty = entry.GetProperty("XmlSchemaCollection");
        // Null means no schema was set. A non-null value is read as a reference, and its object's
        // FullName is compared with the Name of each documented XML schema collection; the first
        // match wins.
        if (verificationSchemeProperty.Value != null)
        {
            IDbObjectReference xmlSchemaCollection = verificationSchemeProperty.Value as IDbObjectReference;
            verificationSchemeProperty.Value = docCollections[DbObjectType.XmlSchemaCollection].FirstOrDefault(x => string.Equals(x.Name, xmlSchemaCollection.Object.FullName));
        }
        // This check runs after the lookup on purpose. Both an absent schema and a failed lookup
        // (FirstOrDefault returns null) end as an empty string, so the property is never left
        // null.
        if (verificationSchemeProperty.Value == null)
        {
            verificationSchemeProperty.Value = string.Empty;
        }
        ModelHelpers.ResolvePermissionDependencies(entry, docCollections);
    }
}
