// Starts the host example as a child process with a fresh save, feeds it commands and reads what it prints.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;

public static class GameHost
{
    static readonly string Root = FindRoot();
    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(d.FullName, "example"))) d = d.Parent;
        return d.FullName;
    }

    static readonly string Dll = Path.Combine(Root, "example", "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "example.dll");

    public static string NewSave() => Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N") + ".json");

    public static string Run(string save, params string[] commands)
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Dll + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            UseShellExecute = false, WorkingDirectory = Root,
        };
        psi.Environment["PLAYERPREFS_PATH"] = save;
        psi.Environment["UNITY_RANDOM_SEED"] = "7";
        using var p = Process.Start(psi);
        var output = p.StandardOutput.ReadToEndAsync();
        var errors = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        p.StandardInput.Close();
        if (!p.WaitForExit(300_000)) { p.Kill(true); throw new TimeoutException(output.Result); }
        return output.Result;
    }

    // The example run one command at a time, so a step can look at the screen before the next command.
    public sealed class Game : IDisposable
    {
        readonly Process p;
        public Game(string save)
        {
            var psi = new ProcessStartInfo("dotnet", "\"" + Dll + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Root };
            psi.Environment["PLAYERPREFS_PATH"] = save;
            p = Process.Start(psi);
        }

        // Runs the commands and returns what they printed; "wait 0.0" marks the end.
        public string Do(params string[] commands)
        {
            p.StandardInput.Write(string.Join("\n", commands) + "\nwait 0.0\n");
            p.StandardInput.Flush();
            var o = new StringBuilder();
            for (string l; (l = p.StandardOutput.ReadLine()) != null && l != "> wait 0.0";) o.AppendLine(l);
            return o.ToString();
        }

        public void Dispose()
        {
            p.StandardInput.Write("quit\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(30_000)) p.Kill(true);
        }
    }

    public static string ResourcesRoot() => Path.Combine(Root, "Assets", "Resources");

    // What the game printed from the last time it was given this command on.
    public static string After(string output, string command) => output.Substring(output.LastIndexOf("> " + command));

    // What the game printed for the last time it was given this command, up to the next command.
    public static string Between(string output, string command) { var s = After(output, command); var e = s.IndexOf("\n> ", 1); return e < 0 ? s : s.Substring(0, e); }

    // The saved game.
    public static JsonElement Data(string save) => JsonDocument.Parse(Saved(save, "GarbageData")).RootElement;

    // A value of the saved PlayerPrefs, as text ("" when absent).
    public static string Saved(string save, string key)
    {
        if (!File.Exists(save)) return "";
        using var doc = JsonDocument.Parse(File.ReadAllText(save));
        return doc.RootElement.TryGetProperty(key, out var v) ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText()) : "";
    }
}
