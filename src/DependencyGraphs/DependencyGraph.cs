/*
 * Stores a directed graph as two adjacency maps kept in step: _targets maps each dependent to the
 * objects it depends on, and _sources maps each source to the objects that depend on it.
 * AddDependency writes to both maps, so GetDependencies and GetDependents are each a single
 * lookup. A node that was never added yields an empty list rather than null.
 */
using System.Collections.Generic;

namespace DependencyGraphs
{
    internal class DependencyGraph<T>
    {
        private Dictionary<T, HashSet<T>> _targets;
        private Dictionary<T, HashSet<T>> _sources;

        public DependencyGraph()
        {
            this._targets = new Dictionary<T, HashSet<T>>();
            this._sources = new Dictionary<T, HashSet<T>>();
        }

        public void AddDependency(T sourceObject, T dependentObject)
        {
            // Repeating an edge adds nothing, because both sides are hash sets. Node identity
            // rests on T's Equals and GetHashCode.
            HashSet<T> set = null;

            if (_targets.ContainsKey(dependentObject))
            {
                set = _targets[dependentObject];
            }
            else
            {
                set = new HashSet<T>();
                _targets.Add(dependentObject, set);
            }
            set.Add(sourceObject);

            if (_sources.ContainsKey(sourceObject))
            {
                set = _sources[sourceObject];
            }
            else
            {
                set = new HashSet<T>();
                _sources.Add(sourceObject, set);

            }
            set.Add(dependentObject);
        }

        public void Clear()
        {
            _targets.Clear();
            _sources.Clear();
        }

        public IEnumerable<T> GetDependencies(T obj)
        {
            // The stored set itself is returned, so it shows edges added later.
            return _targets.ContainsKey(obj) ? _targets[obj] : new List<T>();
        }

        public IEnumerable<T> GetDependents(T obj)
        {
            return _sources.ContainsKey(obj) ? _sources[obj] : new List<T>();
        }
    }
}
