/*
 * Builds documentation models for contract objects in two passes. Build(node, parent, context)
 * turns one contract into a DocModel. The model holds its owner, description, message references,
 * permissions, extended properties and SQL script, and DependentServices starts as an empty list.
 * BuildDependencies runs once doc models for other object kinds exist. It fills DependentServices
 * with every service whose Contracts list names this contract. It also replaces each message
 * reference with the matching message-type model, or with the reference's name. Build(parent)
 * returns a model with the same kind name whose properties all hold null.
 */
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
    internal class ContractModelBuilder : IModelBuilder, IEmptyModelBuilder
        {
              /// <summary>
              /// Text cache handed to ModelBuilderUtils.AddSqlScriptProperty when the SQL script
              /// property is built for a node.
              /// </summary>
              private ITextCache m_cache;

              [MethodImpl(MethodImplOptions.NoInlining)]
              public ContractModelBuilder(ITextCache _cache)
              {
         this.m_cache = _cache;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDocModel parent)
              {
         // Every property is added with a null value, so this model carries only property names,
         // presentation types and display names.
         DocModel docModel = new DocModel ("Contract");
         docModel.Owner = parent;
         docModel.AddProperty (new IncludableProperty ("DatabaseOwner", null, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner));
         docModel.AddMember (new IncludableProperty ("MessageUsages", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameMessageUsages));
         docModel.AddMember (new IncludableProperty ("DependentServices", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependentServices));
         docModel.AddMember (new IncludableProperty ("Description", null, PresentationType.Attribute, SqlDocumenterSR.PropertyNameDescription));
         docModel.AddMember (new IncludableProperty ("Permissions", null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNamePermissions));
         docModel.AddMember (new IncludableProperty ("ExtendedProperties", null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNameExtendedProperties));
         docModel.AddMember (new IncludableProperty ("SqlScript", null, PresentationType.Text, true, DocumenterSR.PropertyNameSqlScript));
         docModel.AddMember (new IncludableProperty ("DependsOn", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependsOn));
         docModel.AddMember (new IncludableProperty ("UsedBy", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameUsedBy));
         return docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
              {
         // The cast throws InvalidCastException for any node that is not a SqlContractModel, so
         // this builder must only be given contract nodes.
         SqlContractModel sqlContractModel = (SqlContractModel) node;
         DocModel docModel = new DocModel ("Contract");
         docModel.ImageId = 3308;
         docModel.Name = node.Name;
         docModel.Owner = parent;
         // The description is included only when the contract's parent object is not a system
         // object.
         bool includeDescription = !((DbObjectModel) sqlContractModel).Parent.Object.IsSystem;
         docModel.AddMember (new IncludableProperty ("Description", ModelHelpers.GetDescription (node), PresentationType.Attribute, includeDescription, SqlDocumenterSR.PropertyNameDescription));
         docModel.AddProperty (new IncludableProperty ("DatabaseOwner", ((DbObjectModel) sqlContractModel).Parent.Name, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner));
         // At this point MessageUsages holds the raw message references; BuildDependencies later
         // overwrites the value with resolved models or names.
         docModel.AddMember (new IncludableProperty ("MessageUsages", sqlContractModel.Messages, PresentationType.Service, true, SqlDocumenterSR.PropertyNameMessageUsages));
         // The list must be a List<IDocModel>, because BuildDependencies casts the value back to
         // that type and appends services to it.
         docModel.AddMember (new IncludableProperty ("DependentServices", new List<IDocModel> (), PresentationType.Service, true, SqlDocumenterSR.PropertyNameDependentServices));
         ModelHelpers.AddPermissions (sqlContractModel, ((DbObjectModel) sqlContractModel).Parent.Object, docModel);
         ModelHelpers.AddExtendedProperties (sqlContractModel, docModel);
         ModelBuilderUtils.AddSqlScriptProperty (context.Container, context.ConnectionSupport, this.m_cache, sqlContractModel, docModel);
         return docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public void BuildDependencies(
            IDocModel model,
            IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
              {
         // Expects a model from Build(node, parent, context), since the empty model holds null
         // here. docCollections must have Service and MessageType entries, otherwise the indexer
         // throws KeyNotFoundException.
         List<IDocModel> dependentServices = (List<IDocModel>) model.GetMember ("DependentServices").Value;
         // A service is added when any entry in its Contracts list has this contract's exact name
         // (ordinal, case-sensitive). The break adds each service at most once, even if it names
         // the contract twice.
         foreach (DocModel docCollection in docCollections[DbObjectType.Service])
         {
            foreach (IDbObjectReference member in ((IDocModel) docCollection).GetMembers<IDbObjectReference> ("Contracts"))
            {
               if (string.Equals (member.Name, model.Name))
               {
            dependentServices.Add (docCollection);
            break;
               }
            }
         }
         IProperty messageUsages = model.GetMember ("MessageUsages");
         // The cast expects the reference list stored by Build. After this assignment the value is
         // a list of objects, which mixes doc models and strings.
         messageUsages.Value = this.ResolveMessageUsages ((IList<IDbObjectReference>) messageUsages.Value, docCollections[DbObjectType.MessageType]);
         ModelHelpers.ResolvePermissionDependencies (model, docCollections);
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              private IEnumerable<object> ResolveMessageUsages(
            IList<IDbObjectReference> messages,
            IEnumerable<IDocModel> messageCollection)
              {
         // The result keeps the order and count of the references. Each reference becomes the
         // first message-type model with the same ordinal name, or its name string when none
         // matches. For references A and B where only A has a model, the result is [model A, "B"].
         // A null list gives an empty result.
         List<object> objectList;
         if (messages == null)
         {
            objectList = new List<object> ();
         }
         else
         {
            objectList = new List<object> (messages.Count);
            using (IEnumerator<IDbObjectReference> enumerator = messages.GetEnumerator ())
            {
               while (enumerator.MoveNext ())
               {
            // A fresh filter per reference captures the current message, so the FirstOrDefault
            // predicate compares against the right name.
            ContractModelBuilder.MessageFilter filter = new ContractModelBuilder.MessageFilter ();
            filter.message = enumerator.Current;
            IDocModel messageModel = messageCollection.FirstOrDefault<IDocModel> (new Func<IDocModel, bool> (filter.MatchesName));
            if (messageModel == null)
               objectList.Add (filter.message.Name);
            else
               objectList.Add (messageModel);
               }
            }
         }
         return objectList;
              }

              /// <summary>
              /// Holds one message reference and supplies the name-matching predicate used by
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
