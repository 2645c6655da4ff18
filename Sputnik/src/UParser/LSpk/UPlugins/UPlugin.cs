/*
 * Keeps the loaded plugins in a list guarded by one lock object, and every method takes that lock
 * before touching the list. Plugins and PluginsLock are public, so code reading the list directly
 * must lock PluginsLock itself. ClearWithDestruct calls each plugin's OnDestruct before emptying
 * the list, while Clear drops plugins without that call. Name lookups ignore case.
 */
using System;
using System.Collections.Generic;

namespace Sputnik.UParser.LSpk.UPlugins
{
    /// <summary>
    /// Subclasses supply the Name used by UPluginList lookups and hooks that receive the USpk
    /// instance; OnDestruct is called from UPluginList.ClearWithDestruct.
    /// </summary>
    public abstract class UPlugin
    {
        public abstract string Name { get; }

        public abstract void OnConstruct(USpk spk);

        public abstract void OnDestruct(USpk spk);
    }

    public sealed class UPluginList
    {
        public List<UPlugin> Plugins = new List<UPlugin>();
        public readonly object PluginsLock = new object();

        public UPluginList()
        {
        }

        /// <summary>
        /// OnDestruct runs inside the lock and during the foreach, so a hook must not add to or
        /// remove from this list; other threads calling any member wait until all hooks finish.
        /// </summary>
        public void ClearWithDestruct(USpk spk)
        {
            lock (PluginsLock)
            {
                foreach (var plugin in Plugins)
                    plugin.OnDestruct(spk);

                Plugins.Clear();
            }
        }

        public void Clear()
        {
            lock (PluginsLock)
                Plugins.Clear();
        }

        public void Add(UPlugin cmd)
        {
            lock (PluginsLock)
                Plugins.Add(cmd);
        }

        /// <summary>
        /// Adds the whole batch under a single lock, so other locked readers never see it half
        /// added; duplicates are not filtered.
        /// </summary>
        public void AddRange(List<UPlugin> listPlugins)
        {
            lock (PluginsLock)
            {
                listPlugins.ForEach(cmd => Plugins.Add(cmd));
            }
        }

        public List<string> PluginNames()
        {
            lock (PluginsLock)
            {
                List<string> tempList = new List<string>();
                Plugins.ForEach(cmd => tempList.Add(cmd.Name));
                return tempList;
            }
        }

        public bool Remove(UPlugin cmd)
        {
            lock (PluginsLock)
                return Plugins.Remove(cmd);
        }

        public bool Contains(UPlugin cmd)
        {
            lock (PluginsLock)
                return Plugins.Contains(cmd);
        }

        public bool Contains(string name)
        {
            lock (PluginsLock)
            {
                name = name.ToLower();
                // Compares under the current culture ignoring case, so "foo" matches a plugin
                // named "FOO"; a null name throws at ToLower before any search.
                foreach (var cmd in Plugins)
                    if (string.Equals(cmd.Name, name, StringComparison.CurrentCultureIgnoreCase))
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Returns the first match in insertion order, or null when no name matches.
        /// </summary>
        public UPlugin Find(string name)
        {
            lock (PluginsLock)
            {
                name = name.ToLower();
                foreach (var cmd in Plugins)
                    if (string.Equals(cmd.Name, name, StringComparison.CurrentCultureIgnoreCase))
                        return cmd;

                return null;
            }
        }

        /// <summary>
        /// Returns a new list so callers can enumerate or change it without holding PluginsLock;
        /// the plugin objects themselves are shared.
        /// </summary>
        public List<UPlugin> All()
        {
            lock (PluginsLock)
                return new List<UPlugin>(Plugins);
        }
    }
}
