// Stands in for the monitoring server (which commands gateways, FSUs and cameras, so is not rebuilt):
// its push channel, RFC 6455 handshake and text frames on a connection that MonitoringServer hands
// over, pushing JSON-RPC notifications to the connected clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PEServer
{
    /// <summary>
    /// A client gets the pushes from its connect on; its login request (JSonWebScoketClient sends it
    /// on connect) is answered with the user record, or with error 401 and the connection closed.
    /// </summary>
    internal class WebSocketHub
    {
        private const string Rfc6455Guid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private readonly Func<JToken, JToken> login;
        private readonly List<Stream> clients = new List<Stream>();

        public WebSocketHub(Func<JToken, JToken> login)
        {
            this.login = login;
        }

        public void Stop()
        {
            lock (clients)
            {
                clients.ForEach(s => s.Close());
                clients.Clear();
            }
        }

        public void Push(string method, JToken @params)
        {
            byte[] text = Encoding.UTF8.GetBytes(new JObject { ["jsonrpc"] = "2.0", ["method"] = method, ["params"] = @params }.ToString(Formatting.None));
            lock (clients)
            {
                foreach (Stream s in clients.ToList())
                {
                    try
                    {
                        Send(s, 1, text);
                    }
                    catch (Exception)
                    {
                        clients.Remove(s);
                    }
                }
            }
        }

        /// <summary>
        /// Answers the Upgrade request whose headers have been read, then reads frames until the
        /// client closes.
        /// </summary>
        public void Serve(Stream s, string key)
        {
            try
            {
                string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + Rfc6455Guid)));
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                s.Write(answer, 0, answer.Length);
                lock (clients)
                {
                    clients.Add(s);
                }
                int opcode;
                byte[] payload;
                // Frames are taken one at a time: the FIN bit is not looked at, and continuation
                // frames (opcode 0) are read and dropped, so only a text message sent in a single
                // frame reaches OnText.
                while ((payload = ReadFrame(s, out opcode)) != null && opcode != 8)
                {
                    if (opcode == 9)
                    {
                        Send(s, 10, payload);
                    }
                    else if (opcode == 1 && !OnText(s, Encoding.UTF8.GetString(payload)))
                    {
                        break;
                    }
                }
                Send(s, 8, new byte[0]);
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(s);
                }
            }
        }

        /// <summary>
        /// The head of an HTTP request, up to its blank line (null when the connection ends first).
        /// </summary>
        public static string ReadHead(Stream s)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = s.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                head.Append((char)b);
            }
            return head.ToString();
        }

        /// <summary>
        /// False when a login was refused.
        /// </summary>
        private bool OnText(Stream s, string text)
        {
            JObject request = JObject.Parse(text);
            // Any request other than a login with an id gets no answer, where JSON-RPC 2.0 answers
            // an unknown method with an error; text that is not a JSON object throws and ends
            // Serve.
            if ((string)request["method"] != "login" || request["id"] == null || request["id"].Type == JTokenType.Null)
            {
                return true;
            }
            JToken user = login(request["params"]);
            JObject answer = new JObject { ["jsonrpc"] = "2.0", ["id"] = request["id"] };
            if (user != null)
            {
                answer["result"] = user;
            }
            else
            {
                answer["error"] = new JObject { ["code"] = 401, ["message"] = "wrong user name or password" };
            }
            Send(s, 1, Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            if (user != null)   // AlarmManager.OnAlarmfilterNotify: the client loads its alarm filters, as after a change
            {
                Send(s, 1, Encoding.UTF8.GetBytes(new JObject { ["jsonrpc"] = "2.0", ["method"] = "alarmfilter", ["params"] = new JObject() }.ToString(Formatting.None)));
            }
            return user != null;
        }

        private static byte[] ReadFrame(Stream s, out int opcode)
        {
            byte[] head = Read(s, 2);
            opcode = 8;
            if (head == null)
            {
                return null;
            }
            opcode = head[0] & 0x0F;
            long length = head[1] & 0x7F;
            if (length >= 126)
            {
                byte[] ext = Read(s, length == 126 ? 2 : 8);
                length = ext.Aggregate(0L, (n, b) => (n << 8) | b);
            }
            // An unmasked client frame is accepted as it is, though RFC 6455 has the server fail
            // the connection on one.
            byte[] mask = (head[1] & 0x80) != 0 ? Read(s, 4) : new byte[4];
            byte[] payload = Read(s, (int)length);
            for (int i = 0; i < payload.Length; i++)
            {
                payload[i] ^= mask[i % 4];
            }
            return payload;
        }

        public static byte[] Read(Stream s, int count)
        {
            byte[] buf = new byte[count];
            for (int got = 0, n; got < count; got += n)
            {
                if ((n = s.Read(buf, got, count - got)) <= 0)
                {
                    return null;
                }
            }
            return buf;
        }

        private static void Send(Stream s, int opcode, byte[] payload)
        {
            List<byte> frame = new List<byte> { (byte)(0x80 | opcode) };
            if (payload.Length < 126)
            {
                frame.Add((byte)payload.Length);
            }
            else if (payload.Length < 65536)
            {
                frame.AddRange(new byte[] { 126, (byte)(payload.Length >> 8), (byte)payload.Length });
            }
            else
            {
                frame.Add(127);
                frame.AddRange(BitConverter.GetBytes((long)payload.Length).Reverse());
            }
            frame.AddRange(payload);
            lock (s)
            {
                s.Write(frame.ToArray(), 0, frame.Count);
            }
        }
    }
}
