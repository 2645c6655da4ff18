/*
 * Holds the tracker's settings in one shared static UPrefs store, P, which is read from and
 * written to ./Data/ConfigTracker.dat. LoadPrefs must run before other code reads P, because it
 * loads the file and then fills in a default for every key the file lacks. Defaults added this way
 * live only in memory until SavePrefs writes the whole store back. HotlineEncoding gives the
 * numeric codes kept under the TextEncoding key.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using MySql.Data.MySqlClient;

using Sputnik.LFileSystem;
using Sputnik.LWrappers;

namespace PitbullPro
{
    public class WMain
    {
        //global variables.
        static public UPrefs P = new UPrefs();

        /// <summary>
        /// Loads the file first, then runs a chain of KeyExists checks. A key already present keeps
        /// its stored value, so a saved TrackerSqlPort of 3307 stays 3307 and is not reset to 3306.
        /// </summary>
        static public void LoadPrefs()
        {
            // The load has to come before the default checks, or KeyExists would report every key
            // as missing and overwrite the user's saved settings.
            P.Load("./Data/ConfigTracker.dat");
            //set defaults
            if (!P.KeyExists("TextEncoding")) { P.SetInteger("TextEncoding", (Int32)HotlineEncoding.MacOSRoman); }
            // Clients and registering servers use two separate default ports, 5498 and 5499.
            if (!P.KeyExists("HostTrackerPortClient")) { P.SetInteger("HostTrackerPortClient", 5498); }
            if (!P.KeyExists("HostTrackerPortRegister")) { P.SetInteger("HostTrackerPortRegister", 5499); }
            if (!P.KeyExists("HostTrackerExpire")) { P.SetInteger("HostTrackerExpire", 900); }
            if (!P.KeyExists("HostTrackerAuthType")) { P.SetInteger("HostTrackerAuthType", 0); }
            if (!P.KeyExists("TrackerSqlEnabled")) { P.SetBoolean("TrackerSqlEnabled", false); }
            if (!P.KeyExists("TrackerSqlAddress")) { P.SetString("TrackerSqlAddress", "127.0.0.1"); }
            if (!P.KeyExists("TrackerSqlPort")) { P.SetInteger("TrackerSqlPort", 3306); }
            if (!P.KeyExists("TrackerSqlLogin")) { P.SetString("TrackerSqlLogin", "root"); }
            if (!P.KeyExists("TrackerSqlPassword")) { P.SetString("TrackerSqlPassword", "root"); }
            if (!P.KeyExists("TrackerSqlDatabase")) { P.SetString("TrackerSqlDatabase", "pitbull"); }
            if (!P.KeyExists("TrackerWordFilter")) { P.SetBoolean("TrackerWordFilter", false); }
            if (!P.KeyExists("TrackerWordFilterIgnoreCase")) { P.SetBoolean("TrackerWordFilterIgnoreCase", false); }
            if (!P.KeyExists("TrackerRegexFilter")) { P.SetBoolean("TrackerRegexFilter", false); }
            if (!P.KeyExists("TrackerRegexFilterIgnoreCase")) { P.SetBoolean("TrackerRegexFilterIgnoreCase", false); }
            if (!P.KeyExists("TrackerFilerWordList")) { P.SetString("TrackerFilerWordList", ""); }
            if (!P.KeyExists("TrackerFilerRegexPattern")) { P.SetString("TrackerFilerRegexPattern", ""); }
            if (!P.KeyExists("TrackerAllowOnly5500")) { P.SetBoolean("TrackerAllowOnly5500", false); }
            if (!P.KeyExists("TrackerDisallowMultiSameIp")) { P.SetBoolean("TrackerDisallowMultiSameIp", false); }
            if (!P.KeyExists("HostTrackerClientLogin")) { P.SetBoolean("HostTrackerClientLogin", false); }
            if (!P.KeyExists("TrackerCloneEnabled")) { P.SetBoolean("TrackerCloneEnabled", false); }
            if (!P.KeyExists("TrackerCloneNoLogs")) { P.SetBoolean("TrackerCloneNoLogs", false); }
            if (!P.KeyExists("TrackerCloneInterval")) { P.SetInteger("TrackerCloneInterval", 60); }
            if (!P.KeyExists("TrackerHostLogConnect")) { P.SetBoolean("TrackerHostLogConnect", false); }
            if (!P.KeyExists("TrackerHostLogRegister")) { P.SetBoolean("TrackerHostLogRegister", false); }
            if (!P.KeyExists("TrackerHostLogModify")) { P.SetBoolean("TrackerHostLogModify", false); }
            if (!P.KeyExists("TrackerHostLogDelete")) { P.SetBoolean("TrackerHostLogDelete", false); }
            if (!P.KeyExists("TrackerHostLogErrors")) { P.SetBoolean("TrackerHostLogErrors", false); }
            if (!P.KeyExists("TrackerHostLogInvalidAccess")) { P.SetBoolean("TrackerHostLogInvalidAccess", false); }
            if (!P.KeyExists("TrackerHostLogInvalidAccess")) { P.SetBoolean("TrackerHostLogInvalidAccess", false); }
            // Refresh limiting is the one host rule that defaults to on, with
            // TrackerHostRefreshSeconds set to 2.
            if (!P.KeyExists("TrackerHostRefreshLimit")) { P.SetBoolean("TrackerHostRefreshLimit", true); }
            if (!P.KeyExists("TrackerHostRefreshSeconds")) { P.SetInteger("TrackerHostRefreshSeconds", 2); }
            // Anti-spam also defaults to on, with a ban time of 1800.
            if (!P.KeyExists("TrackerHostAntiSpam")) { P.SetBoolean("TrackerHostAntiSpam", true); }
            if (!P.KeyExists("TrackerHostAntiSpamBanTime")) { P.SetInteger("TrackerHostAntiSpamBanTime", 1800); }
        }
        /// <summary>
        /// Writes the whole store, including any defaults LoadPrefs filled in, so the next load
        /// finds those keys already present.
        /// </summary>
        static public void SavePrefs()
        {
            // Creates ./Data first if needed, so the save path exists on the first run.
            if (!UIo.Directory.Exists("./Data")) { UIo.Directory.CreateDirectory("./Data"); }
            P.Save("./Data/ConfigTracker.dat");
        }
}

    //Encodings
    public enum HotlineEncoding
    {
        /// <summary>
        /// These numbers are stored as Int32 in the settings file, so renumbering a member would
        /// change how saved TextEncoding values are read.
        /// </summary>
        MacOSRoman = 0,
        ISO_8859_1 = 1,
        ShiftJIS = 2,
        UTF8 = 3
    }
}
