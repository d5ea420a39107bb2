// Stand-in for the woodStore SQL Server database server (instance localhost\SQLEXPRESS): it answers
// the instance request on UDP 127.0.0.1:1434 and TDS 7.4 without encryption on a TCP port of
// 127.0.0.1, accepts the login of its data file, and answers the file agent's statements from that
// file (see WoodStoreData). Run: mono WoodStoreDb.exe [data file]; default: woodstore.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WoodStoreDb
{
    public class WoodStoreServer : IDisposable
    {
        private const string _InstanceName = "SQLEXPRESS";
        /// <summary>
        /// Outgoing packets are never longer than this, whatever packet size the client asks for in
        /// LOGIN7.
        /// </summary>
        private const int _PacketSize = 4096;
        private readonly WoodStoreData _Data;
        private readonly UdpClient _Browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
        private readonly TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);

        public WoodStoreServer(string dataFile)
        {
            _Data = new WoodStoreData(dataFile);
            _Listener.Start();
            Start(AnswerInstanceRequests);
            Start(AcceptClients);
        }

        public int Port => ((IPEndPoint)_Listener.LocalEndpoint).Port;

        public static void Main(string[] args)
        {
            var dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "woodstore.json");
            var server = new WoodStoreServer(dataFile);
            Console.WriteLine($"woodStore database stand-in: localhost\\{_InstanceName} on TCP port {server.Port}, data from {Path.GetFullPath(dataFile)}");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            _Browser.Close();
            _Listener.Stop();
        }

        private static void Start(ThreadStart loop) => new Thread(loop) { IsBackground = true }.Start();

        /// <summary>
        /// SQL Server Browser: byte 4 and an instance name ask for that instance's TCP port.
        /// </summary>
        private void AnswerInstanceRequests()
        {
            try
            {
                while (true)
                {
                    var client = new IPEndPoint(IPAddress.Any, 0);
                    var request = _Browser.Receive(ref client);
                    var instance = Encoding.ASCII.GetString(request, 1, Math.Max(0, request.Length - 1)).TrimEnd('\0');
                    if (request.Length > 0 && request[0] == 4 && instance.Equals(_InstanceName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The version in the reply is fixed, while the real SQL Server Browser
                        // reports the installed instance's own version.
                        var text = Encoding.ASCII.GetBytes($"ServerName;{Environment.MachineName};InstanceName;{_InstanceName};IsClustered;No;Version;15.0.2000.5;tcp;{Port};;");
                        var answer = new byte[] { 5, (byte)text.Length, (byte)(text.Length >> 8) }.Concat(text).ToArray();
                        _Browser.Send(answer, answer.Length, client);
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    var client = _Listener.AcceptTcpClient();
                    Start(() => Serve(client));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    string database = null;
                    while (ReadMessage(stream, out var type, out var message))
                    {
                        switch (type)
                        {
                            case 0x12: // PRELOGIN
                                Send(stream, PreloginAnswer());
                                break;
                            case 0x10: // LOGIN7
                                database = Login(message);
                                Send(stream, database != null ? LoginAnswer(database) : Error(18456, 14, "Login failed for user."));
                                if (database == null)
                                {
                                    return;
                                }
                                break;
                            case 0x01 when database != null: // SQL batch, after the headers
                                var sql = Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0));
                                // The whole batch is treated as one statement, so a batch of
                                // several statements is refused here. SQL Server answers such a
                                // batch with one result for each statement.
                                Send(stream, Execute(sql));
                                break;
                            case 0x06: // attention
                                Send(stream, Done(0x20, 0));
                                break;
                            default:
                                Send(stream, Error(40000, 16, "Not supported by the woodStore stand-in."));
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private byte[] Execute(string sql)
        {
            try
            {
                return Result(_Data.Execute(sql));
            }
            catch (Exception e)
            {
                Console.WriteLine($"woodStore stand-in refused: {sql}{Environment.NewLine}  {e.Message}");
                // Every failure comes back as error 102 at severity 15, which is SQL Server's
                // incorrect-syntax error. That covers an unknown statement, a missing column and
                // an overflowing sum, each of which SQL Server reports under its own number.
                return Error(102, 15, e.Message);
            }
        }

        /// <summary>
        /// A TDS message is one or more packets: an 8-byte header (type, status with bit 1 on
        /// the last packet, big-endian length) and data.
        /// </summary>
        private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
        {
            var data = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(stream, header))
                {
                    message = null;
                    return false;
                }
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(stream, body))
                {
                    message = null;
                    return false;
                }
                data.Write(body, 0, body.Length);
            }
            while ((header[1] & 1) == 0);
            message = data.ToArray();
            return true;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static void Send(Stream stream, byte[] message)
        {
            byte packetId = 1;
            for (var offset = 0; offset < message.Length || offset == 0; offset += _PacketSize - 8)
            {
                var length = Math.Min(_PacketSize - 8, message.Length - offset);
                var isLast = offset + length >= message.Length;
                // Bytes 4 and 5 hold the SPID, and they are always 0 here. SQL Server writes the
                // session's process id there.
                var packet = new byte[] { 0x04, (byte)(isLast ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
                stream.Write(packet, 0, packet.Length);
                stream.Write(message, offset, length);
                if (isLast)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Options VERSION, ENCRYPTION (2: not supported, so nothing is encrypted), INSTOPT,
        /// THREADID and MARS, each as token, offset and length, then their data.
        /// </summary>
        private static byte[] PreloginAnswer()
        {
            // The client's own PRELOGIN options are never read, so every client gets this same
            // answer with encryption not supported and MARS off. SQL Server, by contrast, settles
            // these from what the client asks for.
            var data = new byte[][] { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var answer = new List<byte>();
            var offset = data.Length * 5 + 1;
            for (var option = 0; option < data.Length; option++)
            {
                answer.AddRange(new[] { (byte)option, (byte)(offset >> 8), (byte)offset, (byte)(data[option].Length >> 8), (byte)data[option].Length });
                offset += data[option].Length;
            }
            answer.Add(0xFF);
            return answer.Concat(data.SelectMany(d => d)).ToArray();
        }

        /// <summary>
        /// Reads user, password and database from LOGIN7's table of offsets and lengths; SQL
        /// Server authentication only. Returns the database when the data file accepts the login.
        /// </summary>
        private string Login(byte[] login)
        {
            string Field(int at) => Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
            var password = login.Skip(BitConverter.ToUInt16(login, 44)).Take(BitConverter.ToUInt16(login, 46) * 2)
                .Select(b => (byte)((b ^ 0xA5) << 4 & 0xF0 | (b ^ 0xA5) >> 4)).ToArray();
            var isIntegrated = (login[25] & 0x80) != 0;
            var database = Field(68);
            return !isIntegrated && _Data.AcceptsLogin(Field(40), Encoding.Unicode.GetString(password), database) ? database : null;
        }

        private static byte[] LoginAnswer(string database)
        {
            var token = new TokenWriter();
            var change = new TokenWriter();
            change.Byte(1); // database
            change.BVarChar(database);
            change.BVarChar("master");
            // Only the database change is sent. SQL Server's answer to a login also carries other
            // ENVCHANGE tokens, such as packet size, language and collation, and informational
            // messages.
            token.Byte(0xE3); // ENVCHANGE
            token.WithLength(change);
            var ack = new TokenWriter();
            ack.Byte(1); // T-SQL
            ack.Bytes(0x74, 0x00, 0x00, 0x04); // TDS 7.4
            ack.BVarChar("Microsoft SQL Server");
            ack.Bytes(15, 0, 0x07, 0xD0);
            token.Byte(0xAD); // LOGINACK
            token.WithLength(ack);
            token.Bytes(Done(0, 0));
            return token.ToArray();
        }

        private static byte[] Error(int number, byte severity, string message)
        {
            var error = new TokenWriter();
            error.Int(number);
            error.Byte(1); // state
            error.Byte(severity);
            error.UsVarChar(message);
            error.BVarChar(Environment.MachineName);
            error.BVarChar("");
            error.Int(1); // line
            var token = new TokenWriter();
            token.Byte(0xAA); // ERROR
            token.WithLength(error);
            token.Bytes(Done(2, 0));
            return token.ToArray();
        }

        private static byte[] Done(ushort status, long rows)
        {
            var token = new TokenWriter();
            token.Byte(0xFD);
            token.UShort(status);
            token.UShort(0xC1); // SELECT
            token.Long(rows);
            return token.ToArray();
        }

        /// <summary>
        /// COLMETADATA with each column's type, a ROW token a row, and DONE with the row count.
        /// </summary>
        private static byte[] Result(WoodStoreTable table)
        {
            var token = new TokenWriter();
            token.Byte(0x81);
            token.UShort((ushort)table.Columns.Length);
            foreach (var (name, type) in table.Columns)
            {
                token.Int(0); // user type
                // Every column is flagged as nullable, whatever the data holds, while SQL Server
                // reports each column's actual nullability.
                token.UShort(1); // nullable
                if (type == SqlType.NVarChar)
                {
                    token.Byte(0xE7);
                    token.UShort(8000);
                    token.Bytes(0x09, 0x04, 0xD0, 0x00, 0x34); // collation: Latin1_General, case-insensitive
                }
                else
                {
                    token.Bytes(type == SqlType.Float ? (byte)0x6D : (byte)0x26, type == SqlType.Int ? (byte)4 : (byte)8);
                }
                token.BVarChar(name);
            }
            foreach (var row in table.Rows)
            {
                token.Byte(0xD1);
                for (var i = 0; i < row.Length; i++)
                {
                    token.Value(table.Columns[i].Type, row[i]);
                }
            }
            token.Bytes(Done(0x10, table.Rows.Count));
            return token.ToArray();
        }

        private class TokenWriter
        {
            private readonly MemoryStream _Stream = new MemoryStream();
            private readonly BinaryWriter _Writer;

            public TokenWriter() => _Writer = new BinaryWriter(_Stream, Encoding.Unicode);

            public void Byte(byte value) => _Writer.Write(value);

            public void Bytes(params byte[] values) => _Writer.Write(values);

            public void UShort(ushort value) => _Writer.Write(value);

            public void Int(int value) => _Writer.Write(value);

            public void Long(long value) => _Writer.Write(value);

            public void BVarChar(string value)
            {
                Byte((byte)value.Length);
                Bytes(Encoding.Unicode.GetBytes(value));
            }

            public void UsVarChar(string value)
            {
                UShort((ushort)value.Length);
                Bytes(Encoding.Unicode.GetBytes(value));
            }

            public void WithLength(TokenWriter body)
            {
                UShort((ushort)body._Stream.Length);
                Bytes(body.ToArray());
            }

            /// <summary>
            /// A value of a nullable type: its length (0 or 0xFFFF for null), then its bytes.
            /// </summary>
            public void Value(SqlType type, object value)
            {
                if (type == SqlType.NVarChar)
                {
                    var text = value == null ? null : Encoding.Unicode.GetBytes((string)value);
                    UShort(text == null ? (ushort)0xFFFF : (ushort)text.Length);
                    Bytes(text ?? new byte[0]);
                }
                else if (value == null)
                {
                    Byte(0);
                }
                else if (type == SqlType.Int)
                {
                    Byte(4);
                    Int(Convert.ToInt32(value));
                }
                else
                {
                    Byte(8);
                    if (type == SqlType.Float)
                    {
                        _Writer.Write(Convert.ToDouble(value));
                    }
                    else
                    {
                        Long(Convert.ToInt64(value));
                    }
                }
            }

            public byte[] ToArray()
            {
                _Writer.Flush();
                return _Stream.ToArray();
            }
        }
    }
}
