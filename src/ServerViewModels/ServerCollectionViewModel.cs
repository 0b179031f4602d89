/*
 * View model for the "Servers" collection. FillSectionsToInclude collects sections from this view
 * model itself. Only if any are found does it add a "SectionsToInclude" member, built by
 * SectionToIncludeUtils and wired to OnPropertyChanged. BindModel binds just that member.
 */
namespace ServerViewModels
{
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.SectionToInclude;
	using Devart.SytaTor.Documenter.ViewModel;
	using System.Collections.Generic;
	using System.ComponentModel;

	internal class ServerCollectionViewModel : CollectionViewModel
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ServerCollectionViewModel(int index, IDocModel model, IIncludedSection includedSection)
			: base(index, model, includedSection)
		{
		}

		/// <summary>
		/// Unlike DatabaseCollectionViewModel, this does not call base.BindMembers; only the
		/// section options are bound.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void BindModel(DataBinding binding)
		{
			IProperty sectionsToInclude = this.GetMember("SectionsToInclude");
			if (sectionsToInclude != null)
			{
				BindSectionsToInclude(binding, (IEnumerable<IProperty>)sectionsToInclude.Value);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void FillSectionsToInclude()
		{
			Dictionary<IDocModelCollection, Section> sections = new Dictionary<IDocModelCollection, Section>();
			SectionToIncludeUtils.CreateSectionsToInclude(sections, (IDocModel)this);
			// With no sections no member is added, and BindModel's lookup then finds nothing to
			// bind.
			if (sections.Count > 0)
			{
				Devart.SytaTor.Documenter.Property property = SectionToIncludeUtils.CreateServerSectionsToIncludeProperty(sections);
				SectionToIncludeUtils.SubscribeToPropertyChanged((IProperty)property, new PropertyChangedEventHandler(OnPropertyChanged));
				this.AddMember((IProperty)property);
			}
		}
	}
}
