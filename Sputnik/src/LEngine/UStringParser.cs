using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine
{
    /// <summary>
    /// Resolves the text of string literals (and of regex and tr patterns): escape sequences,
    /// variables and embedded code.
    ///
    /// Escapes (when unescape is set): \\ \" \' \$ \{ \} \/ \n \r \t \a \b \f \v \e, \0 (NUL, or
    /// an octal code with up to two more digits: \012), \xHH, \x{H..}, \uHHHH and \UHHHHHHHH.
    /// Any other backslash pair is kept as written.
    ///
    /// Interpolation (when interpolate is set and a stack is given):
    ///   $name       the variable's value (locals first, then globals); "name" is letters, digits
    ///               and '_' with an optional leading '@', or only digits for regex groups ($1).
    ///               Each extra leading '$' reads the name from a variable first ($$name).
    ///   $name[...]  outside regex mode, index brackets right after a variable belong to it
    ///               ("$arr[1]", "$h['key'][$i]").
    ///   {$...}      any expression that starts with a variable ("{$obj->name}", "{$a + 1}").
    ///   ${...}      any expression ("${strlen($s)}").
    /// A '$' that starts none of these stays a plain '$', and so does any of them whose code does
    /// not parse. Without unescape a backslash still protects the character after it from
    /// interpolation ("\$x" stays "\$x"), which keeps regex escapes intact.
    ///
    /// regexMode is for patterns: brackets after a variable are left to the pattern (a character
    /// class), so "$prefix[0-9]" interpolates only $prefix.
    /// replaceNewLines turns the line breaks written in the text (CR LF, CR or LF) into the
    /// interpreter's NewLine.
    /// </summary>
    public static class UStringParser
    {
        /// <summary>
        /// Parsed code by source text. The parsed form does not depend on the interpreter instance
        /// or stack it later runs on, so it is shared.
        /// </summary>
        private static readonly Dictionary<string, USpkComputableList> CodeCache = new Dictionary<string, USpkComputableList>();
        private static readonly object CodeCacheLock = new object();

        public static string Parse(string text, bool regexMode, bool unescape, bool interpolate, bool replaceNewLines, UStack stack)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text ?? "";
            }

            bool canInterpolate = interpolate && stack != null && stack.Spk != null;
            string newLine = (stack != null && stack.Spk != null && stack.Spk.NewLine != null) ? stack.Spk.NewLine : "\n";
            StringBuilder sb = new StringBuilder(text.Length);
            int len = text.Length;
            int i = 0;

            while (i < len)
            {
                char c = text[i];

                if (c == '\\' && i + 1 < len)
                {
                    if (unescape)
                    {
                        i = ReadEscape(text, i, sb);
                    }
                    else
                    {
                        // The pair is copied untouched, and the escaped character can not start
                        // an interpolation.
                        sb.Append(c);
                        sb.Append(text[i + 1]);
                        i += 2;
                    }
                    continue;
                }

                if (replaceNewLines && (c == '\r' || c == '\n'))
                {
                    sb.Append(newLine);
                    i += (c == '\r' && i + 1 < len && text[i + 1] == '\n') ? 2 : 1;
                    continue;
                }

                if (canInterpolate)
                {
                    int next = -1;
                    if (c == '{' && i + 1 < len && text[i + 1] == '$')
                    {
                        next = ReadBlock(text, i, i + 1, stack, sb);
                    }
                    else if (c == '$' && i + 1 < len && text[i + 1] == '{')
                    {
                        next = ReadBlock(text, i + 1, i + 2, stack, sb);
                    }
                    else if (c == '$')
                    {
                        next = ReadVariable(text, i, regexMode, stack, sb);
                    }

                    if (next > i)
                    {
                        i = next;
                        continue;
                    }
                }

                sb.Append(c);
                i++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Runs code as an expression on the stack and gives its value.
        /// cache: keep the parsed form keyed by its text, so running the same code again does not
        /// parse it again. terminate: add the closing ';' when the code has none. clone: give a
        /// copy of the value instead of the object the code returned (which may be a live
        /// variable). reportErrors: raise a ParseError exception in the script when the code does
        /// not parse; otherwise a parse error just gives an empty value.
        /// </summary>
        public static USv GetCode(string sourceName, string code, bool cache, bool terminate, bool clone, bool reportErrors, UStack stack)
        {
            USv ret;
            string error;
            if (!TryGetCode(sourceName, code, cache, terminate, stack, out ret, out error))
            {
                if (reportErrors)
                {
                    stack.Handler.ThrowException(UError.ParseError, "%s: the code '%s' does not parse:\n%s", sourceName, code, error ?? "");
                }
                return new USv();
            }
            return clone ? ret.Clone() : ret;
        }

        private static bool TryGetCode(string sourceName, string code, bool cache, bool terminate, UStack stack, out USv ret, out string error)
        {
            ret = null;
            USpkComputableList list = GetCodeList(sourceName, code, cache, terminate, stack.Spk, out error);
            if (list == null)
            {
                return false;
            }

            // The code leaves its value as the frame's return value, as a line typed in the
            // shell does.
            stack.ResetRetVar();
            stack.Spk.Execute(stack, list);
            ret = stack.GetRetVar();
            stack.ResetRetVar();
            return true;
        }

        private static USpkComputableList GetCodeList(string sourceName, string code, bool cache, bool terminate, USpk spk, out string error)
        {
            error = null;
            string source = code ?? "";
            if (terminate)
            {
                string trimmed = source.TrimEnd();
                if (!trimmed.EndsWith(";") && !trimmed.EndsWith("}"))
                {
                    source = trimmed + ";";
                }
            }

            if (cache)
            {
                lock (CodeCacheLock)
                {
                    USpkComputableList cached;
                    if (CodeCache.TryGetValue(source, out cached))
                    {
                        return cached;
                    }
                }
            }

            var parsed = spk.Parser.Parse<USpkDecls>(sourceName, source, false, out error);
            if (parsed == null || error != null)
            {
                return null;
            }

            USpkComputableList list = parsed.ComputableList;
            if (cache)
            {
                lock (CodeCacheLock)
                {
                    CodeCache[source] = list;
                }
            }
            return list;
        }

        /// <summary>
        /// Reads a braced block whose '{' is at open and whose code starts at codeStart. Gives the
        /// index after the '}', or -1 (nothing written) when the braces do not close or the code
        /// does not parse.
        /// </summary>
        private static int ReadBlock(string text, int open, int codeStart, UStack stack, StringBuilder sb)
        {
            int end = FindClose(text, open, '{', '}');
            if (end < 0)
            {
                return -1;
            }
            string code = text.Substring(codeStart, end - codeStart);
            if (code.Trim().Length == 0)
            {
                return -1;
            }
            USv value;
            string error;
            if (!TryGetCode("(String)", code, true, true, stack, out value, out error))
            {
                return -1;
            }
            sb.Append(value.ToString());
            return end + 1;
        }

        /// <summary>
        /// Reads "$name" (with extra leading dollars and, outside regex mode, index brackets) at
        /// start. Gives the index after it, or -1 (nothing written) when no name follows.
        /// </summary>
        private static int ReadVariable(string text, int start, bool regexMode, UStack stack, StringBuilder sb)
        {
            int len = text.Length;
            int j = start;
            while (j < len && text[j] == '$')
            {
                j++;
            }
            int dollars = j - start;
            int nameStart = j;

            if (j < len && char.IsDigit(text[j]))
            {
                while (j < len && char.IsDigit(text[j])) j++;
            }
            else if (j < len && (IsNameStart(text[j]) || text[j] == '@'))
            {
                j++;
                while (j < len && IsNameChar(text[j])) j++;
            }
            if (j == nameStart || (j == nameStart + 1 && text[nameStart] == '@'))
            {
                return -1;
            }
            string name = text.Substring(nameStart, j - nameStart).ToLower();

            if (!regexMode && j < len && text[j] == '[')
            {
                int k = j;
                while (k < len && text[k] == '[')
                {
                    int close = FindClose(text, k, '[', ']');
                    if (close < 0) break;
                    k = close + 1;
                }
                if (k > j)
                {
                    USv value;
                    string error;
                    if (TryGetCode("(String)", text.Substring(start, k - start), true, true, stack, out value, out error))
                    {
                        sb.Append(value.ToString());
                        return k;
                    }
                }
            }

            // Every dollar after the first takes the next name from the variable read so far.
            for (int d = 1; d < dollars; d++)
            {
                name = UVariableTable.GetSv(USpkVarScope.Any, name, stack).ToString().ToLower();
            }
            // A missing variable reads as empty and is not created.
            sb.Append(UVariableTable.GetSv(USpkVarScope.Any, name, stack).ToString());
            return j;
        }

        private static bool IsNameStart(char c)
        {
            return char.IsLetter(c) || c == '_';
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>
        /// Index of the bracket that closes the one at open, counting nested pairs and skipping
        /// quoted text ('...' and "..." with backslash escapes); -1 when it never closes.
        /// </summary>
        private static int FindClose(string text, int open, char openChar, char closeChar)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = open; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                    continue;
                }
                if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == openChar)
                {
                    depth++;
                }
                else if (c == closeChar)
                {
                    depth--;
                    if (depth == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes the character an escape at i (text[i] is the backslash) stands for and gives the
        /// index after the escape.
        /// </summary>
        private static int ReadEscape(string text, int i, StringBuilder sb)
        {
            char e = text[i + 1];
            int p = i + 2;
            switch (e)
            {
                case '\\': sb.Append('\\'); return p;
                case '"': sb.Append('"'); return p;
                case '\'': sb.Append('\''); return p;
                case '$': sb.Append('$'); return p;
                case '{': sb.Append('{'); return p;
                case '}': sb.Append('}'); return p;
                case '/': sb.Append('/'); return p;
                case 'n': sb.Append('\n'); return p;
                case 'r': sb.Append('\r'); return p;
                case 't': sb.Append('\t'); return p;
                case 'a': sb.Append('\a'); return p;
                case 'b': sb.Append('\b'); return p;
                case 'f': sb.Append('\f'); return p;
                case 'v': sb.Append('\v'); return p;
                case 'e': sb.Append('\x1B'); return p;
                case '0':
                    {
                        // \0 alone is NUL; \0 with up to two more octal digits is an octal code.
                        int code = 0;
                        int n = 0;
                        while (n < 2 && p < text.Length && text[p] >= '0' && text[p] <= '7')
                        {
                            code = code * 8 + (text[p] - '0');
                            p++;
                            n++;
                        }
                        sb.Append((char)code);
                        return p;
                    }
                case 'x':
                    {
                        if (p < text.Length && text[p] == '{')
                        {
                            int close = text.IndexOf('}', p);
                            int cp;
                            if (close > p + 1 && TryHex(text.Substring(p + 1, close - p - 1), out cp) && cp <= 0x10FFFF)
                            {
                                AppendCodePoint(sb, cp);
                                return close + 1;
                            }
                            break;
                        }
                        int digits = CountHex(text, p, 2);
                        if (digits == 0)
                        {
                            break;
                        }
                        sb.Append((char)int.Parse(text.Substring(p, digits), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        return p + digits;
                    }
                case 'u':
                    {
                        if (CountHex(text, p, 4) != 4)
                        {
                            break;
                        }
                        sb.Append((char)int.Parse(text.Substring(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        return p + 4;
                    }
                case 'U':
                    {
                        int cp;
                        if (CountHex(text, p, 8) != 8 || !TryHex(text.Substring(p, 8), out cp) || cp > 0x10FFFF)
                        {
                            break;
                        }
                        AppendCodePoint(sb, cp);
                        return p + 8;
                    }
            }

            // Not an escape this parser knows: both characters stay.
            sb.Append('\\');
            sb.Append(e);
            return p;
        }

        private static int CountHex(string text, int p, int max)
        {
            int n = 0;
            while (n < max && p + n < text.Length && Uri.IsHexDigit(text[p + n]))
            {
                n++;
            }
            return n;
        }

        private static bool TryHex(string s, out int value)
        {
            return int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) && value >= 0;
        }

        private static void AppendCodePoint(StringBuilder sb, int cp)
        {
            if (cp >= 0xD800 && cp <= 0xDFFF)
            {
                // A lone surrogate can not go through ConvertFromUtf32; it is kept as one char.
                sb.Append((char)cp);
                return;
            }
            sb.Append(char.ConvertFromUtf32(cp));
        }
    }
}
