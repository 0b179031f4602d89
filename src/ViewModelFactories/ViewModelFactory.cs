/*
 * Chooses the view model class from the model's runtime type and its Name or ObjectType.
 * Collections go to server, database or generic collection view models, and single objects go to
 * database, server or generic object view models.
 */
namespace ViewModelFactories
{
	using CollectionViewModels;
	using ServerViewModels;
	using DatabaseViewModels;
	using Devart.SytaTor.Documenter;
	using System;
	using System.ComponentModel;

	internal class ViewModelFactory : IViewModelFactory
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public INotifyPropertyChanged CreateViewModel(int index, IDocModel model, IIncludedSection includedSection)
		{
			DocModelCollection collection = model as DocModelCollection;
			if (collection != null)
			{
				// Names are matched exactly and case-sensitively; any other collection name falls
				// back to the generic CollectionViewModel.
				if (collection.Name == "Servers")
				{
					return new ServerCollectionViewModel(index, collection, includedSection);
				}
				else if (collection.Name == "UserDatabases" || collection.Name == "SystemDatabases")
				{
					return new DatabaseCollectionViewModel(index, collection, includedSection);
				}
				else
				{
					return new Devart.SytaTor.Documenter.ViewModel.CollectionViewModel(index, collection, includedSection);
				}
			}

			DocModel docModel = model as DocModel;
			if (docModel != null && docModel.ObjectType == "Database")
			{
				return new DatabaseViewModel(index, docModel, includedSection);
			}
			else if (docModel != null && docModel.ObjectType == "Server")
			{
				return new ServerViewModel(index, docModel, includedSection);
			}
			
			if (docModel != null)
			{
				return new Devart.SytaTor.Documenter.ViewModel.ObjectViewModel(index, docModel, includedSection);
			}
			// Reached only when the model is neither a DocModelCollection nor a DocModel. For a
			// null model, GetType throws NullReferenceException instead.
			throw new ArgumentException("Unknown model type " + model.GetType().ToString());
		}
	}
}
