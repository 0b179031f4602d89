/*
 * Builds documentation models for SQL Server functions in two forms: an empty template listing
 * every property a function document can carry, and a populated model read from a
 * SqlFunctionModel. The populated model first keeps raw values, such as the assembly reference and
 * the parameter and permission lists. BuildDependencies runs afterwards, once doc collections for
 * all object types exist, and swaps those references for the matching doc models. The textCache
 * given to the constructor is only passed on to the SQL script step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DocBuilders;
using Formatting;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;

namespace FunctionDocumentation
{
  internal class FunctionModelBuilder : IModelBuilder, IEmptyModelBuilder
  {
    /// <summary>
    /// Passed unchanged to ModelBuilderUtils.AddSqlScriptProperty for each populated model.
    /// </summary>
    private ITextCache textCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FunctionModelBuilder(ITextCache textCache) => this.textCache = textCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDocModel owner)
    {
      // Every value is null, while the keys, presentation types and captions mirror those set by
      // the populated Build below, so both forms expose the same properties.
      DocModel template = new DocModel("Function");
      template.Owner = owner;
      template.AddProperty(new IncludableProperty("AnsiNulls", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameANSINulls));
      template.AddProperty(new IncludableProperty("Quoted", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
      template.AddProperty(new IncludableProperty("Encrypted", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameEncrypted));
      template.AddProperty(new IncludableProperty("ExecuteAs", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameExecuteAs));
      template.AddProperty(new IncludableProperty("NullOnNullInput", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameNullOnNullInput));
      template.AddProperty(new IncludableProperty("SchemaBound", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameSchemaBound));
      template.AddProperty(new IncludableProperty("Assembly", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameAssembly));
      template.AddMember(new IncludableProperty("Description", null, PresentationType.TextArea, SqlDocumenterSR.PropertyNameDescription));
      template.AddMember(new IncludableProperty("Parameters", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameParameters));
      template.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
      template.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      template.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlDocument, true, DocumenterSR.PropertyNameSqlScript));
      template.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameDependsOn));
      template.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameUsedBy));
      return template;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext context)
    {
      SqlFunctionModel sqlFunctionModel = (SqlFunctionModel) dbObject;
      // Scalar is the default, and only Aggregate and TableValuedFunction change the type name and
      // image. For example, a TableValuedFunction yields a DocModel of type "TableValuedFunction"
      // with ImageId 50010.
      int imageId = 50009;
      string type = "ScalarFunction";
      if (dbObject.Type == DbObjectType.Aggregate)
      {
        type = "AggregateFunction";
        imageId = 1333;
      }
      else if (dbObject.Type == DbObjectType.TableValuedFunction)
      {
        type = "TableValuedFunction";
        imageId = 50010;
      }
      DocModel docModel = new DocModel(type);
      docModel.ImageId = imageId;
      docModel.Name = ((DbObjectModel) sqlFunctionModel).ModelName.FullName;
      // Owner must be set before AddPermissions, which reads docModel.Owner.Owner to pick the
      // owner model for the permission rows.
      docModel.Owner = owner;
      // The description is includable only when the function's grandparent object is not a system
      // object.
      bool allowInclude = !((DbObjectModel) sqlFunctionModel).Parent.Object.Parent.Object.IsSystem;
      docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(sqlFunctionModel), PresentationType.TextArea, allowInclude, SqlDocumenterSR.PropertyNameDescription));
      docModel.AddProperty(new IncludableProperty("AnsiNulls", sqlFunctionModel.AnsiNulls, PresentationType.Boolean, SqlDocumenterSR.PropertyNameANSINulls));
      docModel.AddProperty(new IncludableProperty("Quoted", sqlFunctionModel.AnsiQuotes, PresentationType.Boolean, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
      docModel.AddProperty(new IncludableProperty("Encrypted", sqlFunctionModel.IsEncrypted, PresentationType.Boolean, SqlDocumenterSR.PropertyNameEncrypted));
      docModel.AddProperty(new IncludableProperty("ExecuteAs", sqlFunctionModel.ExecuteAs, PresentationType.Boolean, SqlDocumenterSR.PropertyNameExecuteAs));
      docModel.AddProperty(new IncludableProperty("NullOnNullInput", sqlFunctionModel.ReturnsNullOnNullInput, PresentationType.Boolean, SqlDocumenterSR.PropertyNameNullOnNullInput));
      docModel.AddProperty(new IncludableProperty("SchemaBound", sqlFunctionModel.IsSchemaBound, PresentationType.Boolean, SqlDocumenterSR.PropertyNameSchemaBound));
      // Stores the raw assembly reference, which BuildDependencies later replaces with the
      // assembly doc model or an empty string.
      docModel.AddProperty(new IncludableProperty("Assembly", sqlFunctionModel.Assembly, PresentationType.Boolean, SqlDocumenterSR.PropertyNameAssembly));
      ParameterDocBuilder parameterBuilder = new ParameterDocBuilder();
      // Unlike the other table members, no include flag is passed here.
      docModel.AddMember(new IncludableProperty("Parameters", parameterBuilder.BuildParameters(((DbObjectModel) sqlFunctionModel).Members.GetMembersOfType(DbObjectType.Parameter), docModel), PresentationType.Table, SqlDocumenterSR.PropertyNameParameters));
      // Permission rows are read from the grandparent object's Permission members, not from the
      // function's own.
      ModelHelpers.AddPermissions(sqlFunctionModel, ((DbObjectModel) sqlFunctionModel).Parent.Object.Parent.Object, docModel);
      ModelHelpers.AddExtendedProperties(sqlFunctionModel, docModel);
      Devart.SytaTor.Documenter.SqlServer.ModelBuilder.ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, sqlFunctionModel, docModel);
      return docModel;
    }

    /// <summary>
    /// Must run after every doc collection is built, once per function model, because it expects
    /// the Assembly property still to hold the IDbObjectReference set by Build.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BuildDependencies(
      IDocModel function,
      IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      ParameterDocBuilder parameterBuilder = new ParameterDocBuilder();
      // The parameter builder resolves the references of each parameter doc produced by
      // BuildParameters.
      foreach (IDocModel parameter in (IEnumerable<IDocModel>) function.GetMember("Parameters").Value)
        parameterBuilder.BuildDependencies(parameter, docCollections);
      IProperty property = function.GetProperty("Assembly");
      if (property.Value != null)
      {
        FunctionModelBuilder.AssemblyNameFilter filter = new FunctionModelBuilder.AssemblyNameFilter();
        filter.assemblyRef = (IDbObjectReference) property.Value;
        // Matches by exact, case-sensitive name, and docCollections must hold an Assembly entry
        // whenever a function references an assembly. With no match, FirstOrDefault returns null.
        property.Value = docCollections[DbObjectType.Assembly].FirstOrDefault<IDocModel>(filter.MatchesAssemblyName);
      }
      // Covers both a function with no assembly and a reference that matched nothing, so the
      // property never stays null.
      if (property.Value == null)
        property.Value = string.Empty;
      // Needs the Permissions member that Build adds through AddPermissions.
      Formatting.ModelHelpers.ResolvePermissionDependencies(function, docCollections);
    }

    /// <summary>
    /// Carries the assembly reference into the lookup predicate, so assemblyRef must be set before
    /// the predicate is used.
    /// </summary>
    private sealed class AssemblyNameFilter
    {
      public IDbObjectReference assemblyRef;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal bool MatchesAssemblyName(IDocModel assembly) => string.Equals(assembly.Name, this.assemblyRef.Name);
    }
  }
}
