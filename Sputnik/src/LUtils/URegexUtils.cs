using System;
using System.Text.RegularExpressions;


namespace Sputnik.LUtils
{
    public static class URegexUtils
    {
        #region 静态字段和锁

        // 用于线程安全的锁对象
        private static readonly object RegexLock = new object();

        // 正则表达式模式，匹配字符集名称
        private static readonly Regex RegexObj = new Regex(@"(?<!\\)\\p{(\w+)}");

        // 用于替换字符集名称的匹配器
        private static readonly MatchEvaluator EvalCharSets = new MatchEvaluator(CharSetsCapText);

        #endregion

        #region 公共方法

        /// <summary>
        ///     将字符集名称替换为对应字符集
        /// </summary>
        /// <param name="str">包含字符集名称的字符串</param>
        /// <returns>字符集被替换为字符集内容的字符串</returns>
        public static string DoCharSets(string str)
        {
            // 线程安全的方式执行正则表达式替换
            lock (RegexLock)
            {
                // Each \p{name} that is not directly preceded by a backslash is replaced. For
                // example "\p{digit}+" becomes "[0-9]+". An escaped "\\p{digit}" has no match,
                // because the lookbehind rejects the second backslash and the first one is
                // followed by a backslash rather than p.
                return RegexObj.Replace(str, EvalCharSets);
            }
        }

        #endregion

        #region 替换处理函数

        /// <summary>
        ///     匹配字符集名称并替换为相应的字符集内容
        /// </summary>
        /// <param name="m">匹配到的结果</param>
        /// <returns>替换后的字符集内容</returns>
        private static string CharSetsCapText(Match m)
        {
            // 线程安全地替换字符集名称
            lock (RegexLock)
            {
                // RegexObj has one capture group, so its matches carry two groups: the whole match
                // and the name. The fallback return below only applies if that count differs.
                if (m.Groups.Count == 2)
                {
                    // Lowercasing makes the names case-insensitive, so \p{Digit} and \p{DIGIT}
                    // both map to [0-9].
                    string charSet = m.Groups[1].Value.ToLower();
                    // Starting from the matched text means a name with no case below is returned
                    // exactly as written.
                    string output = m.Value;

                    switch (charSet)
                    {
                        case "alnum":
                            output = "[a-zA-Z0-9]";
                            break;
                        case "alpha":
                            output = "[a-zA-Z]";
                            break;
                        case "ascii":
                            output = @"[\x00-\x7F]";
                            break;
                        case "blank":
                            output = @"[ \t]";
                            break;
                        case "cntrl":
                            output = @"[\x00-\x1F\x7F]";
                            break;
                        case "digit":
                            output = "[0-9]";
                            break;
                        case "graph":
                            output = @"[\x21-\x7E]";
                            break;
                        case "print":
                            output = @"[\x20-\x7E]";
                            break;
                        case "punct":
                            // In this verbatim string, "" is one double quote, \- is a literal
                            // hyphen, \\ is a backslash and \] is a closing bracket, so the class
                            // lists the ASCII punctuation characters.
                            output = @"[!""#$%&'()*+,\-./:;<=>?@[\\\]^_`{|}~]";
                            break;
                        case "space":
                            // Besides space, tab, CR and LF, this set also covers vertical tab and
                            // form feed.
                            output = @"[ \t\r\n\v\f]";
                            break;
                        case "upper":
                            output = "[A-Z]";
                            break;
                        case "lower":
                            output = "[a-z]";
                            break;
                        case "word":
                            // This set is ASCII-only, unlike .NET's \w, which also matches Unicode
                            // letters and digits.
                            output = @"[A-Za-z0-9_]";
                            break;
                        case "xdigit":
                            output = "[A-Fa-f0-9]";
                            break;
                    }

                    // Replacing the whole match with output always yields output, so an unknown
                    // name such as \p{L} keeps its original text and stays a Unicode
                    // category.
                    return m.Value.Replace(m.Value, output);
                }

                // Returning the matched text leaves the input unchanged at this position.
                return m.Value;
            }
        }

        #endregion

        #region 正则封装

