/*
 * Base class for readers of objects that live in a schema. BeforeFetch loads the schema collection
 * once per fetch. Subclasses call AttachToSchema for each row to give the model its schema and
 * name parts, parent it to the schema and add it.
 */
using DbObjectReaders;
using ModelResolution;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Repository;
using System.Runtime.CompilerServices;

namespace SchemaScopedReport
{
    internal abstract class MetadataLoaderBase : DbObjectReader
    {
        private IDescribeModelCollection schemas;
        /// <summary>
        /// Search position that FindByName receives by ref. It is shared by every AttachToSchema
        /// call within a fetch.
        /// </summary>
        private int schemaIndex;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MetadataLoaderBase(string name) : base(name)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeforeFetch()
        {
            // The schema collection is loaded after the base setup, so AttachToSchema cannot be
            // used until this method has run.
            base.BeforeFetch();
            schemas = Context.GetCollection(this, DbObjectType.Schema);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AttachToSchema(IDbObjectModel model, string schemaName, DbObjectType objectType = null)
        {
            IDbObjectModel schema = ModelResolver.FindByName(schemas, schemaName, ref schemaIndex);
            // When the schema is not found, the model is neither named nor added.
            if (schema != null)
            {
                model.ModelName.Parts.Add("schema", schemaName);
                // The name part is taken from model.Name, so callers must set Name before calling
                // this method.
                model.ModelName.Parts.Add("name", model.Name);
                model.RootUID = model.ParentUID = schema.UID;
                model.Parent = CreateReference(schema.Name, DbObjectType.Schema, null);
                AddModel(model, objectType);
            }
        }
    }
}
