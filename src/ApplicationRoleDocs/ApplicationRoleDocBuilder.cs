/*
 * Builds the documentation model for an application role in two passes. Build(owner) produces a
 * template with null values for each property and member, while Build(model, owner, context) fills
 * the same names from a SqlApplicationRoleModel. BuildDependencies runs later, once doc models for
 * other object types exist. It replaces the plain names stored in "DefaultSchema" and "Members"
 * with links to the matching doc models where it can find them. The text cache given to the
 * constructor is used only when the SQL script property is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Formatting;

namespace ApplicationRoleDocs
{
	/// <summary>
	/// Application role db object doc model builder
	/// </summary>
	
	class ApplicationRoleDocBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Passed to ModelBuilderUtils.AddSqlScriptProperty when the script member of a populated
		/// model is built.
		/// </summary>
		private ITextCache m_textCache;

        public ApplicationRoleDocBuilder(ITextCache textCache)
		{
            m_textCache = textCache;
		}

		#region Members
		/// <summary>
		/// Builds empty from db type name and description in first line
		/// </summary>
		/// <param name="owner">Parent empty model</param>
		/// <returns>Db object doc model</returns>
		public IDocModel Build(IDocModel owner)
		{
			// Values are null here, so the template only fixes which properties and members exist,
			// how they are presented and their captions.
			DocModel result = new DocModel("ApplicationRole") { Owner = owner };
			result.AddMember(new IncludableProperty("Description", null, default(PresentationType), SqlDocumenterSR.PropertyNameDescription));
			result.AddProperty(new IncludableProperty("DefaultSchema", null, PresentationType.Object, SqlDocumenterSR.PropertyNameDefaultSchema));
			result.AddMember(new IncludableProperty("Members", null, PresentationType.Image, true, SqlDocumenterSR.PropertyNameMembers));
			result.AddMember(new IncludableProperty("DatabaseLevelPermissions", null, PresentationType.Block, true, SqlDocumenterSR.PropertyNameDatabaseLevelPermissions));
			result.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Block, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			result.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlScript, true, DocumenterSR.PropertyNameSqlScript));
			result.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
			result.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
			return result;
		}
		#endregion

		/// <summary>
		/// Builds db object doc model
		/// </summary>
		/// <param name="model">Db object model</param>
		/// <param name="context">Builder context</param>
		/// <returns>Db object doc model</returns>
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
			SqlApplicationRoleModel typedModel = (SqlApplicationRoleModel) model;
			DocModel result = new DocModel("ApplicationRole");

			result.ImageId = 1616;
			result.Name = model.Name;
			result.Owner = owner;

			// Description is shown only when neither the role nor its parent object is a system
			// object.
			bool visible = !typedModel.Parent.Object.IsSystem && !typedModel.IsSystem;
			result.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(model), default(PresentationType), visible, SqlDocumenterSR.PropertyNameDescription));
			// At this stage DefaultSchema holds just the schema name string; BuildDependencies
			// casts it back to string and swaps it for the schema doc model.
			result.AddProperty(new IncludableProperty("DefaultSchema", typedModel.DefaultSchema.Name, PresentationType.Object, SqlDocumenterSR.PropertyNameDefaultSchema));
			// Members keeps the raw member db object models; BuildDependencies later enumerates
			// them as DbObjectModel and replaces the whole list.
			result.AddMember(new IncludableProperty("Members", typedModel.Members.GetMembers(), PresentationType.Image, true, SqlDocumenterSR.PropertyNameMembers));

			ModelHelpers.AddDatabasePermissions(typedModel, result);
			ModelHelpers.AddExtendedProperties(typedModel, result);
            // Reads context.Container and context.ConnectionSupport, so a populated build needs a
            // non-null context.
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, m_textCache, typedModel, result);
			return result;
		}


		/// <summary>
		/// Builds database object doc model dependencies
		/// </summary>
		/// <param name="docModel">Database object doc model</param>
		/// <param name="docCollections"></param>
		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			IProperty dbsProp = docModel.GetProperty("DefaultSchema");
			// The cast expects the string set by Build, so this must run once per doc model, after
			// Build; docCollections must also contain a Schema entry or the indexer throws.
			string defaultSchemaName = (string)dbsProp.Value;
			foreach (DocModel schemaDocModel in docCollections[DbObjectType.Schema])
			{
				// Ordinal, case-sensitive match where the first hit wins; if no schema doc model
				// matches, the property keeps the name string.
				if (string.Equals(schemaDocModel.Name, defaultSchemaName))
				{
					dbsProp.Value = schemaDocModel;
					break;
				}
			}

			IProperty membersProp = docModel.GetMember("Members");
			IList members = (IList)membersProp.Value;
			List<object> resultList = new List<object>();
			foreach (DbObjectModel memberModel in members)
			{
				// Extended properties are left out of the resolved member list entirely.
				if (memberModel.Type == DbObjectType.ExtendedProperty)
					continue;

				// Falls back to the member name when docCollections has no entry for the member's
				// type or no doc model of that name; a member "app_user" whose type is absent
				// stays as the string "app_user".
				object memberValue = memberModel.Name;
				IEnumerable<IDocModel> docModels = null;
				if (docCollections.TryGetValue(memberModel.Type, out docModels))
				{
					foreach (var d in docModels)
					{
						if (string.Equals(d.Name, memberModel.Name))
						{
							memberValue = d;
							break;
						}
					}
				}
				resultList.Add(memberValue);
			}
			// The db models are replaced by a mixed list of doc models and name strings, in the
			// original member order.
			membersProp.Value = resultList;
		}
	}

	
}
