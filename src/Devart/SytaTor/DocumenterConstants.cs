/*
 * Shared string constants for the documenter: names of model kinds and properties, a root model
 * identifier, a reader provider key, a default style name and a timestamp format.
 */
namespace Devart.SytaTor
{
    public class DocumenterConstants
    {
        public const string DefaultStyle = "Default";
        public const string RootModelUid = "Root[Project]";
        public const string Server = "Server";
        public const string Root = "Root";
        public const string List = "List";
        public const string Project = "Project";
        public const string IncludedProperty = "Included";
        public const string ValueProperty = "Value";
        public const string CheckStateProperty = "CheckState";
        public const string ReaderProvider = "DocumenterReaderProvider";
        /// <summary>
        /// The leading underscore and hyphen-separated parts let the formatted time be appended to
        /// a file name, where colons are not allowed on Windows.
        /// </summary>
        public const string TimestampFormat = "_yyyy-MM-dd_HH-mm-ss";
    }
}
