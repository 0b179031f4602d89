/*
 * Identifies a database object by type and name so it can serve as a hash key; two keys are equal
 * when both strings match exactly, by case-sensitive ordinal comparison.
 */
using System.Diagnostics;

namespace DependencyModel
{
    [DebuggerDisplay("{ObjectType}: {Name}")]
    internal class DbObjectKey
    {
        public string ObjectType;

        public string Name;

        public override bool Equals(object obj)
        {
            DbObjectKey other = (DbObjectKey)obj;

            return other != null && (ObjectType.Equals(other.ObjectType) && Name.Equals(other.Name));
        }

        public override int GetHashCode()
        {
            // Concatenation lets ("AB","C") and ("A","BC") share a hash, yet Equals still keeps
            // them apart.
            return (ObjectType + Name).GetHashCode();
        }
    }
}
