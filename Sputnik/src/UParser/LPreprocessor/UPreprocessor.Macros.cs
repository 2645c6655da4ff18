using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LPreprocess;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor;

/// <summary>
/// Macro expansion. Every token carries a hideset: the names of the macros whose expansion
/// produced it. A name in its own hideset is not expanded again, which stops recursion while
/// still letting the result be rescanned together with the rest of the input.
/// </summary>
public partial class UPreprocessor
{
    private static readonly string[] MonthNames =
    {
        "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
    };

    private void AddBuiltin(string name, UMacro.AMacroHandlerFn handler)
    {
        _macros[name] = new UMacro
        {
            Name = name,
            IsObjLike = true,
            Body = null,
            Handler = handler
        };
    }

    /// <summary>
    /// Expands every macro of a list ending with Eof, without looking at directives.
    /// </summary>
    private UToken ExpandMacros(UToken tok)
    {
        UToken head = new UToken();
        UToken cur = head;
        while (tok.Kind != UTokenKind.Eof)
        {
            if (ExpandMacro(ref tok))
            {
                continue;
            }

            cur.Next = tok;
            cur = tok;
            tok = tok.Next!;
        }

        cur.Next = tok;
        return head.Next!;
    }

    /// <summary>
    /// When tok names a macro that may be expanded here, replaces it (and its argument list) by
    /// the expansion, leaves tok at the first token to scan next and returns true.
    /// </summary>
    private bool ExpandMacro(ref UToken tok)
    {
        if (tok.Kind != UTokenKind.Ident)
        {
            return false;
        }

        string name = Text(tok);
        if (!_macros.TryGetValue(name, out UMacro? macro) || HidesetContains(tok.Hideset, name))
        {
            return false;
        }

        if (macro.Handler != null)
        {
            UToken made = macro.Handler(tok);
            made.Next = tok.Next;
            made.Origin = tok;
            made.AtBol = tok.AtBol;
            made.HasSpace = tok.HasSpace;
            tok = made;
            return true;
        }

        if (macro.IsObjLike)
        {
            UHideset hs = HidesetUnion(tok.Hideset, NewHideset(name))!;
            tok = FinishExpansion(tok, Subst(macro, null), hs, tok.Next!);
            return true;
        }

        // A function-like macro name with no argument list is an ordinary identifier.
        if (tok.Next!.Kind != UTokenKind.Punct || !Is(tok.Next, "("))
        {
            return false;
        }

        UToken macroTok = tok;
        UMacroArg? args = ReadMacroArgs(macroTok, macro, out UToken rparen);
        UHideset hideset = HidesetUnion(HidesetIntersection(macroTok.Hideset, rparen.Hideset), NewHideset(name))!;
        tok = FinishExpansion(macroTok, Subst(macro, args), hideset, rparen.Next!);
        return true;
    }

    /// <summary>
    /// Marks the tokens of an expansion with the hideset and the token they came from, and puts
    /// them in front of rest.
    /// </summary>
    private static UToken FinishExpansion(UToken macroTok, UToken body, UHideset hideset, UToken rest)
    {
        if (body.Kind == UTokenKind.Eof)
        {
            return rest;
        }

        UToken last = body;
        for (UToken t = body; t.Kind != UTokenKind.Eof; t = t.Next!)
        {
            t.Hideset = HidesetUnion(t.Hideset, hideset);
            t.Origin = macroTok;
            last = t;
        }

        body.AtBol = macroTok.AtBol;
        body.HasSpace = macroTok.HasSpace;
        last.Next = rest;
        return body;
    }

