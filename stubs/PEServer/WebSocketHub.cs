// Stands in for the monitoring server (which commands gateways, FSUs and cameras, so is not rebuilt):
// its WebSocket side, RFC 6455 handshake and text frames over a TcpListener (Mono's HttpListener has
// no WebSocket accept), pushing JSON-RPC notifications to the logged-in clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PEServer
{
    /// <summary>
    /// A client's first JSON-RPC request (JSonWebScoketClient sends it on connect) carries the user;
    /// the answer is the user record, or error 401. Only logged-in clients get the pushes.
    /// </summary>
    internal class WebSocketHub
    {
        private const string Rfc6455Guid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private readonly TcpListener listener;
        private readonly Func<JToken, JToken> login;
        private readonly List<Stream> clients = new List<Stream>();

        public WebSocketHub(int port, Func<JToken, JToken> login)
        {
            this.login = login;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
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

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            Stream s = client.GetStream();
            try
            {
                StringBuilder head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = s.ReadByte();
                    if (b < 0)
                    {
                        return;
                    }
                    head.Append((char)b);
                }
                Match key = Regex.Match(head.ToString(), @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase);
                if (!key.Success)
                {
                    return;
                }
                string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key.Groups[1].Value + Rfc6455Guid)));
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                s.Write(answer, 0, answer.Length);
                int opcode;
                byte[] payload;
                while ((payload = ReadFrame(s, out opcode)) != null && opcode != 8)
                {
                    if (opcode == 9)
                    {
                        Send(s, 10, payload);
                    }
                    else if (opcode == 1)
                    {
                        OnText(s, Encoding.UTF8.GetString(payload));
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
                client.Close();
            }
        }

        private void OnText(Stream s, string text)
        {
            JObject request = JObject.Parse(text);
            if (request["id"] == null || request["id"].Type == JTokenType.Null || request["method"] == null)
            {
                return;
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
            lock (clients)
            {
                if (user != null && !clients.Contains(s))
                {
                    clients.Add(s);
                }
            }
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
            byte[] mask = (head[1] & 0x80) != 0 ? Read(s, 4) : new byte[4];
            byte[] payload = Read(s, (int)length);
            for (int i = 0; i < payload.Length; i++)
            {
                payload[i] ^= mask[i % 4];
            }
            return payload;
        }

        private static byte[] Read(Stream s, int count)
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
