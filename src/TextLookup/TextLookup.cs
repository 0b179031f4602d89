/*
 * Delegate type that supplies or rewrites text for an index through a ref parameter.
 */
namespace TextLookup
{
	internal delegate void TextLookupHandler(int index, ref string text);
}
