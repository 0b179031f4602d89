/*
 * Turns a SQL Server column object model into a "Column" document model that carries key roles,
 * data type, size, nullability, identity, rule, default, computed and persisted flags, and a
 * description. Build stores raw object references in DataType, Rule and Default. BuildDependencies
 * runs afterwards, once the doc collections for rules, defaults, user data types and XML schema
 * collections exist, and replaces those references with linked doc models or plain text.
 * GetKeyType walks the owning table's primary key, foreign keys, indexes and check constraints to
 * list the roles the column plays. BuildColumns and BuildComputedExpressions apply this to each
 * column of a table.
 */
namespace ColumnDocumentBuilders
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Documenter;
    using Devart.SytaTor.SqlServer;
	using Devart.SytaTor.Documenter.Model;
	using Formatting;


	class ColumnModelBuilder : IModelBuilder
	{
#region IModelBuilder Members

		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
            // The cast throws InvalidCastException for anything but a SqlColumnModel, so callers
            // must pass only columns.
            var column = (SqlColumnModel)model;

			DocModel docModel = new DocModel("Column");
			docModel.Owner = owner;

			// The Name property already exists on a new DocModel; it is filled and made visible
			// here so the column name is shown.
			var nameProperty = (Property)docModel.GetProperty("Name");
			nameProperty.Value = column.Name;
			nameProperty.Visible = true;

			// Key is inserted at position 0 rather than appended, so it is ordered ahead of Name
			// and every property added later.
			docModel.InsertProperty(0, new IncludableProperty("Key", GetKeyType(column), PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameKey));

			// DataType holds the type object itself, not text, until BuildDependencies resolves
			// it; if the type is neither a SQL data type nor a CLR type, no DataType property is
			// added.
			var sqlType = column.DataType.Object as Devart.SytaTor.IDataTypeModel;
            if (sqlType == null)
            {
                var clrType = column.DataType.Object as Devart.SytaTor.DbObjectModels.SqlServer.IClrObjectModel;
                if (clrType != null)
                {
                    docModel.AddProperty(new IncludableProperty("DataType", clrType, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameDataType));
                }
            }
            else
            {
                docModel.AddProperty(new IncludableProperty("DataType", sqlType, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameDataType));
            }

			// Length, Precision and Scale stay empty strings when the type is not a SQL data type,
			// so a CLR-typed column shows blanks.
			object length = string.Empty;
			object precision = string.Empty;
			object scale = string.Empty;

			if(sqlType != null)
			{
				length = sqlType.Length;
				precision = sqlType.Precision;
				scale = sqlType.Scale;
			}

			docModel.AddProperty(new IncludableProperty("Length", length, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameLength));
			docModel.AddProperty(new IncludableProperty("Precision", precision, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNamePrecision));
			docModel.AddProperty(new IncludableProperty("Scale", scale, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameScale));
			// Nulls stores the negation of Nullable, so true means the column rejects NULL.
			docModel.AddProperty(new IncludableProperty("Nulls", !column.Nullable, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameNulls));
			// Identity columns get seed and increment as text, for example seed 1 and increment 10
			// give "1 - 10"; other columns get an empty string.
			docModel.AddProperty(new IncludableProperty("Identity", column.IsIdentity ? string.Format("{0} - {1}", column.IdentitySeed, column.IdentityIncrement) : string.Empty, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameIdentity));
			// Rule may be null and Default may hold a reference; both are resolved later in
			// BuildDependencies.
			docModel.AddProperty(new IncludableProperty("Rule", column.Rule, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameRule));
			docModel.AddProperty(new IncludableProperty("Default", column.Default, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameDefault));
			docModel.AddProperty(new IncludableProperty("Computed", column.IsComputed, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameComputed));
			docModel.AddProperty(new IncludableProperty("Persisted", column.IsPersisted, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNamePersisted));
			// The description is hidden for system columns and whenever the owner's Description
			// member is hidden; owner must be non-null and expose a Description member.
			var visible = !column.IsSystem && owner.GetMember("Description").Visible;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(column), PresentationType.ModelReferenceKey, visible, SqlDocumenterSR.PropertyNameDescription));

			return docModel;
		}

		public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			var columnProperty = model.GetProperty("DataType");
			// SQL data types resolve through GetDataType, CLR types become their name string, and
			// any other value is left as it is.
			var dataType = columnProperty.Value as SqlDataTypeModel;
			if (dataType == null)
			{
                var clrType = columnProperty.Value as SqlClrTypeModel;
                if (clrType != null)
                {
                    columnProperty.Value = clrType.Name;
                }
			}
			else
			{
				columnProperty.Value = GetDataType(dataType, docCollections);
			}

			var ruleProperty = model.GetProperty("Rule");
			// A column with no rule gets an empty string so the rendered value is blank instead of
			// null.
			if (ruleProperty.Value == null)
				ruleProperty.Value = string.Empty;
			else
			{
				var ruleRef = (IDbObjectReference)ruleProperty.Value;
				// The Rule entry must exist in docCollections or the indexer throws
				// KeyNotFoundException; matching compares the doc name with the rule's full name
				// case-sensitively, and no match leaves the value null.
				ruleProperty.Value = docCollections[DbObjectType.Rule]
					.FirstOrDefault(r => string.Equals(r.Name, ruleRef.Object.FullName));
			}

			var defaultProperty = model.GetProperty("Default");
			var defaultRef = defaultProperty.Value as IDbObjectReference;
            if (defaultRef != null)
			{
                var defaultConstraint = defaultRef.Object as SqlDefaultConstraintModel;
                // A standalone default is linked to its doc model by full name, while a default
                // constraint is replaced by its expression text; values that are not references
                // stay unchanged.
                if (defaultConstraint == null)
				{
					defaultProperty.Value = docCollections[DbObjectType.Default]
						.FirstOrDefault(d => string.Equals(d.Name, defaultRef.Object.FullName));
				}
				else
				{
					defaultProperty.Value = ((SqlDefaultModel)defaultConstraint).Expression;
				}
			}
		}

		/// <summary>
		/// Each column is built with dependentModel as owner, so dependentModel must have a
		/// Description member; the null context is not read by Build, and output order follows the
		/// input list.
		/// </summary>
		public IncludableList<IDocModel> BuildColumns(IList<IColumnModel> columnCollection, IDocModel dependentModel)
		{
			var columns = new IncludableList<IDocModel>(columnCollection.Count);

			foreach (IDbObjectModel model in columnCollection)
			{
				columns.Add(Build(model, dependentModel, null));
			}

			return columns;
		}

