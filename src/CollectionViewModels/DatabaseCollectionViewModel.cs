/*
 * Builds and binds the "SectionsToInclude" option tree for a view model over a database
 * collection. FillSectionsToInclude gathers sections from the collections held by this
 * collection's objects. CreateSectionsProperty then builds a separate sample Project/Server model
 * with ServerDocumentBuilder to get database-level section prototypes, and ties each option to
 * every real or sample collection that offers it. The finished property is wired to
 * OnPropertyChanged and added as a member. BindModel later finds that member by name and binds it.
 */
namespace CollectionViewModels
{
	using Devart.SytaTor;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SectionToInclude;
	using Devart.SytaTor.Documenter.ViewModel;
	using Devart.SytaTor.SqlServer;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using ServerDocumenter;

	/// <summary>
	/// View model for the "UserDatabases" and "SystemDatabases" collections, as chosen by
	/// ViewModelFactory.
	/// </summary>
	internal class DatabaseCollectionViewModel: CollectionViewModel
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DatabaseCollectionViewModel(int index, IDocModel model, IIncludedSection includedSection)
			: base(index, model, includedSection)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void BindModel(DataBinding binding)
		{
			// Ordinary members are bound first, then the section options are bound on top of them.
			base.BindMembers(binding);

			// The member exists only once FillSectionsToInclude has added it; the null check skips
			// binding otherwise.
			IProperty sectionsToInclude = this.GetMember("SectionsToInclude");
			if (sectionsToInclude != null)
			{
				BindSectionsToInclude(binding, (IEnumerable<IProperty>)sectionsToInclude.Value);
			}
		}

		/// <summary>
		/// The model is either a database collection (its name is reused to find the matching
		/// sample collection) or a server-style model whose "SystemDatabases" and "UserDatabases"
		/// members hold the collections to target.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Devart.SytaTor.Documenter.Property CreateSectionsProperty(Dictionary<IDocModelCollection, Section> sections, DocModel model, IIncludedSection includedSection)
		{
			List<IProperty> properties = new List<IProperty>(10);

			bool isCollection = model is DocModelCollection;
			Dictionary<IDocModelCollection, Section> databaseSections = new Dictionary<IDocModelCollection, Section>();
			// The sample tree needs a root so that ApplyPropertiesIncluded below has a parent to
			// resolve the included settings against.
			DocModel root = new DocModel("Root");
			root.Name = "Project";
			DocModel server = (DocModel)new ServerDocumentBuilder(null, null).Build(root);
			// For a collection the server name comes from its owning server; otherwise the model
			// itself supplies the name.
			server.Name = isCollection ? model.GetServer().Name : model.Name;
			List<IDocModel> servers = new List<IDocModel>();
			servers.Add(server);
			DocModelCollection serverCollection = new DocModelCollection();
			serverCollection.Name = "Servers";
			// The sample server is placed under a "Servers" collection on the root, so the sample
			// tree has the same shape as a real project.
			serverCollection.AddObjects(servers, Devart.SytaTor.DocumenterSR.Servers, PresentationType.CollapsedObject, false);
			root.AddMember(new Devart.SytaTor.Documenter.Property("Servers", serverCollection, false));
			IDocModel[] databases = null;
			if (isCollection)
			{
				// The sample server member named like the model gives one sample database; First
				// throws if that sample collection is empty.
				databases = new IDocModel[] { ((DocModelCollection)(server.GetMember(model.Name).Value)).Objects.First() };
			}
			else
			{
				// A server-level model gets one sample database from each of the two database
				// collections.
				databases = new IDocModel[]
				{
					((DocModelCollection)(server.GetMember("SystemDatabases").Value)).Objects.First(),
					((DocModelCollection)(server.GetMember("UserDatabases").Value)).Objects.First()
				};
			}

			foreach (IDocModel database in databases)
			{
				// Included settings are applied to each sample database before its sections are
				// read, so the recorded sections reflect them.
				SectionToIncludeUtils.ApplyPropertiesIncluded((IDocModel)root, (IDocModel)(DocModel)database, includedSection);
				SectionToIncludeUtils.CreateSectionsToInclude(databaseSections, database);
			}
			// Order of targets: real section collections, then sample ones, then the model's own
			// database collection or collections.
			List<IDocModelCollection> targetCollections = new List<IDocModelCollection>(sections.Keys);
			targetCollections.AddRange(databaseSections.Keys);
			if (isCollection)
			{
				targetCollections.Add((IDocModelCollection)model);
			}
			else
			{
				targetCollections.Add((IDocModelCollection)model.GetMember("SystemDatabases").Value);
				targetCollections.Add((IDocModelCollection)model.GetMember("UserDatabases").Value);
			}

			// Description and SqlScript each become a single shared option, linked to every target
			// collection whose first object has that name.
			properties.Add(CreateIncludableProperty(targetCollections, "Description", SqlDocumenterSR.PropertyNameDescription));
			properties.Add(CreateIncludableProperty(targetCollections, "SqlScript", DocumenterSR.PropertyNameSqlScript));

			// These two names are kept out of the per-collection options so they are not listed
			// twice.
			string[] excludedNames = { "Description", "SqlScript" };
			// Grouping by name merges same-named sample collections (for example one from a system
			// and one from a user sample database) into one option.
			foreach (IGrouping<string, IDocModelCollection> group in databaseSections.Keys.GroupBy(collection => collection.Name))
			{
				properties.Add(CreateCollectionSectionProperty(sections, group, excludedNames));
			}

			return new Devart.SytaTor.Documenter.Property("SectionsToInclude", properties, PresentationType.SelfAuxiliary, true, DocumenterSR.SectionsToInclude);
		}

