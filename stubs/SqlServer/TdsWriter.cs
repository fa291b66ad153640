// Part of the SQL Server stand-in (see Program.cs): not a real SQL Server.
using System.Numerics;
using System.Text;

namespace SqlServer;

/// <summary>
/// Builds the tokens of a TDS response (little-endian, TDS 7.4 layouts): ENVCHANGE, LOGINACK, COLMETADATA,
/// ROW, RETURNSTATUS, ERROR and the DONE tokens.
/// </summary>
public class TdsWriter
{
    /// <summary>Collation sent with the login and with each character column: Latin1 (code page 1252), case-insensitive.</summary>
    private static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;

    private readonly MemoryStream _stream = new();
    private readonly BinaryWriter _writer;

    public TdsWriter()
    {
        _writer = new BinaryWriter(_stream, Encoding.Unicode);
    }

    public byte[] ToArray() => _stream.ToArray();

    /// <summary>ENVCHANGE with string values (database, packet size).</summary>
    public void EnvChange(byte type, string newValue, string oldValue)
    {
        _writer.Write((byte)0xE3);
        _writer.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
        _writer.Write(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    }

    /// <summary>ENVCHANGE with binary values (collation, begin/commit/rollback of a transaction).</summary>
    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        _writer.Write((byte)0xE3);
        _writer.Write((ushort)(3 + newValue.Length + oldValue.Length));
        _writer.Write(type);
        _writer.Write((byte)newValue.Length);
        _writer.Write(newValue);
        _writer.Write((byte)oldValue.Length);
        _writer.Write(oldValue);
    }

    public void CollationChange() => EnvChange(7, Collation, []);

    public void LoginAck()
    {
        const string name = "SqlServer stand-in";
        _writer.Write((byte)0xAD);
        _writer.Write((ushort)(1 + 4 + 1 + 2 * name.Length + 4));
        _writer.Write((byte)1);
        _writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(name);
        _writer.Write(new byte[] { 15, 0, 0, 0 });
    }

    /// <summary>COLMETADATA for the columns of one result set.</summary>
    public void ColumnMetadata(IReadOnlyList<TdsColumn> columns)
    {
        _writer.Write((byte)0x81);
        _writer.Write((ushort)columns.Count);
        foreach (var column in columns)
        {
            // Every column goes out with user type 0 and only the nullable flag set, whereas SQL
            // Server sets these from each column's definition.
            _writer.Write(0u);
            _writer.Write((ushort)0x0001);
            _writer.Write(column.Type);
            switch (column.Type)
            {
                case TdsColumn.IntN:
                case TdsColumn.BitN:
                case TdsColumn.Guid:
                case TdsColumn.DateTimeN:
                    _writer.Write(column.Length);
                    break;
                case TdsColumn.DecimalN:
                    // Decimal columns here always claim precision 38; SQL Server sends the
                    // column's declared precision.
                    _writer.Write((byte)17);
                    _writer.Write((byte)38);
                    _writer.Write(column.Scale);
                    break;
                case TdsColumn.NVarChar:
                    // Character columns here are always described as nvarchar(max) and sent as PLP
                    // values in Row, whatever length the column has in SQL Server.
                    _writer.Write((ushort)0xFFFF);
                    _writer.Write(Collation);
                    break;
            }
            BVarChar(column.Name);
        }
    }

    /// <summary>ROW: one value per column, in the column's type.</summary>
    public void Row(IReadOnlyList<TdsColumn> columns, object?[] values)
    {
        _writer.Write((byte)0xD1);
        for (var i = 0; i < columns.Count; i++)
        {
            var column = columns[i];
            var value = values[i];
            if (column.Type == TdsColumn.NVarChar)
            {
                Plp(value == null ? null : Encoding.Unicode.GetBytes(value.ToString()!));
                continue;
            }
            if (value == null)
            {
                _writer.Write((byte)0);
                continue;
            }
            switch (column.Type)
            {
                case TdsColumn.IntN:
                    _writer.Write(column.Length);
                    if (column.Length == 2) _writer.Write((short)value);
                    else if (column.Length == 4) _writer.Write((int)value);
                    else _writer.Write((long)value);
                    break;
                case TdsColumn.BitN:
                    _writer.Write((byte)1);
                    _writer.Write((bool)value ? (byte)1 : (byte)0);
                    break;
                case TdsColumn.Guid:
                    _writer.Write((byte)16);
                    _writer.Write(((Guid)value).ToByteArray());
                    break;
                case TdsColumn.DateN:
                    var days = value is DateOnly date ? date.DayNumber : ((DateTime)value).Date.Subtract(DateTime.MinValue).Days;
                    _writer.Write((byte)3);
                    _writer.Write((ushort)days);
                    _writer.Write((byte)(days >> 16));
                    break;
                case TdsColumn.DateTimeN:
                    var dateTime = (DateTime)value;
                    _writer.Write((byte)8);
                    _writer.Write((dateTime.Date - new DateTime(1900, 1, 1)).Days);
                    _writer.Write((uint)Math.Round(dateTime.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                    break;
                case TdsColumn.DecimalN:
                    var number = (decimal)value;
                    var bits = decimal.GetBits(number);
                    var mantissa = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                    mantissa *= BigInteger.Pow(10, column.Scale - ((bits[3] >> 16) & 0xFF));
                    var bytes = new byte[16];
                    mantissa.TryWriteBytes(bytes, out _, isUnsigned: true);
                    _writer.Write((byte)17);
                    _writer.Write(number < 0 ? (byte)0 : (byte)1);
                    _writer.Write(bytes);
                    break;
            }
        }
    }

    public void ReturnStatus(int status)
    {
        _writer.Write((byte)0x79);
        _writer.Write(status);
    }

    /// <summary>DONE, DONEINPROC or DONEPROC.</summary>
    public void DoneToken(byte token, ushort status, ushort command, long rowCount)
    {
        _writer.Write(token);
        _writer.Write(status);
        _writer.Write(command);
        _writer.Write(rowCount);
    }

    /// <summary>ERROR with severity 16, as SQL Server reports a failed statement.</summary>
    public void Error(int number, string message)
    {
        const string server = "SqlServer";
        _writer.Write((byte)0xAA);
        _writer.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
        _writer.Write(number);
        // State 1, class 16 and line number 1 are fixed in this stub; SQL Server sends the state,
        // severity and line of the statement that failed.
        _writer.Write((byte)1);
        _writer.Write((byte)16);
        _writer.Write((ushort)message.Length);
        _writer.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(server);
        BVarChar(string.Empty);
        _writer.Write(1);
    }

    private void BVarChar(string value)
    {
        _writer.Write((byte)value.Length);
        _writer.Write(Encoding.Unicode.GetBytes(value));
    }

    /// <summary>A value of a (max) type: total length, one chunk, terminator; all ones for null.</summary>
    private void Plp(byte[]? value)
    {
        if (value == null)
        {
            _writer.Write(ulong.MaxValue);
            return;
        }
        _writer.Write((ulong)value.Length);
        if (value.Length > 0)
        {
            _writer.Write(value.Length);
            _writer.Write(value);
        }
        _writer.Write(0);
    }
}
