using System.Text;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// Makes a model's uid from its own and its owners' types and names, root first, such as
	/// "Root[Project].List[Servers].Server[S]", so that same-named objects under different
	/// owners get different uids.
	/// </summary>
	public static class UidHelper
	{
		public static string CreateUid(IDocModel model)
		{
			StringBuilder uid = new StringBuilder();
			for (IDocModel item = model; item != null; item = item.Owner)
			{
				if (uid.Length > 0)
					uid.Insert(0, '.');
				uid.Insert(0, item.ObjectType + "[" + item.Name + "]");
			}
			return uid.ToString();
		}
	}
}
