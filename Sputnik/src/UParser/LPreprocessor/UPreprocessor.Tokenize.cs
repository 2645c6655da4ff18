using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LTokenize;
using Sputnik.UParser.LPreprocessor.LType;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor;

/// <summary>
/// Splitting source text into tokens. Only what the directives and macros need is told apart
/// (identifiers, numbers, strings, punctuators); every token keeps its place in the text, so the
/// printer can give back Sputnik's own forms exactly as they were written. Tokenizing never
/// fails: a character that starts nothing known becomes a one-character punctuator.
/// </summary>
public partial class UPreprocessor
{
    // Longest first, so the first match is the longest one.
    private static readonly string[] Punctuators =
    {
        "<<<=", ">>>=", "<<>>",
        "...", "<<=", ">>=", "<<<", ">>>", "<=>", "===", "!==", "!!=", "**=", "..=", "&&=", "||=",
        "??=", "->>", "=>>", "?->", "!~~", "~~~",
        "##", "==", "!=", "<=", ">=", "&&", "||", "<<", ">>", "->", "=>", "++", "--", "+=", "-=",
        "*=", "/=", "%=", "&=", "|=", "^=", ".=", "**", "..", "::", "??", "!!", "!?", "!~", "=~",
        "~~", "<>"
    };

    private static readonly UType TyChar = UType.New(UTypeKind.Char, 1, 1)!;

    private static UToken Tokenize(UTokenFile file)
    {
        UCharStar src = file.Contents;
        UToken head = new UToken();
        UToken cur = head;
        int pos = 0;
        int line = 1;
        bool atBol = true;
        bool hasSpace = false;

        // A "#!" first line names the program to run the script with; it is not a directive.
        if (src[0] == '#' && src[1] == '!')
        {
            while (src[pos] != '\n' && src[pos] != '\0')
            {
                pos++;
            }
        }

        while (true)
        {
            char c = src[pos];
            if (c == '\0')
            {
                break;
            }

            if (c == '\n')
            {
                pos++;
                line++;
                atBol = true;
                hasSpace = false;
                continue;
            }

            // A backslash ending a line joins the next line to it.
            if (c == '\\' && (src[pos + 1] == '\n' || (src[pos + 1] == '\r' && src[pos + 2] == '\n')))
            {
                pos += src[pos + 1] == '\n' ? 2 : 3;
                line++;
                hasSpace = true;
                continue;
            }

            if (IsSpace(c))
            {
                pos++;
                hasSpace = true;
                continue;
            }

            if (c == '/' && src[pos + 1] == '/')
            {
                while (src[pos] != '\n' && src[pos] != '\0')
                {
                    pos++;
                }

                hasSpace = true;
                continue;
            }

            if (c == '/' && src[pos + 1] == '*')
            {
                int end = FindCommentEnd(src, pos + 2);
                if (end >= 0)
                {
                    line += CountNewlines(src, pos, end - pos);
                    pos = end;
                    hasSpace = true;
                    continue;
                }
            }

            UTokenKind kind;
            UStringKind strKind = UStringKind.None;
            int len;

            if (IsDigit(c) || (c == '.' && IsDigit(src[pos + 1])))
            {
                kind = UTokenKind.PpNum;
                len = ScanNumber(src, pos);
            }
            else if ((len = ScanRegex(src, pos)) > 0 ||
                     (c == '/' && (Is(cur, "=~") || Is(cur, "!~")) && (len = ScanRegexParts(src, pos + 1, 1, pos)) > 0))
            {
                // m/.../, s/.../.../ and tr/.../.../ stay whole, whatever they hold.
                kind = UTokenKind.Str;
            }
            else if ((c == '"' || c == '\'' || c == '`') && (len = ScanQuoted(src, pos)) > 0)
            {
                kind = UTokenKind.Str;
                strKind = c == '"' ? UStringKind.QuotedDouble : c == '\'' ? UStringKind.QuotedSingle : UStringKind.QuotedArray;
            }
            else if ((len = ScanIdent(src, pos)) > 0)
            {
                kind = UTokenKind.Ident;
            }
            else
            {
                kind = UTokenKind.Punct;
                len = ScanPunct(src, pos);
            }

            UToken tok = new UToken
            {
                Kind = kind,
                Loc = src + pos,
                Len = len,
                File = file,
                FileName = file.DisplayName,
                LineNo = line,
                LineDelta = file.LineDelta,
                AtBol = atBol,
                HasSpace = hasSpace,
                StrKind = strKind
            };

            if (strKind != UStringKind.None)
            {
                tok.Str = UCharStar.StrNDup(src + pos + 1, len - 2);
                tok.Ty = ArrayOf(TyChar, len - 1);
            }

            cur.Next = tok;
            cur = tok;
            line += CountNewlines(src, pos, len);
            pos += len;
            atBol = false;
            hasSpace = false;
        }

        cur.Next = new UToken
        {
            Kind = UTokenKind.Eof,
            Loc = src + pos,
            Len = 0,
            File = file,
            FileName = file.DisplayName,
            LineNo = line,
            LineDelta = file.LineDelta,
            AtBol = true,
            HasSpace = hasSpace
        };

        return head.Next!;
    }