    /// <summary>
    /// Reads the arguments of a function-like macro call (macroTok is the name, "(" follows it).
    /// Commas inside parentheses do not split arguments; the variadic argument takes everything
    /// left, commas included. rparen is the closing ")".
    /// </summary>
    private static UMacroArg? ReadMacroArgs(UToken macroTok, UMacro macro, out UToken rparen)
    {
        UToken tok = macroTok.Next!.Next!;
        UMacroArg head = new UMacroArg();
        UMacroArg cur = head;
        bool first = true;

        for (UMacroParam? p = macro.Params; p != null; p = p.Next)
        {
            if (!first)
            {
                if (!Is(tok, ","))
                {
                    throw Error(macroTok, "too few arguments for macro \"" + Text(macroTok) + "\"");
                }

                tok = tok.Next!;
            }

            first = false;
            UMacroArg arg = ReadMacroArg(ref tok, macroTok, false);
            arg.Name = p.Name;
            cur.Next = arg;
            cur = arg;
        }

        if (!macro.VaArgsName.IsNull)
        {
            UMacroArg arg;
            if (Is(tok, ")"))
            {
                arg = new UMacroArg { Tok = NewEof(tok) };
            }
            else
            {
                if (!first)
                {
                    tok = tok.Next!; // the ","
                }

                arg = ReadMacroArg(ref tok, macroTok, true);
            }

            arg.Name = macro.VaArgsName;
            arg.IsVaArgs = true;
            cur.Next = arg;
        }
        else if (!Is(tok, ")"))
        {
            // Reading on to the ")" tells an unclosed list from one with too many arguments.
            ReadMacroArg(ref tok, macroTok, true);
            throw Error(macroTok, "too many arguments for macro \"" + Text(macroTok) + "\"");
        }

        rparen = tok;
        return head.Next;
    }

    private static UMacroArg ReadMacroArg(ref UToken tok, UToken macroTok, bool readRest)
    {
        UToken head = new UToken();
        UToken cur = head;
        int level = 0;

        while (true)
        {
            if (tok.Kind == UTokenKind.Eof)
            {
                throw Error(macroTok, "unterminated argument list for macro \"" + Text(macroTok) + "\"");
            }

            if (level == 0 && Is(tok, ")"))
            {
                break;
            }

            if (level == 0 && !readRest && Is(tok, ","))
            {
                break;
            }

            if (Is(tok, "("))
            {
                level++;
            }
            else if (Is(tok, ")"))
            {
                level--;
            }

            cur.Next = Copy(tok);
            cur = cur.Next;
            tok = tok.Next!;
        }

        cur.Next = NewEof(tok);
        return new UMacroArg { Tok = head.Next };
    }

    private static UMacroArg? FindArg(UMacroArg? args, UToken tok)
    {
        if (tok.Kind != UTokenKind.Ident)
        {
            return null;
        }

        string name = Text(tok);
        for (UMacroArg? arg = args; arg != null; arg = arg.Next)
        {
            if (arg.Name.IsSame(name))
            {
                return arg;
            }
        }

        return null;
    }

    /// <summary>
    /// The body of a macro with its parameters replaced: "#param" by the argument as a string
    /// literal, a parameter next to "##" by the argument as written, any other parameter by the
    /// argument with its macros expanded. "##" joins the tokens on its two sides into one;
    /// ", ## __VA_ARGS__" drops the comma when there are no variadic arguments. The result is a
    /// new list ending with Eof.
    /// </summary>
    private UToken Subst(UMacro macro, UMacroArg? args)
    {
        var state = new SubstList();
        var expanded = new Dictionary<UMacroArg, UToken>();
        UToken tok = macro.Body!;

        while (tok.Kind != UTokenKind.Eof)
        {
            if (!macro.IsObjLike && Is(tok, "#"))
            {
                UMacroArg arg = FindArg(args, tok.Next!) ?? throw Error(tok, "\"#\" is not followed by a macro parameter");
                state.Emit(Stringize(tok, arg.Tok!));
                tok = tok.Next!.Next!;
                continue;
            }

            if (Is(tok, ",") && Is(tok.Next!, "##"))
            {
                UMacroArg? va = FindArg(args, tok.Next!.Next!);
                if (va != null && va.IsVaArgs)
                {
                    if (va.Tok!.Kind != UTokenKind.Eof)
                    {
                        state.Emit(Copy(tok));
                        state.EmitList(ExpandedArg(va, expanded), tok.Next.Next!.HasSpace);
                    }

                    tok = tok.Next.Next!.Next!;
                    continue;
                }
            }

            if (Is(tok, "##"))
            {
                if (state.IsEmpty)
                {
                    throw Error(tok, "\"##\" cannot appear at either end of a macro expansion");
                }

                state.Paste = true;
                tok = tok.Next!;
                continue;
            }

            UMacroArg? param = FindArg(args, tok);
            if (param != null)
            {
                bool raw = state.Paste || Is(tok.Next!, "##");
                UToken value = raw ? param.Tok! : ExpandedArg(param, expanded);
                if (value.Kind == UTokenKind.Eof)
                {
                    if (raw)
                    {
                        state.EmitPlacemarker(tok);
                    }
                }
                else
                {
                    state.EmitList(value, tok.HasSpace);
                }

                tok = tok.Next!;
                continue;
            }

            state.Emit(Copy(tok));
            tok = tok.Next!;
        }

        return state.Finish(tok);
    }

