/*
 * Builds the documentation model for a database role, either as an empty skeleton or populated
 * from a SqlDatabaseRoleModel. The populated model holds a description, the owner name, the member
 * list, database-level permissions, extended properties and a SQL script. Unlike the key and
 * certificate builders, it stores the owner as a plain name string and the members as the raw
 * member objects. BuildDependencies must follow the populated Build: it swaps the owner name for
 * the matching user doc model and turns each member into its doc model or, failing a match, its
 * name.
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
using System.Runtime.CompilerServices;

namespace DatabaseRoleDocumenter
{
    /// <summary>
    /// Represents a builder for docModel of database role objects.
    /// </summary>
    internal class DatabaseRoleModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        /// <summary>
        /// Passed only to the SQL script helper in the populated Build.
        /// </summary>
        private ITextCache textCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseRoleModelBuilder(ITextCache textCache)
        {
            this.textCache = textCache;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDocModel Build(IDocModel ownerDocModel)
        {
            // Skeleton with null values and the same names as the populated model; DependsOn and
            // UsedBy are declared only here.
            DocModel docModel = new DocModel("DatabaseRole") { Owner = ownerDocModel };
            docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Text, SqlDocumenterSR.PropertyNameDescription));
            docModel.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Link, SqlDocumenterSR.PropertyNameOwner));

            docModel.AddMember(new IncludableProperty("Members", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameMembers));
            docModel.AddMember(new IncludableProperty("DatabaseLevelPermissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameDatabaseLevelPermissions));
            docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
            docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
            docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameDependsOn));
            docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameUsedBy));

            return docModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
        {
            SqlDatabaseRoleModel roleModel = (SqlDatabaseRoleModel)model;
            DocModel docModel = new DocModel("DatabaseRole");
            docModel.ImageId = 1603;
            docModel.Name = model.Name;
            docModel.Owner = owner;
            // The boolean argument is true only when neither the role nor its parent object is a
            // system object.
            docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(model), PresentationType.Text, !roleModel.Parent.Object.IsSystem && !roleModel.IsSystem, SqlDocumenterSR.PropertyNameDescription));
            // A role with no owner gets an empty name, which BuildDependencies then compares
            // against user names like any other.
            docModel.AddProperty(new IncludableProperty("DatabaseOwner", (roleModel.Owner == null ? string.Empty : roleModel.Owner.Name), PresentationType.Link, SqlDocumenterSR.PropertyNameOwner));

            // Holds the raw member objects; BuildDependencies later reads this value as an IList
            // of DbObjectModel.
            docModel.AddMember(new IncludableProperty("Members", roleModel.Members.GetMembers(), PresentationType.List, true, SqlDocumenterSR.PropertyNameMembers));
            ModelHelpers.AddDatabasePermissions(roleModel, docModel);
            ModelHelpers.AddExtendedProperties(roleModel, docModel);
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, roleModel, docModel);
            return docModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            IProperty owner = docModel.GetProperty("DatabaseOwner");
            // Build stored the owner's name as a string here, and this cast relies on that.
            string ownerName = (string)owner.Value;
            // Each user entry is cast to DocModel; the first ordinal, case-sensitive name match
            // wins, and an unmatched owner keeps the name string.
            foreach (DocModel user in docCollections[DbObjectType.User])
            {
                if (string.Equals(user.Name, ownerName))
                {
                    owner.Value = user;
                    break;
                }
            }
            IProperty members = docModel.GetMember("Members");
            IList objects = (IList)members.Value;
            List<object> membersValues = new List<object>();
            foreach (DbObjectModel memberModel in objects)
            {
                // Extended-property members are dropped from the resolved list.
                if (memberModel.Type == DbObjectType.ExtendedProperty)
                {
                    continue;
                }
                object memberValue = memberModel.Name;
                IEnumerable<IDocModel> docModels;
                // A member whose type has no collection keeps its name; TryGetValue avoids failing
                // on absent types, unlike the direct User lookup above.
                if (docCollections.TryGetValue(memberModel.Type, out docModels))
                {
                    foreach (IDocModel d in docModels)
                    {
                        if (string.Equals(d.Name, memberModel.Name))
                        {
                            memberValue = d;
                            break;
                        }
                    }
                }
                membersValues.Add(memberValue);
            }
            // The value becomes a new list in the original member order. For members app_user (a
            // user with a doc model) and reader (a type with no collection), it ends up as that
            // user's doc model followed by the string reader.
            members.Value = membersValues;
        }
    }
}
