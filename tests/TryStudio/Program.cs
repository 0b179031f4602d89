using System;
using Devart.SytaTor.Studio;
using ShellHost;

/// <summary>
/// Starts the studio behind the licence check, as Main does after the check.
/// </summary>
internal static class Program
{
    [STAThread]
    private static void Main()
    {
        using (StudioShell shell = new StudioShell(Startup.CreateStudioParameters()))
            shell.Start();
    }
}
