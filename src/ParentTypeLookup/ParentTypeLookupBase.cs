/*
 * Lookup base that searches several described collections, one per parent type, each with its own
 * cursor. BeforeFetch must run first: it rebuilds _states from the constructor's type list.
 * FindModelOfType searches a single type, while FindModelAnyType tries every type in key order and
 * returns the first match. Both go through TryFindModel, which moves a type's cursor forward only
 * when a model is found.
 */
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectLookup;
using ModelResolution;

namespace ParentTypeLookup
{
    internal abstract class ParentTypeLookupBase : DbObjectLookupBase
    {
        /// <summary>
        /// Kept in constructor order; duplicate entries would make SortedList.Add in BeforeFetch
        /// throw.
        /// </summary>
        private DbObjectType[] _parentTypes;
        /// <summary>
        /// Keyed and enumerated by DbObjectType value, not by the order the types were given.
        /// </summary>
        private SortedList<DbObjectType, DescribeState> _states;

        /// <summary>
        /// A null parent object type is passed, so AttachToParent documents models with a null
        /// ParentObjectType.
        /// </summary>
        protected ParentTypeLookupBase(string name, params DbObjectType[] parentTypes)
            : base(null, name)
        {
            _parentTypes = parentTypes;
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            // Rebuilt on each fetch, so every cursor starts again at index 0.
            _states = new SortedList<DbObjectType, DescribeState>();
            foreach (DbObjectType parentType in _parentTypes)
            {
                IDescribeModelCollection collection = Context.GetCollection(this, parentType);
                // Types with no collection get no entry; later searches for them return null
                // instead of throwing.
                if (collection != null)
                {
                    _states.Add(parentType, new DescribeState(collection, 0));
                }
            }
        }

        protected override IDbObjectModel FindModel(string name, string schemaName = null)
        {
            // A null childName makes TryFindModel search schema-level models rather than child
            // models.
            return FindModelAnyType(null, name, schemaName);
        }

        protected IDbObjectModel FindModelOfType(DbObjectType type, string childName, string name, string schemaName)
        {
            IDbObjectModel model;
            // The key check comes first because the indexer in TryFindModel throws for a missing
            // type.
            if (!_states.ContainsKey(type) || !TryFindModel(type, childName, name, schemaName, out model))
            {
                return null;
            }
            return model;
        }

        protected IDbObjectModel FindModelAnyType(string childName, string name, string schemaName)
        {
            // The first type in sorted key order that yields a match wins; later types are not
            // searched.
            foreach (KeyValuePair<DbObjectType, DescribeState> pair in _states)
            {
                IDbObjectModel model;
                if (TryFindModel(pair.Key, childName, name, schemaName, out model))
                {
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// The state is a struct, so the advanced cursor is written back into _states; the next
        /// search of the type starts where this one found its model.
        /// </summary>
        private bool TryFindModel(DbObjectType type, string childName, string name, string schemaName, out IDbObjectModel model)
        {
            DescribeState state = _states[type];
            int index = state.Index;
            model = childName == null
                ? ModelResolver.GetSchemaModel(state.Collection, schemaName, name, ref index)
                : ModelResolver.GetChildModel(state.Collection, schemaName, name, childName, ref index);
            // A failed search leaves the stored cursor unchanged, whatever ModelResolver did to
            // the local index; for example, a cursor at 5 stays 5 on a miss and becomes 8 if the
            // model is found at 8.
            if (model != null)
            {
                state.Index = index;
                _states[type] = state;
                return true;
            }
            return false;
        }
    }
}