    private static UType ArrayOf(UType baseType, int length)
    {
        UType ty = UType.New(UTypeKind.Array, baseType.Size * length, baseType.Align)!;
        ty.Base = baseType;
        ty.ArrayLen = length;
        return ty;
    }

    private static bool IsSpace(char c)
    {
        return c == ' ' || c == '\t' || c == '\r' || c == '\f' || c == '\v';
    }

    private static bool IsDigit(char c)
    {
        return c >= '0' && c <= '9';
    }

    private static bool IsIdentStart(char c)
    {
        return c == '_' || char.IsLetter(c);
    }

    private static bool IsIdentChar(char c)
    {
        return c == '_' || char.IsLetterOrDigit(c);
    }

    private static int CountNewlines(UCharStar src, int pos, int len)
    {
        int count = 0;
        for (int i = 0; i < len; i++)
        {
            if (src[pos + i] == '\n')
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Position just past the "*/" that closes a block comment, or -1 when there is none.
    /// </summary>
    private static int FindCommentEnd(UCharStar src, int pos)
    {
        for (; src[pos] != '\0'; pos++)
        {
            if (src[pos] == '*' && src[pos + 1] == '/')
            {
                return pos + 2;
            }
        }

        return -1;
    }

    /// <summary>
    /// A preprocessing number: a digit (or "." and a digit) followed by letters, digits, "_",
    /// "." and the exponent signs "e+", "e-", "p+", "p-". It stops before "..", so "1..5" stays
    /// a range.
    /// </summary>
    private static int ScanNumber(UCharStar src, int pos)
    {
        bool hex = src[pos] == '0' && (src[pos + 1] == 'x' || src[pos + 1] == 'X');
        int i = pos;
        while (true)
        {
            char c = src[i];
            if (!hex && (c == 'e' || c == 'E' || c == 'p' || c == 'P') && (src[i + 1] == '+' || src[i + 1] == '-') && IsDigit(src[i + 2]))
            {
                i += 2;
            }
            else if (hex && (c == 'p' || c == 'P') && (src[i + 1] == '+' || src[i + 1] == '-'))
            {
                i += 2;
            }
            else if (IsIdentChar(c))
            {
                i++;
            }
            else if (c == '.' && src[i + 1] != '.')
            {
                i++;
            }
            else
            {
                break;
            }
        }

        return i - pos;
    }

    /// <summary>
    /// An identifier: a letter or "_" and then letters, digits and "_". Sputnik's "$name" and
    /// "$$name" variables, "@name" and "\name" forms are single identifiers too, so a macro of
    /// the same name never touches them.
    /// </summary>
    private static int ScanIdent(UCharStar src, int pos)
    {
        int i = pos;
        char c = src[i];
        if (c == '$')
        {
            while (src[i] == '$')
            {
                i++;
            }

            if (!IsIdentChar(src[i]))
            {
                return 0;
            }
        }
        else if (c == '@' || c == '\\')
        {
            i++;
            if (!IsIdentStart(src[i]))
            {
                return 0;
            }
        }
        else if (!IsIdentStart(c))
        {
            return 0;
        }

        while (IsIdentChar(src[i]))
        {
            i++;
        }

        return i - pos;
    }

    /// <summary>
    /// A quoted string: "...", '...' or `...`, where a backslash keeps the next character from
    /// closing it. A string that does not close on its line is tried again with backslashes
    /// taken literally ('C:\dir\'), and then, for " and ` only, across lines. 0 when nothing
    /// closes it, so the quote stands alone.
    /// </summary>
    private static int ScanQuoted(UCharStar src, int pos)
    {
        char quote = src[pos];

        for (int i = pos + 1; ; i++)
        {
            char c = src[i];
            if (c == '\0' || c == '\n')
            {
                break;
            }

            if (c == '\\')
            {
                if (src[i + 1] == '\n' || src[i + 1] == '\0')
                {
                    break;
                }

                i++;
                continue;
            }

            if (c == quote)
            {
                return i + 1 - pos;
            }
        }

        for (int i = pos + 1; src[i] != '\0' && src[i] != '\n'; i++)
        {
            if (src[i] == quote)
            {
                return i + 1 - pos;
            }
        }

        if (quote == '\'')
        {
            return 0;
        }

        for (int i = pos + 1; src[i] != '\0'; i++)
        {
            if (src[i] == '\\')
            {
                if (src[i + 1] == '\0')
                {
                    break;
                }

                i++;
                continue;
            }

            if (src[i] == quote)
            {
                return i + 1 - pos;
            }
        }

        return 0;
    }

    /// <summary>
    /// Sputnik's regular expression literals m/find/flags, s/find/replace/flags and
    /// tr/from/to/flags (and a bare /find/flags right after "=~" or "!~"), where a backslash
    /// keeps the next character from ending a part. 0 when the text is not one (the word is then
    /// an identifier).
    /// </summary>
    private static int ScanRegex(UCharStar src, int pos)
    {
        if (src[pos] == 'm' && src[pos + 1] == '/')
        {
            return ScanRegexParts(src, pos + 2, 1, pos);
        }

        if (src[pos] == 's' && src[pos + 1] == '/')
        {
            return ScanRegexParts(src, pos + 2, 2, pos);
        }

        if (src[pos] == 't' && src[pos + 1] == 'r' && src[pos + 2] == '/')
        {
            return ScanRegexParts(src, pos + 3, 2, pos);
        }

        return 0;
    }

    /// <summary>
    /// Reads parts more "/"-ended parts from i and then the flag letters; the length from start,
    /// or 0 when the text ends first.
    /// </summary>
    private static int ScanRegexParts(UCharStar src, int i, int parts, int start)
    {
        while (parts > 0)
        {
            char c = src[i];
            if (c == '\0')
            {
                return 0;
            }

            if (c == '\\')
            {
                if (src[i + 1] == '\0')
                {
                    return 0;
                }

                i += 2;
                continue;
            }

            if (c == '/')
            {
                parts--;
            }

            i++;
        }

        while (char.IsLetter(src[i]))
        {
            i++;
        }

        return i - start;
    }

    private static int ScanPunct(UCharStar src, int pos)
    {
        foreach (string p in Punctuators)
        {
            bool match = true;
            for (int i = 0; i < p.Length; i++)
            {
                if (src[pos + i] != p[i])
                {
                    match = false;
                    break;
                }
            }

            if (match)
            {
                return p.Length;
            }
        }

        return 1;
    }
}
