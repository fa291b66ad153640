// Part of the SQL Server stand-in (see Program.cs): not a real SQL Server.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;
using Npgsql;

namespace SqlServer;

/// <summary>
/// One client connection: reads TDS messages, answers pre-login and login, and runs SQL batches, sp_executesql
/// calls and transaction requests on its own PostgreSQL connection (so #temp tables live as long as it).
/// </summary>
public class TdsSession
{
    private const byte SqlBatch = 0x01, Rpc = 0x03, Response = 0x04, Attention = 0x06, TransactionManager = 0x0E,
        Login7 = 0x10, PreLogin = 0x12, Done = TdsWriter.Done;
    private const int PacketSize = 4096;

    private readonly NetworkStream _stream;
    private readonly string _postgresConnectionString;
    private NpgsqlConnection _postgres = null!;
    private NpgsqlTransaction? _transaction;
    private long _transactionId;

    public TdsSession(TcpClient client, string postgresConnectionString)
    {
        _stream = client.GetStream();
        _postgresConnectionString = postgresConnectionString;
    }

    public async Task RunAsync()
    {
        try
        {
            while (await ReadMessageAsync() is { } message)
            {
                // Reset bits 0x08 and 0x10 are handled alike here: SQL Server keeps the open
                // transaction for 0x10 and also restores session settings, whereas ResetAsync
                // rolls the transaction back and only drops temporary tables.
                var (type, status, data) = message;
                // A pooled connection taken again asks for its session to be reset.
                if ((status & 0x18) != 0) await ResetAsync();
                switch (type)
                {
                    case PreLogin: await SendAsync(PreLoginResponse()); break;
                    case Login7: await SendAsync(await LoginAsync(data)); break;
                    case SqlBatch:
                        var headers = AllHeadersLength(data);
                        await SendAsync(await ExecuteAsync(Encoding.Unicode.GetString(data, headers, data.Length - headers), [], Done));
                        break;
                    case Rpc: await SendAsync(await CallAsync(data)); break;
                    case TransactionManager: await SendAsync(await TransactionAsync(data)); break;
                    case Attention:
                        // Statements run to their end before the next message is read: only the acknowledgement is left.
                        var writer = new TdsWriter();
                        writer.DoneToken(Done, TdsWriter.DoneAttention, 0, 0);
                        await SendAsync(writer.ToArray());
                        break;
                }
            }
        }
        catch (IOException)
        {
        }
        finally
        {
            _stream.Dispose();
            if (_postgres != null) await _postgres.DisposeAsync();
        }
    }

    /// <summary>Version 15.0, encryption not supported (the client connects with Encrypt=False), no instance, no MARS.</summary>
    private static byte[] PreLoginResponse()
    {
        // Options as (token, big-endian offset, big-endian length), a terminator, then the values.
        byte[] options = [0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF];
        return [.. options, 15, 0, 0, 0, 0, 0, 2, 0, 0];
    }

