using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.SytaTor.Documenter.SectionToInclude;
using DocumenterHelpers;

namespace Devart.SytaTor.Documenter.ViewModel
{
	/// <summary>
	/// The preview's view of a model: the model's properties and members, and members of the
	/// view's own; its included switches are bound to the page's toggles. A switch of "Sections
	/// to include" that changes is recorded in the document's included flags.
	/// </summary>
	public class ObjectViewModel : IDocModel, IBindable, INotifyPropertyChanged
	{
		private readonly List<IProperty> members;

		public ObjectViewModel(int index, IDocModel model, IIncludedSection includedSection)
		{
			Model = (DocModel)model;
			IncludedSection = includedSection;
			members = new List<IProperty>(model.Members);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public DocModel Model { get; private set; }

		public IIncludedSection IncludedSection { get; private set; }

		public string Name
		{
			get { return Model.Name; }
		}

		public string ObjectType
		{
			get { return Model.ObjectType; }
		}

		public IDocModel Owner
		{
			get { return Model.Owner; }
		}

		public string DisplayName
		{
			get { return Model.DisplayName; }
		}

		public int ImageId
		{
			get { return Model.ImageId; }
		}

		public IEnumerable<IProperty> Properties
		{
			get { return Model.Properties; }
		}

		public IEnumerable<IProperty> Members
		{
			get { return members; }
		}

		public void AddProperty(IProperty property)
		{
			Model.AddProperty(property);
		}

		/// <summary>
		/// Adds a member to the view only; the model keeps its own.
		/// </summary>
		public void AddMember(IProperty property)
		{
			members.Add(property);
		}

		public IProperty GetProperty(string name)
		{
			return Model.GetProperty(name);
		}

		public IProperty GetMember(string name)
		{
			return members.FirstOrDefault(m => m.Name == name);
		}

		public virtual void BindModel(DataBinding binding)
		{
			BindMembers(binding);
		}

		protected void BindMembers(DataBinding binding)
		{
			foreach (IIncludable includable in Properties.Concat(members).OfType<IIncludable>())
				binding.BindToggle(includable, DocumenterNames.GetIncludableKey(includable), "Included");
		}

		protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IncludablePropertyHolder holder = sender as IncludablePropertyHolder;
			if (holder != null && holder.Value is bool && IncludedSection != null)
				IncludedSection.AddIncluded(holder.Key, (bool)holder.Value);
			PropertyChanged?.Invoke(this, e);
		}
	}
}
