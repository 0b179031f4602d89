// Stand-in for the shell framework's documents: factories that make documents from files,
// document windows in the main form's tabs, and the list of recent files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Devart.Shell
{
	public interface IPropertyProvider
	{
	}

	/// <summary>
	/// What a document is made with: the provider whose container it uses.
	/// </summary>
	public class BaseDocData : IPropertyProvider
	{
		public Guid Provider { get; set; }
	}

	public enum SaveOptions
	{
		NoSave
	}

	public interface IHierarchy
	{
	}

	public interface INode
	{
		object NodeObject { get; }
	}

	/// <summary>
	/// An open document: what it was made from, how it loads and saves, and the control that
	/// shows it.
	/// </summary>
	public interface IDocument
	{
		Guid EditorFactoryId { get; set; }
		string Moniker { get; }
		Control Control { get; }
		void Load(string fileName);
		void Save(string fileName);
	}

	public interface IDocumentFactory
	{
		Type GetDocumentType(string filename);
		bool IsDocumentViewSupported(string fileName, string viewKind);
		IPropertyProvider CreateDocData();
		IDocument CreateDocument(string filename, ref string editorCaption, bool createEmpty, Encoding encoding, IHierarchy hierarchy, INode itemId, IPropertyProvider provider);
	}

	public interface IRecentFileProvider
	{
		/// <summary>
		/// Newest first.
		/// </summary>
		string[] RecentFiles { get; }
	}

	public interface IUIShell
	{
		IDocument OpenEditor(string fileName, string viewKind, Guid factoryId, IHierarchy hierarchy, INode node, IPropertyProvider provider, bool activate);
	}

	/// <summary>
	/// The document service: factories, open documents and recent files, kept in
	/// RecentFiles.txt of the studio's settings folder.
	/// </summary>
	public sealed class DocumentService : IUIShell, IRecentFileProvider
	{
		private const int MaxRecentFiles = 10;
		private readonly Dictionary<Guid, IDocumentFactory> factories = new Dictionary<Guid, IDocumentFactory>();
		private readonly List<IDocument> documents = new List<IDocument>();

		internal string SettingsFolder { get; set; }

		private string RecentFilesPath
		{
			get { return SettingsFolder == null ? null : Path.Combine(SettingsFolder, "RecentFiles.txt"); }
		}

		public void RegisterDocumentFactory(Guid factoryId, IDocumentFactory factory)
		{
			factories[factoryId] = factory;
		}

		/// <summary>
		/// A document named as a file, with an extension, whether or not it was saved yet.
		/// </summary>
		public bool IsFileDocument(string fileName)
		{
			return !string.IsNullOrEmpty(fileName) && Path.HasExtension(fileName);
		}

		public string[] RecentFiles
		{
			get
			{
				string path = RecentFilesPath;
				if (path == null || !File.Exists(path))
					return new string[0];
				return File.ReadAllLines(path).Where(l => l.Length > 0).ToArray();
			}
		}

		public void AddRecentFile(string fileName)
		{
			string path = RecentFilesPath;
			if (path == null)
				return;
			string full = Path.GetFullPath(fileName);
			List<string> files = RecentFiles.Where(f => !string.Equals(f, full, StringComparison.OrdinalIgnoreCase)).ToList();
			files.Insert(0, full);
			Directory.CreateDirectory(SettingsFolder);
			File.WriteAllLines(path, files.Take(MaxRecentFiles));
		}

		internal IEnumerable<IDocumentFactory> Factories
		{
			get { return factories.Values.Distinct().ToArray(); }
		}

		public IEnumerable<IDocument> OpenDocuments
		{
			get { return documents.ToArray(); }
		}

		/// <summary>
		/// Makes a document with the factory registered under factoryId, or the first that takes
		/// the file.
		/// </summary>
		public IDocument CreateDocument(string fileName, string viewKind, Guid factoryId, bool createEmpty, IHierarchy hierarchy, INode node, IPropertyProvider provider)
		{
			IDocumentFactory factory = FindFactory(fileName, factoryId);
			if (factory == null)
				throw new InvalidOperationException("No editor is registered for \"" + fileName + "\".");
			if (viewKind != null && !factory.IsDocumentViewSupported(fileName, viewKind))
				throw new InvalidOperationException("The editor of \"" + fileName + "\" has no " + viewKind + " view.");
			string caption = viewKind;
			IDocument document = factory.CreateDocument(fileName, ref caption, createEmpty, Encoding.UTF8, hierarchy, node, provider ?? factory.CreateDocData());
			if (document == null)
				throw new InvalidOperationException("The editor did not open \"" + fileName + "\".");
			documents.Add(document);
			return document;
		}

		private IDocumentFactory FindFactory(string fileName, Guid factoryId)
		{
			IDocumentFactory factory;
			if (factoryId != Guid.Empty && factories.TryGetValue(factoryId, out factory))
				return factory;
			return factories.Values.FirstOrDefault(f => f.GetDocumentType(fileName) != null);
		}

		public IDocument OpenEditor(string fileName, string viewKind, Guid factoryId, IHierarchy hierarchy, INode node, IPropertyProvider provider, bool activate)
		{
			IDocument document = documents.FirstOrDefault(d => string.Equals(d.Moniker, fileName, StringComparison.OrdinalIgnoreCase));
			if (document == null)
			{
				document = CreateDocument(fileName, viewKind, factoryId, false, hierarchy, node, provider);
				ServiceManager.Windows.CreateDocumentWindow(document);
			}
			else if (activate)
				ServiceManager.Windows.Activate(document);
			AddRecentFile(fileName);
			return document;
		}

		public void SaveDocument(IDocument document, string fileName)
		{
			document.Save(fileName);
			AddRecentFile(fileName);
		}

		public void CloseDocument(IDocument document)
		{
			documents.Remove(document);
			ServiceManager.Windows.Remove(document);
			(document as IDisposable)?.Dispose();
		}

		/// <summary>
		/// Closes the document without saving it, the one option there is.
		/// </summary>
		public void CloseDocument(IDocument document, SaveOptions options)
		{
			CloseDocument(document);
		}
	}

	public static class DocumentUtils
	{
		/// <summary>
		/// baseName with the first number that no open document and no file in the folder uses,
		/// e.g. "Documentation1.ddoc".
		/// </summary>
		public static string GetDefaultFileName(string folder, string baseName, string extension, bool fullPath)
		{
			for (int i = 1; ; i++)
			{
				string name = baseName + i + extension;
				string path = folder == null ? name : Path.Combine(folder, name);
				bool used = ServiceManager.Documents.OpenDocuments.Any(d => string.Equals(Path.GetFileName(d.Moniker), name, StringComparison.OrdinalIgnoreCase));
				if (!used && !File.Exists(path))
					return fullPath ? Path.GetFullPath(path) : path;
			}
		}

		/// <summary>
		/// name with the extension, characters that file names refuse replaced by '_'; a name an
		/// open document has takes the first free number, e.g. "SAMPLE1.ddoc".
		/// </summary>
		public static string GenerateMoniker(string name, string extension)
		{
			string baseName = new string(name.Select(c => c < ' ' || "\\/:*?\"<>|".IndexOf(c) >= 0 ? '_' : c).ToArray());
			for (int i = 0; ; i++)
			{
				string moniker = baseName + (i == 0 ? string.Empty : i.ToString()) + extension;
				if (!ServiceManager.Documents.OpenDocuments.Any(d => string.Equals(Path.GetFileName(d.Moniker), moniker, StringComparison.OrdinalIgnoreCase)))
					return moniker;
			}
		}
	}
}
