/*
 * A node in a linked list pairing a name with a token chain; IsVaArgs marks the variadic entry,
 * and new nodes start empty and unlinked.
 */
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LPreprocess;

public class UMacroArg
{
    public UMacroArg? Next;
    public UCharStar Name;
    public bool IsVaArgs;
    public UToken? Tok;

    public UMacroArg()
    {
        Next = null;
        Name = UCharStar.Null;
        IsVaArgs = false;
        Tok = null;
    }
}