		/// <summary>
		/// Looks only at member values that are DocModelCollection instances; other members are
		/// skipped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void FillSectionsToInclude()
		{
			Dictionary<IDocModelCollection, Section> sections = new Dictionary<IDocModelCollection, Section>();
			foreach (IDocModel obj in this.Objects)
			{
				foreach (IProperty member in obj.Members)
				{
					DocModelCollection collection = member.Value as DocModelCollection;
					if (collection != null)
					{
						SectionToIncludeUtils.CreateSectionsToInclude(sections, collection);
					}
				}
			}

			Devart.SytaTor.Documenter.Property property = CreateSectionsProperty(sections, this.Model, this.IncludedSection);
			// Any change to an option in the tree raises OnPropertyChanged on this view model.
			SectionToIncludeUtils.SubscribeToPropertyChanged(property, new PropertyChangedEventHandler(OnPropertyChanged));
			this.AddMember(property);
		}

		/// <summary>
		/// The first collection in the group serves as the prototype. Every option is linked to all
		/// grouped sample collections plus any real collection with the same name.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static Devart.SytaTor.Documenter.Property CreateCollectionSectionProperty(Dictionary<IDocModelCollection, Section> sections, IGrouping<string, IDocModelCollection> protoTypeGroup, string[] excludedNames)
		{
			IDocModelCollection prototype = protoTypeGroup.First();

			List<IProperty> members = new List<IProperty>();
			List<IDocModelCollection> sources = new List<IDocModelCollection>(sections.Count);
			sources.AddRange(protoTypeGroup);
			foreach (KeyValuePair<IDocModelCollection, Section> section in sections)
			{
				if (section.Key.Name == protoTypeGroup.Key)
				{
					sources.Add(section.Key);
				}
			}

			// Options are read from the prototype's first object; First throws if the prototype
			// has no objects.
			IDocModel firstObject = prototype.Objects.First();
			foreach (IProperty member in firstObject.Members)
			{
				if (member.Visible && !excludedNames.Contains(member.Name))
				{
					IncludablePropertyHolder holder = new IncludablePropertyHolder()
					{
						Name = member.Name,
						DisplayName = member.DisplayName
					};
					holder.AddSource(sources);
					members.Add(holder);
				}
			}

			List<IProperty> properties = new List<IProperty>();
			IncludablePropertyHolder propertiesHolder = new IncludablePropertyHolder()
			{
				DisplayName = DocumenterSR.Properties,
				Name = "Properties",
				Value = properties
			};

			propertiesHolder.AddSource(sources);
			// Visible, non-excluded properties go into a nested "Properties" option rather than
			// sitting beside the members.
			foreach (IProperty property in firstObject.Properties)
			{
				if (property.Visible && !excludedNames.Contains(property.Name))
				{
					IncludablePropertyHolder propertyHolder = new IncludablePropertyHolder()
					{
						Name = property.Name,
						DisplayName = property.DisplayName
					};
					propertyHolder.AddSource(sources);
					properties.Add(propertyHolder);
				}
			}

			// If every property is hidden or excluded, no empty "Properties" node is added.
			if (properties.Count > 0)
			{
				members.Add(propertiesHolder);
			}

			return new Devart.SytaTor.Documenter.Property(prototype.Name, members)
			{
				DisplayName = prototype.DisplayName
			};
		}

		/// <summary>
		/// Returns a holder that has a source for each collection whose first object has a property
		/// or member called name. Empty collections are skipped, so the holder can end up with no
		/// sources.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static IProperty CreateIncludableProperty(List<IDocModelCollection> targetCollections, string name, string displayName)
		{
			IncludablePropertyHolder holder = new IncludablePropertyHolder()
			{
				DisplayName = displayName,
				Name = name
			};

			foreach (IDocModelCollection collection in targetCollections)
			{
				IDocModel firstObject = collection.Objects.FirstOrDefault<IDocModel>();
				if (firstObject != null)
				{
					if (firstObject.GetProperty(name) != null || firstObject.GetMember(name) != null)
						holder.AddSource(collection);
				}
			}

			return holder;
		}
	}
}
