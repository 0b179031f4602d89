// Stand-in for the product family's database object model contract: an object read from a
// database, of a kind that picks the builder of its documentation.
namespace Devart.SytaTor.Repository
{
	public interface IDbObjectModel
	{
		DbObjectType Type { get; }
	}
}
