using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LParse;

#nullable enable annotations

#pragma warning disable CS8632
#pragma warning disable CS8625

namespace Sputnik.UParser.LPreprocessor.LType;

using Sputnik.UParser.LPreprocessor.LTokenize;

/// <summary>
/// Describes one C type. All types are chained through Next, and which fields apply depends on
/// Kind.
/// </summary>
public class UType
{
    public UTypeKind Kind;

    public int Size;          // sizeof() value
    public int Align;         // alignment

    public bool IsUnsigned;   // unsigned or signed
    public bool IsAtomic;     // true if _Atomic

    public UType? Origin; // for type compatibility check

    // Pointer-to or array-of type. We intentionally use the same member
    // to represent pointer/array duality in C.
    //
    // In many contexts in which a pointer is expected, we examine this
    // member instead of "Kind" member to determine whether a type is a
    // pointer or not. That means in many contexts "array of T" is
    // naturally handled as if it were "pointer to T", as required by
    // the C spec.
    public UType? Base;

    // Declaration
    public UToken? Name;
    public UToken? NamePos;

    // Array
    public int ArrayLen; // -1 if incomplete

    // VLA
    public UNode? VlaLen; // length of the VLA
    public UObj? VlaSize; // variable holding the VLA size

    // Struct
    public bool IsFlexible;
    public bool IsPacked;

    // Function type
    public UType? ReturnTy;
    public UType? Params;
    public bool IsVariadic;

    // Linked list of all types
    public UType? Next;

    public UType()
    {
        Kind = UTypeKind.Void;
        Size = 0;
        Align = 0;
        IsUnsigned = false;
        IsAtomic = false;
        Origin = null;
        Base = null;
        Name = null;
        NamePos = null;
        // This starts at 0, not the -1 used for incomplete arrays, so code that builds an
        // incomplete array must set it.
        ArrayLen = 0;
        VlaLen = null;
        VlaSize = null;
        IsFlexible = false;
        IsPacked = false;
        ReturnTy = null;
        Params = null;
        IsVariadic = false;
        Next = null;
    }

    /// <summary>
    /// Shallow copy. Base, Origin, ReturnTy, Params and the VLA fields are shared with ty, not
    /// cloned. Next is copied too, so the copy points into the same list as ty.
    /// </summary>
    public void Assign(UType ty)
    {
        Kind = ty.Kind;
        Size = ty.Size;
        Align = ty.Align;
        IsUnsigned = ty.IsUnsigned;
        IsAtomic = ty.IsAtomic;
        Origin = ty.Origin;
        Base = ty.Base;
        Name = ty.Name;
        NamePos = ty.NamePos;
        ArrayLen = ty.ArrayLen;
        VlaLen = ty.VlaLen;
        VlaSize = ty.VlaSize;
        IsFlexible = ty.IsFlexible;
        IsPacked = ty.IsPacked;
        ReturnTy = ty.ReturnTy;
        Params = ty.Params;
        IsVariadic = ty.IsVariadic;
        Next = ty.Next;
    }

    /// <summary>
    /// Sets only the kind, size, alignment and signedness; every other field keeps its constructor
    /// default, so ArrayLen is 0. The return type is nullable, but this never returns null.
    /// </summary>
    public static UType? New(UTypeKind kind, int size, int align, bool isUnsigned = false)
    {
        UType ty = new UType();
        ty.Kind = kind;
        ty.Size = size;
        ty.Align = align;
        ty.IsUnsigned = isUnsigned;
        return ty;
    }
}
