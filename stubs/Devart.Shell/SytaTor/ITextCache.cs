// Stand-in for the product family's text cache contract: long texts (scripts, module bodies)
// kept out of the models, keyed by the object they belong to.
namespace Devart.SytaTor
{
	public interface ITextCache
	{
		void AddObject(object key, string text);
		string GetObjectText(object key);
		void Clear();
	}
}
