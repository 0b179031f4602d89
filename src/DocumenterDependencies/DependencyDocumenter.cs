/*
 * Adds "DependsOn" and "UsedBy" list properties to documentation models. AddDependencyProperties
 * first builds a graph: DescribeObject walks the object model tree recursively, turning each
 * object of a listed type into an IDbObject grouped by type name. A "Database" dependency builder
 * then computes the dependencies, and each one becomes an edge between type-and-name keys with the
 * database prefix removed. Next, every doc model collected from the documentation tree is looked
 * up by the same kind of key and given both lists. Transformation and build failures are rethrown
 * as DocumenterException carrying only the message.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Documenter;
using Devart.Shell;
using DependencyGraphs;
using DependencyModel;

namespace DocumenterDependencies
{
	internal class DependencyDocumenter
	{
		/// <summary>
		/// A model whose type is absent here is skipped together with its whole subtree, because
		/// recursion happens only after the check.
		/// </summary>
		private HashSet<string> _objectTypes;

		private IIocContainer _container;

		private IDbObjectTransformer _dbObjectTransformer;

		/// <summary>
		/// "Type.FullName" strings of objects already described in the current build, so each
		/// object is grouped once and its members are walked once.
		/// </summary>
		private HashSet<string> _objectKeys;

		public DependencyDocumenter(IIocContainer container)
		{
			_container = container;
			_dbObjectTransformer = container.Resolve<IDbObjectTransformer>();
			_objectTypes = new HashSet<string>();

			_objectTypes.Add("Database");
			_objectTypes.Add("Table");
			_objectTypes.Add("View");
			_objectTypes.Add("Procedure");
			_objectTypes.Add("Function");
			_objectTypes.Add("User");
			_objectTypes.Add("DatabaseRole");
			_objectTypes.Add("ApplicationRole");
			_objectTypes.Add("Rule");
			_objectTypes.Add("Default");
			_objectTypes.Add("FullTextCatalog");
			_objectTypes.Add("Assembly");
			_objectTypes.Add("AsymmetricKey");
			_objectTypes.Add("Certificate");
			_objectTypes.Add("Contract");
			_objectTypes.Add("Trigger");
			_objectTypes.Add("EventNotification");
			_objectTypes.Add("MessageType");
			_objectTypes.Add("Queue");
			_objectTypes.Add("RemoteServiceBinding");
			_objectTypes.Add("Route");
			_objectTypes.Add("Schema");
			_objectTypes.Add("Service");
			_objectTypes.Add("SymmetricKey");
			_objectTypes.Add("Synonym");
			_objectTypes.Add("XmlSchemaCollection");
			_objectTypes.Add("PartitionFunction");
			_objectTypes.Add("PartitionScheme");
			_objectTypes.Add("FullTextStoplist");
			_objectTypes.Add("BrokerPriority");
			_objectTypes.Add("Sequence");
			_objectTypes.Add("SearchPropertyList");
			_objectTypes.Add("UserDataType");
			_objectTypes.Add("UserTableType");
			_objectTypes.Add("ClrType");

			_objectKeys = new HashSet<string>();

		}

		public void AddDependencyProperties(IDbObjectModel rootObject, IDocModel model, string database, IDataConnectionSupport connectionSupport)
		{
			DependencyGraph<DbObjectKey> graph = BuildDependencies(rootObject, database, connectionSupport);
			IDictionary<string, IList<IDocModel>> modelMap = new Dictionary<string, IList<IDocModel>>();
			DocModelUtils.ExtractCollections(modelMap, model);

			// A single key is reused and overwritten for each item; it is used only for lookups
			// and is never stored in the graph.
			DbObjectKey key = new DbObjectKey();
			foreach (KeyValuePair<string, IList<IDocModel>> pair in modelMap)
			{
				foreach (IDocModel item in pair.Value)
				{
					key.ObjectType = item.ObjectType;
					key.Name = item.Name;
					IDocModel itemModel = DocModelLookup.FindModel(key, modelMap);

				    if (itemModel != null)
				    {
				        try
				        {
				            // Edges are added with the dependent as target, so this gives what the
				            // item depends on; an item absent from the graph gets an empty list.
				            IEnumerable<DbObjectKey> targets = graph.GetDependencies(key);
				            itemModel.AddMember(new IncludableProperty("DependsOn", DocModelLookup.GetContent(targets, modelMap),
				                PresentationType.List, true, DocumenterSR.PropertyNameDependsOn));

				            IEnumerable<DbObjectKey> sources = graph.GetDependents(key);
				            itemModel.AddMember(new IncludableProperty("UsedBy", DocModelLookup.GetContent(sources, modelMap),
				                PresentationType.List, true, DocumenterSR.PropertyNameUsedBy));
				        }
				        catch (Exception ex)
				        {
				            throw new DocumenterException(ex.Message);
				        }
				    }
				}				
			}
		}

		private DependencyGraph<DbObjectKey> BuildDependencies(IDbObjectModel dbModel, string database, IDataConnectionSupport connectionSupport)
		{
			// Cleared so a repeated call starts with no objects marked as already seen.
			_objectKeys.Clear();
			IDictionary<string, IList<IDbObject>> describedObjects = new Dictionary<string, IList<IDbObject>>();
			DescribeObject(dbModel, describedObjects, connectionSupport.ServerInformation);
			IDependencyBuilder builder = _container.Resolve<IDependencyBuilder>("Database");

			builder.UpdateStatusBar = false;
			builder.Initialize(new string[] { database }, describedObjects, connectionSupport, connectionSupport.ServerInformation, null, null);

			IDictionary<IDbObject, IList<DependencyInfo>> dependencyInfo = null;
		    try
		    {
		        dependencyInfo = builder.BuildDependencies();
		    }
		    catch (Exception ex)
		    {
		        throw new DocumenterException(ex.Message);
		    }

			DependencyGraph<DbObjectKey> dependencies = new DependencyGraph<DbObjectKey>();
			// Example: for database "Sales", "Sales.dbo.Orders" becomes "dbo.Orders", while a name
			// from another database keeps its prefix. The match is case-sensitive.
			string databasePrefix = database + ".";
			foreach (KeyValuePair<IDbObject, IList<DependencyInfo>> pair in dependencyInfo)
			{
				DbObjectKey target = new DbObjectKey {ObjectType = pair.Key.ObjectType,
                    Name = (pair.Key.FullName.StartsWith(databasePrefix) ? pair.Key.FullName.Substring(databasePrefix.Length) : pair.Key.FullName)
                };

				foreach (DependencyInfo info in pair.Value)
				{
					IDbObject dependsOn = info.DependsOn;
					DbObjectKey source = new DbObjectKey { ObjectType = dependsOn.ObjectType,
                        Name = (dependsOn.FullName.StartsWith(databasePrefix) ? dependsOn.FullName.Substring(databasePrefix.Length) : dependsOn.FullName)
                    };
					// The referenced object is the source and the dependent is the target,
					// matching GetDependencies and GetDependents.
					dependencies.AddDependency(source, target);
				}
			}

			return dependencies;
		}

		/// <summary>
		/// Membership is decided by the type name alone.
		/// </summary>
		private bool CheckType(IDbObjectModel model, string type)
		{
			return _objectTypes.Contains(type);
		}

		private void DescribeObject(IDbObjectModel model, IDictionary<string, IList<IDbObject>> describedObjects, IServerInformation serverInformation)
		{
			// This string is both the filter key and the group key in describedObjects.
			string type = DbObjectType.ToString(model.Type, true);
			
			if (!CheckType(model, type))
				return;

            IDbObject dbObject = null;
		    try
		    {
                dbObject = _dbObjectTransformer.ToDbObjectFromModel(_container, model, serverInformation);
		    }
		    catch (Exception ex)
		    {
		        throw new DocumenterException(ex.Message);
		    }

			// The duplicate check runs after transformation; a repeat returns before being grouped
			// and before its members are visited.
			if (!_objectKeys.Add(String.Format("{0}.{1}", dbObject.ObjectType, dbObject.FullName)))
				return;

			IList<IDbObject> objects = null;
			if (!describedObjects.TryGetValue(type, out objects))
			{
				objects = new List<IDbObject>();
				describedObjects[type] = objects;
			}

			objects.Add(dbObject);
			// Depth-first: an object is grouped before any of its members.
			foreach (IDbObjectModel nextModel in model.Members.GetMembers())
			{
				DescribeObject(nextModel, describedObjects, serverInformation);
			}
		}
	}
}
