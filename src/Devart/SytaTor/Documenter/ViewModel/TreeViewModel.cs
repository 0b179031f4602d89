/*
 * Groups the cover page node and the servers page node of a tree.
 */
namespace Devart.SytaTor.Documenter.ViewModel
{
	public class TreeViewModel
	{
		public TreeNodeViewModel CoverPage { get; set; }
		public TreeNodeViewModel ServersPage { get; set; }

		/// <summary>
		/// ServersPage must be set before this is read, since Nodes is read from it directly.
		/// </summary>
		public System.Collections.Generic.IEnumerable<TreeNodeViewModel> Servers => ServersPage.Nodes;
	}
}
