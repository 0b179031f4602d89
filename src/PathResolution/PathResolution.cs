/*
 * Delegate type that maps a full path string to a DocumentItem.
 */
namespace PathResolution
{
	internal delegate DocumentItem PathResolver(string fullPath);
}
