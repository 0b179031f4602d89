using System.Collections.Generic;
using Devart.SytaTor.Documenter.SectionToInclude;
using DocumenterHelpers;

namespace Devart.SytaTor.Documenter.ViewModel
{
	/// <summary>
	/// The preview's view of a collection: its objects, and the "Sections to include" switches
	/// that subclasses add when the view is made.
	/// </summary>
	public class CollectionViewModel : ObjectViewModel
	{
		public CollectionViewModel(int index, IDocModel model, IIncludedSection includedSection)
			: base(index, model, includedSection)
		{
			FillSectionsToInclude();
		}

		public IEnumerable<IDocModel> Objects
		{
			get { return ((IDocModelCollection)Model).Objects; }
		}

		protected virtual void FillSectionsToInclude()
		{
		}

		/// <summary>
		/// Binds each switch, at any depth, to the page's toggle of it.
		/// </summary>
		protected void BindSectionsToInclude(DataBinding binding, IEnumerable<IProperty> sections)
		{
			foreach (IProperty section in sections)
			{
				if (section is IncludablePropertyHolder && section.Value is bool)
					binding.BindToggle(section, DocumenterNames.GetPropertyKey(section), "Value");
				IEnumerable<IProperty> children = section.Value as IEnumerable<IProperty>;
				if (children != null)
					BindSectionsToInclude(binding, children);
			}
		}
	}
}
