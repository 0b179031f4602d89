using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Devart.SytaTor.Documenter.SectionToInclude
{
	/// <summary>
	/// A collection of objects whose properties and members the "Sections to include" switches
	/// turn on and off together.
	/// </summary>
	public class Section
	{
		public Section(IDocModelCollection collection)
		{
			Collection = collection;
		}

		public IDocModelCollection Collection { get; private set; }
	}

	/// <summary>
	/// Applies the included flags of a document to its models. Objects are keyed by their uid; a
	/// flag holds for the object and, unless they have their own, for the objects below it. A
	/// switch of a property or member of a collection's objects is keyed "Collection.Name" (by
	/// the name alone for the switches of all collections, such as Description).
	/// </summary>
	public static class SectionToIncludeUtils
	{
		/// <summary>
		/// Sets the included state of model and the objects below it where a flag of theirs, or
		/// of an owner, is given; the others keep theirs, unless their database is left out.
		/// </summary>
		public static void ApplyObjectsIncluded(IDocModel model, IIncludedSection includedSection)
		{
			Apply(model, GetFlags(includedSection), new HashSet<IDocModel>());
		}

		/// <summary>
		/// A database of the server is documented only when it, or an owner, is flagged included.
		/// </summary>
		public static void ApplyDatabaseObjectsIncluded(IDocModel server, IIncludedSection includedSection)
		{
			Dictionary<string, bool> flags = GetFlags(includedSection);
			foreach (IDocModel database in server.Members.Select(m => m.Value).OfType<IDocModelCollection>().SelectMany(c => c.Objects)
				.Where(d => d.ObjectType == "Database"))
			{
				((IIncludable)database).Included = GetNearestFlag(database, flags) ?? false;
			}
		}

		/// <summary>
		/// Sets the included state of the properties and members of the objects in the
		/// database's collections by the switches given for them.
		/// </summary>
		public static void ApplyPropertiesIncluded(IDocModel owner, IDocModel database, IIncludedSection includedSection)
		{
			Dictionary<string, bool> flags = GetFlags(includedSection);
			List<IDocModelCollection> collections = new List<IDocModelCollection>();
			DocModelUtils.ExtractCollections(collections, database);
			foreach (IDocModelCollection collection in collections)
			{
				foreach (IDocModel model in collection.Objects)
				{
					foreach (IProperty property in model.Properties.Concat(model.Members))
					{
						IIncludable includable = property as IIncludable;
						bool flag;
						if (includable != null && (flags.TryGetValue(GetKey(collection.Name, property.Name), out flag) || flags.TryGetValue(property.Name, out flag)))
							includable.Included = flag;
					}
				}
			}
		}

		/// <summary>
		/// Adds a section for the model, when it is a collection of objects, and for each such
		/// collection below it.
		/// </summary>
		public static void CreateSectionsToInclude(Dictionary<IDocModelCollection, Section> sections, IDocModel model)
		{
			List<IDocModelCollection> collections = new List<IDocModelCollection>();
			IDocModelCollection own = model as IDocModelCollection;
			if (own != null && own.ObjectsCount > 0)
				collections.Add(own);
			DocModelUtils.ExtractCollections(collections, model);
			foreach (IDocModelCollection collection in collections.Where(c => !sections.ContainsKey(c)))
				sections.Add(collection, new Section(collection));
		}

		/// <summary>
		/// One group of switches per kind of collection: one switch per visible member of its
		/// objects.
		/// </summary>
		public static Property CreateServerSectionsToIncludeProperty(Dictionary<IDocModelCollection, Section> sections)
		{
			List<IProperty> groups = new List<IProperty>();
			foreach (IGrouping<string, IDocModelCollection> group in sections.Keys.GroupBy(c => c.Name))
			{
				List<IProperty> switches = new List<IProperty>();
				foreach (IProperty member in group.First().Objects.First().Members.Where(m => m.Visible))
				{
					IncludablePropertyHolder holder = new IncludablePropertyHolder { Name = member.Name, DisplayName = member.DisplayName };
					holder.AddSource(group);
					switches.Add(holder);
				}
				groups.Add(new Property(group.Key, switches) { DisplayName = group.First().DisplayName });
			}
			return new Property("SectionsToInclude", groups, PresentationType.SelfAuxiliary, true, DocumenterSR.SectionsToInclude);
		}

		/// <summary>
		/// Subscribes the handler to the switches the property holds, at any depth.
		/// </summary>
		public static void SubscribeToPropertyChanged(IProperty property, PropertyChangedEventHandler handler)
		{
			INotifyPropertyChanged notifying = property as INotifyPropertyChanged;
			if (notifying != null)
				notifying.PropertyChanged += handler;
			IEnumerable<IProperty> children = property.Value as IEnumerable<IProperty>;
			if (children != null)
			{
				foreach (IProperty child in children)
					SubscribeToPropertyChanged(child, handler);
			}
		}

		internal static string GetKey(string collectionName, string propertyName)
		{
			return collectionName == null ? propertyName : collectionName + "." + propertyName;
		}

		private static Dictionary<string, bool> GetFlags(IIncludedSection includedSection)
		{
			Dictionary<string, bool> flags = new Dictionary<string, bool>();
			if (includedSection != null)
			{
				foreach (KeyValuePair<string, bool> flag in includedSection)
					flags[flag.Key] = flag.Value;
			}
			return flags;
		}

		private static bool? GetNearestFlag(IDocModel model, Dictionary<string, bool> flags)
		{
			for (; model != null; model = model.Owner)
			{
				bool flag;
				if (flags.TryGetValue(UidHelper.CreateUid(model), out flag))
					return flag;
			}
			return null;
		}

		/// <summary>
		/// Walks the models held by the members of model, and by theirs, each once.
		/// </summary>
		private static void Apply(IDocModel model, Dictionary<string, bool> flags, HashSet<IDocModel> visited)
		{
			if (!visited.Add(model))
				return;
			IIncludable database = model.GetOwnerOfType("Database") as IIncludable;
			bool? included = GetNearestFlag(model, flags) ?? (database != null && !database.Included ? false : (bool?)null);
			IIncludable includable = model as IIncludable;
			if (included.HasValue && includable != null)
				includable.Included = included.Value;
			foreach (IProperty member in model.Members)
			{
				IDocModel single = member.Value as IDocModel;
				IEnumerable<IDocModel> children = single != null ? new[] { single } : member.Value as IEnumerable<IDocModel> ?? Enumerable.Empty<IDocModel>();
				foreach (IDocModel child in children)
					Apply(child, flags, visited);
			}
		}
	}

	/// <summary>
	/// A switch of "Sections to include": the included state of the named property or member of
	/// every object of its source collections. A group of switches holds them as its value.
	/// </summary>
	public class IncludablePropertyHolder : IProperty, INotifyPropertyChanged
	{
		private readonly List<IDocModelCollection> sources = new List<IDocModelCollection>();
		private object value;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public bool Visible
		{
			get { return true; }
		}

		public PresentationType PresentationType
		{
			get { return PresentationType.SectionsToInclude; }
		}

		/// <summary>
		/// The key of the switch in the document's included flags.
		/// </summary>
		public string Key
		{
			get { return SectionToIncludeUtils.GetKey(sources.Select(s => s.Name).Distinct().Count() == 1 ? sources[0].Name : null, Name); }
		}

		/// <summary>
		/// A group's switches; else whether the property is included in any source object.
		/// Setting true or false includes or leaves it out in all of them.
		/// </summary>
		public object Value
		{
			get { return value ?? Targets().Any(t => t.Included); }
			set
			{
				if (value is bool)
				{
					foreach (IIncludable target in Targets())
						target.Included = (bool)value;
				}
				else
					this.value = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
			}
		}

		public void AddSource(IDocModelCollection source)
		{
			sources.Add(source);
		}

		public void AddSource(IEnumerable<IDocModelCollection> sources)
		{
			this.sources.AddRange(sources);
		}

		private IEnumerable<IIncludable> Targets()
		{
			return sources.SelectMany(s => s.Objects).Select(o => (o.GetProperty(Name) ?? o.GetMember(Name)) as IIncludable).Where(t => t != null);
		}
	}
}
