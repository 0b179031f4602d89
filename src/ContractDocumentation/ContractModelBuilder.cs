using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;


namespace ContractDocumentation
{
    /// <summary>
    /// Builds documentation entries for messaging contracts, then links each contract to its
    /// message types and to the services that use it.
    /// </summary>
    internal class ContractModelBuilder : IModelBuilder, IEmptyModelBuilder
        {
              private ITextCache m_cache;

              [MethodImpl(MethodImplOptions.NoInlining)]
              public ContractModelBuilder(ITextCache _cache)
              {
         this.m_cache = _cache;
              }

              /// <summary>
              /// Template entry with all properties null, listing every section a contract entry
              /// can show.
              /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDocModel parent)
              {
         DocModel docModel = new DocModel ("Contract");
         docModel.Owner = parent;
         IncludableProperty includableProperty1 = new IncludableProperty ("DatabaseOwner", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner);
         docModel.AddProperty ((IProperty) includableProperty1);
         IncludableProperty includableProperty2 = new IncludableProperty ("MessageUsages", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameMessageUsages);
         docModel.AddMember ((IProperty) includableProperty2);
         IncludableProperty includableProperty3 = new IncludableProperty ("DependentServices", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependentServices);
         docModel.AddMember ((IProperty) includableProperty3);
         IncludableProperty includableProperty4 = new IncludableProperty ("Description", (object) null, PresentationType.Attribute, SqlDocumenterSR.PropertyNameDescription);
         docModel.AddMember ((IProperty) includableProperty4);
         IncludableProperty includableProperty5 = new IncludableProperty ("Permissions", (object) null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNamePermissions);
         docModel.AddMember ((IProperty) includableProperty5);
         IncludableProperty includableProperty6 = new IncludableProperty ("ExtendedProperties", (object) null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNameExtendedProperties);
         docModel.AddMember ((IProperty) includableProperty6);
         IncludableProperty includableProperty7 = new IncludableProperty ("SqlScript", (object) null, PresentationType.Text, true, DocumenterSR.PropertyNameSqlScript);
         docModel.AddMember ((IProperty) includableProperty7);
         IncludableProperty includableProperty8 = new IncludableProperty ("DependsOn", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependsOn);
         docModel.AddMember ((IProperty) includableProperty8);
         IncludableProperty includableProperty9 = new IncludableProperty ("UsedBy", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameUsedBy);
         docModel.AddMember ((IProperty) includableProperty9);
         return (IDocModel) docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
              {
         SqlContractModel sqlContractModel = (SqlContractModel) node;
         DocModel obj = new DocModel ("Contract");
         obj.ImageId = 3308;
         obj.Name = node.Name;
         obj.Owner = parent;
         // Unlike sequences, the flag checks the direct parent only.
         bool flag = !((DbObjectModel) sqlContractModel).Parent.Object.IsSystem;
         obj.AddMember ((IProperty) new IncludableProperty ("Description", (object) ModelHelpers.GetDescription (node), PresentationType.Attribute, flag, SqlDocumenterSR.PropertyNameDescription));
         IncludableProperty includableProperty1 = new IncludableProperty ("DatabaseOwner", (object) ((DbObjectModel) sqlContractModel).Parent.Name, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner);
         obj.AddProperty ((IProperty) includableProperty1);
         // Holds raw message references until BuildDependencies turns them into message type
         // entries or plain names.
         IncludableProperty includableProperty2 = new IncludableProperty ("MessageUsages", (object) sqlContractModel.Messages, PresentationType.Service, true, SqlDocumenterSR.PropertyNameMessageUsages);
         obj.AddMember ((IProperty) includableProperty2);
         // Starts as an empty, mutable list that BuildDependencies fills, and it must stay a
         // List<IDocModel> for that cast.
         IncludableProperty includableProperty3 = new IncludableProperty ("DependentServices", (object) new List<IDocModel> (), PresentationType.Service, true, SqlDocumenterSR.PropertyNameDependentServices);
         obj.AddMember ((IProperty) includableProperty3);
         ModelHelpers.AddPermissions (sqlContractModel, ((DbObjectModel) sqlContractModel).Parent.Object, obj);
         ModelHelpers.AddExtendedProperties (sqlContractModel, obj);
         ModelBuilderUtils.AddSqlScriptProperty (context.Container, context.ConnectionSupport, this.m_cache, (IDbObjectModel) sqlContractModel, obj);
         return (IDocModel) obj;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public void BuildDependencies(
            IDocModel model,
            IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
              {
         // The cast works only for entries from the filled Build, not the null-valued template.
         List<IDocModel> docModelList1 = (List<IDocModel>) model.GetMember ("DependentServices").Value;
         // A service goes in once even if it lists this contract more than once, because of the
         // break below. A missing Service key throws.
         foreach (DocModel docCollection in docCollections[DbObjectType.Service])
         {
            foreach (IDbObjectReference member in ((IDocModel) docCollection).GetMembers<IDbObjectReference> ("Contracts"))
            {
               if (string.Equals (member.Name, model.Name))
               {
            ((ICollection<IDocModel>) docModelList1).Add ((IDocModel) docCollection);
            break;
               }
            }
         }
         // Must run only once, since the value's type changes from references to resolved objects.
         IProperty member1 = model.GetMember ("MessageUsages");
         member1.Value = (object) this.ResolveMessageUsages ((IList<IDbObjectReference>) member1.Value, docCollections[DbObjectType.MessageType]);
         ModelHelpers.ResolvePermissionDependencies (model, docCollections);
              }

              /// <summary>
              /// Maps each message reference to the message type entry with the same name, keeping
              /// order and duplicates. Unmatched names stay as strings, and a null list gives an
              /// empty one.
              /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
              private IEnumerable<object> ResolveMessageUsages(
            IList<IDbObjectReference> messages,
            IEnumerable<IDocModel> messageCollection)
              {
         List<object> objectList;
         if (messages == null)
         {
            objectList = new List<object> ();
         }
         else
         {
            // Sized to the input because each reference yields exactly one output item.
            objectList = new List<object> (messages.Count);
            using (IEnumerator<IDbObjectReference> enumerator = messages.GetEnumerator ())
            {
               while (enumerator.MoveNext ())
               {
            ContractModelBuilder.MessageFilter filter = new ContractModelBuilder.MessageFilter ();
            filter.message = enumerator.Current;
            // First match by exact ordinal name; scans the whole collection for every message, so
            // cost is messages times message types.
            IDocModel messageModel = messageCollection.FirstOrDefault<IDocModel> (new Func<IDocModel, bool> (filter.MatchesName));
            if (messageModel == null)
               objectList.Add ((object) filter.message.Name);
            else
               objectList.Add ((object) messageModel);
               }
            }
         }
         return (IEnumerable<object>) objectList;
              }

              /// <summary>
              /// Carries one message reference into the name-match predicate used by
              /// ResolveMessageUsages.
              /// </summary>
              private sealed class MessageFilter
              {
            public IDbObjectReference message;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MessageFilter()
             { 
             }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool MatchesName(IDocModel m)
            {
               return string.Equals (m.Name, this.message.Name, StringComparison.Ordinal);
            }
              }
        }
}
