/*
 * A singly linked list node holding one name; a new node is unlinked and its name is null.
 */
using Sputnik.LString;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LPreprocess;

public class UMacroParam
{
    public UMacroParam? Next;
    public UCharStar Name;

    public UMacroParam()
    {
        Next = null;
        Name = UCharStar.Null;
    }
}
