/*
 * Creates ".ddoc" design documents for a document host. GetDocumentType and CreateDocument both
 * take a lowercased extension, but only for names the document service reports as file documents;
 * other names never match. A match builds a DesignDocument with the container registered for the
 * provider id given to the constructor, and that id also goes into CreateDocData. The document is
 * then tagged with this factory's GUID and loaded unless an empty document is wanted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Devart.SytaTor.Utils;
using Devart.Shell;
using System.IO;
using DocumenterHost;

namespace DocumenterDesign
{
	/// <summary>
	/// This GUID is read back through GetType().GUID and stored as each document's EditorFactoryId.
	/// </summary>
	[Guid("D710C7F8-D88F-48F7-A8F5-E6442AD14B22")]
	internal sealed class DesignDocumentFactory : IDocumentFactory
	{
		private Guid providerId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DesignDocumentFactory(Guid provider)
		{
			providerId = provider;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Type GetDocumentType(string filename)
		{
			string extension = string.Empty;
			// Names that are not file documents keep an empty extension, so the ".ddoc" test fails
			// and null is returned.
			if (ServiceManager.Documents.IsFileDocument(filename))
			{
				// Lowercasing lets "Plan.DDOC" match as well as "plan.ddoc".
				extension = Path.GetExtension(filename).ToLower();
			}
			if (extension == ".ddoc")
			{
				return typeof(DesignDocument);
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDocumentViewSupported(string fileName, string viewKind)
		{
			// Only the "Design" view kind is accepted; the file name plays no part.
			return viewKind == "Design";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IPropertyProvider CreateDocData()
		{
			return new BaseDocData
			{
				Provider = providerId
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocument CreateDocument(string filename, ref string editorCaption, bool createEmpty, Encoding encoding, IHierarchy hierarchy, INode itemId, IPropertyProvider provider, bool showFinished)
		{
			string extension = string.Empty;
			if (ServiceManager.Documents.IsFileDocument(filename))
			{
				extension = Path.GetExtension(filename).ToLower();
			}
			// Stays null for other extensions, so the caller gets null rather than an exception.
			IDocument document = null;
			try
			{
				if (extension == ".ddoc")
				{
					// The default caption is written back through the ref parameter, so the caller
					// sees it.
					if (string.IsNullOrEmpty(editorCaption))
					{
						editorCaption = "Design";
					}
					document = new DesignDocument(ServiceManager.GetContainer(providerId), filename, editorCaption);
					document.EditorFactoryId = GetType().GUID;
					if (!createEmpty)
					{
						document.Load(filename);
					}
				}
			}
			catch
			{
				// A document built before a failing Load is disposed, then the original exception
				// is rethrown.
				if (document is IDisposable)
				{
					((IDisposable)document).Dispose();
				}
				throw;
			}
			return document;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocument CreateDocument(string filename, ref string editorCaption, bool createEmpty, Encoding encoding, IHierarchy hierarchy, INode itemId, IPropertyProvider provider)
		{
			// Callers that don't pass showFinished get false.
			return CreateDocument(filename, ref editorCaption, createEmpty, encoding, hierarchy, itemId, provider, false);
		}
	}
}
