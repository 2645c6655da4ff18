using System;
using System.IO;

namespace Sputnik
{
    public class UOsCheck
    {
        public enum Platform : byte { None, Windows, Linux, MacOsx }

        public UOsCheck()
        {
        }

        public static Platform RunningPlatform()
        {
            switch (Environment.OSVersion.Platform)
            {
                // macOS can report as Unix, so the four macOS root folders are probed; only if all
                // exist is it macOS, otherwise Linux.
                case PlatformID.Unix:
                    // Well, there are chances MacOSX is reported as Unix instead of MacOSX.
                    // Instead of platform check, we'll do a feature checks (Mac specific root folders)
                    if (Directory.Exists("/Applications")
                        & Directory.Exists("/System")
                        & Directory.Exists("/Users")
                        & Directory.Exists("/Volumes"))
                        return Platform.MacOsx;
                    else
                        return Platform.Linux;

                case PlatformID.MacOSX:
                    return Platform.MacOsx;

                // Every other platform ID maps to Windows.
                default:
                    return Platform.Windows;
            }
        }
    }
}
