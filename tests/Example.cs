using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example as a user does, from `button Start`, on freshly seeded data.</summary>
static class Example
{
    static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

    public static string Run(params string[] lines) => RunWith("", lines);

    /// <summary>Runs the example with these arguments (login, nodb).</summary>
    public static string RunWith(string arguments, params string[] lines)
    {
        Sql(File.ReadAllText(Path.Combine(Root(), "db", "schema.sql")));
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll") + " " + arguments)
        { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process example = Process.Start(start);
        example.StandardInput.Write(string.Join("\n", lines.Prepend("button Start")) + "\n");
        example.StandardInput.Close();
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    public static string Sql(string q)
    {
        using MySqlConnection connection = new MySqlConnection("Server=localhost;User ID=game;Password=game;Database=game");
        connection.Open();
        return Convert.ToString(new MySqlCommand(q, connection).ExecuteScalar());
    }

    /// <summary>What each `show` printed, in order.</summary>
    public static string[] Shows(string output) => output.Split("== ").Skip(1).ToArray();

    /// <summary>The lines of a show for the objects of that name.</summary>
    public static string[] Lines(string show, string name) =>
        show.Split('\n').Where(l => l.TrimStart().StartsWith(name + " (")).ToArray();

    public static string Line(string show, string name) => Assert.Single(Lines(show, name));
}
