/*
 * Builds the documentation page for a route object in two passes. Build(parent) produces a
 * skeleton whose header properties and members hold null values. Build(objectModel, …) fills the
 * header values from a SqlRouteModel and adds permissions, extended properties and the script
 * through shared helpers. BuildDependencies runs later against the collected documents of all
 * types, swapping the owner name for the matching user document and resolving permission links.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace RouteModels
{
	internal class RouteModelBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Key used with sqlRouteModel.Properties.GetProperty&lt;DateTime&gt; to read the stored
		/// expiration value.
		/// </summary>
		private const byte ExpirationDatePropertyId = 133;

		private ITextCache _scriptCache;

		public RouteModelBuilder(ITextCache scriptCache)
		{
			_scriptCache = scriptCache;
		}

		public IDocModel Build(IDocModel parent)
		{
			var docModel = new DocModel("Route")
			{
				Owner = parent
			};

			// Properties
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Header, SqlDocumenterSR.PropertyNameOwner));
			docModel.AddProperty(new IncludableProperty("BrokerInstance", null, PresentationType.Header, SqlDocumenterSR.PropertyNameBrokerInstance));
			docModel.AddProperty(new IncludableProperty("Address", null, PresentationType.Header, SqlDocumenterSR.PropertyNameAddress));
			docModel.AddProperty(new IncludableProperty("MirrorAddress", null, PresentationType.Header, SqlDocumenterSR.PropertyNameMirrorAddress));
			docModel.AddProperty(new IncludableProperty("RemoteServiceName", null, PresentationType.Header, SqlDocumenterSR.PropertyNameRemoteServiceName));
			docModel.AddProperty(new IncludableProperty("ExpirationDate", null, PresentationType.Header, SqlDocumenterSR.PropertyNameLifetime));

			// Members
			docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Default, SqlDocumenterSR.PropertyNameDescription));
			// Unlike Description, these members pass true as the extra IncludableProperty flag,
			// and DependsOn and UsedBy are rendered as reference links.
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
			// Any model that is not a SqlRouteModel fails this cast with InvalidCastException, so
			// this builder may only be given route objects.
			SqlRouteModel sqlRouteModel = (SqlRouteModel)objectModel;
			DocModel docModel = new DocModel("Route");
			// Left section
			docModel.ImageId = 3314;
			docModel.Name = objectModel.Name;
			docModel.Owner = parent;
			// Checks IsSystem one level up, on the route's own parent object, whereas the base
			// builder looks two levels up.
			var includeEmptyDescription = !sqlRouteModel.Parent.Object.IsSystem;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(objectModel), PresentationType.Default, includeEmptyDescription, SqlDocumenterSR.PropertyNameDescription));

			// Upper section
			docModel.AddProperty(new IncludableProperty("DatabaseOwner", sqlRouteModel.Owner == null ? string.Empty : sqlRouteModel.Owner.Name, PresentationType.Header, SqlDocumenterSR.PropertyNameOwner));
			docModel.AddProperty(new IncludableProperty("BrokerInstance", sqlRouteModel.BrokerInstance, PresentationType.Header, SqlDocumenterSR.PropertyNameBrokerInstance));
			docModel.AddProperty(new IncludableProperty("Address", sqlRouteModel.Address, PresentationType.Header, SqlDocumenterSR.PropertyNameAddress));
			docModel.AddProperty(new IncludableProperty("MirrorAddress", sqlRouteModel.MirrorAddress, PresentationType.Header, SqlDocumenterSR.PropertyNameMirrorAddress));
			docModel.AddProperty(new IncludableProperty("RemoteServiceName", sqlRouteModel.ServiceName, PresentationType.Header, SqlDocumenterSR.PropertyNameRemoteServiceName));
			var lifeTime = sqlRouteModel.Properties.GetProperty<DateTime>(ExpirationDatePropertyId);
			// A value equal to default(DateTime), 01/01/0001 00:00:00, is treated as no
			// expiration, so the header gets null rather than that date; any other value is stored
			// as the DateTime itself.
			if (lifeTime.Equals(default(DateTime)))
				docModel.AddProperty(new IncludableProperty("ExpirationDate", null, PresentationType.Header, SqlDocumenterSR.PropertyNameLifetime));
			else
				docModel.AddProperty(new IncludableProperty("ExpirationDate", lifeTime, PresentationType.Header, SqlDocumenterSR.PropertyNameLifetime));
			
			// Lower section
			ModelHelpers.AddPermissions(sqlRouteModel, sqlRouteModel.Parent.Object, docModel);
			ModelHelpers.AddExtendedProperties(sqlRouteModel, docModel);
			// Script text comes through the cache handed to the constructor, together with the
			// container and connection support taken from builderContext.
			ModelBuilderUtils.AddSqlScriptProperty(builderContext.Container, builderContext.ConnectionSupport, _scriptCache, sqlRouteModel, docModel);

			return docModel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel rootModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// Requires docCollections to contain a User entry; owners are matched case-sensitively
			// by name against user documents, not against schemas as in the base builder.
			IProperty ownerProperty = rootModel.GetProperty("DatabaseOwner");
			string ownerName = (string)ownerProperty.Value;
			foreach (DocModel owner in docCollections[DbObjectType.User])
			{
				if (string.Equals(owner.Name, ownerName))
				{
					ownerProperty.Value = owner;
					// Uses break rather than return, so permission dependencies below are resolved
					// whether or not an owner document was found.
					break;
				}
			}
			ModelHelpers.ResolvePermissionDependencies(rootModel, docCollections);
		}
	}
}
