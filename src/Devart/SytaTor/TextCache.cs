using System;
using System.Collections.Generic;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// Keeps long texts (scripts) out of memory: each text goes to a file of its own in a folder
	/// of the product's under the temporary folder, and is read back when asked for. Clear deletes
	/// the folder.
	/// </summary>
	public class TextCache : ITextCache
	{
		private readonly Dictionary<object, string> files = new Dictionary<object, string>();
		private readonly string folder;

		public TextCache(IProductInfo productInfo)
		{
			folder = Path.Combine(Path.GetTempPath(), productInfo.GetString(ProductInfoString.ProductName), "TextCache", Guid.NewGuid().ToString("N"));
		}

		public void AddObject(object key, string text)
		{
			lock (files)
			{
				string file;
				if (!files.TryGetValue(key, out file))
				{
					Directory.CreateDirectory(folder);
					files[key] = file = Path.Combine(folder, files.Count + ".txt");
				}
				File.WriteAllText(file, text ?? String.Empty);
			}
		}

		/// <summary>
		/// Null for a key never added.
		/// </summary>
		public string GetObjectText(object key)
		{
			lock (files)
			{
				string file;
				return files.TryGetValue(key, out file) ? File.ReadAllText(file) : null;
			}
		}

		public void Clear()
		{
			lock (files)
			{
				files.Clear();
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			}
		}
	}
}
