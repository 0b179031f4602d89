/*
 * Loads the files stored inside SQL Server assemblies and attaches each one to an assembly model
 * already held in the context. BeforeFetch must run first so that the assembly collection is
 * available. GetQuery selects one row per file, ordered by assembly id. Read finds each row's
 * assembly by name, then either sets the file as that assembly's Source or appends it to its Files
 * list.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace AssemblyFiles
{
    internal class AssemblyFilesFetcher : DbObjectReader
    {
        /// <summary>
        /// Kept between Read calls and passed by reference to ModelResolver.FindByName, so whatever
        /// position that lookup leaves behind is reused for the next row.
        /// </summary>
        private int searchIndex;
        private IDescribeModelCollection assemblyCollection;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssemblyFilesFetcher() : base("Assembly Files")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeforeFetch()
        {
            base.BeforeFetch();
            // Read casts the lookup result to SqlAssemblyModel without a null check, so this
            // collection must already contain every assembly the query can name.
            assemblyCollection = Context.GetCollection(this, DbObjectType.Assembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string database = null)
        {
            if (IsSql2005OrLater())
            {
                // When the 2008 template parameter is set, the #if block keeps only user-defined
                // assemblies; otherwise no filter applies.
                return ProcessQueryTemplate("SELECT\r\n  a.assembly_id as object_id,\r\n  a.name as assm_name,\r\n  af.name as file_name,\r\n  af.content,\r\n  af.file_id as id\r\nfrom sys.assembly_files AS af\r\nINNER JOIN sys.assemblies a WITH(NOLOCK) ON a.assembly_id = af.assembly_id\r\n#if(is_2008)#\r\nWHERE a.is_user_defined = 1\r\n#endif#\r\nORDER BY object_id", new[] { Sql2008TemplateParameter() });
            }
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader dr)
        {
            SqlAssemblyModel sqlAssemblyModel = (SqlAssemblyModel) ModelResolver.FindByName(assemblyCollection, dr.GetString(dr.GetOrdinal("assm_name")), ref searchIndex);
            AssemblyFile assemblyFile = new AssemblyFile
            {
                BinarySource = (byte[]) dr.GetValue(dr.GetOrdinal("content")),
                FileName = dr.GetString(dr.GetOrdinal("file_name"))
            };
            // A file_id of 1 becomes the assembly's Source, and any other id goes into Files; for
            // example, file ids 1, 2 and 3 give one Source and two Files entries.
            if (dr.GetInt32(dr.GetOrdinal("id")) == 1)
                sqlAssemblyModel.Source = assemblyFile;
            else
                sqlAssemblyModel.Files.Add(assemblyFile);
        }
    }
}
