// Part of the SQL Server stand-in (see Program.cs): not a real SQL Server.
namespace SqlServer;

/// <summary>
/// A result column as sent to the client: the TDS type chosen for the PostgreSQL column type.
/// </summary>
public class TdsColumn
{
    public const byte IntN = 0x26, BitN = 0x68, Guid = 0x24, DateN = 0x28, DateTimeN = 0x6F, DecimalN = 0x6A, NVarChar = 0xE7;

    public required string Name { get; init; }
    public required byte Type { get; init; }
    public byte Length { get; init; }
    public byte Scale { get; set; }

    /// <summary>
    /// int2/int4/int8 → smallint/int/bigint, bool → bit, numeric → decimal(38, s), uuid → uniqueidentifier,
    /// date → date, timestamp → datetime, anything else (text) → nvarchar(max).
    /// </summary>
    public static TdsColumn For(string name, Type type, string dataTypeName) => type switch
    {
        _ when type == typeof(short) => new TdsColumn { Name = name, Type = IntN, Length = 2 },
        _ when type == typeof(int) => new TdsColumn { Name = name, Type = IntN, Length = 4 },
        _ when type == typeof(long) => new TdsColumn { Name = name, Type = IntN, Length = 8 },
        _ when type == typeof(bool) => new TdsColumn { Name = name, Type = BitN, Length = 1 },
        _ when type == typeof(decimal) => new TdsColumn { Name = name, Type = DecimalN },
        _ when type == typeof(System.Guid) => new TdsColumn { Name = name, Type = Guid, Length = 16 },
        _ when type == typeof(DateOnly) || type == typeof(DateTime) && dataTypeName == "date" => new TdsColumn { Name = name, Type = DateN },
        _ when type == typeof(DateTime) => new TdsColumn { Name = name, Type = DateTimeN, Length = 8 },
        _ => new TdsColumn { Name = name, Type = NVarChar },
    };
}
