// Stand-ins for the product family's object model: a database object read from a server, its
// name parts, property bag, members and references to other objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace Devart.SytaTor
{
	/// <summary>
	/// Where a model was read from.
	/// </summary>
	public interface ILocation
	{
	}

	public interface IDbObjectModel
	{
		string Name { get; set; }
		string FullName { get; }
		DbObjectType Type { get; }
		bool IsSystem { get; set; }
		Guid UID { get; }
		Guid RootUID { get; set; }
		Guid ParentUID { get; set; }
		IDbObjectReference Parent { get; set; }
		ObjectModelName ModelName { get; }
		DbObjectModelCollection Members { get; }
		IList<IDbObjectReference> References { get; }
		void AddReference(IDbObjectReference reference);

		/// <summary>
		/// The first reference of this role (its Description), or null.
		/// </summary>
		IDbObjectReference GetReference(string description);
	}

	/// <summary>
	/// A named object of a type, with the reference to its parent; Object is the model once the
	/// repository has found it, and Description the role of the reference.
	/// </summary>
	public interface IDbObjectReference
	{
		string Name { get; set; }
		DbObjectType Type { get; set; }
		IDbObjectReference Parent { get; set; }
		object Data { get; set; }
		string Description { get; set; }
		IDbObjectModel Object { get; set; }
	}

	public class DbObjectReference : IDbObjectReference
	{
		public string Name { get; set; }
		public DbObjectType Type { get; set; }
		public IDbObjectReference Parent { get; set; }
		public ILocation Location { get; set; }
		public object Data { get; set; }
		public string Description { get; set; }
		public IDbObjectModel Object { get; set; }

		public override string ToString()
		{
			return (Parent == null ? string.Empty : Parent + ".") + Name;
		}
	}

	public interface IDataTypeModel
	{
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}

	/// <summary>
	/// The members of a model, in the order they were added.
	/// </summary>
	public sealed class DbObjectModelCollection : IEnumerable<IDbObjectModel>
	{
		private readonly List<IDbObjectModel> members = new List<IDbObjectModel>();

		internal void Add(IDbObjectModel model)
		{
			members.Add(model);
		}

		public IList<IDbObjectModel> GetMembers()
		{
			return members.ToList();
		}

		/// <summary>
		/// The members of every kind of the given type.
		/// </summary>
		public IList<IDbObjectModel> GetMembersOfType(DbObjectType type)
		{
			return members.Where(m => type.Contains(m.Type)).ToList();
		}

		public bool HasMemberOfType(DbObjectType type)
		{
			return members.Any(m => type.Contains(m.Type));
		}

		public IEnumerator<IDbObjectModel> GetEnumerator()
		{
			return members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

namespace Devart.SytaTor.DbObjectModels
{
	/// <summary>
	/// The parts of a model's name (database, schema, name, ...); FullName joins them without the
	/// database, e.g. "Sales.Customer".
	/// </summary>
	public sealed class ObjectModelName
	{
		public ObjectModelName(Devart.SytaTor.Repository.ISchemaObjectNameConverter converter)
		{
			Parts = new NameParts();
		}

		public NameParts Parts { get; private set; }

		public string Name
		{
			get { return Parts.Count == 0 ? string.Empty : Parts[Parts.Count - 1].Value; }
		}

		public string FullName
		{
			get { return string.Join(".", Parts.Where(p => p.Key != "database").Select(p => p.Value)); }
		}

		public sealed class NameParts : List<KeyValuePair<string, string>>
		{
			public void Add(string key, string value)
			{
				Add(new KeyValuePair<string, string>(key, value));
			}
		}
	}

	/// <summary>
	/// Values a model keeps by number; a value not set reads as the type's default.
	/// </summary>
	public sealed class ModelProperties
	{
		private readonly Dictionary<byte, object> values = new Dictionary<byte, object>();

		public void SetProperty<T>(byte key, T value)
		{
			values[key] = value;
		}

		public T GetProperty<T>(byte key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is T ? (T)value : default(T);
		}

		public T GetProperty<T>(SqlModelPropertyKind kind)
		{
			return GetProperty<T>((byte)kind);
		}
	}

	public class DbObjectModel : IDbObjectModel
	{
		private readonly List<IDbObjectReference> references = new List<IDbObjectReference>();
		private readonly Dictionary<byte, string> texts = new Dictionary<byte, string>();
		private string name;

		public DbObjectModel(ObjectModelName modelName, ILocation location, DbObjectType type)
		{
			ModelName = modelName;
			Location = location;
			Type = type;
			UID = Guid.NewGuid();
			Members = new DbObjectModelCollection();
			Properties = new ModelProperties();
		}

		public string Name
		{
			get { return name ?? ModelName?.Name ?? string.Empty; }
			set { name = value; }
		}

		/// <summary>
		/// The name's parts without the database, else the name alone.
		/// </summary>
		public string FullName
		{
			get { return ModelName != null && ModelName.Parts.Count > 0 ? ModelName.FullName : Name; }
		}

		public DbObjectType Type { get; set; }
		public bool IsSystem { get; set; }
		public Guid UID { get; private set; }
		public Guid RootUID { get; set; }
		public Guid ParentUID { get; set; }
		public IDbObjectReference Parent { get; set; }
		public IDbObjectReference Owner { get; set; }
		public ObjectModelName ModelName { get; private set; }
		public ILocation Location { get; private set; }
		public DbObjectModelCollection Members { get; private set; }
		public ModelProperties Properties { get; private set; }

		public IList<IDbObjectReference> References
		{
			get { return references; }
		}

		public void AddReference(IDbObjectReference reference)
		{
			if (reference != null)
				references.Add(reference);
		}

		public IDbObjectReference GetReference(string description)
		{
			return references.FirstOrDefault(r => r.Description == description);
		}

		/// <summary>
		/// Puts the reference in place of the one of this role.
		/// </summary>
		protected void SetReference(string description, IDbObjectReference reference)
		{
			references.RemoveAll(r => r.Description == description);
			if (reference != null)
			{
				reference.Description = description;
				references.Add(reference);
			}
		}

		/// <summary>
		/// Keeps a long text in the model under the key: the readers' context has no text cache
		/// here, so the cache given is null.
		/// </summary>
		public void SetCachedString(byte key, string text, ITextCache cache)
		{
			texts[key] = text;
		}

		public string GetCachedString(byte key, ITextCache cache)
		{
			string text;
			return texts.TryGetValue(key, out text) ? text : null;
		}

		public override string ToString()
		{
			return Type + " " + FullName;
		}
	}
}
