using System.Text;
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor;

/// <summary>
/// Turning tokens back into source text for the parser. Every token of the main text stays on
/// its own line number: a directive line becomes an empty line, a macro's expansion goes on the
/// line of the macro's name, and the whole of an included file goes on the line of its #include.
/// Two tokens that stood side by side in the text get back exactly what was between them (white
/// space, block comments); anywhere else one space is put where there was white space or a line
/// break, or where the tokens would otherwise run together.
/// </summary>
public partial class UPreprocessor
{
    public string PrintTokensToString(UToken tok)
    {
        var sb = new StringBuilder();
        int line = 1;
        UToken? prev = null;

        for (; tok.Kind != UTokenKind.Eof; tok = tok.Next!)
        {
            UToken root = Root(tok);
            int target = PrintLineOf(root);

            if (target > line)
            {
                sb.Append('\n', target - line);
                line = target;
                prev = null;
            }

            if (prev == null)
            {
                sb.Append(IndentOf(root));
            }
            else
            {
                string? gap = SourceGap(prev, tok);
                if (gap != null)
                {
                    sb.Append(gap);
                }
                else if (tok.HasSpace || tok.AtBol || NeedsSpace(prev, tok))
                {
                    sb.Append(' ');
                }
            }

            sb.Append(tok.Loc.ToString(tok.Len));
            // A string or regular expression written over several lines keeps its line breaks.
            line += CountNewlines(tok.Loc, 0, tok.Len);
            prev = tok;
        }

        // The text keeps as many lines as the main text had.
        int last = PrintLineOf(tok);
        if (last > line)
        {
            sb.Append('\n', last - line);
        }

        return sb.ToString();
    }

    /// <summary>
    /// The line of the main text a token is printed on: its own line, or for a token of an
    /// included file the line of the #include that brought the file in.
    /// </summary>
    private int PrintLineOf(UToken tok)
    {
        return tok.File != null && _includeLine.TryGetValue(tok.File, out int line) ? line : tok.LineNo;
    }

    /// <summary>
    /// The spaces and tabs in front of a token that starts its line.
    /// </summary>
    private static string IndentOf(UToken tok)
    {
        int i = 0;
        while (tok.Loc[-i - 1] == ' ' || tok.Loc[-i - 1] == '\t')
        {
            i++;
        }

        char before = tok.Loc[-i - 1];
        if (before != '\n' && before != '\0')
        {
            return tok.HasSpace ? " " : "";
        }

        return (tok.Loc - i).ToString(i);
    }

    /// <summary>
    /// What stood between two tokens that were neighbours in the same text, when that is only
    /// white space and block comments on one line; otherwise null.
    /// </summary>
    private static string? SourceGap(UToken prev, UToken tok)
    {
        if (!prev.Loc.SameBuffer(tok.Loc))
        {
            return null;
        }

        UCharStar from = prev.Loc + prev.Len;
        int len = tok.Loc - from;
        if (len < 0)
        {
            return null;
        }

        for (int i = 0; i < len; i++)
        {
            char c = from[i];
            if (c == ' ' || c == '\t' || c == '\f' || c == '\v')
            {
                continue;
            }

            if (c == '/' && from[i + 1] == '*')
            {
                int end = i + 2;
                while (end + 1 < len && !(from[end] == '*' && from[end + 1] == '/') && from[end] != '\n')
                {
                    end++;
                }

                if (end + 1 < len && from[end] == '*' && from[end + 1] == '/')
                {
                    i = end + 1;
                    continue;
                }
            }

            return null;
        }

        return from.ToString(len);
    }

    /// <summary>
    /// True when two tokens printed with nothing between them would read as something else:
    /// two words, a word and a quote or ".", two quotes, or two operator characters.
    /// </summary>
    private static bool NeedsSpace(UToken prev, UToken tok)
    {
        if (prev.Len == 0 || tok.Len == 0)
        {
            return false;
        }

        char a = prev.Loc[prev.Len - 1];
        char b = tok.Loc[0];

        if (IsWordChar(a) && (IsWordChar(b) || IsQuote(b) || b == '.'))
        {
            return true;
        }

        if (IsQuote(a) && (IsQuote(b) || IsWordChar(b)))
        {
            return true;
        }

        if (a == '.' && IsDigit(b))
        {
            return true;
        }

        return IsOperatorChar(a) && IsOperatorChar(b);
    }

    private static bool IsWordChar(char c)
    {
        return IsIdentChar(c) || c == '$' || c == '@' || c == '\\';
    }

    private static bool IsQuote(char c)
    {
        return c == '"' || c == '\'' || c == '`';
    }

    private static bool IsOperatorChar(char c)
    {
        return "+-*/%<>=!&|^~.:?#".IndexOf(c) >= 0;
    }
}
