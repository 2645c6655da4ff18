/*
 * Wraps the System.Environment variable calls so that an exception never propagates and a fallback
 * is returned instead: an empty string for lookup and expansion, false for setting, and a new
 * empty UAv for the three collection methods. Those collection methods each read the whole
 * environment through Environment.GetEnvironmentVariables and copy the pairs, the names or the
 * values into a fresh UAv, wrapping each string in a USv built with true.
 */
using Sputnik.LEngine;
using System;

namespace Sputnik.LUtils
{
    public class UEnvironmentUtils
    {
        public UEnvironmentUtils()
        {

        }

        public static string EnvGet(string name)
        {
            try
            {
                // An unset variable gives null here, not the empty string that only the catch
                // branch returns.
                var value = Environment.GetEnvironmentVariable(name);
                return value;
            }
            catch
            {
                return "";
            }
        }

        public static bool EnvSet(string name, string value)
        {
            try
            {
                // A null or empty value removes the variable; a null name throws and so yields
                // false.
                Environment.SetEnvironmentVariable(name, value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string EnvExpand(string name)
        {
            try
            {
                // Names with no matching variable are left in place, so "%X%" stays "%X%" when X
                // is unset.
                var value = Environment.ExpandEnvironmentVariables(name);
                return value;
            }
            catch
            {
                return "";
            }
        }

        public static UAv EnvMap()
        {
            try
            {
                var ua = new UAv();
                var keys = Environment.GetEnvironmentVariables();
                foreach (string key in keys.Keys)
                {
                    // Each value is read again by name rather than taken from the dictionary
                    // entry.
                    string value = Environment.GetEnvironmentVariable(key);

                    ua.Set(key, new USv(value, true));
                }

                return ua;
            }
            catch
            {
                // Pairs already added before a failure are discarded, so the caller gets either
                // the full map or an empty one.
                return new UAv();
            }
        }

        public static UAv EnvKeys()
        {
            try
            {
                var keys = Environment.GetEnvironmentVariables().Keys;
                var data = new UAv();
                foreach (string key in keys)
                {
                    data.Push(new USv(key, true));
                }
                return data;
            }
            catch
            {
                return new UAv();
            }
        }

        public static UAv EnvValues()
        {
            try
            {
                var keys = Environment.GetEnvironmentVariables().Values;
                var data = new UAv();

                // Despite its name, this loop variable holds each variable's value.
                foreach (string key in keys)
                {
                    data.Push(new USv(key, true));
                }
                return data;
            }
            catch
            {
                return new UAv();
            }
        }
    }
}
