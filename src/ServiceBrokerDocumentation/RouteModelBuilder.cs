/*
 * Builds documentation models of type "BrokerPriority" from SqlBrokerPriorityModel objects, either
 * as an empty template or as a populated model. The populated model first stores the contract and
 * local service as plain names. BuildDependencies runs once doc collections exist and replaces
 * each non-empty name with the doc model of that name from the Contract or Service collection. The
 * textCache is only handed to the SQL script step.
 */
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
  internal class RouteModelBuilder : IModelBuilder, IEmptyModelBuilder
  {
    private ITextCache textCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RouteModelBuilder(ITextCache textCache) => this.textCache = textCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDocModel parent)
    {
      // Template values are null, while the keys and captions match the populated Build, so both
      // forms list the same properties.
      DocModel docModel = new DocModel("BrokerPriority");
      docModel.Owner = parent;
      docModel.AddProperty(new IncludableProperty("Contract", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameContract));
      docModel.AddProperty(new IncludableProperty("LocalService", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameLocalService));
      docModel.AddProperty(new IncludableProperty("RemoteServiceSchema", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNameRemoteServiceSchema));
      docModel.AddProperty(new IncludableProperty("PriorityLevel", null, PresentationType.Boolean, SqlDocumenterSR.PropertyNamePriorityLevel));
      docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlDocument, true, DocumenterSR.PropertyNameSqlScript));
      docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameDependsOn));
      docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.Text, true, SqlDocumenterSR.PropertyNameUsedBy));
      return docModel;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
    {
      SqlBrokerPriorityModel brokerPriorityModel = (SqlBrokerPriorityModel) node;
      DocModel docModel = new DocModel("BrokerPriority");
      docModel.ImageId = 3300;
      docModel.Name = node.Name;
      docModel.Owner = parent;
      // A missing contract or local service is stored as an empty string, which BuildDependencies
      // treats as nothing to resolve.
      string contractName = brokerPriorityModel.Contract == null ? string.Empty : brokerPriorityModel.Contract.Name;
      docModel.AddProperty((IProperty) new IncludableProperty("Contract", (object) contractName, PresentationType.Boolean, SqlDocumenterSR.PropertyNameContract));
      string localServiceName = brokerPriorityModel.LocalService == null ? string.Empty : brokerPriorityModel.LocalService.Name;
      docModel.AddProperty((IProperty) new IncludableProperty("LocalService", (object) localServiceName, PresentationType.Boolean, SqlDocumenterSR.PropertyNameLocalService));
      // Remote service and priority level are stored as they come and are not resolved later.
      docModel.AddProperty((IProperty) new IncludableProperty("RemoteServiceSchema", (object) brokerPriorityModel.RemoteService, PresentationType.Boolean, SqlDocumenterSR.PropertyNameRemoteServiceSchema));
      docModel.AddProperty((IProperty) new IncludableProperty("PriorityLevel", (object) brokerPriorityModel.PriorityLevel, PresentationType.Boolean, SqlDocumenterSR.PropertyNamePriorityLevel));
      ModelHelpers.AddExtendedProperties((IDbObjectModel) brokerPriorityModel, docModel);
      Devart.SytaTor.Documenter.SqlServer.ModelBuilder.ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, brokerPriorityModel, docModel);
      return (IDocModel) docModel;
    }

    /// <summary>
    /// Call once per model: it casts the Contract and LocalService values to string, which holds
    /// only while they are still the names set by Build.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BuildDependencies(
      IDocModel model,
      IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      RouteModelBuilder.ContractServiceFilter filter = new RouteModelBuilder.ContractServiceFilter();
      IProperty contractProperty = model.GetProperty("Contract");
      filter.contractName = (string) contractProperty.Value;
      // A non-empty name needs a Contract entry in docCollections. A name with no matching doc
      // model sets the value to null, since FirstOrDefault returns the default; for example, a
      // contract "C1" absent from the Contract collection leaves Value null.
      if (!string.IsNullOrEmpty(filter.contractName))
        contractProperty.Value = docCollections[DbObjectType.Contract].FirstOrDefault<IDocModel>(new Func<IDocModel, bool>(filter.MatchesContractName));
      IProperty localServiceProperty = model.GetProperty("LocalService");
      filter.localServiceName = (string) localServiceProperty.Value;
      // Returning here skips the Service lookup, so docCollections needs a Service entry only when
      // a local service name is set.
      if (string.IsNullOrEmpty(filter.localServiceName))
        return;
      localServiceProperty.Value = docCollections[DbObjectType.Service].FirstOrDefault<IDocModel>(new Func<IDocModel, bool>(filter.MatchesLocalServiceName));
    }

    /// <summary>
    /// Holds both names for the two predicates. Each predicate reads only its own field, and both
    /// compare names exactly and case-sensitively.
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
