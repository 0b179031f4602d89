/*
 * Builds documentation entries for remote service bindings. It produces an empty template with
 * null values, a filled entry from a SqlRemoteServiceBindingModel, and a dependency pass. The
 * filled entry stores the certificate user as the raw model value and the owner as a plain name.
 * BuildDependencies then replaces each with the documented user entry of the same name when one
 * exists. So it runs only after the user entries are built and listed in docCollections under
 * DbObjectType.User.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

class RemoteServiceBindingModelBuilder : IModelBuilder, IEmptyModelBuilder
{
    private ITextCache textCache;
    public RemoteServiceBindingModelBuilder(ITextCache textCache)
    {
        this.textCache = textCache;
    }
    /// <summary>
    /// Template keys mirror the filled entry.
    /// </summary>
    public IDocModel Build(IDocModel parentModel)
    {
        // Values stay null; only keys, presentation types and display names are fixed for the
        // layout.
        DocModel template = new DocModel("RemoteServiceBinding")
        {
            Owner = parentModel,
        };
        template.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Text, SqlDocumenterSR.PropertyNameOwner));
        template.AddProperty(new IncludableProperty("AnonymousAuthentication", null, PresentationType.Text, SqlDocumenterSR.PropertyNameAnonymousAuthentication));
        template.AddProperty(new IncludableProperty("CertificateUser", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCertificateUser));
        template.AddProperty(new IncludableProperty("RemoteService", null, PresentationType.Text, SqlDocumenterSR.PropertyNameRemoteService));
        template.AddMember(new IncludableProperty("Description", null, PresentationType.ExplicitLongText, SqlDocumenterSR.PropertyNameDescription));
        template.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
        template.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
        template.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
        template.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
        template.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
        return template;
    }

    public IDocModel Build(IDbObjectModel dbModel, IDocModel parentModel, BuilderContext context)
    {
        SqlRemoteServiceBindingModel remoteBinding = (SqlRemoteServiceBindingModel)dbModel;
        DocModel resultModel = new DocModel("RemoteServiceBinding");
        resultModel.ImageId = 3316;
        resultModel.Name = dbModel.Name;
        resultModel.Owner = parentModel;
        // Description visibility follows the parent object: it is false when that object is a
        // system object.
        var schemaIsVisible = !remoteBinding.Parent.Object.IsSystem;
        resultModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dbModel), PresentationType.ExplicitLongText, schemaIsVisible, SqlDocumenterSR.PropertyNameDescription));
        // A missing owner becomes an empty string, so BuildDependencies reads a string here. An
        // empty name matches only a user entry whose Name is also empty.
        resultModel.AddProperty(new IncludableProperty("DatabaseOwner", remoteBinding.Owner == null ? String.Empty : remoteBinding.Owner.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameOwner));
        resultModel.AddProperty(new IncludableProperty("AnonymousAuthentication", remoteBinding.IsAnonymous, PresentationType.Text, SqlDocumenterSR.PropertyNameAnonymousAuthentication));
        // Stored as the raw User value; BuildDependencies reads it as an IDbObjectReference and
        // compares its Name against the documented users.
        resultModel.AddProperty(new IncludableProperty("CertificateUser", remoteBinding.User, PresentationType.Text, SqlDocumenterSR.PropertyNameCertificateUser));
        resultModel.AddProperty(new IncludableProperty("RemoteService", remoteBinding.Service, PresentationType.Text, SqlDocumenterSR.PropertyNameRemoteService));
        ModelHelpers.AddPermissions(remoteBinding, remoteBinding.Parent.Object, resultModel);
        ModelHelpers.AddExtendedProperties(remoteBinding, resultModel);
        ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, remoteBinding, resultModel);
        return resultModel;
    }
    public void BuildDependencies(IDocModel entry, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
        var certificateUserProperty = entry.GetProperty("CertificateUser");
        // Captured before the loop because the property value is overwritten on a match.
        var oldCertificateUser = certificateUserProperty.Value as IDbObjectReference;
        // The first user whose Name equals the reference's Name replaces the value, and the loop
        // stops there. With no match, the property keeps the original reference.
        foreach (DocModel user in docCollections[DbObjectType.User])
        {
            if (string.Equals(user.Name, oldCertificateUser.Name))
            {
                certificateUserProperty.Value = user;
                break;
            }
        }
        var databaseOwnerProperty = entry.GetProperty("DatabaseOwner");
        // Direct cast: the filled entry stores a string here, either the owner's name or an empty
        // string.
        var oldDatabaseOwner = (string)databaseOwnerProperty.Value;
        // Same first-match rule as the certificate user. If no user has this name, the owner stays
        // a plain string.
        foreach (DocModel user in docCollections[DbObjectType.User])
        {
            if (string.Equals(user.Name, oldDatabaseOwner))
            {
                databaseOwnerProperty.Value = user;
                break;
            }
        }
        // Runs last, after both user lookups, to resolve the permission entries added during
        // Build.
        ModelHelpers.ResolvePermissionDependencies(entry, docCollections);
    }
}
