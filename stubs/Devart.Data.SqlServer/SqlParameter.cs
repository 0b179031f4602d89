// Stands in for the SQL Server data provider's parameter (Devart.Data.SqlServer).
using System.Data;
using System.Data.Common;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// A named command parameter. The value is bound under its name (with or without the leading @).
    /// </summary>
    public class SqlParameter : DbParameter
    {
        public SqlParameter()
        {
            Direction = ParameterDirection.Input;
        }

        public SqlType SqlType { get; set; }

        public override DbType DbType { get; set; }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = default(DbType);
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
