using System.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;

namespace DatabaseReaders
{
    /// <summary>
    /// Reads the files of the database being described. Sizes come in 8 KB pages and are kept
    /// in KB; a growth in percent keeps its unit, an unlimited maximum size is left unset.
    /// </summary>
    internal class DatabaseFileReader : DbObjectReader
    {
        public DatabaseFileReader()
            : base("Database Files")
        {
        }

        public override string GetQuery(string database)
        {
            return IsSqlServer2005() ? Queries.File : Queries.Files2000;
        }

        public override void Read(IDataReader reader)
        {
            SqlDbFileModel model = new SqlDbFileModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            model.FileName = reader.Get<string>("physical_name", null);
            model.FileType = reader.Get("type", 0) == 1 ? FileType.LOG : FileType.ROWS;
            model.Size = new UnitByte(reader.Get("size", 0) * 8L, "KB");
            int used = reader.Get("usedsize", -1);
            model.UsedSize = used < 0 ? (UnitByte?)null : new UnitByte(used * 8L, "KB");
            int maxSize = reader.Get("max_size", -1);
            model.MaxSize = maxSize < 0 ? (UnitByte?)null : new UnitByte(maxSize * 8L, "KB");
            int growth = reader.Get("growth", 0);
            model.Filegrowth = reader.Get("is_percent_growth", false) ? new UnitByte(growth, "%") : new UnitByte(growth * 8L, "KB");
            Context.AddModel(this, model);
        }
    }
}
