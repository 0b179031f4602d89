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
    /// <summary>
    /// Builds documentation entries for event notifications, then links owner to a user entry and
    /// the target service to a service entry.
    /// </summary>
    internal class EventNotificationModelBuilder : IModelBuilder, IEmptyModelBuilder
        {
              private ITextCache m_cache;

              [MethodImpl(MethodImplOptions.NoInlining)]
              public EventNotificationModelBuilder(ITextCache _cache)
              {
         this.m_cache = _cache;
              }

              /// <summary>
              /// The template is named "Route" while filled entries are named "EventNotification".
              /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDocModel parent)
              {
         // Template with all properties null. It has no Permissions section, and filled entries
         // never add one.
         DocModel docModel = new DocModel ("EventNotification");
         docModel.Owner = parent;
         IncludableProperty includableProperty1 = new IncludableProperty ("Description", (object) null, PresentationType.Attribute, SqlDocumenterSR.PropertyNameDescription);
         docModel.AddMember ((IProperty) includableProperty1);
         IncludableProperty includableProperty2 = new IncludableProperty ("DatabaseOwner", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner);
         docModel.AddProperty ((IProperty) includableProperty2);
         IncludableProperty includableProperty3 = new IncludableProperty ("BrokerInstance", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameBrokerInstance);
         docModel.AddProperty ((IProperty) includableProperty3);
         IncludableProperty includableProperty4 = new IncludableProperty ("FanIn", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameFanIn);
         docModel.AddProperty ((IProperty) includableProperty4);
         IncludableProperty includableProperty5 = new IncludableProperty ("Service", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameService);
         docModel.AddProperty ((IProperty) includableProperty5);
         IncludableProperty includableProperty6 = new IncludableProperty ("EventTypes", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameEventTypes);
         docModel.AddMember ((IProperty) includableProperty6);
         IncludableProperty includableProperty7 = new IncludableProperty ("ExtendedProperties", (object) null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNameExtendedProperties);
         docModel.AddMember ((IProperty) includableProperty7);
         IncludableProperty includableProperty8 = new IncludableProperty ("SqlScript", (object) null, PresentationType.Text, true, DocumenterSR.PropertyNameSqlScript);
         docModel.AddMember ((IProperty) includableProperty8);
         IncludableProperty includableProperty9 = new IncludableProperty ("DependsOn", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependsOn);
         docModel.AddMember ((IProperty) includableProperty9);
         IncludableProperty includableProperty10 = new IncludableProperty ("UsedBy", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameUsedBy);
         docModel.AddMember ((IProperty) includableProperty10);
         return (IDocModel) docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
              {
         SqlEventNotificationModel notificationModel = (SqlEventNotificationModel) node;
         DocModel obj = new DocModel ("EventNotification");
         obj.ImageId = 3309;
         obj.Name = node.Name;
         obj.Owner = parent;
         bool flag = !((DbObjectModel) notificationModel).Parent.Object.IsSystem;
         obj.AddMember ((IProperty) new IncludableProperty ("Description", (object) ModelHelpers.GetDescription (node), PresentationType.Attribute, flag, SqlDocumenterSR.PropertyNameDescription));
         // Owner is read from a property bag, not from the parent, so it can differ from the
         // object's container.
         IncludableProperty includableProperty1 = new IncludableProperty ("DatabaseOwner", ((DbObjectModel) notificationModel).Properties.GetProperty<string> ((byte) 132), PresentationType.Class, SqlDocumenterSR.PropertyNameOwner);
         obj.AddProperty ((IProperty) includableProperty1);
         IncludableProperty includableProperty2 = new IncludableProperty ("BrokerInstance", (object) notificationModel.BrokerInstance, PresentationType.Class, SqlDocumenterSR.PropertyNameBrokerInstance);
         obj.AddProperty ((IProperty) includableProperty2);
         IncludableProperty includableProperty3 = new IncludableProperty ("FanIn", (object) notificationModel.WithFanIn, PresentationType.Class, SqlDocumenterSR.PropertyNameFanIn);
         obj.AddProperty ((IProperty) includableProperty3);
         IncludableProperty includableProperty4 = new IncludableProperty ("Service", (object) notificationModel.BrokerService, PresentationType.Class, SqlDocumenterSR.PropertyNameService);
         obj.AddProperty ((IProperty) includableProperty4);
         // Copies the events into a new list, so later changes to the model's collection do not
         // reach the entry.
         List<string> list = new List<string> (notificationModel.Events.Count);
         list.AddRange ((IEnumerable<string>) notificationModel.Events);
         IncludableProperty includableProperty5 = new IncludableProperty ("EventTypes", (object) list, PresentationType.File, true, SqlDocumenterSR.PropertyNameEventTypes);
         obj.AddMember ((IProperty) includableProperty5);
         ModelHelpers.AddExtendedProperties (notificationModel, obj);
         ModelBuilderUtils.AddSqlScriptProperty (context.Container, context.ConnectionSupport, this.m_cache, (IDbObjectModel) notificationModel, obj);
         return (IDocModel) obj;
              }

              /// <summary>
              /// Resolves owner against User entries, not schemas, and Service against service
              /// entries; each keeps its string when nothing matches.
              /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
              public void BuildDependencies(
            IDocModel model,
            IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
              {
         IProperty property1 = model.GetProperty ("DatabaseOwner");
         // Both casts throw if the dependencies have already been resolved, so call this once.
         string name = (string) property1.Value;
         foreach (DocModel docCollection in docCollections[DbObjectType.User])
         {
            if (string.Equals (docCollection.Name, name))
            {
               property1.Value = (object) docCollection;
               break;
            }
         }
         IProperty property2 = model.GetProperty ("Service");
         // Service is matched by exact ordinal name, and the first match wins.
         string val = (string) property2.Value;
         foreach (DocModel docCollection in docCollections[DbObjectType.Service])
         {
            if (string.Equals (docCollection.Name, val))
            {
               property2.Value = (object) docCollection;
               break;
            }
         }
              }
        }
}
