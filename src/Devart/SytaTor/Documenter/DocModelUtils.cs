using System.Collections.Generic;
using System.Linq;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// Finds the databases and object collections of a model tree, and tells whether a model can
	/// be documented; providers derive from it to add their own rules.
	/// </summary>
	public class DocModelUtils
	{
		/// <summary>
		/// The included databases of the included servers under root's "Servers".
		/// </summary>
		public static IEnumerable<IDocModel> GetDatabasesForDocumentation(DocModel root)
		{
			return root.GetMemberValue<DocModelCollection>("Servers").Objects
				.Where(s => ((IIncludable)s).Included)
				.SelectMany(s => s.Members.Select(m => m.Value).OfType<DocModelCollection>())
				.SelectMany(c => c.Objects)
				.Where(d => d.ObjectType == "Database" && ((IIncludable)d).Included)
				.ToList();
		}

		/// <summary>
		/// Adds the collections held by model's members, and by theirs below, that hold objects.
		/// </summary>
		public static void ExtractCollections(List<IDocModelCollection> collections, IDocModel model)
		{
			foreach (IDocModelCollection collection in model.Members.Select(m => m.Value).OfType<IDocModelCollection>())
			{
				if (collection.ObjectsCount > 0)
					collections.Add(collection);
				ExtractCollections(collections, collection);
			}
		}

		/// <summary>
		/// Adds the objects of those collections to map, keyed by their object type.
		/// </summary>
		public static void ExtractCollections(IDictionary<string, IList<IDocModel>> map, IDocModel model)
		{
			List<IDocModelCollection> collections = new List<IDocModelCollection>();
			ExtractCollections(collections, model);
			foreach (IDocModel item in collections.SelectMany(c => c.Objects))
			{
				IList<IDocModel> list;
				if (!map.TryGetValue(item.ObjectType, out list))
					map[item.ObjectType] = list = new List<IDocModel>();
				list.Add(item);
			}
		}

		public virtual bool IsValidDocModel(IDocModel model, out string message)
		{
			message = null;
			return true;
		}
	}
}
