/*
 * Sets up a model director that maps each DbObjectType to the builder that turns such an object
 * into a documentation model. All registration happens in the constructor, so the mapping is
 * complete once construction ends. Every builder except GenerationModelBuilder gets the shared
 * text cache. The Server and Database builders also get this director, and no other builder does.
 * Some builder classes serve more than one object type, and two different classes both named
 * RouteModelBuilder are registered under different types.
 */
namespace ModelBuilders
{
	using GenerationDocumenter;
	using DatabaseDocumenter;
	using App.SchemaDocs;
	using TableDocumentation;
	using ViewDocumenter;
	using SynonymDocumentation;
	using DdlTriggerDocumenter;
	using ProcedureDocs;
	using FunctionDocumentation;
	using AssemblyDocumenter;
	using UserDataTypeDocs;
	using TableTypeDocumenter;
	using ClrTypeDocumenter;
	using XmlSchemaCollectionBuilders;
	using RuleModels;
	using DefaultModels;
	using SequenceDocumentation;
	using FullTextCatalogDocs;
	using FullTextStoplistDocs;
	using PartitionFunctionDocs;
	using PartitionSchemeDocumenter;
	using SearchPropertyListDocumenter;
	using ContractDocumentation;
	using ServiceModels;
	using RouteModels;
	using ServiceBrokerDocumentation;
	using EventNotificationDocumentation;
	using UserDocumenter;
	using ApplicationRoleDocs;
	using DatabaseRoleDocumenter;
	using AsymmetricKeyDocumenter;
	using SymmetricKeyDocumenter;
	using CertificateDocumenter;
	using ServerDocumenter;
	using Devart.SytaTor;
	using Devart.SytaTor.Documenter;
	using System.Collections.Generic;
	using System.Linq;

	internal class ModelDirector: DocModelDirector
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ModelDirector(ITextCache textCache)
			: base(textCache)
		{
			// Unknown is mapped to GenerationModelBuilder, which is the only builder created
			// without the text cache.
			this.Register(DbObjectType.Unknown, (IModelBuilder)new GenerationModelBuilder());

			// This director is handed over while registration is still under way. Anything the
			// builder did with it during its own construction would see only the Unknown entry.
			this.Register(DbObjectType.Server, (IModelBuilder)new ServerDocumentBuilder(this, textCache));
			this.Register(DbObjectType.Database, (IModelBuilder)new SqlDatabaseModelBuilder(this, textCache));
			this.Register(DbObjectType.Schema, (IModelBuilder)new SchemaModelBuilder(textCache));
			this.Register(DbObjectType.Table, (IModelBuilder)new TableModelBuilder(textCache));
			this.Register(DbObjectType.View, (IModelBuilder)new ViewDocModelBuilder(textCache));
			this.Register(DbObjectType.Synonym, (IModelBuilder)new SynonymModelBuilder(textCache));
			this.Register(DbObjectType.Procedure, (IModelBuilder)new ProcedureDocBuilder(textCache));
			// Function, Aggregate and TableValuedFunction each get a separate FunctionModelBuilder
			// instance rather than sharing one.
			this.Register(DbObjectType.Function, (IModelBuilder)new FunctionModelBuilder(textCache));
			this.Register(DbObjectType.Aggregate, (IModelBuilder)new FunctionModelBuilder(textCache));
			this.Register(DbObjectType.TableValuedFunction, (IModelBuilder)new FunctionModelBuilder(textCache));
			this.Register(DbObjectType.Trigger, (IModelBuilder)new DdlTriggerModelBuilder(textCache));
			this.Register(DbObjectType.Assembly, (IModelBuilder)new AssemblyModelBuilder(textCache));
			this.Register(DbObjectType.UserDataType, (IModelBuilder)new UserDataTypeModelBuilder(textCache));
			this.Register(DbObjectType.UserTableType, (IModelBuilder)new TableTypeDocumentBuilder(textCache));
			this.Register(DbObjectType.ClrDataType, (IModelBuilder)new ClrTypeDocumentBuilder(textCache));
			this.Register(DbObjectType.XmlSchemaCollection, (IModelBuilder)new XmlSchemaCollectionModelBuilder(textCache));
			this.Register(DbObjectType.Rule, (IModelBuilder)new RuleModelBuilder(textCache));
			this.Register(DbObjectType.Default, (IModelBuilder)new DefaultModelBuilder(textCache));
			this.Register(DbObjectType.Sequence, (IModelBuilder)new SequenceModelBuilder(textCache));
			this.Register(DbObjectType.FulltextCatalog, (IModelBuilder)new FullTextCatalogModelBuilder(textCache));
			this.Register(DbObjectType.FulltextStoplist, (IModelBuilder)new FullTextStoplistModelBuilder(textCache));
			this.Register(DbObjectType.PartitionFunction, (IModelBuilder)new PartitionFunctionModelBuilder(textCache));
			this.Register(DbObjectType.PartitionScheme, (IModelBuilder)new PartitionSchemeModelBuilder(textCache));
			this.Register(DbObjectType.SearchPropertyList, (IModelBuilder)new SearchPropertyListModelBuilder(textCache));
			this.Register(DbObjectType.MessageType, (IModelBuilder)new MessageTypeModelBuilder(textCache));
			this.Register(DbObjectType.Contract, (IModelBuilder)new ContractModelBuilder(textCache));
			this.Register(DbObjectType.Queue, (IModelBuilder)new QueueModelBuilder(textCache));
			this.Register(DbObjectType.Service, (IModelBuilder)new ServiceModelBuilder(textCache));
			// The name is qualified because both RouteModels and ServiceBrokerDocumentation are
			// imported and each defines a RouteModelBuilder; this one comes from RouteModels.
			this.Register(DbObjectType.Route, (IModelBuilder)new RouteModels.RouteModelBuilder(textCache));
			this.Register(DbObjectType.RemoteServiceBinding, (IModelBuilder)new RemoteServiceBindingModelBuilder(textCache));
			// BrokerPriority is mapped to the RouteModelBuilder from ServiceBrokerDocumentation,
			// not the RouteModels one used for Route.
			this.Register(DbObjectType.BrokerPriority, (IModelBuilder)new ServiceBrokerDocumentation.RouteModelBuilder(textCache));
			this.Register(DbObjectType.EventNotification, (IModelBuilder)new EventNotificationModelBuilder(textCache));
			this.Register(DbObjectType.User, (IModelBuilder)new UserModelBuilder(textCache));
			this.Register(DbObjectType.ApplicationRole, (IModelBuilder)new ApplicationRoleDocBuilder(textCache));
			this.Register(DbObjectType.DatabaseRole, (IModelBuilder)new DatabaseRoleModelBuilder(textCache));
			this.Register(DbObjectType.AsymmetricKey, (IModelBuilder)new AsymmetricKeyModelBuilder(textCache));
			this.Register(DbObjectType.SymmetricKey, (IModelBuilder)new SymmetricKeyModelBuilder(textCache));
			this.Register(DbObjectType.Certificate, (IModelBuilder)new CertificateModelBuilder(textCache));
		}
	}
}
