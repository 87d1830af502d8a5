// Stand-in for the ad server and the purchase-restore server: one small HTTP server on this
// machine. A run reaches it through the standard http_proxy setting, so the code keeps its URLs.
// GET serves files from a folder by the URL's path, whatever the host; POST to .../recoveryBuy
// answers "false" unless a test's own call has marked that buyUser as a buyer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class StandInServer
    {
        static TcpListener listener;
        static string root;
        static readonly HashSet<string> buyers = new HashSet<string>();

        /// <summary>Starts serving the folder and returns the proxy address to put in http_proxy.</summary>
        public static string Start(string folder)
        {
            Stop();
            root = folder;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpListener l = listener;
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await l.AcceptTcpClientAsync(); } catch { return; }
                    _ = Task.Run(() => Serve(client));
                }
            });
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public static void Stop()
        {
            if (listener != null) listener.Stop();
            listener = null;
            lock (buyers) buyers.Clear();
        }

        /// <summary>Test only: the restore check answers "true" for this user from now on.</summary>
        public static void MarkBuyer(string user) { lock (buyers) buyers.Add(user); }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var head = new List<byte>();
                while (head.Count < 4 || Encoding.ASCII.GetString(head.GetRange(head.Count - 4, 4).ToArray()) != "\r\n\r\n")
                {
                    int b = stream.ReadByte();
                    if (b < 0) return;
                    head.Add((byte)b);
                }
                string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                string[] request = lines[0].Split(' ');
                int length = 0;
                foreach (string line in lines)
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                byte[] body = new byte[length];
                for (int read = 0; read < length;) { int n = stream.Read(body, read, length - read); if (n <= 0) break; read += n; }

                string path = Uri.UnescapeDataString(new Uri(new Uri("http://localhost"), request[1]).AbsolutePath);
                int status = 200;
                byte[] answer;
                if (request[0] == "POST" && path.EndsWith("/recoveryBuy"))
                {
                    string user = null;
                    foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
                        if (pair.StartsWith("buyUser=")) user = WebUtility.UrlDecode(pair.Substring(8));
                    bool bought;
                    lock (buyers) bought = user != null && buyers.Contains(user);
                    answer = Encoding.UTF8.GetBytes(bought ? "true" : "false");
                }
                else
                {
                    string file = Path.Combine(root ?? ".", path.TrimStart('/'));
                    if (File.Exists(file)) answer = File.ReadAllBytes(file);
                    else { status = 404; answer = Encoding.UTF8.GetBytes("Not Found"); }
                }
                byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") +
                    "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(header, 0, header.Length);
                stream.Write(answer, 0, answer.Length);
            }
        }
    }
}
