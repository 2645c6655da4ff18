/*
 * A singly linked list node carrying one name; a new node has no successor and a null name.
 */
using Sputnik.LString;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LPreprocess;

public class UHideset
{
    public UHideset? Next;
    public UCharStar Name;

    public UHideset()
    {
        Next = null;
        Name = UCharStar.Null;
    }
}
