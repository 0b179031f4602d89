/*
 * Builds documentation models for SQL Server CLR user-defined types. The single-argument Build
 * makes an empty template whose properties and members carry null values. The three-argument Build
 * fills the same keys from a SqlClrTypeModel. BuildDependencies must run afterwards, once every
 * doc model exists, because it reads the Assembly value that Build stored as a plain name string
 * and swaps it for the matching assembly doc model before resolving permission dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace ClrTypeDocumenter
{
	/// <summary>
	/// Represents the builder of clr type model.
	/// </summary>
	internal class ClrTypeDocumentBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Cache handed to ModelBuilderUtils.AddSqlScriptProperty when the SQL script member is
		/// built.
		/// </summary>
		private ITextCache textCache;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClrTypeDocumentBuilder(ITextCache textCache)
		{
			this.textCache = textCache;
		}

		#region IEmptyModelBuilder Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocModel Build(IDocModel docModelType)
		{
			// Uses the same "ClrType" key and the same property and member names as the filled
			// model, but every value here is null.
			DocModel root = new DocModel("ClrType");
			root.Owner = docModelType;
			// properties
			root.AddProperty(new IncludableProperty("Nulls", null, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameNulls));

			root.AddProperty(new IncludableProperty("BaseTypeName", null, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameBaseType));

			root.AddProperty(new IncludableProperty("Default", null, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameDefault));

			root.AddProperty(new IncludableProperty("BoundRule", null, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameBoundRule));

			root.AddProperty(new IncludableProperty("Length", null, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameLength));

			root.AddProperty(new IncludableProperty("Assembly", null, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameAssembly));


			// members
			root.AddMember(new IncludableProperty("Description", null, PresentationType.Html, true,
					SqlDocumenterSR.PropertyNameDescription));

			root.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true,
					SqlDocumenterSR.PropertyNamePermissions));

			root.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true,
					SqlDocumenterSR.PropertyNameExtendedProperties));

			root.AddMember(new IncludableProperty("SqlScript", null, PresentationType.ScriptText, true,
					DocumenterSR.PropertyNameSqlScript));

			root.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true,
					SqlDocumenterSR.PropertyNameDependsOn));

			root.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true,
					SqlDocumenterSR.PropertyNameUsedBy));


			return root;
		}

		#endregion

		#region IModelBuilder Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocModel Build(IDbObjectModel model, IDocModel root, BuilderContext context)
		{
			// Throws InvalidCastException for any model that is not a SqlClrTypeModel.
			SqlClrTypeModel type = (SqlClrTypeModel)model;

			DocModel typeModel = new DocModel("ClrType");
			typeModel.ImageId = 1242;
			typeModel.Name = type.ModelName.FullName;
			typeModel.Owner = root;

			// Walks two parents up from the type; the description flag is true only when that
			// object is not a system object.
			bool isUserSchema = type.Parent.Object.Parent.Object.IsSystem == false;

			typeModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(type), 
				PresentationType.Html, isUserSchema,
					SqlDocumenterSR.PropertyNameDescription));


			// The shown value is the inverse of the stored Nulls flag, so a stored true appears as
			// false.
			bool nulls = type.Properties.GetProperty<bool>(SqlModelPropertyKind.Nulls);
			typeModel.AddProperty(new IncludableProperty("Nulls", 
				!nulls, PresentationType.Text,
					SqlDocumenterSR.PropertyNameNulls));

			// Base type name is always empty for this object kind.
			typeModel.AddProperty(new IncludableProperty("BaseTypeName",
				string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameBaseType));


			// A missing default reference yields an empty string rather than null; the rule below
			// works the same way.
			IDbObjectReference defaultName = type.GetReference("DefaultObject");
			typeModel.AddProperty(new IncludableProperty("Default",
				defaultName == null ? string.Empty : defaultName.Name, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameDefault));

			IDbObjectReference ruleName = type.GetReference("Rule");
			typeModel.AddProperty(new IncludableProperty("BoundRule",
				ruleName == null ? string.Empty : ruleName.Name, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameBoundRule));

			// Nullable, so a type without a max length passes null through as the Length value.
			int? length = type.Properties.GetProperty<int?>(SqlModelPropertyKind.MaxLength);

			typeModel.AddProperty(new IncludableProperty("Length", length, PresentationType.Text, 
					SqlDocumenterSR.PropertyNameLength));

			// Stored as a name string; BuildDependencies later replaces it with the assembly's doc
			// model when one matches.
			typeModel.AddProperty(new IncludableProperty("Assembly", type.Assembly.Name, PresentationType.Text,
				SqlDocumenterSR.PropertyNameAssembly));

			// Permissions are taken against the same grandparent object used for the user-schema
			// check.
			ModelHelpers.AddPermissions(type, type.Parent.Object.Parent.Object, typeModel);
			ModelHelpers.AddExtendedProperties(type, typeModel);

			//Sql script
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, type, typeModel);

			return typeModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			IProperty assembly = model.GetProperty("Assembly");
			// The cast needs the value to still be the string set by Build, so a second call on a
			// model whose value was already replaced throws InvalidCastException.
			string assemblyName = (string)assembly.Value;
			// Throws KeyNotFoundException if the collections lack an Assembly entry; the
			// comparison is ordinal and case-sensitive, and the first match wins.
			IDocModel dependency = docCollections[DbObjectType.Assembly].FirstOrDefault(s => string.Equals(s.Name, assemblyName));
			// With no match the value stays the plain name string.
			if (dependency != null) 
				assembly.Value = dependency;

			ModelHelpers.ResolvePermissionDependencies(model, docCollections);
		}

		#endregion
	}
}
