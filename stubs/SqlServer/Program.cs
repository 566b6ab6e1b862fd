// Stand-in for SQL Server, which can't be had here: it speaks the part of TDS that Mono's
// System.Data.SqlClient uses for the data handler's stored procedure calls, and runs each
// procedure as the PostgreSQL function of that name, in the database and as the user of the login.
// Usage: SqlServer [port, 1433] [PostgreSQL host, localhost] [PostgreSQL port, 5432]
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
string pgHost = args.Length > 1 ? args[1] : "localhost";
int pgPort = args.Length > 2 ? int.Parse(args[2]) : 5432;
var collation = new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 };
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
    NpgsqlConnection? pg = null;
    try
    {
        using var stream = client.GetStream();
        for (var message = Receive(stream); message != null; message = Receive(stream))
        {
            var reply = new MemoryStream();
            var output = new BinaryWriter(reply);
            if (message.Value.Type == 0x12)   // PRELOGIN: version, encryption not supported
                output.Write(Convert.FromHexString("00000B00060100110001FF0F0007D0000002"));
            else if (message.Value.Type == 0x10)
                pg = Login(message.Value.Payload, output);
            else if (message.Value.Type == 0x03)
                Call(pg!, message.Value.Payload, output);
            // Message types other than prelogin, login and RPC, such as a SQL batch, get an empty
            // reply here. SQL Server would run the batch.
            Send(stream, reply.ToArray());
        }
    }
    catch (Exception ex)
    {
        Console.Error.WriteLine(ex.Message);
    }
    finally
    {
        pg?.Dispose();
        client.Dispose();
    }
}

(byte Type, byte[] Payload)? Receive(Stream stream)
{
    var payload = new MemoryStream();
    var header = new byte[8];
    do
    {
        if (stream.ReadAtLeast(header, 8, false) < 8)
            return null;
        var part = new byte[(header[2] << 8 | header[3]) - 8];
        stream.ReadExactly(part);
        payload.Write(part);
    } while ((header[1] & 0x01) == 0);
    return (header[0], payload.ToArray());
}

void Send(Stream stream, byte[] payload)
{
    for (int at = 0; ; at += 4088)
    {
        int length = Math.Min(4088, payload.Length - at);
        bool last = at + length == payload.Length;
        stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 0, 0]);
        stream.Write(payload, at, length);
        if (last)
            return;
    }
}

NpgsqlConnection? Login(byte[] payload, BinaryWriter output)
{
    string Field(int at, bool password = false)
    {
        int offset = BitConverter.ToUInt16(payload, at);
        var bytes = payload[offset..(offset + BitConverter.ToUInt16(payload, at + 2) * 2)];
        for (int i = 0; password && i < bytes.Length; i++)
        {
            int value = bytes[i] ^ 0xA5;
            bytes[i] = (byte)(value << 4 | value >> 4);
        }
        return Encoding.Unicode.GetString(bytes);
    }
    var settings = new NpgsqlConnectionStringBuilder { Host = pgHost, Port = pgPort, Username = Field(40), Password = Field(44, true), Database = Field(68), Pooling = false };
    var pg = new NpgsqlConnection(settings.ConnectionString);
    try
    {
        pg.Open();
    }
    catch (Exception ex)
    {
        pg.Dispose();
        Error(output, ex.Message);
        Done(output, 0xFD, 0x02, 0);
        return null;
    }
    // Only the collation change is sent at login here. SQL Server also reports the database,
    // language and packet size.
    output.Write([0xE3, 0x08, 0x00, 0x07, 0x05, .. collation, 0x00]);   // ENVCHANGE collation
    Sized(output, 0xAD, body =>                                            // LOGINACK
    {
        body.Write([0x01, 0x74, 0x00, 0x00, 0x04]);
        Name(body, "SqlServer stand-in");
        body.Write([0x10, 0x00, 0x00, 0x00]);
    });
    Done(output, 0xFD, 0, 0);
    return pg;
}

