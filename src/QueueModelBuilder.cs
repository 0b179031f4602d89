/*
 * Builds documentation entries for queues. It produces an empty template with null values, a
 * filled entry from a SqlQueueModel, and a later dependency pass. The filled entry is named by the
 * queue's full name and starts with an empty DependentServices list. BuildDependencies resolves
 * the activation procedure reference to its documented procedure and appends each documented
 * service whose Queues member points at this queue. Because that pass compares names across
 * entries, it must run after the queue, procedure and service entries are built and placed in
 * docCollections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

class QueueModelBuilder : IModelBuilder, IEmptyModelBuilder
{
    /// <summary>
    /// Key into queueModel.Properties whose value is read as a bool to fill ReceiveEnabled.
    /// </summary>
    private const byte QueueIsReceiveEnabledPropertyId = 134;

    ITextCache textCache;
    public QueueModelBuilder(ITextCache textCache)
    {
        this.textCache = textCache;
    }

    /// <summary>
    /// Template keys mirror the filled queue entry.
    /// </summary>
    public IDocModel Build(IDocModel parentModel)
    {
        // Values stay null. The template lists FileGroup even though a filled entry gets that key
        // only when the queue has a filegroup.
        DocModel template = new DocModel("Queue")
        {
            Owner = parentModel,
        };
        template.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Text, SqlDocumenterSR.PropertyNameOwner));
        template.AddProperty(new IncludableProperty("ActivationEnabled", null, PresentationType.Text, SqlDocumenterSR.PropertyNameActivationEnabled));
        template.AddProperty(new IncludableProperty("ActivationProcedure", null, PresentationType.Text, SqlDocumenterSR.PropertyNameActivationProcedure));
        template.AddProperty(new IncludableProperty("EnqueueEnabled", null, PresentationType.Text, SqlDocumenterSR.PropertyNameEnqueueEnabled));
        template.AddProperty(new IncludableProperty("ExecuteAs", null, PresentationType.Text, SqlDocumenterSR.PropertyNameExecuteAs));
        template.AddProperty(new IncludableProperty("ExecuteAsOwner", null, PresentationType.Text, SqlDocumenterSR.PropertyNameExecuteAsOwner));
        template.AddProperty(new IncludableProperty("FileGroup", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroup));
        template.AddProperty(new IncludableProperty("MaxReaders", null, PresentationType.Text, SqlDocumenterSR.PropertyNameMaxReaders));
        template.AddProperty(new IncludableProperty("ReceiveEnabled", null, PresentationType.Text, SqlDocumenterSR.PropertyNameReceiveEnabled));
        template.AddProperty(new IncludableProperty("RetentionEnabled", null, PresentationType.Text, SqlDocumenterSR.PropertyNameRetentionEnabled));
        // The template presents DependentServices as a List. A filled entry instead uses LinkTable
        // with a real list that BuildDependencies fills.
        template.AddMember(new IncludableProperty("DependentServices", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependentServices));
        template.AddMember(new IncludableProperty("Description", null, PresentationType.ExplicitLongText, SqlDocumenterSR.PropertyNameDescription));
        template.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
        template.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
        template.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
        template.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
        template.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
        return template;
    }
    public IDocModel Build(IDbObjectModel dbModel, IDocModel parentModel, BuilderContext context)
    {
        SqlQueueModel queueModel = (SqlQueueModel)dbModel;
        DocModel resultModel = new DocModel("Queue");
        resultModel.ImageId = 3313;
        // The full name is used, not dbModel.Name, because BuildDependencies matches each
        // service's queue reference FullName against this Name. Changing it would leave
        // DependentServices empty.
        resultModel.Name = queueModel.ModelName.FullName;
        resultModel.Owner = parentModel;
        // Visibility is read two levels up the parent chain, the same object that permissions are
        // read from below. The description is hidden when that object is a system object.
        var schemaIsVisible = !queueModel.Parent.Object.Parent.Object.IsSystem;
        resultModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dbModel), PresentationType.ExplicitLongText, schemaIsVisible, SqlDocumenterSR.PropertyNameDescription));
        resultModel.AddProperty(new IncludableProperty("DatabaseOwner", queueModel.Parent.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameOwner));
        resultModel.AddProperty(new IncludableProperty("ActivationEnabled", queueModel.ActivationStatus, PresentationType.Text, SqlDocumenterSR.PropertyNameActivationEnabled));
        resultModel.AddProperty(new IncludableProperty("ActivationProcedure", queueModel.Procedure, PresentationType.Text, SqlDocumenterSR.PropertyNameActivationProcedure));
        resultModel.AddProperty(new IncludableProperty("EnqueueEnabled", queueModel.QueueStatus, PresentationType.Text, SqlDocumenterSR.PropertyNameEnqueueEnabled));
        resultModel.AddProperty(new IncludableProperty("ExecuteAs", queueModel.ExecuteAs, PresentationType.Text, SqlDocumenterSR.PropertyNameExecuteAs));
        // ExecuteAsOwner reuses the parent's name, the same value as DatabaseOwner.
        resultModel.AddProperty(new IncludableProperty("ExecuteAsOwner", queueModel.Parent.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameExecuteAsOwner));
        // With no filegroup, the FileGroup key is left out entirely rather than set to null.
        if (queueModel.Filegroup != null)
        {
            resultModel.AddProperty(new IncludableProperty("FileGroup", queueModel.Filegroup.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroup));
        }
        resultModel.AddProperty(new IncludableProperty("MaxReaders", queueModel.MaxQueueReaders, PresentationType.Text, SqlDocumenterSR.PropertyNameMaxReaders));
        resultModel.AddProperty(new IncludableProperty("ReceiveEnabled", queueModel.Properties.GetProperty<bool>(QueueIsReceiveEnabledPropertyId), PresentationType.Text, SqlDocumenterSR.PropertyNameReceiveEnabled));
        resultModel.AddProperty(new IncludableProperty("RetentionEnabled", queueModel.Retention, PresentationType.Text, SqlDocumenterSR.PropertyNameRetentionEnabled));
        // Starts empty and is filled in place by BuildDependencies, which casts this value to
        // List<IDocModel>. Storing any other type here would make that cast throw.
        resultModel.AddMember(new IncludableProperty("DependentServices", new List<IDocModel>(), PresentationType.LinkTable, true, SqlDocumenterSR.PropertyNameDependentServices));
        ModelHelpers.AddPermissions(queueModel, queueModel.Parent.Object.Parent.Object, resultModel);
        ModelHelpers.AddExtendedProperties(queueModel, resultModel);
        ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, queueModel, resultModel);
        return resultModel;
    }
    public void BuildDependencies(IDocModel entry, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
        var activationProperty = entry.GetProperty("ActivationProcedure");
        // A non-null value is taken as a procedure reference. It is swapped for the first
        // documented procedure whose Name equals the reference object's FullName.
        if (activationProperty.Value != null)
        {
            IDbObjectReference activationProcedure = activationProperty.Value as IDbObjectReference;
            activationProperty.Value = docCollections[DbObjectType.Procedure].FirstOrDefault(p => string.Equals(p.Name, activationProcedure.Object.FullName));
        }
        // Covers both no activation procedure and a failed lookup, so the property ends as an
        // empty string rather than null.
        if (activationProperty.Value == null)
        {
            activationProperty.Value = string.Empty;
        }
        var dependentServices = (List<IDocModel>)entry.GetMember("DependentServices").Value;
        // Every documented service is checked in collection order, and each must carry a Queues
        // member holding a reference. For example, a service whose queue reference FullName equals
        // this entry's Name is appended, while one pointing at another queue is skipped.
        foreach (DocModel service in docCollections[DbObjectType.Service])
        {
            if (string.Equals(((IDbObjectReference)service.GetMember("Queues").Value).Object.FullName, entry.Name))
            {
                dependentServices.Add(service);
            }
        }

        ModelHelpers.ResolvePermissionDependencies(entry, docCollections);
    }
}
