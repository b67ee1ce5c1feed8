/*
 * Runs the stubbed school server and the program as two child dotnet processes, so a test can
 * drive the program through text commands on standard input. The constructor picks a free loopback
 * port and starts the server there. It polls the server until it answers, then starts the program
 * with the server address and a new temporary data folder in its environment. Do sends commands
 * followed by show and returns the output lines up to an end line. The program's error stream is
 * collected in the background for Errors, and Dispose kills both process trees.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// Starts the school service stand-in (with data from tests/data/) and the program as a person would
// use them: commands in, what `show` prints out.
public sealed class App : IDisposable {
	static readonly string root = findRoot();
	/// <summary>
	/// Passed to the program as PERSISTENT_DATA, which persistentDataPath reads, so every App
	/// starts with no PlayerPrefs.json of its own.
	/// </summary>
	public readonly string dataFolder = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid());
	readonly Process server, program;
	readonly StringBuilder errors = new StringBuilder();

	static string findRoot() {
		// Walks up from the test binaries to the folder holding Program.csproj, since the server
		// and program paths are built from it.
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Program.csproj"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	public App(string apkType = "JIAO_XUE_BANG", string data = null) {
		// Binding port 0 lets the OS choose a free port; its number is read and the listener is
		// released so the server can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string url = "http://127.0.0.1:" + port;
		// A name such as "x" gives --data tests/data/x.json, and null starts the server with no
		// --data argument.
		string dataArg = data == null ? "" : " --data \"" + Path.Combine(root, "tests", "data", data + ".json") + "\"";
		server = start(Path.Combine(root, "stubs", "server", "bin", "Debug", "net10.0", "Server.dll"), "--urls " + url + dataArg);
		using (HttpClient client = new HttpClient()) {
			// Any HTTP response, even a 404, means the server is up. A refused connection surfaces
			// from .Result as an AggregateException. The filter allows 101 tries about 100 ms
			// apart, and the last failure escapes the constructor.
			for (int i = 0; ; i++) {
				try {
					client.GetAsync(url + "/files/none").Result.Dispose();
					break;
				} catch (AggregateException) when (i < 100) {
					Thread.Sleep(100);
				}
			}
		}
		program = start(Path.Combine(root, "bin", "Debug", "net10.0", "Program.dll"), apkType, p => {
			p.Environment["SCHOOL_SERVICE"] = url + "/";
			p.Environment["PERSISTENT_DATA"] = dataFolder;
		}, errors);
	}

	static Process start(string dll, string args, Action<ProcessStartInfo> setup = null, StringBuilder errors = null) {
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			StandardOutputEncoding = Encoding.UTF8, UseShellExecute = false
		};
		setup?.Invoke(info);
		Process p = Process.Start(info);
		p.ErrorDataReceived += (s, e) => {
			if (errors != null) lock (errors) errors.AppendLine(e.Data);
		};
		p.BeginErrorReadLine();
		return p;
	}

	// Does each command, then looks at the screen.
	public string Do(params string[] commands) {
		foreach (string c in commands) program.StandardInput.WriteLine(c);
		program.StandardInput.WriteLine("show");
		StringBuilder sb = new StringBuilder();
		string line;
		while ((line = program.StandardOutput.ReadLine()) != null && line != "end") sb.AppendLine(line);
		return sb.ToString();
	}

	// What the program wrote to its error stream (logs and exceptions) so far.
	public string Errors {
		get { lock (errors) return errors.ToString(); }
	}

	// Does the command and waits for the program to end.
	public bool Exited(string command) {
		program.StandardInput.WriteLine(command);
		// True only if the program ends within 20 seconds.
		return program.WaitForExit(20000);
	}

	public void Dispose() {
		// Kill(true) ends each whole process tree, the program before the server.
		foreach (Process p in new[] { program, server })
			if (!p.HasExited) p.Kill(true);
	}
}
