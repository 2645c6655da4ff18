/*
 * Wraps process and system environment queries and resolves a file name to a UFileRef by searching
 * a fixed list of folders. FindFile first tries the name as given. It then tries Bin, Lib,
 * Lib/Bin, Include and Include/Bin under the current directory, the same subfolders under the
 * executable's folder, the executable's folder itself, the given working directory, and each PATH
 * entry. If none of these match, FindFileInPath makes a last attempt after expanding environment
 * variables. Most getters trim trailing separators so callers can join paths with a single
 * separator, and the getters for CommonProgramFiles, SystemRoot and the executable folder return
 * "" when the value is missing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using Sputnik.LFileSystem;
using Path = Sputnik.LFileSystem.UIo.Path;

namespace Sputnik
{
    public static class UEnvironment
    {
        /// <summary>
        /// Captured once at type initialisation. Assembly.GetEntryAssembly can return null, and
        /// GetExecutablePath turns that case into an empty string.
        /// </summary>
        private static readonly Assembly EntryAssembly = Assembly.GetEntryAssembly();

        public static UFileRef FindFile(string file)
        {
            return FindFile(file, "");
        }

        public static UFileRef FindFile(string file, string wDir)
        {
            // A name that already exists is returned as given, without being passed through
            // Path.GetFullPath. Every later match is passed through Path.GetFullPath before being
            // wrapped.
            if (UIo.File.Exists(file))
            {
                return new UFileRef(file);
            }

            // Trailing separators are removed so that joining cannot double them: "C:\work\"
            // becomes "C:\work", and "mod.dll" is then looked for at "C:\work\mod.dll".
            var expandedWdir = wDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fileName = file;

            if (UIo.File.Exists(fileName))
            {
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists("." + Path.DirectorySeparatorChar + @"Bin" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = "." + Path.DirectorySeparatorChar + @"Bin" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists("." + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = "." + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists("." + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = "." + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists("." + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = "." + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists("." + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = "." + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists(GetExeDir() + Path.DirectorySeparatorChar + @"Bin" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = GetExeDir() + Path.DirectorySeparatorChar + @"Bin" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists(GetExeDir() + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = GetExeDir() + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists(GetExeDir() + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = GetExeDir() + Path.DirectorySeparatorChar + @"Lib" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists(GetExeDir() + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = GetExeDir() + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists(GetExeDir() + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName))
            {
                fileName = GetExeDir() + Path.DirectorySeparatorChar + @"Include" + Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if (UIo.File.Exists(GetExeDir() + Path.DirectorySeparatorChar + fileName))
            {
                fileName = GetExeDir() + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else if ((wDir != "") && UIo.File.Exists(expandedWdir + Path.DirectorySeparatorChar + fileName))
            {
                fileName = expandedWdir + Path.DirectorySeparatorChar + fileName;
                fileName = Path.GetFullPath(fileName);
            }
            else
            {
                // GetPaths returns null when PATH is unset. Entries are split on ';' and trimmed
                // of trailing separators, and the first entry containing the file returns
                // immediately.
                var paths = GetPaths().Split(';');
                foreach (var path in paths)
                {
                    var path2 = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    if (UIo.File.Exists(path2 + Path.DirectorySeparatorChar + fileName))
                    {
                        fileName = path2 + Path.DirectorySeparatorChar + fileName;
                        fileName = Path.GetFullPath(fileName);
                        return new UFileRef(fileName);
                    }
                }
                // Clearing the name makes the code below fall through to FindFileInPath.
                fileName = "";
            }

            if (fileName != "")
            {
                return new UFileRef(fileName);
            }

            // Last attempt through FindFileInPath. If it yields no existing file, the final return
            // wraps the empty fileName.
            var pathfile = FindFileInPath(file);
            if (UIo.File.Exists(pathfile))
            {
                return new UFileRef(pathfile);
            }

            return new UFileRef(fileName);
        }


        /// <summary>
        /// try to find a file in the current directory or in the paths
        /// </summary>
        /// <param name="file">file to search for</param>
        /// <returns>full path to file or null if not found</returns>
        private static string FindFileInPath(string file)
        {
            // Expands %VAR% references before testing. For example, "%TEMP%\x.txt" becomes the
            // expanded temp path joined with "x.txt".
            file = Environment.ExpandEnvironmentVariables(file);

            if (UIo.File.Exists(file))
            {
                return Path.GetFullPath(file);
            }

            // Only bare names are searched on PATH; a name with a directory part that does not
            // exist as given yields null.
            if (Path.GetDirectoryName(file) != string.Empty)
            {
                return null;
            }

            // PATH entries are trimmed of whitespace and empty entries are skipped. For PATH
            // "C:\a; ;C:\b" only "C:\a" and "C:\b" are tried, in that order, and the first
            // existing match wins.
            return (Environment.GetEnvironmentVariable("PATH") ?? "").Split(';').Select(test => test.Trim()).Where(path => !string.IsNullOrEmpty(path) && UIo.File.Exists(Path.Combine(path, file))).Select(path => Path.GetFullPath(Path.Combine(path, file))).FirstOrDefault();
        }

        public static bool Is64BitProcess()
        {
            return Environment.Is64BitProcess;
        }

        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Checks the current Windows identity's groups. It returns true if any group translates to
        /// the built-in Administrators SID or the local Administrator account SID, and false on any
        /// exception.
        /// </summary>
        public static bool IsAdmin()
        {
            try
            {
                var identity = WindowsIdentity.GetCurrent();
                if (identity.Groups == null)
                {
                    return false;
                }

                foreach (var group in identity.Groups)
                {
                    if (!group.IsValidTargetType(typeof(SecurityIdentifier)))
                    {
                        continue;
                    }

                    var securityIdentifier = (SecurityIdentifier)@group.Translate(typeof(SecurityIdentifier));
                    if (securityIdentifier.IsWellKnown(WellKnownSidType.AccountAdministratorSid) || securityIdentifier.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public static string GetCommonFilesDir()
        {
            var commonFilesDir = Environment.GetEnvironmentVariable("CommonProgramFiles");
            if (commonFilesDir == null)
            {
                return "";
            }

            return commonFilesDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetSysDir()
        {
            return Environment.SystemDirectory;
        }

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        public static string GetTempDir()
        {
            // Trims the trailing separator, so "C:\Temp\" is returned as "C:\Temp".
            return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetExeDir()
        {
            var exeDir = Path.GetDirectoryName(GetExecutablePath());
            if (exeDir == null)
            {
                return "";
            }

            return exeDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetExecutablePath()
        {
            return EntryAssembly?.Location ?? "";
        }

        public static string GetCurDir()
        {
            UIo.Directory.GetCurrentDirectory();
            return Environment.CurrentDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static void SetCurDir(string dir)
        {
            UIo.Directory.SetCurrentDirectory(dir);
        }

        public static bool IsUserInteractive()
        {
            return Environment.UserInteractive;
        }

        public static int SystemPageSize()
        {
            return Environment.SystemPageSize;
        }

        /// <summary>
        /// Milliseconds since system start as an int. The value turns negative after about 24.9
        /// days and wraps every 49.7 days.
        /// </summary>
        public static int SystemTickCount()
        {
            return Environment.TickCount;
        }

        public static int ProcessorCount()
        {
            return Environment.ProcessorCount;
        }

        public static string CommandLine()
        {
            return Environment.CommandLine;
        }

        public static bool HasShutdownStarted()
        {
            return Environment.HasShutdownStarted;
        }

        public static string GetUserDomainName()
        {
            return Environment.UserDomainName;
        }

        public static string GetUserName()
        {
            return Environment.UserName;
        }

        public static string GetNl()
        {
            return Environment.NewLine;
        }

        public static string GetWinDir()
        {
            var winDir = Environment.GetEnvironmentVariable("SystemRoot");
            if (winDir == null)
            {
                return "";
            }

            return winDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetPaths()
        {
            // Returns null when PATH is not set.
            return Environment.GetEnvironmentVariable("PATH");
        }
    }
}
