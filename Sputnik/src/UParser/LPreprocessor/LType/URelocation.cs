/*
 * A linked-list node pairing an offset with a label and an addend; a new node holds zero offset,
 * null label and zero addend.
 */
using Sputnik.LString;

#nullable enable annotations
#pragma warning disable CS8632
#pragma warning disable CS8625

namespace Sputnik.UParser.LPreprocessor.LType;

public class URelocation
{
    public URelocation? Next;
    public int    Offset;
    public UCharStar Label;
    public int    Addend;

    public URelocation()
    {
        Next = null;
        Offset = 0;
        Label = UCharStar.Null;
        Addend = 0;
    }
}
