using System.Diagnostics;
using System.Text.RegularExpressions;

/// <summary>
/// Starts the built host as its own process with a command script and a save folder of its own, and
/// returns what it printed.
/// </summary>
public static class HostRun
{
    public static string NewSave(params (string key, string json)[] keys)
    {
        string dir = Path.Combine(Path.GetTempPath(), "tanktest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (var (key, json) in keys)
        {
            File.WriteAllText(Path.Combine(dir, key + ".json"), json);
        }
        return dir;
    }

    /// <summary>
    /// A save whose tutorial is already done.
    /// </summary>
    public static string PlayedSave(params (string key, string json)[] keys)
    {
        return NewSave(keys.Append(("isGuidanceKey", "false")).ToArray());
    }

    /// <summary>
    /// What the save folder holds under that key.
    /// </summary>
    public static string Saved(string save, string key)
    {
        return File.ReadAllText(Path.Combine(save, key + ".json")).Trim();
    }

    public static string Run(string save, params string[] commands)
    {
        return RunIn(null, save, commands);
    }

    /// <summary>
    /// The same on a machine set to that locale (LC_ALL), or to this machine's own when null.
    /// </summary>
    public static string RunIn(string locale, string save, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --save \"" + save + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        if (locale != null)
        {
            start.Environment["LC_ALL"] = locale;
        }
        using Process host = Process.Start(start);
        Task<string> err = host.StandardError.ReadToEndAsync();
        Task<string> output = host.StandardOutput.ReadToEndAsync();
        host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        host.StandardInput.Close();
        Assert.True(host.WaitForExit(120000), "the host did not end");
        err.Wait();
        return output.Result;
    }

    /// <summary>
    /// The screens that `show` printed, in order.
    /// </summary>
    public static string[] Screens(string output)
    {
        return output.Split("--- screen ---").Skip(1).Select(s => s.Split("--- end ---")[0]).ToArray();
    }

    /// <summary>
    /// The line of that object's name on a screen, trimmed and without its screen position, or null.
    /// </summary>
    public static string Line(string screen, string name)
    {
        return screen.Split('\n').Select(l => Regex.Replace(l.Trim(), @" at \(-?\d+, -?\d+\)$", ""))
            .FirstOrDefault(l => l == name || l.StartsWith(name + ":") || l.StartsWith(name + " "));
    }
}
