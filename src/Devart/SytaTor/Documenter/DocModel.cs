using System.Collections.Generic;
using System.Linq;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// A documented object: its properties (shown as name and value) and its members (sections
	/// such as columns, scripts and child collections). Name and Owner are kept as the invisible
	/// properties "Name" and "Owner", so builders can show the name and collections can set the
	/// owner through GetProperty.
	/// </summary>
	public class DocModel : IDocModel, IIncludable
	{
		private readonly List<IProperty> properties = new List<IProperty>();
		private readonly List<IProperty> members = new List<IProperty>();
		private readonly string objectType;
		private string displayName;

		public DocModel(string objectType)
		{
			this.objectType = objectType;
			Included = true;
			properties.Add(new Property("Name", null, false));
			properties.Add(new Property("Owner", null, false));
		}

		public string ObjectType
		{
			get { return objectType; }
		}

		public string Name
		{
			get { return (string)GetProperty("Name").Value; }
			set { GetProperty("Name").Value = value; }
		}

		/// <summary>
		/// The name when no display name is set.
		/// </summary>
		public string DisplayName
		{
			get { return displayName ?? Name; }
			set { displayName = value; }
		}

		public IDocModel Owner
		{
			get { return (IDocModel)GetProperty("Owner").Value; }
			set { GetProperty("Owner").Value = value; }
		}

		public int ImageId { get; set; }

		public bool Included { get; set; }

		public IEnumerable<IProperty> Properties
		{
			get { return properties; }
		}

		public IEnumerable<IProperty> Members
		{
			get { return members; }
		}

		public DocModel AddProperty(IProperty property)
		{
			properties.Add(property);
			return this;
		}

		public void InsertProperty(int index, IProperty property)
		{
			properties.Insert(index, property);
		}

		/// <summary>
		/// A model held by the member and owned by nobody yet becomes owned by this one.
		/// </summary>
		public DocModel AddMember(IProperty property)
		{
			InsertMember(members.Count, property);
			return this;
		}

		public void InsertMember(int index, IProperty property)
		{
			DocModel model = property.Value as DocModel;
			if (model != null && model.Owner == null)
				model.Owner = this;
			members.Insert(index, property);
		}

		void IDocModel.AddProperty(IProperty property)
		{
			AddProperty(property);
		}

		void IDocModel.AddMember(IProperty property)
		{
			AddMember(property);
		}

		public IProperty GetProperty(string name)
		{
			return properties.FirstOrDefault(p => p.Name == name);
		}

		public IProperty GetMember(string name)
		{
			return members.FirstOrDefault(p => p.Name == name);
		}

		/// <summary>
		/// Moves this model's content into target, which takes the place of this model: the models
		/// its members hold that were owned by this one are owned by target afterwards. Whether
		/// target is included stays as it is.
		/// </summary>
		public void TransferTo(DocModel target)
		{
			target.properties.Clear();
			target.properties.AddRange(properties);
			target.members.Clear();
			target.members.AddRange(members);
			target.displayName = displayName;
			target.ImageId = ImageId;
			foreach (IProperty member in members)
			{
				IEnumerable<IDocModel> children = member.Value is IDocModel ? new[] { (IDocModel)member.Value } : member.Value as IEnumerable<IDocModel> ?? new IDocModel[0];
				foreach (DocModel child in children.OfType<DocModel>())
				{
					if (child.Owner == this)
						child.Owner = target;
				}
			}
		}
	}
}
