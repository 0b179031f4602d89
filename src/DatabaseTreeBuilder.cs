using System.Linq;
using Devart.Shell;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.ViewModel;

/// <summary>
/// Adds a described database's folders to its tree node: a node per collection that holds
/// objects, below or in it, with a node per object; empty folders are left out.
/// </summary>
internal class DatabaseTreeBuilder : IDatabaseTreeBuilder
{
    public void Build(TreeNodeViewModel node, IDocModel database)
    {
        foreach (DocModelCollection collection in database.Members.Select(m => m.Value).OfType<DocModelCollection>())
        {
            TreeNodeViewModel folder = new TreeNodeViewModel(collection.DisplayName, true) { DocModel = collection, Checked = collection.Included, ImageIndex = ServiceManager.Images.GetImageIndex(collection.ImageId) };
            Build(folder, collection);
            foreach (DocModel model in collection.Objects.OfType<DocModel>())
                folder.Nodes.Add(new TreeNodeViewModel(model.DisplayName, false) { DocModel = model, Checked = model.Included, ImageIndex = ServiceManager.Images.GetImageIndex(model.ImageId) });
            if (folder.Nodes.Count > 0)
                node.Nodes.Add(folder);
        }
    }
}
