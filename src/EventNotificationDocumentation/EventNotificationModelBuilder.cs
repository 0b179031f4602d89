/*
 * Builds documentation models for event notifications in two passes. Build(node, parent, context)
 * copies the owner, broker instance, fan-in flag, service name and event list into a DocModel. It
 * then adds extended properties and the SQL script, storing the owner and service as plain
 * strings. BuildDependencies later replaces each of those strings with the matching user or
 * service doc model, when one has the same name. Build(parent) returns a model with the same kind
 * name whose properties all hold null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;


namespace EventNotificationDocumentation
{
    internal class EventNotificationModelBuilder : IModelBuilder, IEmptyModelBuilder
        {
              /// <summary>
              /// Text cache passed to ModelBuilderUtils.AddSqlScriptProperty when the SQL script
              /// property is built.
              /// </summary>
              private ITextCache m_cache;

              [MethodImpl(MethodImplOptions.NoInlining)]
              public EventNotificationModelBuilder(ITextCache _cache)
              {
         this.m_cache = _cache;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDocModel parent)
              {
         // Each property gets a null value, so this model has only names, presentation types and
         // display names.
         DocModel docModel = new DocModel ("EventNotification");
         docModel.Owner = parent;
         docModel.AddMember (new IncludableProperty ("Description", null, PresentationType.Attribute, SqlDocumenterSR.PropertyNameDescription));
         docModel.AddProperty (new IncludableProperty ("DatabaseOwner", null, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner));
         docModel.AddProperty (new IncludableProperty ("BrokerInstance", null, PresentationType.Class, SqlDocumenterSR.PropertyNameBrokerInstance));
         docModel.AddProperty (new IncludableProperty ("FanIn", null, PresentationType.Class, SqlDocumenterSR.PropertyNameFanIn));
         docModel.AddProperty (new IncludableProperty ("Service", null, PresentationType.Class, SqlDocumenterSR.PropertyNameService));
         docModel.AddMember (new IncludableProperty ("EventTypes", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameEventTypes));
         docModel.AddMember (new IncludableProperty ("ExtendedProperties", null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNameExtendedProperties));
         docModel.AddMember (new IncludableProperty ("SqlScript", null, PresentationType.Text, true, DocumenterSR.PropertyNameSqlScript));
         docModel.AddMember (new IncludableProperty ("DependsOn", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependsOn));
         docModel.AddMember (new IncludableProperty ("UsedBy", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameUsedBy));
         return docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
              {
         // The cast throws InvalidCastException unless node is a SqlEventNotificationModel.
         SqlEventNotificationModel notificationModel = (SqlEventNotificationModel) node;
         DocModel entry = new DocModel ("EventNotification");
         entry.ImageId = 3309;
         entry.Name = node.Name;
         entry.Owner = parent;
         // The description is included only when the notification's parent object is not a system
         // object.
         bool isUserObject = !notificationModel.Parent.Object.IsSystem;
         entry.AddMember (new IncludableProperty ("Description", ModelHelpers.GetDescription (node), PresentationType.Attribute, isUserObject, SqlDocumenterSR.PropertyNameDescription));
         // The owner name is read from the object's property bag by key as a string, and stays a
         // string until BuildDependencies resolves it.
         entry.AddProperty (new IncludableProperty ("DatabaseOwner", notificationModel.Properties.GetProperty<string> ((byte) 132), PresentationType.Class, SqlDocumenterSR.PropertyNameOwner));
         entry.AddProperty (new IncludableProperty ("BrokerInstance", notificationModel.BrokerInstance, PresentationType.Class, SqlDocumenterSR.PropertyNameBrokerInstance));
         entry.AddProperty (new IncludableProperty ("FanIn", notificationModel.WithFanIn, PresentationType.Class, SqlDocumenterSR.PropertyNameFanIn));
         entry.AddProperty (new IncludableProperty ("Service", notificationModel.BrokerService, PresentationType.Class, SqlDocumenterSR.PropertyNameService));
         // The events are copied into a new list sized to their count, so the doc model holds its
         // own list rather than the source collection.
         List<string> list = new List<string> (notificationModel.Events.Count);
         list.AddRange (notificationModel.Events);
         entry.AddMember (new IncludableProperty ("EventTypes", list, PresentationType.File, true, SqlDocumenterSR.PropertyNameEventTypes));
         ModelHelpers.AddExtendedProperties (notificationModel, entry);
         ModelBuilderUtils.AddSqlScriptProperty (context.Container, context.ConnectionSupport, this.m_cache, notificationModel, entry);
         return entry;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public void BuildDependencies(
            IDocModel model,
            IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
              {
         // Expects the owner to still be the string set by Build, and docCollections must have
         // User and Service entries. The first user with the same ordinal, case-sensitive name
         // replaces the string. With no match the property keeps the name.
         IProperty ownerProperty = model.GetProperty ("DatabaseOwner");
         string ownerName = (string) ownerProperty.Value;
         foreach (DocModel user in docCollections[DbObjectType.User])
         {
            if (string.Equals (user.Name, ownerName))
            {
               ownerProperty.Value = user;
               break;
            }
         }
         // The service name is resolved the same way against Service doc models. This builder
         // resolves no permission dependencies.
         IProperty serviceProperty = model.GetProperty ("Service");
         string serviceName = (string) serviceProperty.Value;
         foreach (DocModel service in docCollections[DbObjectType.Service])
         {
            if (string.Equals (service.Name, serviceName))
            {
               serviceProperty.Value = service;
               break;
            }
         }
              }
        }
}
