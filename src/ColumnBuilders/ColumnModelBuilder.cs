/*
 * Turns a database column into a documentation model named "Column" that shows the column name, a
 * key bookmark and a description bookmark. The key bookmark lists the primary-key and
 * clustered-index roles the column has in its parent's indexes. BuildColumns maps a whole column
 * collection through Build in input order, giving every result the same owner. BuildDependencies
 * does nothing, so columns gain no cross-object links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace ColumnBuilders
{
    internal class ColumnModelBuilder : IModelBuilder
    {
        public IDocModel Build(IDbObjectModel dbModel, IDocModel parentModel, BuilderContext context)
        {
            var model = new DocModel("Column") { Owner = parentModel };
            // The property is fetched from the new "Column" model and cast to Property so its
            // value and visibility can be set.
            var nameProperty = (Property) model.GetProperty("Name");
            nameProperty.Value = dbModel.Name;
            nameProperty.Visible = true;

            // Inserted at index 0 so the key bookmark comes first among the members, while
            // Description is appended after the others.
            model.InsertProperty(0, new IncludableProperty("Key", CreateKeyInfo(dbModel), PresentationType.Bookmark, SqlDocumenterSR.PropertyNameKey));
            model.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dbModel), PresentationType.Bookmark, SqlDocumenterSR.PropertyNameDescription));

            return model;
        }

        public void BuildDependencies(IDocModel doc, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
        }

        public IncludableList<IDocModel> BuildColumns(IList<IDbObjectModel> columnCollection, IDocModel documenterModel)
        {
            // Capacity is preset to the input count, and results are added in the order of the
            // input.
            var includableList = new IncludableList<IDocModel>(columnCollection.Count);
            foreach (var dbModel in columnCollection)
                includableList.Add(Build(dbModel, documenterModel, null));
            return includableList;
        }

        private KeyModelReference CreateKeyInfo(IDbObjectModel column)
        {
            // Keys are found by scanning the index members of the column's parent object, which
            // must be a SqlViewModel for this cast to succeed.
            var parent = (SqlViewModel) column.Parent.Object;
            // Starts with capacity 1 but grows, since one index can add two entries for the same
            // column.
            var keyInfoList = new List<KeyModelInfo>(1);
            foreach (var dbModel in parent.Members.GetMembersOfType(DbObjectType.Index))
            {
                var sqlIndexMemberModel = dbModel as SqlRelationalIndexModel;
                if (sqlIndexMemberModel != null)
                {
                    // An index whose related key is a primary key is reported as "Primary"; a
                    // column can collect both a Primary and a ClusteredIndex entry from the same
                    // index.
                    if (sqlIndexMemberModel.RelatedKey != null && sqlIndexMemberModel.RelatedKey.Object is UniqueKeyModel uniqueKey && uniqueKey.IsPrimary && sqlIndexMemberModel.Columns.FirstOrDefault(c => c.Name == column.Name) != null)
                        keyInfoList.Add(new KeyModelInfo {
                            ObjectType = "Primary",
                            Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionPrimaryKey, sqlIndexMemberModel.RelatedKey.Name),
                            KeyMember = "Indexes"
                        });
                    // The clustered entry is formatted with the index's own name, whereas the
                    // primary entry above uses the related key's name.
                    if (sqlIndexMemberModel.IsClustered && sqlIndexMemberModel.Columns.FirstOrDefault(c => c.Name == column.Name) != null)
                        keyInfoList.Add(new KeyModelInfo {
                            ObjectType = "ClusteredIndex",
                            Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionClusterKey, dbModel.Name),
                            KeyMember = "Indexes"
                        });
                }

                // Columnstore indexes contribute only a clustered entry, and only when they are
                // clustered and contain a column with this name; any other index moves on to the
                // next pass.
                var indexMemberModel = dbModel as SqlColumnstoreIndexModel;
                if (indexMemberModel == null || !indexMemberModel.IsClustered || indexMemberModel.Columns.FirstOrDefault(c => c.Name == column.Name) == null)
                    continue;
                keyInfoList.Add(new KeyModelInfo {
                    ObjectType = "ClusteredIndex",
                    Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionClusterKey, dbModel.Name),
                    KeyMember = "Indexes"
                });
            }
            // When no index matches, for example a column that is in no index, the reference wraps
            // an empty array.
            return new KeyModelReference(keyInfoList.ToArray());
        }
    }
}
