// Stand-in for Microsoft SQL Server, which can't be had here. It listens on 127.0.0.1, speaks enough
// TDS 7.4 for System.Data.SqlClient (pre-login without encryption, login, SQL batches, sp_executesql
// RPCs, transactions) and answers SELECTs over sysobjects, syscolumns and systypes from the tables
// and views of a T-SQL schema script. Any other statement gets an error.
// Usage: mono SqlServerStandIn.exe <port, 0 for a free one> <schema.sql>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    internal class Program
    {
        private const int PACKET_SIZE = 4096;

        private static Schema _schema;
        private static long _transactionCount;

        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: SqlServerStandIn.exe <port, 0 for a free one> <schema.sql>");
                return 1;
            }
            _schema = Schema.Load(args[1]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                // Each connection runs on its own thread but shares the schema and the transaction
                // counter. No session state, such as the database or an open transaction, is kept
                // between messages, unlike SQL Server.
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while (ReadMessage(stream, out type, out message))
                    {
                        WriteMessage(stream, Answer(type, message));
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        private static byte[] Answer(byte type, byte[] message)
        {
            TokenWriter reply = new TokenWriter();
            switch (type)
            {
                case 0x12:
                    return PreLogin();
                case 0x10:
                    Login(reply, message);
                    break;
                case 0x01:
                    Batch(reply, Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)));
                    break;
                case 0x03:
                    Rpc(reply, message);
                    break;
                case 0x0E:
                    Transaction(reply, BitConverter.ToUInt16(message, HeadersLength(message)));
                    break;
                case 0x06:
                    reply.Done(0xFD, 0x0020, 0, 0);
                    break;
                default:
                    reply.Error(0, "Unsupported TDS message type " + type + ".");
                    reply.Done(0xFD, 0x0002, 0, 0);
                    break;
            }
            return reply.ToArray();
        }

        #region Messages

        private static byte[] PreLogin()
        {
            // options: VERSION, ENCRYPTION = not supported, INSTOPT, THREADID, MARS; then their data
            byte[][] data = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream options = new MemoryStream();
            int offset = 5 * data.Length + 1;
            for (int i = 0; i < data.Length; i++)
            {
                options.WriteByte((byte)i);
                options.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)(data[i].Length >> 8), (byte)data[i].Length }, 0, 4);
                offset += data[i].Length;
            }
            options.WriteByte(0xFF);
            foreach (byte[] option in data)
            {
                options.Write(option, 0, option.Length);
            }
            return options.ToArray();
        }

        private static void Login(TokenWriter reply, byte[] message)
        {
            // Only the database name is read from the login record. User name and password are not
            // checked, so every login succeeds, where SQL Server authenticates it.
            int offset = BitConverter.ToUInt16(message, 68);
            int length = BitConverter.ToUInt16(message, 70);
            string database = length > 0 ? Encoding.Unicode.GetString(message, offset, 2 * length) : "master";
            reply.EnvChange(1, TokenWriter.BVarChar(database), TokenWriter.BVarChar("master"));
            reply.EnvChange(7, TokenWriter.BVarByte(TokenWriter.Collation), TokenWriter.BVarByte(new byte[0]));
            TokenWriter loginAck = new TokenWriter();
            loginAck.Bytes(0x01, 0x74, 0x00, 0x00, 0x04);
            loginAck.Bytes(TokenWriter.BVarChar("SQL Server stand-in"));
            loginAck.Bytes(16, 0, 0, 0);
            reply.Token(0xAD, loginAck.ToArray());
            // The packet size reported is always 4096, whatever size the client asked for at
            // login.
            reply.EnvChange(4, TokenWriter.BVarChar(PACKET_SIZE.ToString()), TokenWriter.BVarChar(PACKET_SIZE.ToString()));
            reply.Done(0xFD, 0, 0, 0);
        }

        private static void Batch(TokenWriter reply, string text)
        {
            int rowCount;
            // A batch must hold a single SELECT, so two statements in one batch fail here, where
            // SQL Server runs them in turn.
            if (Select(reply, text, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), out rowCount))
            {
                reply.Done(0xFD, 0x0010, 0xC1, rowCount);
            }
            else
            {
                reply.Done(0xFD, 0x0002, 0, 0);
            }
        }

        /// <summary>
        /// sp_executesql (proc id 10): @stmt, @params, then the statement's parameters.
        /// </summary>
        private static void Rpc(TokenWriter reply, byte[] message)
        {
            ParameterReader reader = new ParameterReader(message, HeadersLength(message));
            Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            int rowCount;
            bool succeeded;
            try
            {
                // Only sp_executesql sent by its procedure id is accepted. A procedure called by
                // name, as SQL Server allows, fails with error 102.
                if (reader.UShort() != 0xFFFF || reader.UShort() != 10)
                {
                    throw new QueryException("Only sp_executesql is supported.");
                }
                reader.UShort();
                string statement = Convert.ToString(reader.Parameter().Value);
                reader.Parameter();
                while (!reader.AtEnd)
                {
                    KeyValuePair<string, object> parameter = reader.Parameter();
                    parameters[parameter.Key] = parameter.Value;
                }
                succeeded = Select(reply, statement, parameters, out rowCount);
            }
            catch (QueryException ex)
            {
                reply.Error(102, ex.Message);
                succeeded = false;
                rowCount = 0;
            }
            if (succeeded)
            {
                reply.Done(0xFF, 0x0011, 0xC1, rowCount);
            }
            reply.Bytes(0x79, 0, 0, 0, 0);
            reply.Done(0xFE, succeeded ? 0 : 0x0002, 0xE0, 0);
        }

        private static bool Select(TokenWriter reply, string text, IDictionary<string, object> parameters, out int rowCount)
        {
            rowCount = 0;
            ResultSet result;
            try
            {
                result = new Query(_schema, text, parameters).Run();
            }
            catch (QueryException ex)
            {
                // Every query failure, syntax errors included, is reported as error 208, whereas
                // SQL Server chooses the number from the kind of failure.
                reply.Error(208, ex.Message);
                return false;
            }
            reply.Result(result);
            rowCount = result.Rows.Count;
            return true;
        }

        /// <summary>
        /// Transaction manager request: 5 begin, 7 commit, 8 rollback.
        /// </summary>
        private static void Transaction(TokenWriter reply, int requestType)
        {
            // Commit and rollback succeed even when no transaction was begun. Each request, of any
            // type, takes a fresh descriptor from one counter shared by all connections, so a
            // commit does not echo the descriptor its begin handed out. SQL Server reports an
            // error for a commit with no open transaction.
            byte[] descriptor = BitConverter.GetBytes(Interlocked.Increment(ref _transactionCount));
            switch (requestType)
            {
                case 5:
                    Console.WriteLine("BEGIN TRANSACTION");
                    reply.EnvChange(8, TokenWriter.BVarByte(descriptor), TokenWriter.BVarByte(new byte[0]));
                    break;
                case 7:
                    Console.WriteLine("COMMIT TRANSACTION");
                    reply.EnvChange(9, TokenWriter.BVarByte(new byte[0]), TokenWriter.BVarByte(descriptor));
                    break;
                case 8:
                    Console.WriteLine("ROLLBACK TRANSACTION");
                    reply.EnvChange(10, TokenWriter.BVarByte(new byte[0]), TokenWriter.BVarByte(descriptor));
                    break;
                default:
                    reply.Error(0, "Unsupported transaction request " + requestType + ".");
                    reply.Done(0xFD, 0x0002, 0, 0);
                    return;
            }
            reply.Done(0xFD, 0, 0, 0);
        }

        #endregion

        #region Packets

        private static int HeadersLength(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
        {
            MemoryStream payload = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(stream, header, 8))
                {
                    message = null;
                    return false;
                }
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(stream, data, data.Length))
                {
                    message = null;
                    return false;
                }
                payload.Write(data, 0, data.Length);
            } while ((header[1] & 0x01) == 0);
            message = payload.ToArray();
            return true;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private static void WriteMessage(Stream stream, byte[] message)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PACKET_SIZE - 8, message.Length - offset);
                bool last = offset + length == message.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(message, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < message.Length);
            stream.Flush();
        }

        #endregion
    }

    /// <summary>
    /// Writes the tokens of a tabular result.
    /// </summary>
    internal class TokenWriter
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream _stream = new MemoryStream();

        public byte[] ToArray()
        {
            return _stream.ToArray();
        }

        public void Bytes(params byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
        }

        public void Token(byte token, byte[] body)
        {
            Bytes(token);
            Bytes(BitConverter.GetBytes((ushort)body.Length));
            Bytes(body);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            TokenWriter body = new TokenWriter();
            body.Bytes(type);
            body.Bytes(newValue);
            body.Bytes(oldValue);
            Token(0xE3, body.ToArray());
        }

        public void Done(byte token, int status, int command, long rowCount)
        {
            Bytes(token);
            Bytes(BitConverter.GetBytes((ushort)status));
            Bytes(BitConverter.GetBytes((ushort)command));
            Bytes(BitConverter.GetBytes(rowCount));
        }

        public void Error(int number, string text)
        {
            TokenWriter body = new TokenWriter();
            body.Bytes(BitConverter.GetBytes(number));
            body.Bytes(1, 16);
            body.Bytes(BitConverter.GetBytes((ushort)text.Length));
            body.Bytes(Encoding.Unicode.GetBytes(text));
            body.Bytes(BVarChar("SQL Server stand-in"));
            body.Bytes(BVarChar(string.Empty));
            body.Bytes(BitConverter.GetBytes(1));
            Token(0xAA, body.ToArray());
        }

        /// <summary>
        /// COLMETADATA with INTN and NVARCHAR columns, then a ROW token a row.
        /// </summary>
        public void Result(ResultSet result)
        {
            // Every column is described as either a 4-byte integer or an nvarchar with one fixed
            // collation, so a reader sees only those two types, where SQL Server sends each
            // column's own type, such as smallint.
            Bytes(0x81);
            Bytes(BitConverter.GetBytes((ushort)result.Names.Count));
            for (int i = 0; i < result.Names.Count; i++)
            {
                Bytes(0, 0, 0, 0, 0x01, 0x00);
                if (result.Types[i] == typeof(string))
                {
                    Bytes(0xE7, 0x40, 0x1F);
                    Bytes(Collation);
                }
                else
                {
                    Bytes(0x26, 0x04);
                }
                Bytes(BVarChar(result.Names[i]));
            }
            foreach (object[] row in result.Rows)
            {
                Bytes(0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    if (result.Types[i] == typeof(string))
                    {
                        byte[] text = row[i] == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
                        Bytes(BitConverter.GetBytes(text == null ? (ushort)0xFFFF : (ushort)text.Length));
                        Bytes(text ?? new byte[0]);
                    }
                    else if (row[i] == null)
                    {
                        Bytes(0);
                    }
                    else
                    {
                        Bytes(4);
                        Bytes(BitConverter.GetBytes(Convert.ToInt32(row[i])));
                    }
                }
            }
        }

        public static byte[] BVarChar(string text)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            byte[] result = new byte[bytes.Length + 1];
            result[0] = (byte)text.Length;
            Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }

        public static byte[] BVarByte(byte[] bytes)
        {
            byte[] result = new byte[bytes.Length + 1];
            result[0] = (byte)bytes.Length;
            Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
    }

    /// <summary>
    /// Reads an RPC request: its numbers and its parameters (NVARCHAR and INTN, as the DAL sends them).
    /// </summary>
    internal class ParameterReader
    {
        private readonly byte[] _data;
        private int _position;

        public ParameterReader(byte[] data, int position)
        {
            _data = data;
            _position = position;
        }

        public bool AtEnd
        {
            get { return _position >= _data.Length; }
        }

        public int UShort()
        {
            _position += 2;
            return BitConverter.ToUInt16(_data, _position - 2);
        }

        public KeyValuePair<string, object> Parameter()
        {
            int nameLength = _data[_position++];
            string name = Encoding.Unicode.GetString(_data, _position, 2 * nameLength);
            // The status byte of each parameter is skipped, so output parameters are never sent
            // back, unlike SQL Server, which returns their values.
            _position += 2 * nameLength + 1;
            byte type = _data[_position++];
            switch (type)
            {
                case 0xE7:
                    int maxLength = UShort();
                    _position += 5;
                    byte[] bytes = maxLength == 0xFFFF ? PartlyLengthPrefixed() : LengthPrefixed(UShort(), 0xFFFF);
                    return new KeyValuePair<string, object>(name, bytes == null ? null : Encoding.Unicode.GetString(bytes));
                case 0x26:
                    _position++;
                    return new KeyValuePair<string, object>(name, Integer(LengthPrefixed(_data[_position++], 0)));
                default:
                    throw new QueryException("Unsupported parameter type 0x" + type.ToString("X2") + ".");
            }
        }

        private static object Integer(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            long value = 0;
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                value = value << 8 | bytes[i];
            }
            return bytes.Length == 8 ? value : (object)(int)value;
        }

        private byte[] LengthPrefixed(int length, int nullLength)
        {
            if (length == nullLength)
            {
                return null;
            }
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(_data, _position, bytes, 0, length);
            _position += length;
            return bytes;
        }

        private byte[] PartlyLengthPrefixed()
        {
            ulong total = BitConverter.ToUInt64(_data, _position);
            _position += 8;
            if (total == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream bytes = new MemoryStream();
            int chunk;
            while ((chunk = BitConverter.ToInt32(_data, _position)) > 0)
            {
                bytes.Write(_data, _position + 4, chunk);
                _position += 4 + chunk;
            }
            _position += 4;
            return bytes.ToArray();
        }
    }
}
