using System;
using System.Text;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ServerObjectLookup;
using ModelResolution;

namespace StatisticsModels
{
	class StatisticsReader : ServerObjectLookupBase
	{
		public StatisticsReader(DbObjectType parentType)
			: base(parentType, "Statistics of " + parentType.ToString() ){}

		public override string GetQuery(string options)
		{
			string query = @"SELECT
  USER_NAME(o.uid) AS schema_name,
  o.name AS parent_name,
  s.name AS statistic_name,
  CAST(s.status & 16777216 AS bit) AS no_recompute,
  INDEXPROPERTY(s.id, s.name, 'IsStatistics') AS is_user_created,
  INDEXPROPERTY(s.id, s.name, 'IsAutoStatistics') AS is_auto
FROM
  dbo.sysobjects AS o WITH(NOLOCK)
INNER JOIN
  dbo.sysindexes AS s WITH(NOLOCK)
  ON (s.indid > 0 AND indid < 255) AND (s.id = o.id)
WHERE RTRIM(o.type) = {0}
ORDER BY USER_NAME(o.uid), o.name, s.name";

			if (IsAtLeastSqlServer2005())
				query = Parameterized(@"SELECT
    schema_name
  , o.name AS parent_name
  , s.name AS statistic_name
  , s.no_recompute AS no_recompute
  , s.user_created AS is_user_created
  , STATS_DATE(s.object_id, s.stats_id) AS last_updated
#if(is_2008)#
  , s.filter_definition AS filter_definition
#endif#
#if(is_2014)#
  , s.is_incremental
#endif#
FROM (
  SELECT
      object_id
    , name
    , SCHEMA_NAME(schema_id) AS schema_name
  FROM sys.objects WITH (NOLOCK)
  WHERE is_ms_shipped = 0 AND RTRIM(type) = {0}
  ) o
JOIN sys.stats s WITH(NOLOCK) ON s.object_id = o.object_id
ORDER BY schema_name, o.name, s.name", IncludeIs2008(), IncludeIs2014());

			return string.Format(query, ConvertDbObjectType(ParentObjectType));
		}

		public override void Read(IDataReader rdr)
		{
			var statistic = new SqlStatisticsModel(new ObjectModelName(Context.NameConverter), GetModelRetriever());
			string schemaName = rdr.GetString(rdr.GetOrdinal("schema_name"));
			string parentName = rdr.GetString(rdr.GetOrdinal("parent_name"));
			statistic.Name = rdr.GetString(rdr.GetOrdinal("statistic_name"));
			statistic.IsNorecompute = rdr.GetBoolean(rdr.GetOrdinal("no_recompute"));
			statistic.IsSystem = !Convert.ToBoolean(rdr.GetValue(rdr.GetOrdinal("is_user_created")));
			if (IsAtLeastSqlServer2005())
				statistic.LastUpdated = ModelResolver.Get<DateTime?>(rdr, "last_updated", null);
			else
				statistic.IsSystem = statistic.IsSystem || Convert.ToBoolean(rdr.GetValue(rdr.GetOrdinal("is_auto")));

			if (IsAtLeastSqlServer2008())
				statistic.FilterPredicate = rdr.IsDBNull(rdr.GetOrdinal("filter_definition")) ? null : rdr.GetString(rdr.GetOrdinal("filter_definition"));
			if (IsAtLeastSqlServer2014())
				statistic.IsIncremental = rdr.GetBoolean(rdr.GetOrdinal("is_incremental"));
			AttachToParent(statistic, schemaName, parentName);
		}
	}
}
