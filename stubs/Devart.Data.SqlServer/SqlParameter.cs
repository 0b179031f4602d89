// Stands in for the SQL Server data provider's parameter (Devart.Data.SqlServer).
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// A named command parameter; SqlType and DbType follow each other, as in the real provider.
    /// The value is bound under its name (with or without the leading @).
    /// </summary>
    public class SqlParameter : DbParameter
    {
        private static readonly DbType[] DbTypes =
        {
            DbType.Int64, DbType.Binary, DbType.Boolean, DbType.AnsiStringFixedLength, DbType.DateTime,
            DbType.Decimal, DbType.Double, DbType.Binary, DbType.Int32, DbType.Currency,
            DbType.StringFixedLength, DbType.String, DbType.String, DbType.Single, DbType.Guid,
            DbType.DateTime, DbType.Int16, DbType.Currency, DbType.AnsiString, DbType.Binary,
            DbType.Byte, DbType.Binary, DbType.AnsiString, DbType.Object, DbType.Xml,
            DbType.Date, DbType.Time, DbType.DateTime2, DbType.DateTimeOffset
        };

        private SqlType sqlType = SqlType.NVarChar;

        public SqlParameter()
        {
            Direction = ParameterDirection.Input;
            SourceColumn = string.Empty;
        }

        public SqlType SqlType
        {
            get { return sqlType; }
            set { sqlType = value; }
        }

        public override DbType DbType
        {
            get { return DbTypes[(int)sqlType]; }
            set
            {
                int index = Array.IndexOf(DbTypes, value);
                sqlType = index < 0 ? SqlType.Variant : (SqlType)index;
            }
        }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            sqlType = SqlType.NVarChar;
        }

        /// <summary>
        /// The name as the command text writes it: with a leading @.
        /// </summary>
        internal string VariableName
        {
            get { return ParameterName.StartsWith("@") ? ParameterName : "@" + ParameterName; }
        }
    }
}
