// Stands in for the SQL Server data provider's type enumeration (Devart.Data.SqlServer).
namespace Devart.Data.SqlServer
{
    /// <summary>
    /// SQL Server data types of parameters.
    /// </summary>
    public enum SqlType
    {
        BigInt,
        Binary,
        Bit,
        Char,
        DateTime,
        Decimal,
        Float,
        Image,
        Int,
        Money,
        NChar,
        NText,
        NVarChar,
        Real,
        UniqueIdentifier,
        SmallDateTime,
        SmallInt,
        SmallMoney,
        Text,
        Timestamp,
        TinyInt,
        VarBinary,
        VarChar,
        Variant,
        Xml,
        Date,
        Time,
        DateTime2,
        DateTimeOffset
    }
}
