// Stands in for the SQL Server data provider's error (Devart.Data.SqlServer): the error a server
// reports, with its number.
using System.Data.Common;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// An error reported by the server or by the connection to it; Number is SQL Server's error number.
    /// </summary>
    public sealed class SqlException : DbException
    {
        public SqlException(int number, string message)
            : base(message)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }
}
