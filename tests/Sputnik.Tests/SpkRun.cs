using System.Diagnostics;
using System.IO;

namespace Sputnik.Tests
{
    /// <summary>Runs Sputnik.exe as a user does: a script file in a fresh folder, under Mono.</summary>
    public static class SpkRun
    {
        public static string Exe => Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(SpkRun).Assembly.CodeBase).LocalPath), "Sputnik.exe");

        /// <summary>Writes the script (and any extra files) to a new folder, runs it, returns what it printed.</summary>
        public static string Script(string source, string stdin = null, params (string name, string text)[] files)
        {
            var dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "test.spk"), source);
            foreach (var (name, text) in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, name)));
                File.WriteAllText(Path.Combine(dir, name), text);
            }
            return Run(dir, "test.spk", stdin);
        }

        public static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "spk-test-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Lines(params object[] lines) => string.Join("\n", lines) + "\n";

        /// <summary>Runs Sputnik.exe (or another exe) in the folder with the arguments, returns stdout and stderr.</summary>
        public static string Run(string dir, string args, string stdin = null, string exe = null)
        {
            var psi = new ProcessStartInfo("mono", "\"" + (exe ?? Exe) + "\" " + args)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                if (stdin != null) p.StandardInput.Write(stdin);
                p.StandardInput.Close();
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                // A script that never ends fails its test instead of holding up the whole run.
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    return "(timed out) " + output.Result;
                }
                return (output.Result + err.Result).Replace("\r\n", "\n");
            }
        }
    }
}
