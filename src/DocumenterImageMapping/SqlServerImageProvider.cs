/*
 * Maps a documentation node type name to the file name of the SVG icon shown for it in HTML
 * output. GetImage is a single case-sensitive string switch in which several names share one icon,
 * and any name it does not list falls back to the folder icon.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SytaTor.Documenter;

namespace DocumenterImageMapping
{
    class SqlServerImageProvider: IHtmlImageProvider
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
		public string GetImage(string nodeName)
        {
			// Matching is exact and case-sensitive: "Table" gives "table.svg", but "table" or
			// "TABLE" falls through to "folder.svg". A null nodeName matches no case and also
			// yields the folder icon.
			switch (nodeName)
			{
				case "Database": return "database.svg";
				case "Table": return "table.svg";
				case "TableTypeXml": return "xmltable.svg";
				case "View": return "view.svg";
				case "Procedure": return "procedure.svg";
				case "Trigger": return "trigger.svg";
				case "Function":
				case "Udf":
				case "UdfFull":
				case "Functions":
					return "function.svg";
				case "TableValuedFunction": return "tablefunction.svg";
				case "ScalarFunction": return "scalarfunction.svg";
				case "Synonym": return "synonym.svg";
				case "Sequence": return "sequence.svg";
				case "Package": return "package.svg";
				case "UserType":
				case "UserDataType":
				case "ObjectType":
				case "UserDefinedType":
				case "Types":
					return "usertype.svg";
				// File names are returned exactly as written here, mixed letter case included, for
				// example "ClrType.svg" beside "table.svg".
				case "ClrType": return "ClrType.svg";
				case "UserTableType":
				case "TableType":
					return "usertabletype.svg";
				case "UniqueKey": return "uniquekey.svg";
				// Only the exact name "Primary" maps here; a node named "PrimaryKey" has no case
				// and gets "folder.svg".
				case "Primary": return "primarykey.svg";
				case "ForeignKey": return "foreignkey.svg";
				case "Constraint": 
				case "CheckConstraint":
					return "checkconstraint.svg";
				case "SpatialIndex" :
				case "XmlIndex" :
				case "FullTextIndex" :
				case "Index" :
				case "ColumnstoreIndex":
					return "index.svg";
				case "AggregateFunction": return "aggregate.svg";
				case "Assembly": return "assembly.svg";
				case "AsymmetricKey": return "asymmetrickey.svg";
				case "Certificate": return "certificate.svg";
				case "Contract": return "Contract.svg";
				case "MessageType": return "MessageType.svg";
				case "PartitionFunction": return "PartitionFunction.svg";
				case "PartitionScheme": return "PartitionScheme.svg";
				case "Queue": return "Queue.svg";
				case "Route": return "Route.svg";
				case "Service": return "Service.svg";
				case "SymmetricKey": return "SymmetricKey.svg";
				case "RemoteServiceBinding": return "RemoteServiceBinding.svg";
				case "Event": return "event.svg";
				case "EventNotification": return "EventNotification.svg";
				case "DdlTrigger": return "DdlTrigger.svg";
				case "FullTextCatalog": return "FullTextCatalog.svg";
				case "FullTextStoplist": return "fulltextstoplist.svg";
				case "DefaultConstraint":
				case "Default":
					return "Default.svg";
				case "Rule": return "Rule.svg";
				case "User": return "User.svg";
				case "Roles": return "roles.svg";
				case "ApplicationRole": return "ApplicationRole.svg";
				case "DatabaseRole": return "DatabaseRole.svg";
				case "Schema": return "schema.svg";
				case "XmlSchema": 
				case "XmlSchemaCollection":
					return "xmlschema.svg";
				case "ExtendedProperty": return "ExtendedProperty.svg";
				case "BrokerPriority": return "BrokerPriority.svg";
				// A clustered index shares the Cluster icon with storage options rather than using
				// "index.svg", which covers only the index names listed above.
				case "ClusteredIndex": 
				case "StorageOptions":
				case "Cluster":
					return "Cluster.svg";
				case "DatabaseLink": return "DbLink.svg";
				case "Statistics": return "Statistics.svg";
				case "SearchPropertyList": return "SearchPropertyList.svg";
			}
			// Default for every node type not listed above, so a new node type shows the folder
			// icon until a case is added for it.
			return "folder.svg";
        }
    }
}