    private UToken ExpandedArg(UMacroArg arg, Dictionary<UMacroArg, UToken> cache)
    {
        if (!cache.TryGetValue(arg, out UToken? list))
        {
            list = ExpandMacros(CopyList(arg.Tok!));
            cache[arg] = list;
        }

        return list;
    }

    private static UToken CopyList(UToken tok)
    {
        UToken head = new UToken();
        UToken cur = head;
        for (; tok.Kind != UTokenKind.Eof; tok = tok.Next!)
        {
            cur.Next = Copy(tok);
            cur = cur.Next;
        }

        cur.Next = Copy(tok);
        return head.Next!;
    }

    /// <summary>
    /// Joins two tokens for "##": their texts put together must read as exactly one token.
    /// </summary>
    private static UToken PasteTokens(UToken lhs, UToken rhs)
    {
        string text = Text(lhs) + Text(rhs);
        UToken tok = TokenizeFragment(text, lhs);
        if (tok.Kind == UTokenKind.Eof || tok.Next!.Kind != UTokenKind.Eof)
        {
            throw Error(lhs, "pasting \"" + Text(lhs) + "\" and \"" + Text(rhs) + "\" does not give a valid token");
        }

        tok.Next = null;
        tok.AtBol = lhs.AtBol;
        tok.HasSpace = lhs.HasSpace;
        tok.Hideset = lhs.Hideset;
        tok.Origin = lhs.Origin;
        return tok;
    }

    /// <summary>
    /// The argument of "#param" as a string literal: its tokens as written, one space where
    /// there was white space between them, with '\' and '"' escaped.
    /// </summary>
    private static UToken Stringize(UToken hash, UToken arg)
    {
        var sb = new StringBuilder();
        for (UToken t = arg; t.Kind != UTokenKind.Eof; t = t.Next!)
        {
            if (t != arg && t.HasSpace)
            {
                sb.Append(' ');
            }

            sb.Append(Text(t));
        }

        return NewStringToken(sb.ToString(), hash);
    }

