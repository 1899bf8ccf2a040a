using System;
using System.Diagnostics;
using System.IO;

// Plays a session through the host as a player would: the host started on a data folder, the commands on its standard input; what it printed comes back.
public sealed class Session : IDisposable
{
	/// <summary>
	/// Unique per session, so parallel tests never share saves or prefs. It is not created here.
	/// </summary>
	public readonly string Data = Path.Combine(Path.GetTempPath(), "wick-" + Guid.NewGuid().ToString("N"));
	// The host's other options (e.g. "--steam")
	public string Options = "";

	public string Play(params string[] commands)
	{
		// Data is quoted for paths with spaces. Options is appended as it stands.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Wick.Host.dll") + "\" --data \"" + Data + "\" " + Options);
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.WorkingDirectory = AppContext.BaseDirectory;
		using (Process host = Process.Start(start))
		{
			host.StandardInput.Write(string.Join("\n", commands) + "\n");
			// Closing stdin marks the end of the script after the last command.
			host.StandardInput.Close();
			// Reading all output before WaitForExit keeps a full output pipe from stalling the
			// host.
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			return output;
		}
	}

	public void Dispose()
	{
		// A session that never wrote anything has no folder to delete.
		if (Directory.Exists(Data))
		{
			Directory.Delete(Data, true);
		}
	}
}
