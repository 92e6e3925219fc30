using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// The update check runs once per process, so it is tried on the built start, run as a child.
public class UpdateCheckTests
{
	[Fact]
	public void ANewerLiveVersionShowsTheUpdateButtonAndNoServerNone()
	{
		TcpListener server = UpdateServer.Serve(0, "1.1.0");
		string proxy = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
		string output = Play(proxy, 100);
		Assert.Contains("Version: 1.1.0]", output);
		Assert.Contains("open http://updates.example/", output);

		server.Stop();
		output = Play(proxy, 20);
		Assert.Contains("Press Any Key", output);
		Assert.DoesNotContain("UPDATE", output);
	}

	// Runs frames until the button shows or the tries run out, then clicks it.
	static string Play(string proxy, int tries)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["http_proxy"] = proxy;
		using Process game = Process.Start(start);
		StringBuilder output = new StringBuilder();
		game.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
		game.BeginOutputReadLine();
		for (int i = 0; i < tries && !Text(output).Contains("UPDATE"); i++) {
			game.StandardInput.WriteLine("run");
			Thread.Sleep(100);
		}
		game.StandardInput.WriteLine("click UPDATE");
		game.StandardInput.WriteLine("run");
		game.StandardInput.Close();
		game.WaitForExit();
		return Text(output);
	}

	static string Text(StringBuilder output)
	{
		lock (output)
			return output.ToString();
	}
}
