using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// Runs a built program as a user does: writes its input lines and reads its output as it comes.
/// </summary>
internal sealed class AppRun
{
    private readonly Process process;
    private readonly StringBuilder output = new StringBuilder();

    /// <summary>
    /// Starts folder/bin/.../program.dll, built like this test, with the variable set to value
    /// (unset where value is null).
    /// </summary>
    internal AppRun(string folder, string program, string variable, string value, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(AppContext.BaseDirectory.Replace("/tests/", "/" + folder + "/") + program + ".dll");
        foreach (string arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        start.Environment.Remove(variable);
        if (value != null)
        {
            start.Environment[variable] = value;
        }
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) =>
        {
            lock (output)
            {
                output.AppendLine(e.Data);
                Monitor.PulseAll(output);
            }
        };
        process.BeginOutputReadLine();
    }

    internal void Send(string line) => process.StandardInput.WriteLine(line);

    /// <summary>
    /// Waits until the program has printed text.
    /// </summary>
    internal void WaitFor(string text)
    {
        lock (output)
        {
            while (!output.ToString().Contains(text))
            {
                Assert.True(Monitor.Wait(output, TimeSpan.FromSeconds(30)), $"no \"{text}\" in:\n{output}");
            }
        }
    }

    /// <summary>
    /// Ends the input and returns all that the program printed.
    /// </summary>
    internal string End()
    {
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(30000));
        process.WaitForExit();
        return output.ToString();
    }
}