    /// <summary>LOGIN7: user and password are not checked; the database is the PostgreSQL one given at start.</summary>
    private async Task<byte[]> LoginAsync(byte[] data)
    {
        var packetSize = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(8));
        var databaseOffset = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(68));
        var databaseLength = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(70));
        var database = Encoding.Unicode.GetString(data, databaseOffset, databaseLength * 2);
        _postgres = new NpgsqlConnection(_postgresConnectionString);
        await _postgres.OpenAsync();

        var writer = new TdsWriter();
        writer.EnvChange(1, database.Length > 0 ? database : "master", string.Empty);
        writer.CollationChange();
        writer.EnvChange(4, packetSize.ToString(), PacketSize.ToString());
        writer.LoginAck();
        writer.DoneToken(Done, 0, 0, 0);
        return writer.ToArray();
    }

    /// <summary>RPC: only sp_executesql (statement, declarations, then the named string parameters).</summary>
    private async Task<byte[]> CallAsync(byte[] data)
    {
        using var reader = new BinaryReader(new MemoryStream(data), Encoding.Unicode);
        reader.BaseStream.Position = AllHeadersLength(data);
        var nameLength = reader.ReadUInt16();
        var procedure = nameLength == 0xFFFF ? reader.ReadUInt16().ToString() : new string(reader.ReadChars(nameLength));
        reader.ReadUInt16();
        var values = new List<(string Name, object? Value)>();
        while (reader.BaseStream.Position < data.Length)
        {
            var name = new string(reader.ReadChars(reader.ReadByte()));
            reader.ReadByte();
            values.Add((name, ReadParameterValue(reader)));
        }
        if (procedure is not ("10" or "sp_executesql"))
        {
            var writer = new TdsWriter();
            writer.Error(2812, $"Could not find stored procedure '{procedure}'.");
            writer.DoneToken(TdsWriter.DoneProc, TdsWriter.DoneError, 0, 0);
            return writer.ToArray();
        }
        return await ExecuteAsync((string)values[0].Value!, values.Skip(2).ToList(), TdsWriter.DoneInProc);
    }

    /// <summary>A parameter value: nvarchar(n), the type the client gives strings (the statement included).</summary>
    private static object? ReadParameterValue(BinaryReader reader)
    {
        var type = reader.ReadByte();
        if (type != TdsColumn.NVarChar || reader.ReadUInt16() == 0xFFFF)
            throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by the stand-in");
        reader.ReadBytes(5);
        var length = reader.ReadUInt16();
        return length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
    }

    /// <summary>Transaction manager requests: begin (5), commit (7), rollback (8) of a local transaction.</summary>
    private async Task<byte[]> TransactionAsync(byte[] data)
    {
        var request = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(AllHeadersLength(data)));
        var writer = new TdsWriter();
        var id = BitConverter.GetBytes(_transactionId);
        switch (request)
        {
            case 5:
                _transaction = await _postgres.BeginTransactionAsync();
                id = BitConverter.GetBytes(++_transactionId);
                writer.EnvChange(8, id, []);
                break;
            case 7:
                await _transaction!.CommitAsync();
                _transaction = null;
                writer.EnvChange(9, [], id);
                break;
            case 8:
                await _transaction!.RollbackAsync();
                _transaction = null;
                writer.EnvChange(10, [], id);
                break;
            default:
                writer.Error(3902, $"Transaction manager request {request} is not supported by the stand-in.");
                writer.DoneToken(Done, TdsWriter.DoneError, 0, 0);
                return writer.ToArray();
        }
        writer.DoneToken(Done, 0, 0, 0);
        return writer.ToArray();
    }

    /// <summary>
    /// Runs the translated statement(s) on PostgreSQL: each result set is sent as COLMETADATA, ROWs and a DONE;
    /// a failure as an ERROR (severity 16) and a DONE with the error bit.
    /// </summary>
    private async Task<byte[]> ExecuteAsync(string sql, List<(string Name, object? Value)> parameters, byte doneToken)
    {
        var writer = new TdsWriter();
        var status = (ushort)0;
        long rowCount = 0;
        try
        {
            await using var command = new NpgsqlCommand(TSqlTranslator.Translate(sql), _postgres, _transaction);
            command.CommandTimeout = 0;
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name.TrimStart('@'), value ?? DBNull.Value);
            await using var reader = await command.ExecuteReaderAsync();
            do
            {
                if (reader.FieldCount == 0) continue;
                var columns = Enumerable.Range(0, reader.FieldCount)
                    .Select(i => TdsColumn.For(reader.GetName(i), reader.GetFieldType(i), reader.GetDataTypeName(i)))
                    .ToList();
                // Unlike SQL Server, which streams rows under column types it already knows, this
                // code buffers the whole result set so that each decimal column's scale can be set
                // from its values before COLMETADATA is written.
                var rows = new List<object?[]>();
                while (await reader.ReadAsync())
                {
                    var row = new object?[columns.Count];
                    for (var i = 0; i < row.Length; i++)
                    {
                        row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        // Bits 16–23 of the decimal's flags word hold its scale; for values 1.5
                        // and 2.250 the column gets scale 3, the largest seen, rather than a
                        // declared scale.
                        if (row[i] is decimal number)
                            columns[i].Scale = Math.Max(columns[i].Scale, (byte)((decimal.GetBits(number)[3] >> 16) & 0xFF));
                    }
                    rows.Add(row);
                }
                writer.ColumnMetadata(columns);
                foreach (var row in rows)
                    writer.Row(columns, row);
                writer.DoneToken(doneToken, TdsWriter.DoneMore | TdsWriter.DoneCount, 0xC1, rows.Count);
            }
            while (await reader.NextResultAsync());
            // SQL Server sends a DONE with its own count for each statement; here statements
            // without result columns get no token, and the one final count is Npgsql's total of
            // affected rows, raised from −1 to 0 when none is reported.
            rowCount = Math.Max(reader.RecordsAffected, 0);
        }
        catch (Exception exception) when (exception is NpgsqlException or InvalidOperationException or NotSupportedException)
        {
            // SQL Server gives each error its own number; here only PostgreSQL's undefined-table
            // state 42P01 maps to 208 (invalid object name), and every other failure reports 50000
            // with the message text.
            writer.Error(exception is PostgresException { SqlState: "42P01" } ? 208 : 50000,
                exception is PostgresException postgresException ? postgresException.MessageText : exception.Message);
            status = TdsWriter.DoneError;
        }
        if (doneToken == TdsWriter.DoneInProc)
        {
            writer.DoneToken(TdsWriter.DoneInProc, (ushort)(status | TdsWriter.DoneMore | TdsWriter.DoneCount), 0, rowCount);
            writer.ReturnStatus(status == 0 ? 0 : -6);
            writer.DoneToken(TdsWriter.DoneProc, status, 0, 0);
        }
        else
        {
            writer.DoneToken(Done, (ushort)(status | TdsWriter.DoneCount), 0, rowCount);
        }
        return writer.ToArray();
    }

    /// <summary>Ends an open transaction and drops the session's temporary tables.</summary>
    private async Task ResetAsync()
    {
        if (_transaction != null)
        {
            await _transaction.RollbackAsync();
            _transaction = null;
        }
        await using var command = new NpgsqlCommand("discard temp", _postgres);
        await command.ExecuteNonQueryAsync();
    }

    /// <summary>ALL_HEADERS of a batch, RPC or transaction request: its first DWORD is its whole length.</summary>
    private static int AllHeadersLength(byte[] data) => BinaryPrimitives.ReadInt32LittleEndian(data);

    /// <summary>Reads one message (its packets up to the one marked end of message).</summary>
    private async Task<(byte Type, byte Status, byte[] Data)?> ReadMessageAsync()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        for (var first = true; ; first = false)
        {
            if (!await ReadExactAsync(header)) return null;
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!await ReadExactAsync(body)) return null;
            data.Write(body);
            if (first)
            {
                type = header[0];
                status = header[1];
            }
            if ((header[1] & 0x01) != 0) return (type, status, data.ToArray());
        }
    }

    private async Task<bool> ReadExactAsync(byte[] buffer)
    {
        try
        {
            await _stream.ReadExactlyAsync(buffer);
            return true;
        }
        catch (EndOfStreamException)
        {
            return false;
        }
    }

    /// <summary>Sends a response message in packets of at most 4096 bytes.</summary>
    private async Task SendAsync(byte[] data)
    {
        byte packetId = 1;
        var offset = 0;
        do
        {
            var length = Math.Min(PacketSize - 8, data.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = Response;
            packet[1] = (byte)(offset + length >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            data.AsSpan(offset, length).CopyTo(packet.AsSpan(8));
            await _stream.WriteAsync(packet);
            offset += length;
        }
        while (offset < data.Length);
    }
}
