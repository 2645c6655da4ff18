/*
 * Holds one entry of a linked chain of conditional-inclusion records; a new entry starts in the
 * InThen context, with Included false, no token and no successor.
 */
using Sputnik.UParser.LPreprocessor.LPreprocess.LEnums;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LPreprocess;

public class UCondIncl
{
    public UCondIncl? Next;
    public UCondInclType Ctx;
    public UToken? Tok;
    public bool Included;

    public UCondIncl()
    {
        Next = null;
        Ctx = UCondInclType.InThen;
        Tok = null;
        Included = false;
    }
}
