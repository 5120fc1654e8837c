using System.Diagnostics;
using Newtonsoft.Json;

// The server stand-in (stubs/server.py) on a free port of this machine
public sealed class Server : IDisposable
{
	private readonly Process process;
	public readonly int port;

	public Server()
	{
		process = Process.Start(new ProcessStartInfo("python3", Path.Combine(PlayerRun.root, "stubs", "server.py")) { RedirectStandardOutput = true });
		// The server's first output line ends with its port after the last space.
		port = int.Parse(process.StandardOutput.ReadLine().Split(' ').Last());
	}

	public void Dispose()
	{
		// Once killed, the port has no listener, and a player pointed at it runs offline.
		process.Kill();
	}
}

// Starts the player in a process of its own, on a data folder of its own, gives it typed commands and reads what it prints
public static class PlayerRun
{
	public static readonly string root = find(AppContext.BaseDirectory);

	private static string find(string dir)
	{
		return File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj")) ? dir : find(Path.GetDirectoryName(dir.TrimEnd('/')));
	}

	// A data folder, with a saved state where one is given as "key=value"
	public static string data(params string[] prefs)
	{
		var dir = Directory.CreateTempSubdirectory("samiy").FullName;
		// Each pref keeps the text up to the next '=' as its value. A key given twice throws, and
		// no prefs writes an empty object.
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), JsonConvert.SerializeObject(prefs.ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1])));
		return dir;
	}

	public static Dictionary<string, string> saved(string data)
	{
		return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
	}

	public static string play(string data, Server server, params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Assembly-CSharp.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["PERSISTENT_DATA_PATH"] = data;
		start.Environment["http_proxy"] = "http://127.0.0.1:" + server.port;
		// UTF-8 locale for the Cyrillic texts the tests compare.
		start.Environment["LANG"] = "C.UTF-8";
		using (var process = Process.Start(start))
		{
			// The output is read while the input is written, so a full output pipe cannot stall
			// the player.
			var output = process.StandardOutput.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			// Closing the input ends the command list, and the player is expected to quit after
			// its last command.
			process.StandardInput.Close();
			// Waits 180000 ms, that is 3 minutes.
			Assert.True(process.WaitForExit(180000), "the player did not quit");
			return output.Result;
		}
	}

	public static string play(string data, params string[] commands)
	{
		using (var server = new Server())
			return play(data, server, commands);
	}

	// What the n-th screen command printed (the last one by default)
	public static string screen(string output, int n = -1)
	{
		// The output is split at each echoed "> screen" line, and each screen ends at the next
		// "\n> " prompt.
		var screens = output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToList();
		// A negative n counts from the end, so -1 is the last screen.
		return screens[n < 0 ? screens.Count + n : n];
	}
}
