using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;
using ModelResolution;

namespace StatisticsColumnModels
{
	class StatisticsColumnsReader : DbObjectReader
	{
		private readonly DbObjectType _parentType;
		private IDescribeModelCollection _stats;
		private int _position;
		public StatisticsColumnsReader(DbObjectType parentType)
			: base("Statistics Columns of " + parentType.ToString())
		{
			_parentType = parentType;
		}

		public override void BeforeFetch()
		{
			base.BeforeFetch();

			_stats = Context.GetCollection(this, _parentType | DbObjectType.Statistic);
		}

		public override string GetQuery(string options)
		{
			string query = @"SELECT
    USER_NAME(o.uid) AS schema_name
  , o.name AS object_name
  , s.name AS statistic_name
  , c.name column_name
FROM
  dbo.sysobjects AS o WITH(NOLOCK)
INNER JOIN
  dbo.sysindexes AS s WITH(NOLOCK)
  ON (s.indid > 0 AND indid < 255) AND (s.id = o.id)
INNER JOIN
  dbo.sysindexkeys AS ik WITH(NOLOCK)
  ON ik.indid = CAST(s.indid AS int) AND ik.id = s.id
INNER JOIN
  dbo.syscolumns AS c WITH(NOLOCK)
  ON c.id = ik.id and c.colid = ik.colid
WHERE OBJECTPROPERTY(o.id, 'IsMSShipped') = 0 AND RTRIM(o.type) = {0}
ORDER BY
  schema_name,
  object_name,
  statistic_name,
  c.colid";

			if (IsAtLeastSqlServer2005())
				query =  Parameterized(@"SELECT
    schema_name
  , o.name AS object_name
  , s.name AS statistic_name
  , c.name AS column_name
FROM (
  SELECT 
      object_id
    , name
    , SCHEMA_NAME(schema_id) AS schema_name
  FROM sys.objects o WITH (NOLOCK)
  WHERE is_ms_shipped = 0
#if(is_backup)#
    AND RTRIM(type) = {0}
#else#
    AND type = {0}
#endif#
  ) o
JOIN sys.stats s WITH(NOLOCK) ON s.object_id = o.object_id
JOIN sys.stats_columns sc WITH(NOLOCK) ON sc.stats_id = s.stats_id AND sc.object_id = s.object_id
JOIN sys.columns c WITH(NOLOCK) ON o.object_id = c.object_id AND c.column_id = sc.column_id
ORDER BY
  schema_name,
  object_name,
  statistic_name,
  sc.stats_column_id", IncludeIsBackup());
							   
			return string.Format(query,ConvertDbObjectType(_parentType));
		}

		public override void Read(IDataReader rdr)
		{
			string schemaName = rdr.GetString(rdr.GetOrdinal("schema_name"));
			string parentName = rdr.GetString(rdr.GetOrdinal("object_name"));
			string name = rdr.GetString(rdr.GetOrdinal("statistic_name"));
			string columnName = rdr.GetString(rdr.GetOrdinal("column_name"));
			IDbObjectModel statistic = ModelResolver.FindObjectModel(_stats, schemaName, parentName, name, ref _position);
			if (statistic != null)
				AddReferenceUID(statistic, columnName, DbObjectType.Column, "TargetColumns");
		}
	}
	
}