        /// <summary>
        /// The three flags are ORed into the options. For example, ignoreCase and singleLine both
        /// true give IgnoreCase | Singleline, while all false gives None.
        /// </summary>
        public static string[] RexSplit(string subject, string regex,
            bool ignoreCase, // RegexOptions.IgnoreCase 忽略大小写
            bool multiLine, // RegexOptions.Multiline 多行
            bool singleLine // RegexOptions.Singleline 单行
        )
        {
            try
            {
                RegexOptions options = RegexOptions.None;
                if (ignoreCase)
                {
                    options |= RegexOptions.IgnoreCase;
                }

                if (multiLine)
                {
                    options |= RegexOptions.Multiline;
                }

                if (singleLine)
                {
                    options |= RegexOptions.Singleline;
                }

                // strs stays null if Split throws inside the inner try, for example on an invalid
                // pattern or a null argument, so callers get null.
                string[] strs = null;
                try
                {
                    strs = Regex.Split(subject, regex, options);
                }
                catch
                {
                }

                return strs;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     正则是否匹配,区分大小写
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static bool Match(string subject, string regex)
        {
            try
            {
                // Multiline lets ^ and $ match at each line break, and Singleline lets "." match
                // "\n". An invalid pattern or null input returns false, which callers cannot tell
                // apart from a real non-match.
                return Regex.IsMatch(subject, regex, RegexOptions.Multiline | RegexOptions.Singleline);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     正则是否匹配,不去分大小写
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static bool MatchI(string subject, string regex)
        {
            try
            {
                // Same options as Match plus IgnoreCase, so "ABC" matches the pattern "abc".
                return Regex.IsMatch(subject, regex,
                    RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            catch
            {
                return false;
            }
        }

        public static string[] Split(string subject, string regex)
        {
            try
            {
                // Split uses default options, unlike the matchers: "." does not cross newlines and
                // ^ only anchors at the start. Text captured by groups in the pattern is inserted
                // into the result array.
                string[] strs = Regex.Split(subject, regex);
                return strs;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     分割文字,不取分大小写
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static string[] SplitI(string subject, string regex)
        {
            try
            {
                // Only IgnoreCase is set here, not Multiline or Singleline.
                string[] strs = Regex.Split(subject, regex, RegexOptions.IgnoreCase);
                return strs;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     正则匹配Group
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static GroupCollection MatchGroupRet(string subject, string regex)
        {
            try
            {
                // With no match, Regex.Match returns a failed Match whose Groups is still
                // non-null. Callers must check Success, because null comes back only when an
                // exception is caught.
                Match match = Regex.Match(subject, regex, RegexOptions.Multiline | RegexOptions.Singleline);
                return match.Groups;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     正则匹配Group,不去分大小写
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static GroupCollection MatchGroupRetI(string subject, string regex)
        {
            try
            {
                // Case-insensitive form of MatchGroupRet, with the same failed-Match behaviour
                // when nothing matches.
                Match match = Regex.Match(subject, regex,
                    RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnoreCase);
                return match.Groups;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     正则匹配Group,区分大小写
        /// </summary>
        public static string MatchGroup(int iGroup, string subject, string regex)
        {
            try
            {
                Match match = Regex.Match(subject, regex, RegexOptions.Multiline | RegexOptions.Singleline);
                // An iGroup outside the pattern's groups yields a group whose Value is empty, as
                // does a non-match. So "" here can mean no match, a missing group, or an
                // exception.
                return match.Groups[iGroup].Value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        ///     正则匹配Group,不区分大小写
        /// </summary>
        public static string MatchGroupI(int iGroup, string subject, string regex)
        {
            try
            {
                Match match = Regex.Match(subject, regex,
                    RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // Same as MatchGroup with IgnoreCase added, so "" again covers no match, a missing
                // group and errors.
                return match.Groups[iGroup].Value;
            }
            catch
            {
                return "";
            }
        }

        public static string Replace(string subject, string regex, string rep)
        {
            try
            {
                // rep is a replacement pattern, so $1, ${name} and $$ are expanded. If the pattern
                // is invalid, the catch returns subject unchanged.
                string str = Regex.Replace(subject, regex, rep, RegexOptions.Multiline | RegexOptions.Singleline);
                return str;
            }
            catch
            {
                return subject;
            }
        }

        /// <summary>
        ///     正则替换
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <param name="rep"></param>
        /// <returns></returns>
        public static string ReplaceI(string subject, string regex, string rep)
        {
            try
            {
                // Case-insensitive form of Replace. On failure it also falls back to the original
                // subject.
                string str = Regex.Replace(subject, regex, rep,
                    RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return str;
            }
            catch
            {
                return subject;
            }
        }

        /// <summary>
        ///     正则替换 不带 . 匹配任何字符 RegexOptions.Singleline 选项
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="regex"></param>
        /// <param name="rep"></param>
        /// <returns></returns>
        public static string ReplaceINs(string subject, string regex, string rep)
        {
            try
            {
                // Without Singleline, "." stops at newlines, so a pattern like "a.*b" cannot span
                // lines. ^ and $ still match at line boundaries.
                string str = Regex.Replace(subject, regex, rep, RegexOptions.Multiline | RegexOptions.IgnoreCase);
                return str;
            }
            catch
            {
                return subject;
            }
        }
        #endregion 正则封装
    }
}
