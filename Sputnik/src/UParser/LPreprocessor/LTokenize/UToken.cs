using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LPreprocess;
using Sputnik.UParser.LPreprocessor.LType;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LTokenize;

public class UToken
{
    public UTokenKind Kind;   // Token kind
    public UToken? Next;   // Next token
    public long     Val;    // If kind is Num, its value
    public double   FVal;   // If kind is Num, its value
    public UCharStar Loc;    // Token location
    public int      Len;    // Token length
    public UType? Ty;     // Used if Str
    public UCharStar? Str;    // String literal contents including terminating '\0'
    public UStringKind StrKind;   // String kind

    public UTokenFile File; // Source location
    public UCharStar? FileName; //Filename
    public int LineNo;
    public int LineDelta;

    public bool AtBol;      // True if this token is at beginning of line
    public bool HasSpace;   // True if this token follows a space character

    // Used if Ident
    public UHideset Hideset; // For macro expansion
    public UToken? Origin; // Original token before macro expansion

    /// <summary>
    /// Copies Len characters from Loc into a new string on every access, so cache the result when
    /// using it repeatedly.
    /// </summary>
    public UCharStar Value => UCharStar.StrNDup(Loc, Len);

    /// <summary>
    /// Shallow copy of every field, including Next. The copy links into the same list and shares
    /// Hideset, Origin, Ty and File with token.
    /// </summary>
    public void Assign(UToken token)
    {
        Kind = token.Kind;
        Next = token.Next;
        Val = token.Val;
        FVal = token.FVal;
        Loc = token.Loc;
        Len = token.Len;
        Ty = token.Ty;
        Str = token.Str;
        StrKind = token.StrKind;
        File = token.File;
        FileName = token.FileName;
        LineNo = token.LineNo;
        LineDelta = token.LineDelta;
        AtBol = token.AtBol;
        HasSpace = token.HasSpace;
        Hideset = token.Hideset;
        Origin = token.Origin;
    }
    
    // Returns true if a given token represents a given operator.
    public bool Eq(UCharStar op)
    {
        // The token text must match and op must end right after it. A token "+" does not equal op
        // "+=", because op[1] is '=', not '\0'.
        return UCharStar.MemCmp(Loc, op, Len) == 0 && op[Len] == '\0';
    }

    public bool Eq(UToken tok)
    {
        // Lengths are compared first, so "ab" never equals "abc" even though its first two
        // characters match.
        if (Len != tok.Len) return false;
        return UCharStar.StrNCmp(this.Loc, tok.Loc, tok.Len) == 0;
    }

    public UCharStar GetLineText()
    {
        // Walks back from the token to just after the preceding newline or NUL byte.
        UCharStar begin = Loc.Shadow;
        while (UCharStar.IfNotComp(begin-1, '\n') && UCharStar.IfNotComp(begin-1, 0x0)) begin--;
        UCharStar end = begin;
        int i = 0;
        while (UCharStar.IfNotComp(end+i, '\n') && UCharStar.IfNotComp(end+i, 0x0)) i++;
        return begin.SubStr(0, i);
    }
}
