/*
 * Reads file groups into SqlDbFileGroupModel instances, with the query chosen by server version.
 * Before SQL Server 2005 every row comes from sysfilegroups, with type fixed to 'FG' and the
 * default flag taken from status bit 0x10. The inherited Read then sets the name and the database
 * parent.
 */
using System;
using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DatabaseObjectModels;

namespace FileGroupModels
{
	/// <summary>
	/// Retrieves file groups from the database
	/// </summary>
	class FileGroupReader : ExtendedPropertyLoaderBase
	{
		public FileGroupReader()
			: base("File Groups") { }

		public override string GetQuery(string database)
		{
			if (IsUnsupportedServer())
				throw new NotSupportedException();
			else if (!IsAtLeastSqlServer2005())
				return @"SELECT
  groupname AS name,
  'FG' AS type,
   CAST(status & 0x10 as BIT) is_default
FROM
  sysfilegroups";
			else
				return @"SELECT
  name, type, is_default
FROM
  sys.filegroups";
		}

		public override void Read(IDataReader rdr)
		{
			Read(new SqlDbFileGroupModel(new ObjectModelName(Context.NameConverter), GetModelRetriever())
				{
					IsDefault = rdr.GetBoolean(rdr.GetOrdinal("is_default")),
					FileGroupType = Convert(rdr.GetString(rdr.GetOrdinal("type")))
				}, rdr);
		}

		/// <summary>
		/// 'FD' and 'FG' map to their own types; any other code, including null, falls through to
		/// the memory-optimized type.
		/// </summary>
		private SqlDbFileGroupType Convert(string type)
		{
			if (type == "FD")
				return SqlDbFileGroupType.FileStreamDataFilegroup;
			else
          if (type == "FG")
				return SqlDbFileGroupType.DataFilegroup;
			else
				return SqlDbFileGroupType.MemoryOptimizedDataFilegroup;
		}
	}
}
