/*
 * Lookup base for parents of a single type, with one collection and one cursor shared by all
 * lookups. BeforeFetch must run first: it loads the ParentObjectType collection and resets the
 * cursor to zero. FindModel searches schema-qualified or name-only depending on schemaName, and
 * FindChildModel searches children of a schema object.
 */
using Devart.SytaTor;
using DbObjectLookup;
using ModelResolution;

namespace ServerObjectLookup
{
    internal abstract class ServerObjectLookupBase : DbObjectLookupBase
    {
        /// <summary>
        /// One cursor is shared by FindModel and FindChildModel, so mixing the two calls moves the
        /// same position.
        /// </summary>
        private DescribeState _state;

        protected ServerObjectLookupBase(DbObjectType parentObjectType, string name)
            : base(parentObjectType, name)
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            _state = new DescribeState(Context.GetCollection(this, ParentObjectType), 0);
        }

        protected override IDbObjectModel FindModel(string name, string schemaName = null)
        {
            if (schemaName != null)
            {
                // Passing the field itself by ref lets ModelResolver advance the stored cursor
                // directly, with no copy to write back.
                return ModelResolver.GetSchemaModel(_state.Collection, schemaName, name, ref _state.Index);
            }
            return ModelResolver.GetModel(_state.Collection, name, ref _state.Index);
        }

        protected IDbObjectModel FindChildModel(string childName, string name, string schemaName)
        {
            return ModelResolver.GetChildModel(_state.Collection, schemaName, name, childName, ref _state.Index);
        }
    }
}
