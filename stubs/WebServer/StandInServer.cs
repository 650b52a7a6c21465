// Stand-in for the web servers the program talks to: one HTTP server and HTTP proxy on 127.0.0.1 that
// answers every host itself (plain requests, absolute URIs through the proxy, CONNECT tunnels and TLS).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace StandIn.Web
{
    public class Request
    {
        public string Line;
        public string Target;
        public string Method;
        public string Host;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];

        // Links in answers point back at the host that was asked, so they come here again either way.
        public string Self
        {
            get { return "http://" + Host; }
        }

        public NameValueCollection Form
        {
            get { return HttpUtility.ParseQueryString(Encoding.UTF8.GetString(Body)); }
        }
    }

    public class Response
    {
        public int Status = 200;
        public string Type = "text/plain; charset=utf-8";
        public byte[] Body = new byte[0];

        public static Response Text(string text, string type = "text/plain; charset=utf-8", Encoding encoding = null)
        {
            return new Response { Type = type, Body = (encoding ?? Encoding.UTF8).GetBytes(text) };
        }

        public static Response Html(string html)
        {
            return Text(html, "text/html; charset=utf-8");
        }

        public static Response Json(object value)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            return Text(JsonConvert.SerializeObject(value, settings), "application/json; charset=utf-8");
        }

        public static Response Bytes(byte[] data, string type)
        {
            return new Response { Type = type, Body = data };
        }

        public static Response NotFound(string what)
        {
            return new Response { Status = 404, Body = Encoding.UTF8.GetBytes("Not found: " + what) };
        }
    }

    public class StandInServer
    {
        private readonly TcpListener listener;
        private readonly Handlers handlers;
        private readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();
        private volatile bool running;

        public StandInServer(string catalogueDir, string dataDir, int port)
        {
            DataDir = System.IO.Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            Catalogue = new Catalogue(catalogueDir, DataDir);
            handlers = new Handlers(Catalogue, DataDir);
            listener = new TcpListener(IPAddress.Loopback, port);
            Port = port;
        }

        public int Port { get; private set; }

        public string DataDir { get; }

        public Catalogue Catalogue { get; }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public void Start()
        {
            Catalogue.MakeMedia();
            Certificate("127.0.0.1");
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "stand-in web server" }.Start();
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            int port = 8765;
            string catalogue = "stubs/catalogue";
            string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gmx-web");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--catalogue":
                        catalogue = args[i + 1];
                        break;
                    case "--data":
                        data = args[i + 1];
                        break;
                }
            }
            var server = new StandInServer(catalogue, data, port);
            server.Start();
            Console.WriteLine("Stand-in web server and proxy on {0}, data in {1}", server.BaseUrl, server.DataDir);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
        }

        private void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    break;
                }
                ThreadPool.QueueUserWorkItem(state => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    stream.ReadTimeout = 30000;
                    stream = MaybeSecure(client, stream, "127.0.0.1");
                    Request request = ReadRequest(stream, null);
                    if (request != null && request.Method == "CONNECT")
                    {
                        string host = request.Line.Split(' ')[1].Split(':')[0];
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        stream = MaybeSecure(client, stream, host);
                        request = ReadRequest(stream, host);
                    }
                    if (request == null)
                    {
                        return;
                    }
                    Response response;
                    try
                    {
                        response = handlers.Route(request);
                    }
                    catch (Exception e)
                    {
                        response = new Response { Status = 500, Body = Encoding.UTF8.GetBytes(e.ToString()) };
                    }
                    Log(request, response);
                    WriteResponse(stream, request, response);
                    stream.Flush();
                    // Bytes the client sent past its request (such as a TLS record) are read
                    // before the close; left unread, they turn the close into a reset that can
                    // reach the client before the response does.
                    client.Client.Shutdown(SocketShutdown.Send);
                    client.Client.ReceiveTimeout = 500;
                    try
                    {
                        byte[] rest = new byte[4096];
                        while (client.Client.Receive(rest) > 0)
                        {
                        }
                    }
                    catch (SocketException)
                    {
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine("stand-in web server: " + e.Message);
                }
            }
        }

        private void Log(Request request, Response response)
        {
            string line = string.Format("{0:HH:mm:ss} {1} {2}{3} -> {4} ({5} bytes){6}", DateTime.Now, request.Method, request.Host, request.Target, response.Status, response.Body.Length, Environment.NewLine);
            lock (handlers)
            {
                File.AppendAllText(System.IO.Path.Combine(DataDir, "requests.log"), line);
            }
        }

        // A TLS handshake starts with byte 0x16; anything else is plain HTTP.
        private Stream MaybeSecure(TcpClient client, Stream stream, string host)
        {
            byte[] first = new byte[1];
            if (client.Client.Receive(first, SocketFlags.Peek) != 1 || first[0] != 0x16)
            {
                return stream;
            }
            var ssl = new SslStream(stream, false);
            ssl.AuthenticateAsServer(Certificate(host), false, SslProtocols.Tls12, false);
            return ssl;
        }

        // One CA in the data folder (trust it with `cert-sync --user DATA/tls/ca.pem`) signs a
        // certificate for each host asked for, made with openssl on first use.
        private X509Certificate2 Certificate(string host)
        {
            lock (certificates)
            {
                X509Certificate2 certificate;
                if (certificates.TryGetValue(host, out certificate))
                {
                    return certificate;
                }
                string dir = System.IO.Path.Combine(DataDir, "tls");
                Directory.CreateDirectory(dir);
                if (!File.Exists(System.IO.Path.Combine(dir, "ca.pem")))
                {
                    OpenSsl(dir, "req -x509 -newkey rsa:2048 -nodes -days 3650 -subj \"/CN=GarbeMex stand-in CA\" -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign,cRLSign -keyout ca.key -out ca.pem");
                }
                string pfx = System.IO.Path.Combine(dir, host + ".pfx");
                if (!File.Exists(pfx))
                {
                    string names = IPAddress.TryParse(host, out IPAddress ip) ? "IP:" + host + ",DNS:" + host + ",DNS:localhost" : "DNS:" + host;
                    File.WriteAllText(System.IO.Path.Combine(dir, host + ".ext"), "subjectAltName=" + names + "\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n");
                    OpenSsl(dir, string.Format("req -newkey rsa:2048 -nodes -subj \"/CN={0}\" -keyout {0}.key -out {0}.csr", host));
                    OpenSsl(dir, string.Format("x509 -req -in {0}.csr -CA ca.pem -CAkey ca.key -CAcreateserial -days 825 -extfile {0}.ext -out {0}.pem", host));
                    OpenSsl(dir, string.Format("pkcs12 -export -in {0}.pem -inkey {0}.key -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -out {0}.pfx", host));
                }
                certificate = new X509Certificate2(pfx, "");
                certificates[host] = certificate;
                return certificate;
            }
        }

        private static void OpenSsl(string dir, string arguments)
        {
            var info = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("openssl " + arguments + ": " + error);
                }
            }
        }

        private static Request ReadRequest(Stream stream, string tunnelHost)
        {
            string head = ReadUntil(stream, "\r\n\r\n");
            if (head == null)
            {
                return null;
            }
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var request = new Request { Line = lines[0] };
            string[] parts = lines[0].Split(' ');
            request.Method = parts[0].ToUpperInvariant();
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }
            if (request.Method == "CONNECT")
            {
                return request;
            }
            string host = request.Headers["Host"] ?? tunnelHost ?? "127.0.0.1";
            string target = parts.Length > 1 ? parts[1] : "/";
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            if (scheme > 0 && !target.StartsWith("/"))
            {
                int start = scheme + 3;
                int end = target.IndexOfAny(new[] { '/', '?' }, start);
                host = end < 0 ? target.Substring(start) : target.Substring(start, end - start);
                target = end < 0 ? "/" : (target[end] == '?' ? "/" : "") + target.Substring(end);
            }
            request.Host = Regex.Replace(host.ToLowerInvariant(), ":(80|443)$", "");
            request.Target = target;
            int query = target.IndexOf('?');
            request.Path = Uri.UnescapeDataString(query < 0 ? target : target.Substring(0, query));
            request.Query = HttpUtility.ParseQueryString(query < 0 ? "" : target.Substring(query + 1));
            if ((request.Headers["Expect"] ?? "").ToLowerInvariant().Contains("100-continue"))
            {
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            if (int.TryParse(request.Headers["Content-Length"], out int length))
            {
                request.Body = ReadExactly(stream, length);
            }
            else if ((request.Headers["Transfer-Encoding"] ?? "").ToLowerInvariant().Contains("chunked"))
            {
                var body = new MemoryStream();
                int size;
                while ((size = Convert.ToInt32(ReadUntil(stream, "\r\n").Trim().Split(';')[0], 16)) > 0)
                {
                    body.Write(ReadExactly(stream, size), 0, size);
                    ReadUntil(stream, "\r\n");
                }
                ReadUntil(stream, "\r\n");
                request.Body = body.ToArray();
            }
            return request;
        }

        private static string ReadUntil(Stream stream, string end)
        {
            var bytes = new List<byte>();
            while (bytes.Count < end.Length || Encoding.ASCII.GetString(bytes.ToArray(), bytes.Count - end.Length, end.Length) != end)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        private static byte[] ReadExactly(Stream stream, int length)
        {
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(data, read, length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return data;
        }

        private static void Write(Stream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        // Answers a Range request (resumed downloads) with the part asked for.
        private static void WriteResponse(Stream stream, Request request, Response response)
        {
            byte[] body = response.Body;
            int status = response.Status;
            string range = "";
            Match m = Regex.Match(request.Headers["Range"] ?? "", @"bytes=(\d*)-(\d*)");
            if (status == 200 && m.Success && body.Length > 0 && m.Groups[1].Value + m.Groups[2].Value != "")
            {
                long from = m.Groups[1].Value == "" ? Math.Max(0, body.Length - long.Parse(m.Groups[2].Value)) : long.Parse(m.Groups[1].Value);
                long to = m.Groups[1].Value == "" || m.Groups[2].Value == "" ? body.Length - 1 : Math.Min(long.Parse(m.Groups[2].Value), body.Length - 1);
                if (from > to)
                {
                    status = 416;
                    range = "Content-Range: bytes */" + body.Length + "\r\n";
                    body = new byte[0];
                }
                else
                {
                    status = 206;
                    range = string.Format("Content-Range: bytes {0}-{1}/{2}\r\n", from, to, body.Length);
                    byte[] part = new byte[to - from + 1];
                    Array.Copy(body, from, part, 0, part.Length);
                    body = part;
                }
            }
            Write(stream, string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nAccept-Ranges: bytes\r\n{4}Connection: close\r\n\r\n", status, HttpWorkerRequest.GetStatusDescription(status), response.Type, body.Length, range));
            if (request.Method != "HEAD")
            {
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