void Call(NpgsqlConnection pg, byte[] payload, BinaryWriter output)
{
    var input = new BinaryReader(new MemoryStream(payload));
    input.ReadBytes(input.ReadInt32() - 4);   // ALL_HEADERS
    string procedure = Encoding.Unicode.GetString(input.ReadBytes(input.ReadUInt16() * 2));
    input.ReadUInt16();                       // option flags
    using var command = new NpgsqlCommand { Connection = pg };
    var arguments = new List<string>();
    while (input.BaseStream.Position < payload.Length)
    {
        string name = Encoding.Unicode.GetString(input.ReadBytes(input.ReadByte() * 2)).TrimStart('@');
        input.ReadByte();                     // status
        command.Parameters.Add(new NpgsqlParameter { Value = ReadValue(input) ?? DBNull.Value });
        arguments.Add($"{name} => ${arguments.Count + 1}");
    }
    command.CommandText = $"SELECT * FROM {procedure}({string.Join(", ", arguments)})";
    try
    {
        using var reader = command.ExecuteReader();
        output.Write((byte)0x81);             // COLMETADATA, every column NVARCHAR(4000)
        output.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            output.Write([0, 0, 0, 0, 0x01, 0x00, 0xE7, 0x40, 0x1F, .. collation]);
            Name(output, reader.GetName(i));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            output.Write((byte)0xD1);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                object value = reader.GetValue(i);
                string? text = value is DateTime date ? date.ToString("s") : value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
                output.Write(text == null ? (ushort)0xFFFF : (ushort)(text.Length * 2));
                output.Write(Encoding.Unicode.GetBytes(text ?? ""));
            }
        }
        // No RETURNSTATUS token follows the results in this stub. SQL Server reports a stored
        // procedure's return status after its rows.
        Done(output, 0xFE, 0x10, rows);
    }
    catch (PostgresException ex)
    {
        Error(output, ex.MessageText);
        Done(output, 0xFE, 0x02, 0);
    }
}

object? ReadValue(BinaryReader input)
{
    byte type = input.ReadByte();
    if (type == 0xE7)                         // NVARCHAR
    {
        int size = input.ReadUInt16();
        input.ReadBytes(5);                   // collation
        if (size != 0xFFFF)
        {
            int length = input.ReadUInt16();
            return length == 0xFFFF ? null : Encoding.Unicode.GetString(input.ReadBytes(length));
        }
        if (input.ReadUInt64() == ulong.MaxValue)
            return null;
        var text = new MemoryStream();
        for (int length = input.ReadInt32(); length > 0; length = input.ReadInt32())
            text.Write(input.ReadBytes(length));
        return Encoding.Unicode.GetString(text.ToArray());
    }
    input.ReadByte();                         // INTN or DATETIMEN size
    int valueLength = input.ReadByte();
    if (valueLength == 0)
        return null;
    if (type == 0x6F)                         // days since 1900, 1/300 s since midnight
        return new DateTime(1900, 1, 1).AddDays(input.ReadInt32()).AddTicks(input.ReadUInt32() * 100000L / 3);
    return valueLength == 8 ? input.ReadInt64() : (object)input.ReadInt32();
}

void Error(BinaryWriter output, string message)
{
    Sized(output, 0xAA, body =>
    {
        // Every error goes out as number 50000, state 1, class 16. SQL Server sends each error's
        // own number, state and severity.
        body.Write(50000);
        body.Write([0x01, 16]);               // state, class
        body.Write((ushort)message.Length);
        body.Write(Encoding.Unicode.GetBytes(message));
        Name(body, "");
        Name(body, "");
        body.Write(0);
    });
}

void Done(BinaryWriter output, byte token, ushort status, long rows)
{
    output.Write(token);
    output.Write(status);
    output.Write((ushort)0);
    output.Write(rows);
}

void Sized(BinaryWriter output, byte token, Action<BinaryWriter> write)
{
    var body = new MemoryStream();
    write(new BinaryWriter(body));
    output.Write(token);
    output.Write((ushort)body.Length);
    output.Write(body.ToArray());
}

void Name(BinaryWriter output, string name)
{
    output.Write((byte)name.Length);
    output.Write(Encoding.Unicode.GetBytes(name));
}
