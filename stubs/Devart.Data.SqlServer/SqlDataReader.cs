// Stands in for the SQL Server data provider's data reader (Devart.Data.SqlServer): it reads
// the result sets of a batch, with values of the .NET types SQL Server's types map to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// Turns a value read from SQLite into the .NET type of the SQL Server type named: bit is
    /// bool, tinyint byte, smallint short, int int, bigint long, datetime DateTime,
    /// uniqueidentifier Guid, binary types byte[], text types string. Without a type, integers
    /// that fit are int.
    /// </summary>
    internal static class SqlValue
    {
        internal static object Convert(object value, string type)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            string name = type == null ? string.Empty : type.Split('(')[0].Trim();
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (name)
            {
                case "bit":
                    return value is string ? (object)((string)value == "1" || string.Equals((string)value, "true", StringComparison.OrdinalIgnoreCase)) : System.Convert.ToBoolean(value, invariant);
                case "tinyint":
                    return System.Convert.ToByte(value, invariant);
                case "smallint":
                    return System.Convert.ToInt16(value, invariant);
                case "int":
                    return System.Convert.ToInt32(value, invariant);
                case "bigint":
                    return System.Convert.ToInt64(value, invariant);
                case "real":
                    return System.Convert.ToSingle(value, invariant);
                case "float":
                    return System.Convert.ToDouble(value, invariant);
                case "decimal":
                case "numeric":
                    return System.Convert.ToDecimal(value, invariant);
                case "datetime":
                    return value is DateTime ? value : DateTime.Parse(System.Convert.ToString(value, invariant), invariant);
                case "uniqueidentifier":
                    return value is Guid ? value : value is byte[] ? new Guid((byte[])value) : new Guid(System.Convert.ToString(value, invariant));
                case "binary":
                case "varbinary":
                case "image":
                    return value is byte[] ? value : value is Guid ? ((Guid)value).ToByteArray() : System.Text.Encoding.Unicode.GetBytes(System.Convert.ToString(value, invariant));
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "sysname":
                case "xml":
                    return value is byte[] ? System.Text.Encoding.Unicode.GetString((byte[])value) : System.Convert.ToString(value, invariant);
                default:
                    if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
                    {
                        return (int)(long)value;
                    }
                    return value;
            }
        }
    }

    /// <summary>
    /// Reads the result sets of a command, one after another (NextResult), row by row.
    /// </summary>
    public class SqlDataReader : DbDataReader
    {
        private readonly List<ResultSet> results;
        private readonly int recordsAffected;
        private int set;
        private int row = -1;
        private bool closed;

        internal SqlDataReader(List<ResultSet> results, int recordsAffected)
        {
            this.results = results;
            this.recordsAffected = recordsAffected;
        }

        private ResultSet Current
        {
            get { return set < results.Count ? results[set] : null; }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override int FieldCount
        {
            get { return Current == null ? 0 : Current.Names.Length; }
        }

        public override bool HasRows
        {
            get { return Current != null && Current.Rows.Count > 0; }
        }

        public override bool IsClosed
        {
            get { return closed; }
        }

        public override int RecordsAffected
        {
            get { return recordsAffected; }
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override bool Read()
        {
            if (Current == null || row + 1 >= Current.Rows.Count)
            {
                row = Current == null ? -1 : Current.Rows.Count;
                return false;
            }
            row++;
            return true;
        }

        public override bool NextResult()
        {
            if (set >= results.Count)
            {
                return false;
            }
            set++;
            row = -1;
            return set < results.Count;
        }

        public override void Close()
        {
            closed = true;
        }

        public override string GetName(int ordinal)
        {
            return Current.Names[ordinal];
        }

        public override int GetOrdinal(string name)
        {
            int ordinal = Array.FindIndex(Current.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (ordinal < 0)
            {
                throw new IndexOutOfRangeException(name);
            }
            return ordinal;
        }

        public override string GetDataTypeName(int ordinal)
        {
            return Current.Types[ordinal] ?? "sql_variant";
        }

        public override Type GetFieldType(int ordinal)
        {
            object value = Current.Rows.Count > 0 ? Current.Rows[0][ordinal] : DBNull.Value;
            return value is DBNull ? typeof(object) : value.GetType();
        }

        public override object GetValue(int ordinal)
        {
            if (row < 0 || row >= Current.Rows.Count)
            {
                throw new InvalidOperationException("Invalid attempt to read when no data is present.");
            }
            return Current.Rows[row][ordinal];
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        public override bool IsDBNull(int ordinal)
        {
            return GetValue(ordinal) is DBNull;
        }

        public override bool GetBoolean(int ordinal)
        {
            return (bool)SqlValue.Convert(GetValue(ordinal), "bit");
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)SqlValue.Convert(GetValue(ordinal), "tinyint");
        }

        public override short GetInt16(int ordinal)
        {
            return (short)SqlValue.Convert(GetValue(ordinal), "smallint");
        }

        public override int GetInt32(int ordinal)
        {
            return (int)SqlValue.Convert(GetValue(ordinal), "int");
        }

        public override long GetInt64(int ordinal)
        {
            return (long)SqlValue.Convert(GetValue(ordinal), "bigint");
        }

        public override float GetFloat(int ordinal)
        {
            return (float)SqlValue.Convert(GetValue(ordinal), "real");
        }

        public override double GetDouble(int ordinal)
        {
            return (double)SqlValue.Convert(GetValue(ordinal), "float");
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)SqlValue.Convert(GetValue(ordinal), "decimal");
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)SqlValue.Convert(GetValue(ordinal), "datetime");
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)SqlValue.Convert(GetValue(ordinal), "uniqueidentifier");
        }

        /// <summary>
        /// The value as text; null for NULL, as the provider gives it.
        /// </summary>
        public override string GetString(int ordinal)
        {
            object value = GetValue(ordinal);
            return value is DBNull ? null : (string)SqlValue.Convert(value, "nvarchar");
        }

        public override char GetChar(int ordinal)
        {
            return GetString(ordinal)[0];
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] bytes = (byte[])SqlValue.Convert(GetValue(ordinal), "varbinary");
            if (buffer == null)
            {
                return bytes.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, bytes.Length - dataOffset));
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string text = GetString(ordinal);
            if (buffer == null)
            {
                return text.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, text.Length - dataOffset));
            text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }
    }
}
