/*
 * Builds the documentation page for a service object and later links it to its contracts, queue
 * and event notifications. The filled Build stores raw values: the contract references, the single
 * queue reference and an empty list for notifications. BuildDependencies must run after Build on
 * the same model, once documents of all types exist. It casts those stored values back and
 * replaces them with lists that hold either matched documents or, where no document matches, plain
 * name strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace ServiceModels
{
	internal class ServiceModelBuilder : IModelBuilder, IEmptyModelBuilder
	{
		private ITextCache _scriptCache;

		public ServiceModelBuilder(ITextCache scriptCache)
		{
			_scriptCache = scriptCache;
		}

		public IDocModel Build(IDocModel parent)
		{
			var docModel = new DocModel("Service")
			{
				Owner = parent
			};

			// Properties
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Header, SqlDocumenterSR.PropertyNameOwner));

			// Members
			docModel.AddMember(new IncludableProperty("Contracts", null, PresentationType.ReferenceLink, true, SqlDocumenterSR.PropertyNameContracts));
			docModel.AddMember(new IncludableProperty("Queues", null, PresentationType.ReferenceLink, true, SqlDocumenterSR.PropertyNameQueues));
			docModel.AddMember(new IncludableProperty("EventNotifications", null, PresentationType.EnumeratedReferenceLink, true, SqlDocumenterSR.PropertyNameEventNotifications));
			docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Default, SqlDocumenterSR.PropertyNameDescription));
			docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.PropertyList, true, SqlDocumenterSR.PropertyNamePermissions));
			docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.PropertyList, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.ScriptRTF, true, DocumenterSR.PropertyNameSqlScript));
			docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.ReferenceLink, true, SqlDocumenterSR.PropertyNameDependsOn));
			docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.ReferenceLink, true, SqlDocumenterSR.PropertyNameUsedBy));

			return docModel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IDocModel Build(IDbObjectModel objectModel, IDocModel parent, BuilderContext builderContext)
		{
			// Only SqlServiceModel instances are accepted; other models fail this cast.
			SqlServiceModel serviceModel = (SqlServiceModel)objectModel;
			DocModel docModel = new DocModel("Service");
			// Left section
			docModel.ImageId = 3315;
			docModel.Name = objectModel.Name;
			docModel.Owner = parent;
			// Unlike the base builder, IsSystem is checked on the service's direct parent object.
			var includeEmptyDescription = !serviceModel.Parent.Object.IsSystem;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(objectModel), PresentationType.Default, includeEmptyDescription, SqlDocumenterSR.PropertyNameDescription));

			// Upper section
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", serviceModel.Owner == null ? string.Empty : serviceModel.Owner.Name, PresentationType.Header, SqlDocumenterSR.PropertyNameOwner));
			// Contracts and Queues hold unresolved references at this point; BuildDependencies
			// replaces them with lists of documents or names.
			docModel.AddMember(new IncludableProperty("Contracts", serviceModel.Contracts, PresentationType.EnumeratedReferenceLink, true, SqlDocumenterSR.PropertyNameContracts));
			docModel.AddMember(new IncludableProperty("Queues", serviceModel.Queue, PresentationType.EnumeratedReferenceLink, true, SqlDocumenterSR.PropertyNameQueues));
			// A new mutable List is needed because BuildDependencies casts this value to
			// List<IDocModel> and appends to it instead of replacing it.
			docModel.AddMember(new IncludableProperty("EventNotifications", new List<IDocModel>(), PresentationType.EnumeratedReferenceLink, true, SqlDocumenterSR.PropertyNameEventNotifications));

			// Lower section
			ModelHelpers.AddPermissions(serviceModel, serviceModel.Parent.Object, docModel);
			ModelHelpers.AddExtendedProperties(serviceModel, docModel);
			ModelBuilderUtils.AddSqlScriptProperty(builderContext.Container, builderContext.ConnectionSupport, _scriptCache, serviceModel, docModel);

			return docModel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// These casts rely on the values Build stored, so each model gets one pass; after it,
			// Contracts and Queues hold lists of documents or names.
			IProperty contractsProperty = docModel.GetMember("Contracts");
			contractsProperty.Value = BuildContracts((IList<IDbObjectReference>)contractsProperty.Value, docCollections[DbObjectType.Contract]);
			IProperty queuesProperty = docModel.GetMember("Queues");
			// docCollections must hold Contract, Queue and EventNotification entries; a missing
			// key makes its indexer throw.
			queuesProperty.Value = BuildQueues((IDbObjectReference)queuesProperty.Value, docCollections[DbObjectType.Queue]);
			((List<IDocModel>)docModel.GetMember("EventNotifications").Value).AddRange(BuildEventNotifications(docModel, docCollections[DbObjectType.EventNotification]));

			ModelHelpers.ResolvePermissionDependencies(docModel, docCollections);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private IEnumerable<IDocModel> BuildEventNotifications(IDocModel service, IEnumerable<IDocModel> eventNotifications)
		{
			var result = new List<IDocModel>();
			foreach (var eventNotification in eventNotifications)
			{
				// The == operator on object compares references, so a notification matches only
				// when its Service property already holds this very service document, not a name
				// or another model with the same name.
				if (eventNotification.GetPropertyValue<object>("Service") == service)
					result.Add(eventNotification);
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private IEnumerable<object> BuildContracts(IList<IDbObjectReference> contracts, IEnumerable<IDocModel> contractCollection)
		{
			// A null list yields an empty result, so the member always ends up enumerable.
			if (contracts == null)
				return new List<DocModel>();

			var result = new List<object>(contracts.Count);
			foreach (IDbObjectReference contract in contracts)
			{
				// Takes the first document whose name equals the contract name ordinally
				// (case-sensitive); for example, contracts [A, B] with only A documented give
				// [document A, "B"], keeping order and count.
				var model = contractCollection.FirstOrDefault(m => string.Equals(m.Name, contract.Name, StringComparison.Ordinal));
				if (model != null)
					result.Add(model);
				else
					result.Add(contract.Name);
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private IEnumerable<object> BuildQueues(IDbObjectReference queue, IEnumerable<IDocModel> queueCollection)
		{
			if (queue == null)
				return new List<DocModel>();

			// Matches on the queue object's FullName but falls back to the reference's Name, so an
			// unmatched queue is shown by its Name.
			var model = queueCollection.FirstOrDefault(q => string.Equals(q.Name, queue.Object.FullName, StringComparison.Ordinal));
			// This path always yields exactly one element, turning the single queue reference into
			// a one-item list.
			var result = new List<object>(1);
			if (model != null)
				result.Add(model);
			else
				result.Add(queue.Name);

			return result;
		}
	}
}
