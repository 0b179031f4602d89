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
  /// <summary>
  /// Builds documentation models for scalar, aggregate and table-valued functions, and later links
  /// their parameters, assembly and permissions to other documented objects.
  /// </summary>
  internal class FunctionModelBuilder : IModelBuilder, IEmptyModelBuilder
  {
    private ITextCache textCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FunctionModelBuilder(ITextCache a) => this.textCache = a;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDocModel a)
    {
      // Template model with every property and member empty; the same names are filled in by the
      // other Build overload, so renaming one here requires renaming it there too.
      DocModel docModel1 = new DocModel("Function");
      docModel1.Owner = a;
      docModel1.AddProperty((IProperty) new IncludableProperty("AnsiNulls", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameANSINulls));
      docModel1.AddProperty((IProperty) new IncludableProperty("Quoted", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
      docModel1.AddProperty((IProperty) new IncludableProperty("Encrypted", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameEncrypted));
      docModel1.AddProperty((IProperty) new IncludableProperty("ExecuteAs", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameExecuteAs));
      docModel1.AddProperty((IProperty) new IncludableProperty("NullOnNullInput", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameNullOnNullInput));
      docModel1.AddProperty((IProperty) new IncludableProperty("SchemaBound", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameSchemaBound));
      docModel1.AddProperty((IProperty) new IncludableProperty("Assembly", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameAssembly));
      docModel1.AddMember((IProperty) new IncludableProperty("Description", (object) null, PresentationType.TextArea, SqlDocumenterSR.PropertyNameDescription));
      docModel1.AddMember((IProperty) new IncludableProperty("Parameters", (object) null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameParameters));
      docModel1.AddMember((IProperty) new IncludableProperty("Permissions", (object) null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
      docModel1.AddMember((IProperty) new IncludableProperty("ExtendedProperties", (object) null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      docModel1.AddMember((IProperty) new IncludableProperty("SqlScript", (object) null, PresentationType.SqlDocument, true, DocumenterSR.PropertyNameSqlScript));
      docModel1.AddMember((IProperty) new IncludableProperty("DependsOn", (object) null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameDependsOn));
      docModel1.AddMember((IProperty) new IncludableProperty("UsedBy", (object) null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameUsedBy));
      return (IDocModel) docModel1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDbObjectModel a, IDocModel c, BuilderContext d)
    {
      SqlFunctionModel sqlFunctionModel = (SqlFunctionModel) a;
      // Image id defaults to the scalar function icon and is replaced only for aggregate and
      // table-valued functions.
      int num1 = 50009;
      string type = "ScalarFunction";
      if (a.Type == DbObjectType.Aggregate)
      {
        type = "AggregateFunction";
        num1 = 1333;
      }
      else if (a.Type == DbObjectType.TableValuedFunction)
      {
        type = "TableValuedFunction";
        num1 = 50010;
      }
      DocModel docModel = new DocModel(type);
      docModel.ImageId = num1;
      docModel.Name = ((DbObjectModel) sqlFunctionModel).ModelName.FullName;
      docModel.Owner = c;
      // Two parents up from the function is the object whose IsSystem flag decides whether the
      // description may be included; this assumes both parents are present.
      bool allowInclude = !((DbObjectModel) sqlFunctionModel).Parent.Object.Parent.Object.IsSystem;
      docModel.AddMember((IProperty) new IncludableProperty("Description", (object) ModelHelpers.GetDescription((IDbObjectModel) sqlFunctionModel), PresentationType.TextArea, allowInclude, SqlDocumenterSR.PropertyNameDescription));
      docModel.AddProperty((IProperty) new IncludableProperty("AnsiNulls", (object) sqlFunctionModel.AnsiNulls, PresentationType.Boolean, SqlDocumenterSR.PropertyNameANSINulls));
      docModel.AddProperty((IProperty) new IncludableProperty("Quoted", (object) sqlFunctionModel.AnsiQuotes, PresentationType.Boolean, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
      docModel.AddProperty((IProperty) new IncludableProperty("Encrypted", (object) sqlFunctionModel.IsEncrypted, PresentationType.Boolean, SqlDocumenterSR.PropertyNameEncrypted));
      docModel.AddProperty((IProperty) new IncludableProperty("ExecuteAs", (object) sqlFunctionModel.ExecuteAs, PresentationType.Boolean, SqlDocumenterSR.PropertyNameExecuteAs));
      docModel.AddProperty((IProperty) new IncludableProperty("NullOnNullInput", (object) sqlFunctionModel.ReturnsNullOnNullInput, PresentationType.Boolean, SqlDocumenterSR.PropertyNameNullOnNullInput));
      docModel.AddProperty((IProperty) new IncludableProperty("SchemaBound", (object) sqlFunctionModel.IsSchemaBound, PresentationType.Boolean, SqlDocumenterSR.PropertyNameSchemaBound));
      // Holds the assembly reference for now; BuildDependencies later swaps it for the matching
      // assembly doc model or an empty string.
      docModel.AddProperty((IProperty) new IncludableProperty("Assembly", (object) sqlFunctionModel.Assembly, PresentationType.Boolean, SqlDocumenterSR.PropertyNameAssembly));
      ParameterDocBuilder parameterBuilder = new ParameterDocBuilder();
      docModel.AddMember((IProperty) new IncludableProperty("Parameters", (object) parameterBuilder.BuildParameters(((DbObjectModel) sqlFunctionModel).Members.GetMembersOfType(DbObjectType.Parameter), docModel), PresentationType.Table, SqlDocumenterSR.PropertyNameParameters));
      // Permissions are read from the members of that same ancestor, not from the function itself.
      ModelHelpers.AddPermissions((IDbObjectModel) sqlFunctionModel, ((DbObjectModel) sqlFunctionModel).Parent.Object.Parent.Object, docModel);
      ModelHelpers.AddExtendedProperties((IDbObjectModel) sqlFunctionModel, docModel);
      Devart.SytaTor.Documenter.SqlServer.ModelBuilder.ModelBuilderUtils.AddSqlScriptProperty(d.Container, d.ConnectionSupport, this.textCache, (IDbObjectModel) sqlFunctionModel, docModel);
      return (IDocModel) docModel;
    }

    /// <summary>
    /// Runs after every object has a doc model, so references can be resolved against
    /// docCollections.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BuildDependencies(
      IDocModel a,
      IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      ParameterDocBuilder parameterBuilder = new ParameterDocBuilder();
      // Requires that Build already stored a parameter collection under "Parameters"; a null value
      // there throws here.
      foreach (IDocModel docModel in (IEnumerable<IDocModel>) a.GetMember("Parameters").Value)
        parameterBuilder.BuildDependencies(docModel, docCollections);
      IProperty property = a.GetProperty("Assembly");
      if (property.Value != null)
      {
        FunctionModelBuilder.AssemblyNameFilter filter = new FunctionModelBuilder.AssemblyNameFilter();
        filter.assemblyRef = (IDbObjectReference) property.Value;
        // Compares names with case-sensitive ordinal equality and takes the first hit; if nothing
        // matches, the result is null and gets the empty-string fallback below.
        property.Value = (object) docCollections[DbObjectType.Assembly].FirstOrDefault<IDocModel>(filter.MatchesAssemblyName);
      }
      // This also covers functions that have no assembly, so the property never stays null.
      if (property.Value == null)
        property.Value = (object) string.Empty;
      // Requires a "Permissions" member, as AddPermissions adds during Build.
      Formatting.ModelHelpers.ResolvePermissionDependencies(a, docCollections);
    }

    /// <summary>
    /// Carries the assembly reference into the lookup predicate.
    /// </summary>
    private sealed class AssemblyNameFilter
    {
      public IDbObjectReference assemblyRef;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal bool MatchesAssemblyName(IDocModel a) => string.Equals(a.Name, this.assemblyRef.Name);
    }
  }
}
