using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Formatting;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;

namespace ServiceBrokerDocumentation
{
  /// <summary>
  /// Despite the class name, it documents broker priority objects and links them to their contract
  /// and local service.
  /// </summary>
  internal class RouteModelBuilder : IModelBuilder, IEmptyModelBuilder
  {
    private ITextCache textCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RouteModelBuilder(ITextCache a) => this.textCache = a;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDocModel a)
    {
      // Template with all values null; these property names must match the ones used in the other
      // Build overload and in BuildDependencies.
      DocModel docModel1 = new DocModel("BrokerPriority");
      docModel1.Owner = a;
      docModel1.AddProperty((IProperty) new IncludableProperty("Contract", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameContract));
      docModel1.AddProperty((IProperty) new IncludableProperty("LocalService", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameLocalService));
      docModel1.AddProperty((IProperty) new IncludableProperty("RemoteServiceSchema", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameRemoteServiceSchema));
      docModel1.AddProperty((IProperty) new IncludableProperty("PriorityLevel", (object) null, PresentationType.Boolean, SqlDocumenterSR.PropertyNamePriorityLevel));
      docModel1.AddMember((IProperty) new IncludableProperty("ExtendedProperties", (object) null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      docModel1.AddMember((IProperty) new IncludableProperty("SqlScript", (object) null, PresentationType.SqlDocument, true, DocumenterSR.PropertyNameSqlScript));
      docModel1.AddMember((IProperty) new IncludableProperty("DependsOn", (object) null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameDependsOn));
      docModel1.AddMember((IProperty) new IncludableProperty("UsedBy", (object) null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameUsedBy));
      return (IDocModel) docModel1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDbObjectModel a, IDocModel c, BuilderContext d)
    {
      SqlBrokerPriorityModel brokerPriorityModel = (SqlBrokerPriorityModel) a;
      DocModel docModel = new DocModel("BrokerPriority");
      docModel.ImageId = 3300;
      docModel.Name = a.Name;
      docModel.Owner = c;
      // A missing contract is stored as an empty string, which BuildDependencies treats as
      // "nothing to resolve".
      string contractName = brokerPriorityModel.Contract == null ? string.Empty : brokerPriorityModel.Contract.Name;
      docModel.AddProperty((IProperty) new IncludableProperty("Contract", (object) contractName, PresentationType.Boolean, SqlDocumenterSR.PropertyNameContract));
      string localServiceName = brokerPriorityModel.LocalService == null ? string.Empty : brokerPriorityModel.LocalService.Name;
      docModel.AddProperty((IProperty) new IncludableProperty("LocalService", (object) localServiceName, PresentationType.Boolean, SqlDocumenterSR.PropertyNameLocalService));
      docModel.AddProperty((IProperty) new IncludableProperty("RemoteServiceSchema", (object) brokerPriorityModel.RemoteService, PresentationType.Boolean, SqlDocumenterSR.PropertyNameRemoteServiceSchema));
      docModel.AddProperty((IProperty) new IncludableProperty("PriorityLevel", (object) brokerPriorityModel.PriorityLevel, PresentationType.Boolean, SqlDocumenterSR.PropertyNamePriorityLevel));
      ModelHelpers.AddExtendedProperties((IDbObjectModel) brokerPriorityModel, docModel);
      Devart.SytaTor.Documenter.SqlServer.ModelBuilder.ModelBuilderUtils.AddSqlScriptProperty(d.Container, d.ConnectionSupport, this.textCache, (IDbObjectModel) brokerPriorityModel, docModel);
      return (IDocModel) docModel;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BuildDependencies(
      IDocModel a,
      IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      RouteModelBuilder.ContractServiceFilter filter = new RouteModelBuilder.ContractServiceFilter();
      IProperty property1 = a.GetProperty("Contract");
      // The cast works only while the value is still the name string set by Build; if this method
      // runs a second time the value is already a doc model, and the cast throws.
      filter.contractName = (string) property1.Value;
      if (!string.IsNullOrEmpty(filter.contractName))
        property1.Value = (object) docCollections[DbObjectType.Contract].FirstOrDefault<IDocModel>(new Func<IDocModel, bool>(filter.MatchesContractName));
      IProperty property2 = a.GetProperty("LocalService");
      filter.localServiceName = (string) property2.Value;
      // Returning early skips only the service lookup, because the contract was already handled
      // above.
      if (string.IsNullOrEmpty(filter.localServiceName))
        return;
      property2.Value = (object) docCollections[DbObjectType.Service].FirstOrDefault<IDocModel>(new Func<IDocModel, bool>(filter.MatchesLocalServiceName));
    }

    /// <summary>
    /// One instance serves both lookups; each field is set just before its predicate is used.
    /// </summary>
    private sealed class ContractServiceFilter
    {
      public string contractName;
      public string localServiceName;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal bool MatchesContractName(IDocModel c) => string.Equals(c.Name, this.contractName);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal bool MatchesLocalServiceName(IDocModel s) => string.Equals(s.Name, this.localServiceName);
    }
  }
}
