/*
 * Tests use Run to drive Host.dll from the test output folder with a semicolon-separated command
 * script. They use Num to parse a number captured from its output, and TempDir to get a fresh path
 * for a prefs folder. TempDir does not create the folder.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>Runs the host (the game's start) as its own process with typed commands and returns what it printed.</summary>
public static class HostRun
{
    public static string Run(string commands, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        foreach (string arg in args) info.ArgumentList.Add(arg);
        using var process = Process.Start(info);
        // Stderr is drained asynchronously from the start, so the child cannot block on a full
        // error pipe.
        var error = process.StandardError.ReadToEndAsync();
        // Each command goes on its own line and a final quit ends the host, e.g. "wait 1;state"
        // becomes "wait 1\nstate\nquit\n".
        process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEndAsync();
        // Five-minute cap; on timeout the whole process tree is killed and whatever was printed is
        // still returned.
        if (!process.WaitForExit(300000)) process.Kill(true);
        return output.Result + error.Result;
    }

    /// <summary>
    /// Parses the pattern's first group with the invariant culture so "12.5" reads the same in
    /// every locale; with no match the empty group makes float.Parse throw.
    /// </summary>
    public static float Num(string output, string pattern) =>
        float.Parse(Regex.Match(output, pattern).Groups[1].Value, CultureInfo.InvariantCulture);

    public static string TempDir() => Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
}
