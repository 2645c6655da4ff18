using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.LFileSystem
{
    /// <summary>
    /// Shell wildcards: FnMatch tests one name against a pattern ('*', '?', '[...]' with ranges,
    /// '!'/'^' negation and [:class:] names, '\' escapes), and Glob walks the folders below the
    /// base path and returns the full paths of the entries the pattern matches. A pattern segment
    /// "**" stands for any number of folders, and Recursive applies the pattern in every folder
    /// under the base path. As in a shell, a leading '.' of a name is only matched by a literal '.'
    /// in Glob, and in FnMatch when UGlobMatchOptions.Period is set.
    /// </summary>
    public class UGlob : IUDisposable
    {
        private string _basePath;
        private bool _stopped;

        /// <summary>
        /// Globs relative to the current directory.
        /// </summary>
        public UGlob() : this(null)
        {
        }

        /// <summary>
        /// Globs relative to basePath; null or empty means the current directory.
        /// </summary>
        public UGlob(string basePath)
        {
            IsDisposed = false;
            Recursive = false;
            _basePath = string.IsNullOrEmpty(basePath) ? System.IO.Directory.GetCurrentDirectory() : basePath;
        }

        /// <summary>
        /// When set, a relative pattern is matched in the base folder and in every folder below it,
        /// as if it started with "**/".
        /// </summary>
        public bool Recursive { get; set; }

        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            _basePath = null;
        }

        #region FnMatch
        public bool FnMatch(string pattern, string str)
        {
            return FnMatch(pattern, str, UGlobMatchOptions.None);
        }

        /// <summary>
        /// True when the whole of str matches pattern. PathName keeps wildcards and brackets from
        /// matching '/', Period keeps them from matching a leading '.' (at the start, or after a
        /// '/' with PathName), NoEscape makes '\' an ordinary character and CaseFold ignores case.
        /// </summary>
        public bool FnMatch(string pattern, string str, UGlobMatchOptions options)
        {
            if (pattern == null || str == null)
                return false;

            var matcher = new Matcher(pattern, str, options);
            return matcher.Run();
        }

        /// <summary>
        /// One FnMatch run. Results of (pattern position, string position) pairs are remembered,
        /// so a pattern with many '*' stays polynomial.
        /// </summary>
        private sealed class Matcher
        {
            private readonly string _p;
            private readonly string _s;
            private readonly bool _pathName;
            private readonly bool _period;
            private readonly bool _noEscape;
            private readonly bool _caseFold;
            private readonly Dictionary<long, bool> _memo = new Dictionary<long, bool>();

            public Matcher(string pattern, string str, UGlobMatchOptions options)
            {
                _p = pattern;
                _s = str;
                _pathName = (options & UGlobMatchOptions.PathName) != 0;
                _period = (options & UGlobMatchOptions.Period) != 0;
                _noEscape = (options & UGlobMatchOptions.NoEscape) != 0;
                _caseFold = (options & UGlobMatchOptions.CaseFold) != 0;
            }

            public bool Run()
            {
                return Match(0, 0);
            }

            private bool IsLeadingPeriod(int si)
            {
                if (!_period || si >= _s.Length || _s[si] != '.')
                    return false;
                return si == 0 || (_pathName && _s[si - 1] == '/');
            }

            private bool Same(char a, char b)
            {
                if (a == b)
                    return true;
                return _caseFold && char.ToLowerInvariant(a) == char.ToLowerInvariant(b);
            }

            private bool Match(int pi, int si)
            {
                long key = ((long)pi << 32) | (uint)si;
                bool cached;
                if (_memo.TryGetValue(key, out cached))
                    return cached;

                bool result = MatchUncached(pi, si);
                _memo[key] = result;
                return result;
            }

            private bool MatchUncached(int pi, int si)
            {
                while (pi < _p.Length)
                {
                    char c = _p[pi];
                    switch (c)
                    {
                        case '*':
                        {
                            // Runs of '*' act as one.
                            while (pi < _p.Length && _p[pi] == '*')
                                pi++;
                            if (IsLeadingPeriod(si))
                                return false;
                            if (pi == _p.Length)
                            {
                                // A trailing '*' takes the rest, unless it would cross a '/'.
                                return !_pathName || _s.IndexOf('/', si) < 0;
                            }
                            for (int k = si; k <= _s.Length; k++)
                            {
                                if (Match(pi, k))
                                    return true;
                                if (k < _s.Length && _pathName && _s[k] == '/')
                                    break;
                            }
                            return false;
                        }

                        case '?':
                            if (si >= _s.Length)
                                return false;
                            if (_pathName && _s[si] == '/')
                                return false;
                            if (IsLeadingPeriod(si))
                                return false;
                            pi++;
                            si++;
                            continue;

                        case '[':
                        {
                            if (si >= _s.Length)
                                return false;
                            int next;
                            bool matched;
                            if (!MatchBracket(pi, _s[si], out matched, out next))
                            {
                                // No closing ']': the '[' is an ordinary character.
                                if (!Same('[', _s[si]))
                                    return false;
                                pi++;
                                si++;
                                continue;
                            }
                            if (!matched || (_pathName && _s[si] == '/') || IsLeadingPeriod(si))
                                return false;
                            pi = next;
                            si++;
                            continue;
                        }

                        case '\\':
                            if (!_noEscape && pi + 1 < _p.Length)
                            {
                                pi++;
                                c = _p[pi];
                            }
                            goto default;

                        default:
                            if (si >= _s.Length || !Same(c, _s[si]))
                                return false;
                            pi++;
                            si++;
                            continue;
                    }
                }
                return si == _s.Length;
            }

            /// <summary>
            /// Reads the bracket expression that starts at pi ('['). Returns false when it has no
            /// closing ']'. Otherwise matched tells whether ch is in the set and next is the pattern
            /// position after the ']'.
            /// </summary>
            private bool MatchBracket(int pi, char ch, out bool matched, out int next)
            {
                matched = false;
                next = pi;
                int i = pi + 1;
                bool negate = false;
                if (i < _p.Length && (_p[i] == '!' || _p[i] == '^'))
                {
                    negate = true;
                    i++;
                }

                bool found = false;
                bool first = true;
                while (true)
                {
                    if (i >= _p.Length)
                        return false;

                    char c = _p[i];
                    if (c == ']' && !first)
                    {
                        i++;
                        break;
                    }
                    first = false;

                    // Character class such as [:alpha:]
                    if (c == '[' && i + 1 < _p.Length && _p[i + 1] == ':')
                    {
                        int end = _p.IndexOf(":]", i + 2, StringComparison.Ordinal);
                        if (end > 0)
                        {
                            string name = _p.Substring(i + 2, end - i - 2);
                            if (InClass(name, ch))
                                found = true;
                            i = end + 2;
                            continue;
                        }
                    }

                    if (c == '\\' && !_noEscape && i + 1 < _p.Length)
                    {
                        i++;
                        c = _p[i];
                    }

                    char low = c;
                    char high = c;
                    i++;
                    if (i + 1 < _p.Length && _p[i] == '-' && _p[i + 1] != ']')
                    {
                        high = _p[i + 1];
                        i += 2;
                        if (high == '\\' && !_noEscape && i < _p.Length)
                        {
                            high = _p[i];
                            i++;
                        }
                    }

                    if (InRange(ch, low, high))
                        found = true;
                }

                matched = found != negate;
                next = i;
                return true;
            }

            private bool InRange(char ch, char low, char high)
            {
                if (ch >= low && ch <= high)
                    return true;
                if (!_caseFold)
                    return false;
                char l = char.ToLowerInvariant(ch);
                char u = char.ToUpperInvariant(ch);
                return (l >= low && l <= high) || (u >= low && u <= high);
            }

            private bool InClass(string name, char ch)
            {
                switch (name)
                {
                    case "alnum": return char.IsLetterOrDigit(ch);
                    case "alpha": return char.IsLetter(ch);
                    case "blank": return ch == ' ' || ch == '\t';
                    case "cntrl": return char.IsControl(ch);
                    case "digit": return ch >= '0' && ch <= '9';
                    case "graph": return !char.IsControl(ch) && !char.IsWhiteSpace(ch);
                    case "lower": return char.IsLower(ch) || (_caseFold && char.IsUpper(ch));
                    case "print": return !char.IsControl(ch);
                    case "punct": return char.IsPunctuation(ch) || char.IsSymbol(ch);
                    case "space": return char.IsWhiteSpace(ch);
                    case "upper": return char.IsUpper(ch) || (_caseFold && char.IsLower(ch));
                    case "xdigit": return Uri.IsHexDigit(ch);
                    default: return false;
                }
            }
        }
        #endregion

        #region Glob
        public UAv Glob(string pattern)
        {
            return Glob(pattern, UGlobOptions.None);
        }

        /// <summary>
        /// Returns the full paths that match pattern, sorted unless NoSort is set. Brace expands
        /// "{a,b}" first; Mark adds a separator to folder paths; OnlyDir keeps folders only;
        /// NoCheck returns the pattern itself when nothing matched; NoEscape makes '\' ordinary;
        /// StopOnError ends the walk at the first folder that cannot be read (otherwise such
        /// folders are skipped).
        /// </summary>
        public UAv Glob(string pattern, UGlobOptions options)
        {
            var ret = new UAv();
            if (string.IsNullOrEmpty(pattern) || IsDisposed)
                return ret;

            _stopped = false;
            var found = new List<string>();
            var seen = new HashSet<string>(StringComparer.Ordinal);

            IEnumerable<string> patterns = (options & UGlobOptions.Brace) != 0
                ? ExpandBraces(pattern, (options & UGlobOptions.NoEscape) != 0)
                : new[] { pattern };

            foreach (var single in patterns)
            {
                if (_stopped)
                    break;
                foreach (var path in GlobOne(single, options))
                {
                    if (seen.Add(path))
                        found.Add(path);
                }
            }

            if ((options & UGlobOptions.NoSort) == 0)
                found.Sort(StringComparer.Ordinal);

            if (found.Count == 0 && (options & UGlobOptions.NoCheck) != 0)
                found.Add(pattern);

            foreach (var path in found)
                ret.Push(new USv(path));
            return ret;
        }

        private static bool IsSeparator(char c)
        {
            return c == '/' || c == Path.DirectorySeparatorChar;
        }

        private static bool HasWildcards(string segment, bool noEscape)
        {
            for (int i = 0; i < segment.Length; i++)
            {
                char c = segment[i];
                if (c == '\\' && !noEscape)
                {
                    i++;
                    continue;
                }
                if (c == '*' || c == '?' || c == '[')
                    return true;
            }
            return false;
        }

        private static string Unescape(string segment, bool noEscape)
        {
            if (noEscape || segment.IndexOf('\\') < 0)
                return segment;
            var sb = new StringBuilder(segment.Length);
            for (int i = 0; i < segment.Length; i++)
            {
                if (segment[i] == '\\' && i + 1 < segment.Length)
                    i++;
                sb.Append(segment[i]);
            }
            return sb.ToString();
        }

        private List<string> GlobOne(string pattern, UGlobOptions options)
        {
            var results = new List<string>();
            // Where '\' separates folders it cannot also be the escape character.
            bool noEscape = (options & UGlobOptions.NoEscape) != 0 || Path.DirectorySeparatorChar == '\\';

            string root;
            string rest;
            if (Path.IsPathRooted(pattern))
            {
                root = Path.GetPathRoot(pattern);
                rest = pattern.Substring(root.Length);
            }
            else
            {
                root = _basePath;
                rest = pattern;
            }

            var segments = new List<string>();
            var current = new StringBuilder();
            for (int i = 0; i < rest.Length; i++)
            {
                char c = rest[i];
                if (c == '\\' && !noEscape && i + 1 < rest.Length)
                {
                    current.Append(c).Append(rest[i + 1]);
                    i++;
                    continue;
                }
                if (IsSeparator(c))
                {
                    if (current.Length > 0)
                        segments.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            if (current.Length > 0)
                segments.Add(current.ToString());

            // A pattern that ends in a separator names folders only.
            bool onlyDirs = (options & UGlobOptions.OnlyDir) != 0 || (rest.Length > 0 && IsSeparator(rest[rest.Length - 1]));

            if (Recursive && !Path.IsPathRooted(pattern))
                segments.Insert(0, "**");

            if (segments.Count == 0)
            {
                if (System.IO.Directory.Exists(root))
                    results.Add(Finish(root, true, options));
                return results;
            }

            Walk(root, segments, 0, noEscape, onlyDirs, options, results);
            return results;
        }

        private void Walk(string dir, List<string> segments, int index, bool noEscape, bool onlyDirs, UGlobOptions options, List<string> results)
        {
            if (_stopped)
                return;

            string segment = segments[index];
            bool last = index == segments.Count - 1;

            if (segment == "**")
            {
                // Zero folders ...
                if (last)
                {
                    // A trailing "**" lists everything below dir.
                    AddAllBelow(dir, onlyDirs, options, results);
                    return;
                }
                Walk(dir, segments, index + 1, noEscape, onlyDirs, options, results);

                // ... or one more folder, any name not starting with '.'.
                foreach (var sub in ListEntries(dir, true, options))
                {
                    if (_stopped)
                        return;
                    if (Path.GetFileName(sub).StartsWith(".", StringComparison.Ordinal))
                        continue;
                    Walk(sub, segments, index, noEscape, onlyDirs, options, results);
                }
                return;
            }

            if (!HasWildcards(segment, noEscape))
            {
                string name = Unescape(segment, noEscape);
                string path = Path.Combine(dir, name);
                if (name == "." || name == "..")
                    path = Path.GetFullPath(path);

                if (last)
                {
                    bool isDir = System.IO.Directory.Exists(path);
                    if (isDir || (!onlyDirs && System.IO.File.Exists(path)))
                        results.Add(Finish(path, isDir, options));
                }
                else if (System.IO.Directory.Exists(path))
                {
                    Walk(path, segments, index + 1, noEscape, onlyDirs, options, results);
                }
                return;
            }

            var matchOptions = UGlobMatchOptions.Period | UGlobMatchOptions.PathName;
            if (noEscape)
                matchOptions |= UGlobMatchOptions.NoEscape;

            foreach (var entry in ListEntries(dir, !last || onlyDirs, options))
            {
                if (_stopped)
                    return;
                string name = Path.GetFileName(entry);
                if (!FnMatch(segment, name, matchOptions))
                    continue;

                bool isDir = System.IO.Directory.Exists(entry);
                if (last)
                    results.Add(Finish(entry, isDir, options));
                else if (isDir)
                    Walk(entry, segments, index + 1, noEscape, onlyDirs, options, results);
            }
        }

        private void AddAllBelow(string dir, bool onlyDirs, UGlobOptions options, List<string> results)
        {
            foreach (var entry in ListEntries(dir, onlyDirs, options))
            {
                if (_stopped)
                    return;
                if (Path.GetFileName(entry).StartsWith(".", StringComparison.Ordinal))
                    continue;
                bool isDir = System.IO.Directory.Exists(entry);
                results.Add(Finish(entry, isDir, options));
                if (isDir)
                    AddAllBelow(entry, onlyDirs, options, results);
            }
        }

        private string[] ListEntries(string dir, bool dirsOnly, UGlobOptions options)
        {
            try
            {
                return dirsOnly ? System.IO.Directory.GetDirectories(dir) : System.IO.Directory.GetFileSystemEntries(dir);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is System.Security.SecurityException || e is ArgumentException || e is NotSupportedException)
            {
                if ((options & UGlobOptions.StopOnError) != 0)
                    _stopped = true;
                return new string[0];
            }
        }

        private static string Finish(string path, bool isDir, UGlobOptions options)
        {
            if (isDir && (options & UGlobOptions.Mark) != 0 && path.Length > 0 && !IsSeparator(path[path.Length - 1]))
                return path + Path.DirectorySeparatorChar;
            return path;
        }

        /// <summary>
        /// Expands "{a,b,c}" alternatives (nested ones too) into every pattern they stand for, in
        /// order. A brace with no comma at its level, or with no closing brace, stays as it is.
        /// </summary>
        private static List<string> ExpandBraces(string pattern, bool noEscape)
        {
            var result = new List<string>();
            int open = -1;
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '\\' && !noEscape)
                {
                    i++;
                    continue;
                }
                if (c != '{')
                    continue;

                // Find the matching close brace and the commas at this level.
                int depth = 0;
                var commas = new List<int>();
                int close = -1;
                for (int j = i; j < pattern.Length; j++)
                {
                    char d = pattern[j];
                    if (d == '\\' && !noEscape)
                    {
                        j++;
                        continue;
                    }
                    if (d == '{')
                        depth++;
                    else if (d == '}')
                    {
                        depth--;
                        if (depth == 0)
                        {
                            close = j;
                            break;
                        }
                    }
                    else if (d == ',' && depth == 1)
                        commas.Add(j);
                }

                if (close < 0 || commas.Count == 0)
                    continue;

                open = i;
                string prefix = pattern.Substring(0, open);
                string suffix = pattern.Substring(close + 1);
                int start = open + 1;
                commas.Add(close);
                foreach (int end in commas)
                {
                    string alternative = pattern.Substring(start, end - start);
                    result.AddRange(ExpandBraces(prefix + alternative + suffix, noEscape));
                    start = end + 1;
                }
                return result;
            }

            result.Add(pattern);
            return result;
        }
        #endregion
    }
}
