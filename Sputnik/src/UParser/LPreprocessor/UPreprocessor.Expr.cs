using System;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LParse;
using Sputnik.UParser.LPreprocessor.LTokenize;
using Sputnik.UParser.LPreprocessor.LType;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor;

/// <summary>
/// The constant expressions of #if and #elif: integers in 64 bits with C's operators and
/// precedence, signed unless a number is unsigned ("u" suffix, or too big for a signed value),
/// which makes the operation unsigned too. "defined NAME" and "defined(NAME)" give 1 or 0, other
/// identifiers left after macro expansion give 0 ("true" gives 1). The expression is parsed into
/// a UNode tree and then evaluated.
/// </summary>
public partial class UPreprocessor
{
    private static readonly UType TyLong = UType.New(UTypeKind.Long, 8, 8)!;
    private static readonly UType TyULong = UType.New(UTypeKind.Long, 8, 8, true)!;

    private UToken _exprTok = new UToken();

    /// <summary>
    /// Evaluates the expression that follows the directive name tok; rest is the first token of
    /// the next line.
    /// </summary>
    private long EvalConstExpr(UToken tok, out UToken rest)
    {
        UToken expr = CopyLine(tok.Next!, out rest);
        expr = ReadDefined(expr);
        expr = ExpandMacros(expr);

        if (expr.Kind == UTokenKind.Eof)
        {
            throw Error(tok, "#" + Text(tok) + " with no expression");
        }

        for (UToken t = expr; t.Kind != UTokenKind.Eof; t = t.Next!)
        {
            if (t.Kind == UTokenKind.Ident)
            {
                SetNumber(t, string.Equals(Text(t), "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0, false);
            }
            else if (t.Kind == UTokenKind.PpNum)
            {
                ConvertPpNumber(t);
            }
            else if (t.Kind == UTokenKind.Str && t.StrKind == UStringKind.QuotedSingle)
            {
                ConvertCharConstant(t);
            }
        }

        _exprTok = expr;
        UNode node = ParseExpr();
        if (_exprTok.Kind != UTokenKind.Eof)
        {
            throw Error(_exprTok, "extra token in #" + Text(tok) + " expression");
        }

        return Eval(node);
    }

    /// <summary>
    /// Replaces "defined NAME" and "defined ( NAME )" by 1 or 0 before macros are expanded.
    /// </summary>
    private UToken ReadDefined(UToken tok)
    {
        UToken head = new UToken();
        UToken cur = head;

        while (tok.Kind != UTokenKind.Eof)
        {
            if (tok.Kind != UTokenKind.Ident || !Is(tok, "defined"))
            {
                cur.Next = tok;
                cur = tok;
                tok = tok.Next!;
                continue;
            }

            UToken start = tok;
            tok = tok.Next!;
            bool paren = Is(tok, "(");
            if (paren)
            {
                tok = tok.Next!;
            }

            if (tok.Kind != UTokenKind.Ident || !IsIdentStart(tok.Loc[0]))
            {
                throw Error(start, "macro name must be an identifier");
            }

            bool defined = _macros.ContainsKey(Text(tok));
            tok = tok.Next!;
            if (paren)
            {
                if (!Is(tok, ")"))
                {
                    throw Error(start, "expected \")\" after \"defined(\"");
                }

                tok = tok.Next!;
            }

            UToken number = NewNumberToken(defined ? 1 : 0, start);
            number.HasSpace = start.HasSpace;
            cur.Next = number;
            cur = number;
        }

        cur.Next = tok;
        return head.Next!;
    }

    private static void SetNumber(UToken tok, long value, bool isUnsigned)
    {
        tok.Kind = UTokenKind.Num;
        tok.Val = value;
        tok.FVal = value;
        tok.Ty = isUnsigned ? TyULong : TyLong;
    }

    /// <summary>
    /// Reads an integer constant: decimal, 0x hexadecimal, 0b binary or 0 octal, "_" allowed
    /// between digits, with the suffixes u, l, ll in any case and order.
    /// </summary>
    private static void ConvertPpNumber(UToken tok)
    {
        string text = Text(tok).Replace("_", "");
        int i = 0;
        int numBase = 10;
        if (text.Length > 2 && text[0] == '0' && (text[1] == 'x' || text[1] == 'X'))
        {
            numBase = 16;
            i = 2;
        }
        else if (text.Length > 2 && text[0] == '0' && (text[1] == 'b' || text[1] == 'B'))
        {
            numBase = 2;
            i = 2;
        }
        else if (text.Length > 1 && text[0] == '0')
        {
            numBase = 8;
            i = 1;
        }

        ulong value = 0;
        bool overflow = false;
        int digits = 0;
        for (; i < text.Length; i++)
        {
            int d = DigitOf(text[i]);
            if (d < 0 || d >= numBase)
            {
                break;
            }

            if (value > (ulong.MaxValue - (ulong)d) / (ulong)numBase)
            {
                overflow = true;
            }

            value = unchecked(value * (ulong)numBase + (ulong)d);
            digits++;
        }

        if (digits == 0 && numBase != 8)
        {
            throw Error(tok, "invalid integer constant \"" + Text(tok) + "\"");
        }

        bool isUnsigned = false;
        string suffix = text.Substring(i).ToLowerInvariant();
        switch (suffix)
        {
            case "":
            case "l":
            case "ll":
                break;
            case "u":
            case "ul":
            case "lu":
            case "ull":
            case "llu":
                isUnsigned = true;
                break;
            default:
                if (suffix.IndexOfAny(new[] { '.', 'e', 'p' }) >= 0 || (numBase != 16 && suffix.IndexOf('f') >= 0))
                {
                    throw Error(tok, "floating constant in preprocessor expression");
                }

                throw Error(tok, "invalid integer constant \"" + Text(tok) + "\"");
        }

        if (overflow)
        {
            throw Error(tok, "integer constant is too large");
        }

        // A value that does not fit a signed long can only be unsigned.
        if (value > long.MaxValue)
        {
            isUnsigned = true;
        }

        SetNumber(tok, unchecked((long)value), isUnsigned);
    }

    /// <summary>
    /// 'c' in an expression is the code of the character (after a simple escape).
    /// </summary>
    private static void ConvertCharConstant(UToken tok)
    {
        string text = tok.Str!.ToString();
        if (text.Length == 1 && text[0] != '\\')
        {
            SetNumber(tok, text[0], false);
            return;
        }

        if (text.Length == 2 && text[0] == '\\')
        {
            char c;
            switch (text[1])
            {
                case 'n': c = '\n'; break;
                case 't': c = '\t'; break;
                case 'r': c = '\r'; break;
                case '0': c = '\0'; break;
                case 'a': c = '\a'; break;
                case 'b': c = '\b'; break;
                case 'f': c = '\f'; break;
                case 'v': c = '\v'; break;
                default: c = text[1]; break;
            }

            SetNumber(tok, c, false);
            return;
        }

        throw Error(tok, "invalid character constant in preprocessor expression");
    }

    private static int DigitOf(char c)
    {
        if (c >= '0' && c <= '9')
        {
            return c - '0';
        }

        if (c >= 'a' && c <= 'f')
        {
            return c - 'a' + 10;
        }

        if (c >= 'A' && c <= 'F')
        {
            return c - 'A' + 10;
        }

        return -1;
    }

    private bool NextIs(string op)
    {
        return _exprTok.Kind == UTokenKind.Punct && Is(_exprTok, op);
    }

    private UToken Take()
    {
        UToken tok = _exprTok;
        _exprTok = tok.Next!;
        return tok;
    }

    private static UNode NewNode(UNodeKind kind, UToken tok, UType ty)
    {
        return new UNode { Kind = kind, Tok = tok, Ty = ty };
    }

    private static UNode NewBinary(UNodeKind kind, UNode lhs, UNode rhs, UToken tok)
    {
        UType ty;
        switch (kind)
        {
            case UNodeKind.Eq:
            case UNodeKind.Ne:
            case UNodeKind.Lt:
            case UNodeKind.Le:
            case UNodeKind.LogAnd:
            case UNodeKind.LogOr:
                ty = TyLong;
                break;
            case UNodeKind.Shl:
            case UNodeKind.Shr:
                ty = lhs.Ty!;
                break;
            case UNodeKind.Comma:
                ty = rhs.Ty!;
                break;
            default:
                ty = lhs.Ty!.IsUnsigned || rhs.Ty!.IsUnsigned ? TyULong : TyLong;
                break;
        }

        UNode node = NewNode(kind, tok, ty);
        node.Lhs = lhs;
        node.Rhs = rhs;
        return node;
    }

    private static UNode NewUnary(UNodeKind kind, UNode operand, UToken tok)
    {
        UNode node = NewNode(kind, tok, kind == UNodeKind.Not ? TyLong : operand.Ty!);
        node.Lhs = operand;
        return node;
    }

    // expr = cond ("," cond)*
    private UNode ParseExpr()
    {
        UNode node = ParseCond();
        while (NextIs(","))
        {
            UToken op = Take();
            node = NewBinary(UNodeKind.Comma, node, ParseCond(), op);
        }

        return node;
    }

    // cond = logor ("?" expr ":" cond)?
    private UNode ParseCond()
    {
        UNode cond = ParseLogOr();
        if (!NextIs("?"))
        {
            return cond;
        }

        UToken op = Take();
        UNode then = ParseExpr();
        if (!NextIs(":"))
        {
            throw Error(_exprTok, "expected \":\" in conditional expression");
        }

        Take();
        UNode els = ParseCond();
        UNode node = NewNode(UNodeKind.Cond, op, then.Ty!.IsUnsigned || els.Ty!.IsUnsigned ? TyULong : TyLong);
        node.Cond = cond;
        node.Then = then;
        node.Els = els;
        return node;
    }

    private UNode ParseLogOr()
    {
        UNode node = ParseLogAnd();
        while (NextIs("||"))
        {
            UToken op = Take();
            node = NewBinary(UNodeKind.LogOr, node, ParseLogAnd(), op);
        }

        return node;
    }

    private UNode ParseLogAnd()
    {
        UNode node = ParseBitOr();
        while (NextIs("&&"))
        {
            UToken op = Take();
            node = NewBinary(UNodeKind.LogAnd, node, ParseBitOr(), op);
        }

        return node;
    }

    private UNode ParseBitOr()
    {
        UNode node = ParseBitXor();
        while (NextIs("|"))
        {
            UToken op = Take();
            node = NewBinary(UNodeKind.BitOr, node, ParseBitXor(), op);
        }

        return node;
    }

    private UNode ParseBitXor()
    {
        UNode node = ParseBitAnd();
        while (NextIs("^"))
        {
            UToken op = Take();
            node = NewBinary(UNodeKind.BitXor, node, ParseBitAnd(), op);
        }

        return node;
    }

    private UNode ParseBitAnd()
    {
        UNode node = ParseEquality();
        while (NextIs("&"))
        {
            UToken op = Take();
            node = NewBinary(UNodeKind.BitAnd, node, ParseEquality(), op);
        }

        return node;
    }

    private UNode ParseEquality()
    {
        UNode node = ParseRelational();
        while (true)
        {
            if (NextIs("=="))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Eq, node, ParseRelational(), op);
            }
            else if (NextIs("!="))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Ne, node, ParseRelational(), op);
            }
            else
            {
                return node;
            }
        }
    }

    // a > b is read as b < a and a >= b as b <= a.
    private UNode ParseRelational()
    {
        UNode node = ParseShift();
        while (true)
        {
            if (NextIs("<"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Lt, node, ParseShift(), op);
            }
            else if (NextIs("<="))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Le, node, ParseShift(), op);
            }
            else if (NextIs(">"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Lt, ParseShift(), node, op);
            }
            else if (NextIs(">="))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Le, ParseShift(), node, op);
            }
            else
            {
                return node;
            }
        }
    }

    private UNode ParseShift()
    {
        UNode node = ParseAdd();
        while (true)
        {
            if (NextIs("<<"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Shl, node, ParseAdd(), op);
            }
            else if (NextIs(">>"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Shr, node, ParseAdd(), op);
            }
            else
            {
                return node;
            }
        }
    }

    private UNode ParseAdd()
    {
        UNode node = ParseMul();
        while (true)
        {
            if (NextIs("+"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Add, node, ParseMul(), op);
            }
            else if (NextIs("-"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Sub, node, ParseMul(), op);
            }
            else
            {
                return node;
            }
        }
    }

    private UNode ParseMul()
    {
        UNode node = ParseUnary();
        while (true)
        {
            if (NextIs("*"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Mul, node, ParseUnary(), op);
            }
            else if (NextIs("/"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Div, node, ParseUnary(), op);
            }
            else if (NextIs("%"))
            {
                UToken op = Take();
                node = NewBinary(UNodeKind.Mod, node, ParseUnary(), op);
            }
            else
            {
                return node;
            }
        }
    }

    private UNode ParseUnary()
    {
        if (NextIs("+"))
        {
            Take();
            return ParseUnary();
        }

        if (NextIs("-"))
        {
            UToken op = Take();
            return NewUnary(UNodeKind.Neg, ParseUnary(), op);
        }

        if (NextIs("!"))
        {
            UToken op = Take();
            return NewUnary(UNodeKind.Not, ParseUnary(), op);
        }

        if (NextIs("!!"))
        {
            UToken op = Take();
            return NewUnary(UNodeKind.Not, NewUnary(UNodeKind.Not, ParseUnary(), op), op);
        }

        if (NextIs("~"))
        {
            UToken op = Take();
            return NewUnary(UNodeKind.BitNot, ParseUnary(), op);
        }

        return ParsePrimary();
    }

    private UNode ParsePrimary()
    {
        if (NextIs("("))
        {
            Take();
            UNode node = ParseExpr();
            if (!NextIs(")"))
            {
                throw Error(_exprTok, "expected \")\" in preprocessor expression");
            }

            Take();
            return node;
        }

        if (_exprTok.Kind == UTokenKind.Num)
        {
            UToken tok = Take();
            UNode node = NewNode(UNodeKind.Num, tok, tok.Ty ?? TyLong);
            node.Val = tok.Val;
            return node;
        }

        if (_exprTok.Kind == UTokenKind.Eof)
        {
            throw Error(_exprTok, "expression ends too soon");
        }

        throw Error(_exprTok, "invalid token in preprocessor expression");
    }

    private static long Eval(UNode node)
    {
        bool unsigned = node.Ty != null && node.Ty.IsUnsigned;
        switch (node.Kind)
        {
            case UNodeKind.Num:
                return node.Val;

            case UNodeKind.Add:
                return unchecked(Eval(node.Lhs!) + Eval(node.Rhs!));

            case UNodeKind.Sub:
                return unchecked(Eval(node.Lhs!) - Eval(node.Rhs!));

            case UNodeKind.Mul:
                return unchecked(Eval(node.Lhs!) * Eval(node.Rhs!));

            case UNodeKind.Div:
            case UNodeKind.Mod:
                {
                    long lhs = Eval(node.Lhs!);
                    long rhs = Eval(node.Rhs!);
                    if (rhs == 0)
                    {
                        throw Error(node.Tok!, "division by zero in preprocessor expression");
                    }

                    if (unsigned)
                    {
                        ulong a = unchecked((ulong)lhs);
                        ulong b = unchecked((ulong)rhs);
                        return unchecked((long)(node.Kind == UNodeKind.Div ? a / b : a % b));
                    }

                    if (lhs == long.MinValue && rhs == -1)
                    {
                        return node.Kind == UNodeKind.Div ? lhs : 0;
                    }

                    return node.Kind == UNodeKind.Div ? lhs / rhs : lhs % rhs;
                }

            case UNodeKind.Neg:
                return unchecked(-Eval(node.Lhs!));

            case UNodeKind.Not:
                return Eval(node.Lhs!) == 0 ? 1 : 0;

            case UNodeKind.BitNot:
                return ~Eval(node.Lhs!);

            case UNodeKind.BitAnd:
                return Eval(node.Lhs!) & Eval(node.Rhs!);

            case UNodeKind.BitOr:
                return Eval(node.Lhs!) | Eval(node.Rhs!);

            case UNodeKind.BitXor:
                return Eval(node.Lhs!) ^ Eval(node.Rhs!);

            case UNodeKind.Shl:
                return Eval(node.Lhs!) << (int)(Eval(node.Rhs!) & 63);

            case UNodeKind.Shr:
                {
                    long lhs = Eval(node.Lhs!);
                    int count = (int)(Eval(node.Rhs!) & 63);
                    return unsigned ? unchecked((long)((ulong)lhs >> count)) : lhs >> count;
                }

            case UNodeKind.Eq:
                return Eval(node.Lhs!) == Eval(node.Rhs!) ? 1 : 0;

            case UNodeKind.Ne:
                return Eval(node.Lhs!) != Eval(node.Rhs!) ? 1 : 0;

            case UNodeKind.Lt:
            case UNodeKind.Le:
                {
                    long lhs = Eval(node.Lhs!);
                    long rhs = Eval(node.Rhs!);
                    int cmp = node.Lhs!.Ty!.IsUnsigned || node.Rhs!.Ty!.IsUnsigned
                        ? unchecked((ulong)lhs).CompareTo(unchecked((ulong)rhs))
                        : lhs.CompareTo(rhs);
                    return (node.Kind == UNodeKind.Lt ? cmp < 0 : cmp <= 0) ? 1 : 0;
                }

            case UNodeKind.LogAnd:
                return Eval(node.Lhs!) != 0 && Eval(node.Rhs!) != 0 ? 1 : 0;

            case UNodeKind.LogOr:
                return Eval(node.Lhs!) != 0 || Eval(node.Rhs!) != 0 ? 1 : 0;

            case UNodeKind.Cond:
                return Eval(node.Cond!) != 0 ? Eval(node.Then!) : Eval(node.Els!);

            case UNodeKind.Comma:
                Eval(node.Lhs!);
                return Eval(node.Rhs!);
        }

        throw Error(node.Tok!, "invalid preprocessor expression");
    }
}