    /// <summary>
    /// A double-quoted string literal token for text, placed where like is.
    /// </summary>
    private static UToken NewStringToken(string text, UToken like)
    {
        var sb = new StringBuilder(text.Length + 2);
        sb.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '\\':
                case '"':
                    sb.Append('\\').Append(c);
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                default:
                    sb.Append(c);
                    break;
            }
        }

        sb.Append('"');
        UToken tok = TokenizeFragment(sb.ToString(), like);
        tok.Next = null;
        return tok;
    }

    private static UToken NewNumberToken(long value, UToken like)
    {
        UToken tok = TokenizeFragment(value.ToString(CultureInfo.InvariantCulture), like);
        tok.Next = null;
        return tok;
    }

    /// <summary>
    /// Tokenizes text made by the preprocessor itself; the tokens count as written where like
    /// is.
    /// </summary>
    private static UToken TokenizeFragment(string text, UToken like)
    {
        UTokenFile file = new UTokenFile
        {
            Name = like.File != null ? like.File.Name : UCharStar.Null,
            Contents = text,
            DisplayName = like.FileName ?? UCharStar.Null,
            LineDelta = like.LineDelta
        };

        UToken head = Tokenize(file);
        for (UToken? t = head; t != null; t = t.Next)
        {
            t.File = like.File!;
            t.FileName = like.FileName;
            t.LineNo = like.LineNo;
            t.LineDelta = like.LineDelta;
            t.AtBol = t.Kind == UTokenKind.Eof;
            t.HasSpace = false;
        }

        return head;
    }

    private static UHideset NewHideset(string name)
    {
        return new UHideset { Name = name };
    }

    private static bool HidesetContains(UHideset? hs, string name)
    {
        for (; hs != null; hs = hs.Next)
        {
            if (hs.Name.IsSame(name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The names of a and b together. Hidesets are never changed once made, so the result may
    /// share b's nodes.
    /// </summary>
    private static UHideset? HidesetUnion(UHideset? a, UHideset? b)
    {
        UHideset head = new UHideset();
        UHideset cur = head;
        for (; a != null; a = a.Next)
        {
            if (!HidesetContains(b, a.Name.ToString()))
            {
                cur.Next = new UHideset { Name = a.Name };
                cur = cur.Next;
            }
        }

        cur.Next = b;
        return head.Next;
    }

    /// <summary>
    /// The names that are in both a and b.
    /// </summary>
    private static UHideset? HidesetIntersection(UHideset? a, UHideset? b)
    {
        UHideset head = new UHideset();
        UHideset cur = head;
        for (; a != null; a = a.Next)
        {
            if (HidesetContains(b, a.Name.ToString()))
            {
                cur.Next = new UHideset { Name = a.Name };
                cur = cur.Next;
            }
        }

        return head.Next;
    }

    private UToken FileMacro(UToken tok)
    {
        UToken made = NewStringToken(FileNameOf(Root(tok)), tok);
        made.StrKind = UStringKind.StaticStringLiteral;
        return made;
    }

    private UToken LineMacro(UToken tok)
    {
        UToken root = Root(tok);
        return NewNumberToken(root.LineNo + root.LineDelta, tok);
    }

    private UToken CounterMacro(UToken tok)
    {
        return NewNumberToken(_counter++, tok);
    }

    private UToken DateMacro(UToken tok)
    {
        // "Mmm dd yyyy", a day below 10 padded with a space.
        string date = MonthNames[_startTime.Month - 1] + " " +
                      _startTime.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2) + " " +
                      _startTime.Year.ToString(CultureInfo.InvariantCulture);
        return NewStringToken(date, tok);
    }

    private UToken TimeMacro(UToken tok)
    {
        return NewStringToken(_startTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture), tok);
    }

    private UToken BaseFileMacro(UToken tok)
    {
        UToken made = NewStringToken(_baseFile != null ? _baseFile.Name.ToString() : "", tok);
        made.StrKind = UStringKind.StaticStringLiteral;
        return made;
    }

    private UToken IncludeLevelMacro(UToken tok)
    {
        return NewNumberToken(DepthOf(Root(tok).File), tok);
    }

    /// <summary>
    /// The output of Subst while it is built: tokens are appended one by one, and after a "##"
    /// the next token is joined to the last one instead. Placemarkers stand for empty arguments
    /// next to "##" and vanish at the end.
    /// </summary>
    private sealed class SubstList
    {
        private readonly UToken _head = new UToken();
        private readonly HashSet<UToken> _placemarkers = new HashSet<UToken>();
        private UToken _cur;

        public bool Paste;

        public SubstList()
        {
            _cur = _head;
        }

        public bool IsEmpty => _cur == _head;

        public void Emit(UToken tok)
        {
            if (!Paste)
            {
                _cur.Next = tok;
                _cur = tok;
                return;
            }

            Paste = false;
            if (_placemarkers.Remove(_cur))
            {
                // Nothing ## tok gives tok.
                UToken placemarker = _cur;
                placemarker.Assign(tok);
                placemarker.Next = null;
                if (_placemarkers.Remove(tok))
                {
                    _placemarkers.Add(placemarker);
                }

                return;
            }

            if (_placemarkers.Contains(tok))
            {
                // tok ## nothing gives tok.
                return;
            }

            UToken pasted = PasteTokens(_cur, tok);
            _cur.Assign(pasted);
            _cur.Next = null;
        }

        public void EmitPlacemarker(UToken like)
        {
            UToken placemarker = Copy(like);
            placemarker.Len = 0;
            placemarker.Kind = UTokenKind.Punct;
            _placemarkers.Add(placemarker);
            Emit(placemarker);
        }

        public void EmitList(UToken list, bool hasSpace)
        {
            bool first = true;
            for (UToken t = list; t.Kind != UTokenKind.Eof; t = t.Next!)
            {
                UToken copy = Copy(t);
                copy.AtBol = false;
                if (first)
                {
                    copy.HasSpace = hasSpace;
                }

                first = false;
                Emit(copy);
            }
        }

        public UToken Finish(UToken eof)
        {
            UToken result = new UToken();
            UToken cur = result;
            for (UToken? t = _head.Next; t != null; t = t.Next)
            {
                if (!_placemarkers.Contains(t))
                {
                    cur.Next = t;
                    cur = t;
                }
            }

            cur.Next = NewEof(eof);
            return result.Next!;
        }
    }
}
