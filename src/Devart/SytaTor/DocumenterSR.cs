namespace Devart.SytaTor
{
	/// <summary>
	/// The documenter's texts.
	/// </summary>
	public static class DocumenterSR
	{
		public const string AllRightsReserved = "All rights reserved.";
		public const string ApplyDocumentSettings = "Applying document settings";
		public const string BuildDocument = "Building document";
		public const string BuildDocumentDependencies = "Building document dependencies";
		public const string Building = "Building...";
		public const string Collapse = "Collapse";
		public const string CollapseAll = "Collapse All";
		public const string Completed = "Completed";
		public const string ConnectionIsUsedInDocument = "The connection is used in the document \"{0}\".";
		public const string ContinueModifyingConnection = "Do you want to continue modifying the connection?";
		public const string ContinueRemovingConnection = "Do you want to continue removing the connection?";
		public const string Copy = "Copy";
		public const string CopyToClipboard = "Copy to clipboard";
		public const string CoverPageDisplayName = "Cover Page";
		public const string DocumenterCommandText = "New Documenter...";
		public const string DocumenterCommandToolTipText = "Create a new database documentation";
		public const string DocumenterMoniker = "Documenter";
		public const string ErrorConnectionNotSpecified = "The connection is not specified.";
		public const string ErrorDatabaseModelNotFound = "The database \"{0}\" is not found.";
		public const string ErrorDescribeDatabaseModel = "The database \"{0}\" could not be described.";
		public const string ErrorDescribeDependecies = "The dependencies of the database \"{0}\" could not be described.";
		public const string ErrorDocumentationPathInvalid = "The documentation path is not valid.";
		public const string ErrorServerDescribe = "The server could not be described: {0}";
		public const string ExcludeAll = "Exclude All";
		public const string Expand = "Expand";
		public const string ExpandAll = "Expand All";
		public const string GenerateDocumetation = "Generating documentation";
		public const string Generating = "Generating...";
		public const string IncludeAll = "Include All";
		public const string ItemsNoFound = "No items found";
		public const string Loading = "Loading...";
		public const string NameProperty = "Name";
		public const string ObjectTypes = "Object Types";
		public const string Objects = "Objects";
		public const string Processing = "Processing...";
		public const string Project = "Project";
		public const string Properties = "Properties";
		public const string PropertyNameDatabases = "Databases";
		public const string PropertyNameDependsOn = "Depends On";
		public const string PropertyNameSqlScript = "SQL Script";
		public const string PropertyNameUsedBy = "Used By";
		public const string RetrievingMetadata = "Retrieving metadata...";
		public const string SearchFor = "Search for...";
		public const string SectionsToInclude = "Sections to Include";
		public const string Servers = "Servers";
		public const string Settings = "Settings";
		public const string SystemDatabases = "System Databases";
		public const string UserDatabases = "User Databases";
	}
}
