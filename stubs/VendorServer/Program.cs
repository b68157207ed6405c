// Stand-in for the vendor's web server www.vendor.example (not vendor code): answers GET /rvcusts.txt with the file it
// is given, on 127.0.0.1. The add-in reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT/), so requests
// come in proxy form ("GET http://www.vendor.example/rvcusts.txt").
// Usage: VendorServer.exe <rvcusts.txt> [port]   (port 0 or none: a free one; the first line printed says which)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VendorServer
{
	public class Program
	{
		/// <summary>Starts serving file on 127.0.0.1:port (0: a free port) on a background thread; returns the listener.</summary>
		public static TcpListener start(string file, int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Thread t = new Thread(delegate()
			{
				while(true)
				{
					TcpClient client;
					try
					{
						client = listener.AcceptTcpClient();
					}
					catch(Exception)
					{
						return;	// stopped
					}
					using(client)
					{
						answer(client.GetStream(), file);
					}
				}
			});
			t.IsBackground = true;
			t.Start();
			return listener;
		}

		static void answer(NetworkStream stream, string file)
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine() ?? "";
			string line;
			while(!string.IsNullOrEmpty(line = reader.ReadLine()))
			{
			}
			string[] parts = requestLine.Split(' ');
			string path = parts.Length > 1 ? parts[1] : "";
			Uri uri;
			if(Uri.TryCreate(path, UriKind.Absolute, out uri))
			{
				path = uri.AbsolutePath;
			}
			byte[] body;
			string status;
			if(parts[0] == "GET" && path == "/rvcusts.txt" && File.Exists(file))
			{
				body = File.ReadAllBytes(file);
				status = "200 OK";
			}
			else
			{
				body = Encoding.ASCII.GetBytes("Not Found");
				status = "404 Not Found";
			}
			Console.WriteLine(requestLine + " -> " + status);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length
				+ "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}

		public static int Main(string[] args)
		{
			if(args.Length < 1)
			{
				Console.Error.WriteLine("Usage: VendorServer.exe <rvcusts.txt> [port]");
				return 2;
			}
			TcpListener listener = start(Path.GetFullPath(args[0]), args.Length > 1 ? int.Parse(args[1]) : 0);
			Console.WriteLine("Vendor server on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
