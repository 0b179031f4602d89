using System;
using System.Collections.Generic;
using System.Data;
using Devart.Data.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using Devart.SytaTor.Utils;
using DbObjectReaders;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// The #if(..)# templates of the readers' queries, kept or dropped by server version, SQL
    /// Azure and backup, and such a query run on the SQL Server stand-in.
    /// </summary>
    [Collection("SQL Server root")]
    public class QueryTemplateTests
    {
        private static KeyValuePair<string, object>[] Server(bool is2008, bool is2012, bool azure, bool backup)
        {
            return new[]
            {
                new KeyValuePair<string, object>("is_2008", is2008),
                new KeyValuePair<string, object>("is_2012", is2012),
                new KeyValuePair<string, object>("is_azure", azure),
                new KeyValuePair<string, object>("is_backup", backup),
            };
        }

        /// <summary>
        /// In the table index query an is_2008 block sits inside a !is_azure block, and
        /// is_2008||is_azure and is_2012&&!is_azure choose between branches.
        /// </summary>
        [Fact]
        public void NestedConditionsAndOperatorsKeepTheRightLines()
        {
            string sql2012 = QueryHelper.Preprocess(Queries.IndexesConstraints, Server(true, true, false, false));
            Assert.Contains("filestream_filegroup", sql2012);
            Assert.Contains("i.filter_definition", sql2012);
            Assert.Contains("fsd.parent_object_id IS NULL", sql2012);
            Assert.Contains("AND o.type IN ('U', 'IT')", sql2012);
            Assert.DoesNotContain("RTRIM(o.type) IN ('U', 'IT')", sql2012);
            Assert.DoesNotContain("#", sql2012);

            string azure = QueryHelper.Preprocess(Queries.IndexesConstraints, Server(true, true, true, false));
            Assert.DoesNotContain("filestream_filegroup", azure);
            Assert.DoesNotContain("dps.type", azure);
            Assert.Contains("i.filter_definition", azure);
            Assert.Contains("null AS is_system", azure);

            string sql2005 = QueryHelper.Preprocess(Queries.IndexesConstraints, Server(false, false, false, true));
            Assert.DoesNotContain("filter_definition", sql2005);
            Assert.Contains("COALESCE(st.no_recompute, 0)", sql2005);
            Assert.Contains("dps.type", sql2005);
            Assert.Contains("RTRIM(o.type) IN ('U', 'IT')", sql2005);
        }

        [Fact]
        public void PlaceholderIsKeptForFormatAndBrokenTemplatesAreRefused()
        {
            string sql = QueryHelper.Preprocess(Queries.DefaultConstraints, Server(true, true, false, true));
            Assert.Contains("RTRIM(o.type) IN ({0})", sql);
            Assert.Contains("RTRIM(o.type) IN ('U')", string.Format(sql, DbObjectReader.GetObjectTypeCodes(Devart.SytaTor.DbObjectType.Table)));

            Assert.Throws<FormatException>(() => QueryHelper.Preprocess("SELECT 1\n#else#\nSELECT 2", Server(true, true, false, false)));
            Assert.Throws<FormatException>(() => QueryHelper.Preprocess("#if(is_2008)#\nSELECT 1", Server(true, true, false, false)));
            Assert.Throws<FormatException>(() => QueryHelper.Preprocess("#if(is_2008 && )#\nSELECT 1\n#endif#", Server(true, true, false, false)));
        }

        /// <summary>
        /// The default constraint reader's query as it is sent to a 2012 server runs on the
        /// stand-in: NOLOCK hints, the CAST to bit and the joins give the constraint's row.
        /// </summary>
        [Fact]
        public void ReaderQueryRunsOnTheStandInServer()
        {
            const string books = @"
INSERT INTO sys.schemas (name, schema_id, principal_id) VALUES ('dbo', 1, 1);
INSERT INTO sys.tables (name, object_id, schema_id) VALUES ('Titles', 10, 1);
INSERT INTO sys.columns (object_id, name, column_id, system_type_id, user_type_id, default_object_id) VALUES (10, 'Added', 1, 61, 61, 11);
INSERT INTO sys.default_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition, is_system_named) VALUES ('DF_Titles_Added', 11, 1, 10, 1, '(getdate())', 0);";
            using (new ServerFolder("11.0.2100.60", 3, "INSERT INTO sys.databases (name, database_id) VALUES ('master', 1), ('Books', 5);", "Books", books))
            using (SqlConnection connection = new SqlConnection("Data Source=TEST;Initial Catalog=Books;User ID=reader;Password=Books.2024"))
            {
                connection.Open();
                IDbCommand command = connection.CreateCommand();
                command.CommandText = string.Format(QueryHelper.Preprocess(Queries.DefaultConstraints, Server(true, true, false, false)), DbObjectReader.GetObjectTypeCodes(Devart.SytaTor.DbObjectType.Table));
                using (IDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("dbo", reader["schema_name"]);
                    Assert.Equal("Titles", reader["parent_name"]);
                    Assert.Equal("DF_Titles_Added", reader["name"]);
                    Assert.Equal("(getdate())", reader["default_definition"]);
                    Assert.Equal("Added", reader["column_name"]);
                    Assert.Equal(false, reader["is_system"]);
                    Assert.False(reader.Read());
                }
            }
        }
    }
}
