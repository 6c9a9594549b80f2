/*
 * Starts the player as its own dotnet process, writes a command script to its standard input and
 * keeps what it prints, so tests drive the program end to end. Each PlayerRun keeps one temporary
 * working folder across all its runs, so a file saved in one Run is still there for the next, and
 * Shown and File read back from the last output and that folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the program in the player as a user does: commands in, what it prints out. Each run has a
/// folder of its own as Application.dataPath.
/// </summary>
public class PlayerRun
{
    public const string C1 = "UIRoot/MainPanel(Clone)/C1/";
    public const string Bar = C1 + "Sheet/Bar_box_HD(Clone)";
    /// <summary>
    /// Created once per instance, so separate tests never share files.
    /// </summary>
    public readonly string Folder = Directory.CreateTempSubdirectory("drumscore").FullName;
    public string Output = string.Empty;

    public PlayerRun Run(string commands, Dictionary<string, string> environment = null, bool exceptions = false)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            WorkingDirectory = Folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        foreach (var pair in environment ?? new Dictionary<string, string>())
        {
            start.Environment[pair.Key] = pair.Value;
        }
        using (Process process = Process.Start(start))
        {
            // C1/ is expanded before BAR because Bar already holds the full C1 path and would
            // otherwise be expanded twice; C2/ becomes UIRoot/MainPanel(Clone)/C2/.
            process.StandardInput.Write(commands.Replace("C1/", C1).Replace("C2/", C1.Replace("C1", "C2")).Replace("BAR", Bar) + "\n");
            process.StandardInput.Close();
            string error = process.StandardError.ReadToEndAsync().Result;
            Output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (!exceptions)
            {
                // The word Exception on either stream fails the test unless exceptions is true.
                Assert.DoesNotContain("Exception", Output + error);
            }
        }
        return this;
    }

    /// <summary>
    /// The lines of the last show, trimmed.
    /// </summary>
    public List<string> Shown
    {
        // Throws if GameStart @0,0 never appeared, since LastIndexOf then gives -1.
        get { return Output.Substring(Output.LastIndexOf("GameStart @0,0")).Split('\n').Select(l => l.Trim()).ToList(); }
    }

    public string File(string name)
    {
        return Path.Combine(Folder, name);
    }
}
