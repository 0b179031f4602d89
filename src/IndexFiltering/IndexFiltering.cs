/*
 * Delegate type for a predicate that accepts or rejects an item by integer index.
 */
using DevExpress.XtraEditors;

namespace IndexFiltering
{
	internal delegate bool IndexFilter(int index);
}
