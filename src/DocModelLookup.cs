using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.Documenter;
using DependencyModel;

/// <summary>
/// Finds the documented models of dependency keys in the models of a database, grouped by
/// object type.
/// </summary>
internal static class DocModelLookup
{
	/// <summary>
	/// The model of the key's type and name, or null when the database documents none.
	/// </summary>
	public static IDocModel FindModel(DbObjectKey key, IDictionary<string, IList<IDocModel>> models)
	{
		IList<IDocModel> ofType;
		if (!models.TryGetValue(key.ObjectType, out ofType))
			return null;
		return ofType.FirstOrDefault(m => m.Name == key.Name);
	}

	/// <summary>
	/// The models of the keys that are documented, by name.
	/// </summary>
	public static List<IDocModel> GetContent(IEnumerable<DbObjectKey> keys, IDictionary<string, IList<IDocModel>> models)
	{
		return keys.Select(k => FindModel(k, models)).Where(m => m != null).OrderBy(m => m.Name).ToList();
	}
}
