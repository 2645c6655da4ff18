using System;
using System.Diagnostics;
using System.Text;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Runs commands through the system shell (/bin/sh -c on Linux and macOS, cmd.exe /c on
    /// Windows) and collects what they print. A process still running when the helper is
    /// disposed is killed.
    /// </summary>
    public class UExecution : IDisposable
    {
        private Process _process;

        public UExecution()
        {
            _process = null;
        }

        /// <summary>
        /// Runs the command, waits for it and gives everything it printed, standard error merged
        /// into standard output in the order written. A command that can not be started gives
        /// "".
        /// </summary>
        public string ShellExec(string command)
        {
            StringBuilder sb = new StringBuilder();
            if (Run(command, true, line => sb.Append(line).Append('\n')) == null)
            {
                return "";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs the command and calls func with each line it prints (without the line break), on
        /// the calling thread while the command runs. With withErrors the lines written to
        /// standard error are passed too. Gives the exit code, or -1 when the command can not be
        /// started.
        /// </summary>
        public long ShellExec(string command, bool withErrors, IUFunction func, UStack stack)
        {
            int? code = Run(command, withErrors, line =>
            {
                using (USpkComputableList args = new USpkComputableList(new object[] { line }))
                {
                    stack.Spk.CallFunction(func, args, stack, stack);
                }
            });
            return code ?? -1;
        }

        /// <summary>
        /// Runs the command and pushes each line it prints (standard error merged in) onto lines.
        /// Gives the exit code, or -1 when the command can not be started.
        /// </summary>
        public long ShellExec(string command, UAv lines)
        {
            int? code = Run(command, true, line => lines.Push(new USv(line)));
            return code ?? -1;
        }

        /// <summary>
        /// Starts the shell, hands every output line to onLine and gives the exit code; null when
        /// the process could not be started.
        /// </summary>
        private int? Run(string command, bool withErrors, Action<string> onLine)
        {
            if (string.IsNullOrEmpty(command))
            {
                return null;
            }
            bool windows = UOsCheck.RunningPlatform() == UOsCheck.Platform.Windows;
            if (withErrors)
            {
                // The shell does the merging for the whole command line, so the two streams keep
                // their relative order. On sh the closing parenthesis goes on its own line, so a
                // trailing comment in the command can not swallow it.
                command = windows ? "(" + command + ") 2>&1" : "(" + command + "\n) 2>&1";
            }

            ProcessStartInfo psi = new ProcessStartInfo();
            if (windows)
            {
                psi.FileName = "cmd.exe";
                psi.Arguments = "/c " + command;
            }
            else
            {
                psi.FileName = "/bin/sh";
                psi.Arguments = "-c \"" + EscapeForDoubleQuotes(command) + "\"";
                psi.StandardOutputEncoding = Encoding.UTF8;
                psi.StandardErrorEncoding = Encoding.UTF8;
            }
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.RedirectStandardInput = false;

            try
            {
                KillRunning();
                _process = Process.Start(psi);
            }
            catch
            {
                _process = null;
            }
            if (_process == null)
            {
                return null;
            }

            // Standard error is drained on its own so a full pipe can not stall the command;
            // without withErrors its lines are dropped.
            _process.ErrorDataReceived += (sender, e) => { };
            _process.BeginErrorReadLine();

            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null)
            {
                onLine(line);
            }
            _process.WaitForExit();
            int code = _process.ExitCode;
            _process.Dispose();
            _process = null;
            return code;
        }

        /// <summary>
        /// Escapes what a double-quoted argument would otherwise interpret: backslash, quote,
        /// dollar and backquote.
        /// </summary>
        private static string EscapeForDoubleQuotes(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 8);
            foreach (char c in s)
            {
                if (c == '\\' || c == '"' || c == '$' || c == '`')
                {
                    sb.Append('\\');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private void KillRunning()
        {
            if (_process == null)
            {
                return;
            }
            try
            {
                if (!_process.HasExited)
                {
                    _process.Kill();
                }
            }
            catch
            {
                // Already gone.
            }
            _process.Dispose();
            _process = null;
        }

        public void Dispose()
        {
            KillRunning();
        }
    }
}
