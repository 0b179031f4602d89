/*
 * Base for readers that must find an already-described parent model before they can link a new
 * model to it. Subclasses supply FindModel. AttachToParent calls it, then copies the parent's root
 * UID and own UID onto the child, sets the child's Parent reference and adds the child as
 * documentation under ParentObjectType. DescribeState pairs a described collection with a search
 * cursor that subclasses keep between lookups.
 */
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectReaders;

namespace DbObjectLookup
{
    internal abstract class DbObjectLookupBase : DbObjectReader
    {
        protected readonly DbObjectType ParentObjectType;

        /// <summary>
        /// Given a null schemaName, implementations search without a schema; each subclass decides
        /// how its cursor moves.
        /// </summary>
        protected abstract IDbObjectModel FindModel(string name, string schemaName = null);

        protected DbObjectLookupBase(DbObjectType parentObjectType, string name)
            : base(name)
        {
            ParentObjectType = parentObjectType;
        }

        protected void AttachToParent(IDbObjectModel model, string schemaName, string name)
        {
            // If no parent is found, the model is left unattached and is not added to
            // documentation at all.
            IDbObjectModel parent = FindModel(name, schemaName);
            if (parent != null)
            {
                model.RootUID = parent.RootUID;
                model.ParentUID = parent.UID;
                model.Parent = GetObjectReference(schemaName, name, parent.Type, null);
                AddDocumentation(model, ParentObjectType);
            }
        }

        /// <summary>
        /// A value type, so a copy taken from a collection or field must be written back, or the
        /// advanced Index is lost.
        /// </summary>
        protected struct DescribeState
        {
            public int Index;
            public IDescribeModelCollection Collection;

            public DescribeState(IDescribeModelCollection collection, int index = 0)
            {
                Collection = collection;
                Index = index;
            }
        }
    }
}
