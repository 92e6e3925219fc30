// Stand-in for the game's update server, which can't be had: it answers every GET on a loopback
// port with the live version given when it starts. The game reaches it through http_proxy.
// Usage: dotnet run --project stubs/UpdateServer -- PORT VERSION
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class UpdateServer
{
	public static void Main(string[] args)
	{
		Serve(int.Parse(args[0]), args[1]);
		Console.WriteLine("answering " + args[1] + " on 127.0.0.1:" + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public static TcpListener Serve(int port, string version)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		byte[] body = Encoding.ASCII.GetBytes(version);
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		new Thread(() => {
			try {
				while (true)
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream()) {
						StreamReader request = new StreamReader(stream);
						while (!string.IsNullOrEmpty(request.ReadLine())) { }
						stream.Write(head);
						stream.Write(body);
					}
			} catch (SocketException) {
				// The listener was stopped.
			}
		}) { IsBackground = true }.Start();
		return listener;
	}
}
