// Stand-in for the map tile servers: a small HTTP server on 127.0.0.1 that programs reach through
// http_proxy. It answers each tile URL that MapProvider.GenerateUrl forms (.../{z}/{x}/{y}.png or
// ...x={x}&y={y}&z={z}) with a 256x256 PNG drawn from z/x/y, and 404 for anything else.
// Run as `mono Stubs.exe [port]` (default 8123).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Stubs
{
    public class TileServer
    {
        private static readonly Regex PathTile = new Regex(@"/(\d+)/(\d+)/(\d+)\.png$");
        private static readonly Regex QueryTile = new Regex(@"[?&/]x=(\d+)&y=(\d+)&z=(\d+)$");
        // libgdiplus is not safe to draw with from several threads: tiles are drawn one at a time.
        private static readonly object DrawLock = new object();
        private readonly TcpListener listener;

        public TileServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static void Main(string[] args)
        {
            TileServer server = new TileServer(args.Length > 0 ? int.Parse(args[0]) : 8123);
            server.Start();
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(delegate()
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (SocketException) { return; }
                    ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
                    // Headers are read and dropped and each connection serves one request before
                    // closing, unlike public tile servers, which keep HTTP/1.1 connections open
                    // for further requests.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    byte[] body = requestLine.Length == 3 && requestLine[0] == "GET" ? Tile(requestLine[1]) : null;
                    string head = body == null
                        ? "HTTP/1.0 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"
                        : "HTTP/1.0 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (body != null) stream.Write(body, 0, body.Length);
                }
                catch (IOException) { }
            }
        }

        /// <summary>The PNG for a tile URL, or null when the URL names no tile.</summary>
        public static byte[] Tile(string url)
        {
            Match match = PathTile.Match(url);
            int z, x, y;
            if (match.Success)
            {
                z = int.Parse(match.Groups[1].Value); x = int.Parse(match.Groups[2].Value); y = int.Parse(match.Groups[3].Value);
            }
            else
            {
                match = QueryTile.Match(url);
                if (!match.Success) return null;
                x = int.Parse(match.Groups[1].Value); y = int.Parse(match.Groups[2].Value); z = int.Parse(match.Groups[3].Value);
            }
            if (z > 22 || x >= 1 << z || y >= 1 << z) return null;
            lock (DrawLock)
            using (Bitmap bitmap = new Bitmap(256, 256))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 14))
            using (MemoryStream png = new MemoryStream())
            {
                graphics.Clear(Color.FromArgb(230, 236, 220));
                for (int i = 0; i < 256; i += 32)
                {
                    graphics.DrawLine(Pens.LightGray, i, 0, i, 255);
                    graphics.DrawLine(Pens.LightGray, 0, i, 255, i);
                }
                graphics.DrawRectangle(Pens.DimGray, 0, 0, 255, 255);
                graphics.DrawString(string.Format("z {0}\nx {1}\ny {2}", z, x, y), font, Brushes.DimGray, 90, 90);
                bitmap.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }
    }
}
