/*
 * Builds documentation models for SQL Server XML schema collections and later links them to the
 * objects that use them. Build(IDocModel) produces a placeholder whose members carry null values.
 * The full Build fills the description, empty dependent lists, permissions, extended properties
 * and the SQL script read through the injected text cache. BuildDependencies must receive a model
 * from the full Build, because it casts the dependent members back to the lists created there. It
 * appends matching tables, functions, procedures and message types found in the shared per-type
 * collections, then resolves permission dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace XmlSchemaCollectionBuilders
{
    internal class XmlSchemaCollectionModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        /// <summary>
        /// Text cache passed to ModelBuilderUtils when the SQL script property is added; it is set
        /// once in the constructor.
        /// </summary>
        private readonly ITextCache textCache;
        public XmlSchemaCollectionModelBuilder(ITextCache textCache)
        {
            this.textCache = textCache;
        }

        /// <summary>
        /// Every member here has a null value and is flagged true, and the dependent members use
        /// Link presentation instead of the Collection presentation of the full build.
        /// </summary>
        public IDocModel Build(IDocModel parent)
        {
            var model = new DocModel("XmlSchemaCollection") { Owner = parent };
            model.AddMember(new IncludableProperty("DependentColumns", null, PresentationType.Link, true, SqlDocumenterSR.PropertyNameDependentColumns));
            model.AddMember(new IncludableProperty("DependentFunctions", null, PresentationType.Link, true, SqlDocumenterSR.PropertyNameDependentFunctions));
            model.AddMember(new IncludableProperty("DependentProcedures", null, PresentationType.Link, true, SqlDocumenterSR.PropertyNameDependentProcedures));
            model.AddMember(new IncludableProperty("DependentMessageTypes", null, PresentationType.Link, true, SqlDocumenterSR.PropertyNameDependentMessageTypes));
            model.AddMember(new IncludableProperty("Description", null, PresentationType.PlainText, true, SqlDocumenterSR.PropertyNameDescription));
            model.AddMember(new IncludableProperty("Permissions", null, PresentationType.TableMembers, true, SqlDocumenterSR.PropertyNamePermissions));
            model.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.TableMembers, true, SqlDocumenterSR.PropertyNameExtendedProperties));
            model.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlScript, true, DocumenterSR.PropertyNameSqlScript));
            model.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Link, true, SqlDocumenterSR.PropertyNameDependsOn));
            model.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Link, true, SqlDocumenterSR.PropertyNameUsedBy));

            return model;
        }

        public IDocModel Build(IDbObjectModel dbModel, IDocModel parentModel, BuilderContext context)
        {
            var dbXmlSchemaCollection = (SqlXmlSchemaCollectionModel) dbModel;
            // The model name is the collection's full name, which BuildDependencies later compares
            // against schema-qualified strings.
            var model = new DocModel("XmlSchemaCollection") {
                ImageId = 1253,
                Name = dbXmlSchemaCollection.ModelName.FullName,
                Owner = parentModel
            };

            // The description is expanded unless the object two Parent levels above the collection
            // is marked as system.
            bool expanded = !dbXmlSchemaCollection.Parent.Object.Parent.Object.IsSystem;

            model.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dbXmlSchemaCollection), PresentationType.PlainText, expanded, SqlDocumenterSR.PropertyNameDescription));
            // These four lists start empty and are filled only by BuildDependencies.
            model.AddMember(new IncludableProperty("DependentColumns", new List<IDocModel>(), PresentationType.Collection, true, SqlDocumenterSR.PropertyNameDependentColumns));
            model.AddMember(new IncludableProperty("DependentFunctions", new List<IDocModel>(), PresentationType.Collection, true, SqlDocumenterSR.PropertyNameDependentFunctions));
            model.AddMember(new IncludableProperty("DependentProcedures", new List<IDocModel>(), PresentationType.Collection, true, SqlDocumenterSR.PropertyNameDependentProcedures));
            model.AddMember(new IncludableProperty("DependentMessageTypes", new List<IDocModel>(), PresentationType.Collection, true, SqlDocumenterSR.PropertyNameDependentMessageTypes));

            // The object two Parent levels up, the same one checked for IsSystem above, is passed
            // as the second argument.
            ModelHelpers.AddPermissions(dbXmlSchemaCollection, dbXmlSchemaCollection.Parent.Object.Parent.Object, model);
            ModelHelpers.AddExtendedProperties(dbXmlSchemaCollection, model);

            // Requires a non-null context, since its Container and ConnectionSupport are read.
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, dbXmlSchemaCollection, model);

            return model;
        }

        public void BuildDependencies(IDocModel doc, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            // docCollections needs entries for Table, TableValuedFunction, Aggregate, Function,
            // Procedure and MessageType, because each is indexed directly below.
            var dependentColumns = (List<IDocModel>) doc.GetMember("DependentColumns").Value;
            foreach (var
                objectType in docCollections[DbObjectType.Table])
            {
                // The table, not the column, is recorded once per matching column, so a table with
                // two columns typed by this collection is added twice.
                foreach (var column in objectType.GetMembers<IDocModel>("Columns"))
                {
                    var dataType = column.GetProperty("DataType").Value as SqlDataTypeModel;
                    // A match needs the data type's collection, formatted as parent name, dot,
                    // name, to equal the model name in an ordinal, case-sensitive comparison; for
                    // a collection Orders under a parent named dbo the compared string is
                    // dbo.Orders.
                    if (dataType == null || dataType.XmlSchemaCollection == null || !string.Equals(doc.Name, string.Format("{0}.{1}", dataType.XmlSchemaCollection.Parent.Name, dataType.XmlSchemaCollection.Name)))
                        continue;
                    dependentColumns.Add(objectType);
                }
            }

            var dependentFunctions = (List<IDocModel>) doc.GetMember("DependentFunctions").Value;
            // Table-valued functions, aggregates and scalar functions all feed the one
            // DependentFunctions list.
            foreach (DbObjectType key in new DbObjectType[3] {DbObjectType.TableValuedFunction, DbObjectType.Aggregate, DbObjectType.Function})
            {
                foreach (var objectType in docCollections[key])
                {
                    foreach (var parameter in (IEnumerable<IDocModel>) objectType.GetMember("Parameters").Value)
                    {
                        // Parameters are checked through their XmlSchemaCollection property, which
                        // must hold a SqlDataTypeModel to match, and the owner is added once per
                        // matching parameter.
                        var dataType = parameter.GetProperty("XmlSchemaCollection").Value as SqlDataTypeModel;
                        if (dataType == null || dataType.XmlSchemaCollection == null || !string.Equals(doc.Name, string.Format("{0}.{1}", dataType.XmlSchemaCollection.Parent.Name, dataType.XmlSchemaCollection.Name)))
                            continue;
                        dependentFunctions.Add(objectType);
                    }
                }
            }

            var dependentProcedures = (List<IDocModel>) doc.GetMember("DependentProcedures").Value;
            foreach (var
                objectType in docCollections[DbObjectType.Procedure])
            {
                // Procedures follow the same parameter rule as functions but fill their own list.
                foreach (var parameter in (IEnumerable<IDocModel>) objectType.GetMember("Parameters").Value)
                {
                    var dataType = parameter.GetProperty("XmlSchemaCollection").Value as SqlDataTypeModel;
                    if (dataType == null || dataType.XmlSchemaCollection == null || !string.Equals(doc.Name, string.Format("{0}.{1}", dataType.XmlSchemaCollection.Parent.Name, dataType.XmlSchemaCollection.Name)))
                        continue;
                    dependentProcedures.Add(objectType);
                }
            }

            var dependentMessageTypes = (List<IDocModel>) doc.GetMember("DependentMessageTypes").Value;
            foreach (var
                objectType in docCollections[DbObjectType.MessageType])
            {
                // Message types are matched by reference: their XmlSchemaCollection property must
                // hold this very doc model rather than a name.
                if (objectType.GetProperty("XmlSchemaCollection").Value != (object) doc) continue;
                dependentMessageTypes.Add(objectType);
            }

            // Permission links are resolved against the same per-type collections used above.
            ModelHelpers.ResolvePermissionDependencies(doc, docCollections);
        }
    }
}
