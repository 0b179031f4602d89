using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Documenter.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace ForeignKeyColumns
{
    /// <summary>
    /// Adds to each foreign key its columns (FK_ReferencesColumn) and, in the same order, the
    /// columns of the referenced table they refer to (FK_ReferencedColumn).
    /// </summary>
    internal class ForeignKeyColumnReader : DbObjectReader
    {
        private IDescribeModelCollection keys;
        private int position;

        public ForeignKeyColumnReader()
            : base("Foreign Key Columns")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            keys = Context.GetCollection(this, DbObjectType.Table | DbObjectType.ForeignKey);
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new System.NotSupportedException();
            }
            return PreprocessQuery(Queries.ForeignKeyColumns, new KeyValuePair<string, object>[] { IsBackupParameter() });
        }

        public override void Read(IDataReader reader)
        {
            ForeignKeyModel key = ModelResolver.GetChildModel(keys, reader.GetString(reader.GetOrdinal("schema_name")),
                reader.GetString(reader.GetOrdinal("table_name")), reader.GetString(reader.GetOrdinal("foreign_key")), ref position) as ForeignKeyModel;
            if (key != null)
            {
                AddRef(key, reader.GetString(reader.GetOrdinal("column_name")), DbObjectType.Column, "FK_ReferencesColumn");
                IDbObjectReference table = key.TargetTable;
                key.AddReference(new DbObjectReference
                {
                    Name = reader.GetString(reader.GetOrdinal("referenced_column_name")),
                    Type = DbObjectType.Column,
                    Description = "FK_ReferencedColumn",
                    Parent = new DbObjectReference { Name = table.Name, Type = table.Type, Parent = table.Parent }
                });
            }
        }
    }
}
