/*
 * Describes one variable or function as a node in a chain linked through Next, with fields grouped
 * by use: common ones, those for globals, those for functions and those for static inline
 * liveness. The constructor zeroes or nulls every field, except that Refs gets a new empty array,
 * so callers can add to Refs without first checking it for null.
 */
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LParse;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632
#pragma warning disable CS8625

namespace Sputnik.UParser.LPreprocessor.LType;

public class UObj
{
    public UObj? Next;
    
    // Variable or function
    public UCharStar Name;

    // Variable
    public UType? Ty;
    public UToken? Tok;               // for error message
    public bool IsLocal;                 // local or global/function
    public int  Align;                    // alignment
    public int  Offset;                   // Offset from RBP

    // Global variable or function
    public bool IsFunction;
    public bool IsDefinition;
    public bool IsStatic;

    // Global variable
    public bool IsTentative;
    public bool IsTls;
    public UCharStar InitData;
    public URelocation? Rel;

    // Function
    public bool IsInline;
    /// <summary>
    /// Params and Locals have type UObj, so each heads a further chain of these objects that can be
    /// walked through their Next fields.
    /// </summary>
    public UObj? Params;
    public UNode? Body;
    public UObj? Locals;
    public UObj? VaArea;
    public UObj? AllocaBottom;
    public int StackSize;

    // Static inline function
    public bool IsLive;
    public bool IsRoot;
    public UCharStarArray Refs;

    public UObj()
    {
        Next = null;
        Name = UCharStar.Null;
        Ty = null;
        Tok = null;
        IsLocal = false;
        Align  = 0;
        Offset = 0;
        IsFunction = false;
        IsDefinition = false;
        IsStatic = false;
        IsTentative = false;
        IsTls = false;
        InitData = UCharStar.Null;
        Rel = null;
        IsInline = false;
        Params = null;
        Body = null;
        Locals = null;
        VaArea = null;
        AllocaBottom = null;
        StackSize = 0;
        IsLive = false;
        IsRoot = false;
        // Refs is the one field here given a newly created object; all other reference fields
        // start null.
        Refs = new UCharStarArray();
    }
}
