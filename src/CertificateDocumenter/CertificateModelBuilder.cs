/*
 * Builds the documentation model for a certificate, either as an empty skeleton with null values
 * or populated from a SqlCertificateModel. The populated model carries a description, the owner
 * reference, the dialog flag, validity dates, issuer, key encryption type, serial number,
 * thumbprint and subject. These are followed by permissions and a generated SQL script.
 * BuildDependencies must run after the populated Build. It turns the stored owner reference into
 * the matching user's doc model, falls back to the owner's name, and then resolves permission
 * links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;
using System.Runtime.CompilerServices;

namespace CertificateDocumenter
{
    /// <summary>
    /// Represents a builder for docModel of certificate objects.
    /// </summary>
    internal class CertificateModelBuilder : IModelBuilder, IEmptyModelBuilder
    {

        /// <summary>
        /// Kept from the constructor and only passed on to the SQL script helper in the populated
        /// Build.
        /// </summary>
        private ITextCache textCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CertificateModelBuilder(ITextCache textCache)
        {
            this.textCache = textCache;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDocModel Build(IDocModel ownerDocModel)
        {
            // All values stay null; the names match those used by the populated Build, and
            // DependsOn and UsedBy are declared only in this skeleton.
            DocModel docModel = new DocModel("Certificate") { Owner = ownerDocModel };
            // Description is added as a member ahead of the link properties, in the same order as
            // the populated Build.
            docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Text, SqlDocumenterSR.PropertyNameDescription));
            docModel.AddProperty(new IncludableProperty("Authorization", null, PresentationType.Link, SqlDocumenterSR.PropertyNameAuthorization));
            docModel.AddProperty(new IncludableProperty("ActiveForDialog", null, PresentationType.Link, SqlDocumenterSR.PropertyNameActiveForDialog));
            docModel.AddProperty(new IncludableProperty("StartDate", null, PresentationType.Link, SqlDocumenterSR.PropertyNameStartDate));
            docModel.AddProperty(new IncludableProperty("ExpiryDate", null, PresentationType.Link, SqlDocumenterSR.PropertyNameExpiryDate));
            docModel.AddProperty(new IncludableProperty("IssuerName", null, PresentationType.Link, SqlDocumenterSR.PropertyNameIssuerName));
            docModel.AddProperty(new IncludableProperty("KeyEncryptionType", null, PresentationType.Link, SqlDocumenterSR.PropertyNameKeyEncryptionType));
            docModel.AddProperty(new IncludableProperty("SerialNumber", null, PresentationType.Link, SqlDocumenterSR.PropertyNameSerialNumber));
            docModel.AddProperty(new IncludableProperty("ThumbPrint", null, PresentationType.Link, SqlDocumenterSR.PropertyNameThumbPrint));
            docModel.AddProperty(new IncludableProperty("Subject", null, PresentationType.Link, SqlDocumenterSR.PropertyNameSubject));
            docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameObjectLevelPermissions));
            docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
            docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameDependsOn));
            docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameUsedBy));

            return docModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
        {
            // The cast throws InvalidCastException for any non-null model that is not a
            // certificate model.
            SqlCertificateModel certificateModel = (SqlCertificateModel)model;
            DocModel docModel = new DocModel("Certificate");
            docModel.ImageId = 3307;
            docModel.Name = model.Name;
            docModel.Owner = owner;
            // The boolean argument here is false when the certificate's parent object is a system
            // object, whereas the permission, script and dependency sections pass true.
            docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(model), PresentationType.Text, !certificateModel.Parent.Object.IsSystem, SqlDocumenterSR.PropertyNameDescription));
            docModel.AddProperty(new IncludableProperty("Authorization", certificateModel.Owner, PresentationType.Link, SqlDocumenterSR.PropertyNameAuthorization));
            docModel.AddProperty(new IncludableProperty("ActiveForDialog", certificateModel.IsBeginDialog, PresentationType.Link, SqlDocumenterSR.PropertyNameActiveForDialog));
            docModel.AddProperty(new IncludableProperty("StartDate", certificateModel.StartDate, PresentationType.Link, SqlDocumenterSR.PropertyNameStartDate));
            docModel.AddProperty(new IncludableProperty("ExpiryDate", certificateModel.ExpiryDate, PresentationType.Link, SqlDocumenterSR.PropertyNameExpiryDate));
            docModel.AddProperty(new IncludableProperty("IssuerName", certificateModel.IssuerName, PresentationType.Link, SqlDocumenterSR.PropertyNameIssuerName));
            // The key encryption type arrives as a string and is converted by the asymmetric key
            // model's parser, so the property holds a PrivateKeyEncryptionType value rather than
            // raw text. The asymmetric key builder instead stores its model's EncryptionType
            // directly.
            PrivateKeyEncryptionType encryptionType = SqlAsymmetricKeyModel.GetEncryptionTypeFromString(certificateModel.KeyEncryptionType);
            docModel.AddProperty(new IncludableProperty("KeyEncryptionType", encryptionType, PresentationType.Link, SqlDocumenterSR.PropertyNameKeyEncryptionType));
            docModel.AddProperty(new IncludableProperty("SerialNumber", certificateModel.SerialNumber, PresentationType.Link, SqlDocumenterSR.PropertyNameSerialNumber));
            docModel.AddProperty(new IncludableProperty("ThumbPrint", certificateModel.ThumbPrint, PresentationType.Link, SqlDocumenterSR.PropertyNameThumbPrint));
            docModel.AddProperty(new IncludableProperty("Subject", certificateModel.Subject, PresentationType.Link, SqlDocumenterSR.PropertyNameSubject));
            // Permissions are taken from the certificate together with its parent object, and the
            // script is generated last through the shared text cache.
            ModelHelpers.AddPermissions(certificateModel, certificateModel.Parent.Object, docModel);
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, certificateModel, docModel);
            return docModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            IProperty authorizationProp = docModel.GetProperty("Authorization");
            // A non-null value is the IDbObjectReference stored by Build; a certificate with no
            // owner gets an empty string instead.
            if (authorizationProp.Value != null)
            {
                IDbObjectReference authorizationRef = (IDbObjectReference)authorizationProp.Value;
                // Picks the first user whose name equals the reference name under ordinal,
                // case-sensitive comparison; the User entry is indexed directly, so the
                // collections are expected to contain it.
                authorizationProp.Value = docCollections[DbObjectType.User].FirstOrDefault(u => string.Equals(u.Name, authorizationRef.Name));
                if (authorizationProp.Value == null)
                {
                    // With no matching user doc model, the property falls back to the owner's
                    // name, so after this method the value is a doc model, a name or an empty
                    // string.
                    authorizationProp.Value = authorizationRef.Name;
                }
            }
            else
            {
                authorizationProp.Value = string.Empty;
            }
            // Permission links are resolved through the shared helper using the same collections.
            ModelHelpers.ResolvePermissionDependencies(docModel, docCollections);
        }
    }
}
