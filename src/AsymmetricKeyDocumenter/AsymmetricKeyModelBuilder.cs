/*
 * Builds the documentation model for an asymmetric key in two shapes: an empty skeleton whose
 * values are all null, and a populated model filled from a SqlAsymmetricKeyModel. The populated
 * model holds the key's owner as an object reference, its algorithm, length, encryption type and
 * thumbprint, plus permissions and a generated SQL script. BuildDependencies runs afterwards on
 * the populated model. It replaces the owner reference with the matching user's doc model, or with
 * the owner's name if no user matches, and then resolves permission links.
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

namespace AsymmetricKeyDocumenter
{
    /// <summary>
    /// Represents a builder for docModel of asymmetric key objects.
    /// </summary>
    internal class AsymmetricKeyModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        /// <summary>
        /// Set once in the constructor and only passed on to the SQL script helper in the populated
        /// Build.
        /// </summary>
        private ITextCache textCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsymmetricKeyModelBuilder(ITextCache textCache)
        {
            this.textCache = textCache;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDocModel Build(IDocModel ownerDocModel)
        {
            // Every value here is null; the names match those the populated Build fills in, and
            // DependsOn and UsedBy are declared only in this skeleton.
            DocModel docModel = new DocModel("AsymmetricKey") { Owner = ownerDocModel };
            docModel.AddProperty(new IncludableProperty("Authorization", null, PresentationType.Link, SqlDocumenterSR.PropertyNameAuthorization));
            docModel.AddProperty(new IncludableProperty("KeyAlgorithm", null, PresentationType.Link, SqlDocumenterSR.PropertyNameKeyAlgorithm));
            docModel.AddProperty(new IncludableProperty("KeyLength", null, PresentationType.Link, SqlDocumenterSR.PropertyNameKeyLength));
            docModel.AddProperty(new IncludableProperty("EncryptionType", null, PresentationType.Link, SqlDocumenterSR.PropertyNameEncryptionType));
            docModel.AddProperty(new IncludableProperty("ThumbPrint", null, PresentationType.Link, SqlDocumenterSR.PropertyNameThumbPrint));
            // Table, script and grid sections are added as members with the extra boolean set to
            // true, while the scalar fields above are properties presented as links.
            docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameObjectLevelPermissions));
            docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
            docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameDependsOn));
            docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameUsedBy));

            return docModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
        {
            // The cast throws InvalidCastException when model is any other non-null type, so
            // callers must pass an asymmetric key model.
            SqlAsymmetricKeyModel keyModel = (SqlAsymmetricKeyModel)model;
            DocModel docModel = new DocModel("AsymmetricKey");
            docModel.ImageId = 3306;
            docModel.Name = model.Name;
            docModel.Owner = owner;
            docModel.AddProperty(new IncludableProperty("Authorization", keyModel.Owner, PresentationType.Link, SqlDocumenterSR.PropertyNameAuthorization));
            docModel.AddProperty(new IncludableProperty("KeyAlgorithm", keyModel.Algorithm, PresentationType.Link, SqlDocumenterSR.PropertyNameKeyAlgorithm));
            // Key length and thumbprint are read as strings from the generic Properties bag by
            // numeric id, not from typed members such as Algorithm.
            docModel.AddProperty(new IncludableProperty("KeyLength", keyModel.Properties.GetProperty<string>(135), PresentationType.Link, SqlDocumenterSR.PropertyNameKeyLength));
            docModel.AddProperty(new IncludableProperty("EncryptionType", keyModel.EncryptionType, PresentationType.Link, SqlDocumenterSR.PropertyNameEncryptionType));
            docModel.AddProperty(new IncludableProperty("ThumbPrint", keyModel.Properties.GetProperty<string>(136), PresentationType.Link, SqlDocumenterSR.PropertyNameThumbPrint));
            ModelHelpers.AddPermissions(keyModel, keyModel.Parent.Object, docModel);
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, keyModel, docModel);
            return docModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            IProperty authorizationProp = docModel.GetProperty("Authorization");
            // Build stored keyModel.Owner here, so a non-null value must be an IDbObjectReference;
            // a key with no owner gets an empty string instead.
            if (authorizationProp.Value != null)
            {
                IDbObjectReference authorizationRef = (IDbObjectReference)authorizationProp.Value;
                // The match is ordinal and case-sensitive and takes the first user doc model. For
                // an owner named dbo, a user model named dbo is linked, but one named DBO is not,
                // and the string dbo is kept.
                authorizationProp.Value = docCollections[DbObjectType.User].FirstOrDefault(u => string.Equals(u.Name, authorizationRef.Name));
                if (authorizationProp.Value == null)
                {
                    authorizationProp.Value = authorizationRef.Name;
                }
            }
            else
            {
                authorizationProp.Value = string.Empty;
            }
            // Permission entries are resolved after the owner, against the same collections.
            ModelHelpers.ResolvePermissionDependencies(docModel, docCollections);
        }
    }
}