#endregion
		/// <summary>
		/// Only computed columns produce an "Expression" model, named after the column with its
		/// compute expression as Definition; the list capacity counts all columns, though fewer may
		/// be added.
		/// </summary>
		public IncludableList<DocModel> BuildComputedExpressions(IList<IColumnModel> columnCollection)
		{
			var columns = new IncludableList<DocModel>(columnCollection.Count);

			foreach (IColumnModel model in columnCollection)
			{
				var column = (SqlColumnModel)model;
				if(column.IsComputed)
				{
					var docModel = new DocModel("Expression");
					var nameProperty = (Property)docModel.GetProperty("Name");
					nameProperty.Value = column.Name;
					nameProperty.Visible = true;
					docModel.AddProperty(new IncludableProperty("Definition", column.ComputeExpression, PresentationType.ModelReferenceKey, SqlDocumenterSR.PropertyNameDefinition));

					columns.Add(docModel);
				}
			}

			return columns;
		}

		/// <summary>
		/// Adds one entry per role in this order: primary key, each matching foreign key, each
		/// matching clustered index, one merged entry for the other matching indexes, then each
		/// matching check constraint; columns match by Name, and no match yields an empty array.
		/// </summary>
		KeyModelReference GetKeyType(SqlColumnModel column)
		{
			// The column's parent must be a TableModel, or the cast throws.
			var table = (TableModel)column.Parent.Object;
			var keyArray = new List<KeyModelInfo>(1);

			// IsPrimary alone is not enough; the table's primary key must also list the column by
			// name.
			if (column.IsPrimary)
			{
				var primaryKey = (UniqueKeyModel)table.PrimaryKey;
				if (primaryKey != null && primaryKey.Columns.FirstOrDefault(c => c.Name == column.Name) != null)
				{
					keyArray.Add(
						new KeyModelInfo()
							{
								ObjectType = "Primary",
								Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionPrimaryKey, primaryKey.Name),
								KeyMember = "Indexes"
							});
				}
			}

			var foreignKeys = table.Members.GetMembersOfType(DbObjectType.ForeignKey);
			if (foreignKeys.Count > 0)
			{
				foreach (ForeignKeyModel foreignKey in foreignKeys)
				{
					if (foreignKey.GetOwnColumns().FirstOrDefault(c => c.Name == column.Name) != null)
					{
						keyArray.Add(
							new KeyModelInfo()
								{
									ObjectType = "ForeignKey",
									Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionForeignKeys, foreignKey.Name, foreignKey.TargetTable.Object.FullName),
									KeyMember = "ForeignKeys"
								});
					}
				}
			}

			if (table.Indexes.Count > 0)
			{
				var count = 0;
				var descriptionIndexes = new StringBuilder();
				foreach (IIndexModel index in table.Indexes)
				{
                    var columnStoreIndex = index as SqlColumnstoreIndexModel;
                    var relationalIndex = index as SqlRelationalIndexModel;

                    // Clustered columnstore and clustered relational indexes each get their own
                    // entry.
                    if ((columnStoreIndex != null && columnStoreIndex.IsClustered) || (relationalIndex != null && relationalIndex.IsClustered))
					{
						if (index.Columns.FirstOrDefault(c => c.Name == column.Name) != null)
						{
							keyArray.Add(
								new KeyModelInfo()
									{
										ObjectType = "ClusteredIndex",
										Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionClusterKey, index.Name),
										KeyMember = "Indexes"
									});
						}
					}
					else
					{
                        // A relational index whose related key is the table's primary key is
                        // skipped; nonclustered columnstore indexes have no related key and are
                        // counted.
                        if (relationalIndex == null || relationalIndex.RelatedKey == null || relationalIndex.RelatedKey.Object != table.PrimaryKey)
						{
							if (index.Columns.FirstOrDefault(c => c.Name == column.Name) != null)
							{
								// The post-increment makes only the first match use the formatted
								// header; for example matches in IX_A then IX_B give the header
								// formatted with IX_A, a line break, "IX_B", and count 2.
								if(count++ == 0)
								{
									descriptionIndexes.AppendFormat(SqlDocumenterSR.KeyInfoDescriptionIndexes, index.Name);
								}
								else
								{
                                    descriptionIndexes.AppendLine().Append(index.Name);
								}
							}
						}
					}
				}

				// Every nonclustered match is merged into a single Index entry whose KeyCount
				// records how many indexes it covers.
				if(count > 0)
				{
					keyArray.Add(
						new KeyModelInfo
						{
							ObjectType = "Index",
							Description = descriptionIndexes.ToString(),
							KeyCount = count,
							KeyMember = "Indexes"
						});
				}
			}

			var checkConstraints = table.Members.GetMembersOfType(DbObjectType.CheckConstraint);
			if (checkConstraints.Count > 0)
			{
				foreach (SqlCheckConstraintModel checkConstraint in checkConstraints)
				{
					if (checkConstraint.Columns.FirstOrDefault(c => c.Name == column.Name) != null)
					{
						keyArray.Add(
							new KeyModelInfo()
								{
									ObjectType = "CheckConstraint",
									Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionCheckConstraint, checkConstraint.Name),
									KeyMember = "CheckConstraints"
								});
					}
				}
			}

			return new KeyModelReference(keyArray.ToArray());
		}

		/// <summary>
		/// XML-typed columns link to the XML schema collection doc, and alias types link to the
		/// user data type doc by full name; with no match, or for a plain system type, the type's
		/// name string is returned. A non-null XML schema collection skips the alias check even
		/// when no schema doc matches.
		/// </summary>
		object GetDataType(SqlDataTypeModel type, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			if (type.XmlSchemaCollection != null)
			{
				var xmlSchemaCollections = docCollections[DbObjectType.XmlSchemaCollection];
				foreach (DocModel xmlSchema in xmlSchemaCollections)
				{
					// The lookup key is "parent.collection", so collection X in schema dbo is
					// compared with "dbo.X".
					if (string.Equals(xmlSchema.Name, string.Format("{0}.{1}", type.XmlSchemaCollection.Parent.Name, type.XmlSchemaCollection.Name)))
					{
						return xmlSchema;
					}
				}
			}
			else if (type is SqlAliasDataTypeModel)
			{
				var userTypes = docCollections[DbObjectType.UserDataType];
				foreach (DocModel userType in userTypes)
				{
					if (string.Equals(userType.Name, type.FullName))
					{
						return userType;
					}
				}
			}

			return type.Name;
		}
	}
}
