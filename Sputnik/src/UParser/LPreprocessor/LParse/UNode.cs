using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LType;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LParse;

/// <summary>
/// A syntax tree node. Kind decides which fields are used, and the rest stay null or zero. Next
/// chains nodes of the same level into a list, and GotoNext forms a separate chain of labels within
/// a function.
/// </summary>
public class UNode
{
    public UNodeKind Kind; // Node kind
    public UNode? Next; // Next node
    public UType? Ty; // Type, e.g. int or pointer to int
    public UToken? Tok; // Representative token

    public UNode? Lhs; // Left-hand side
    public UNode? Rhs; // Right-hand side

    public UNode? Cond; // "if" or "while" or "for" condition
    public UNode? Then; // "then" part of "if"
    public UNode? Els; // "else" part of "if"
    public UNode? Init; // Initialization part of "for"
    public UNode? Inc; // Increment part of "for"

    public UNode? Body; // Block
    public UType? FuncTy; // Function type
    public UNode? Args; // Function call arguments
    public bool PassByStack; // If true, "pass-by-stack" rule is applied.
    public UObj? RetBuffer; // Return buffer on stack
    public UNode? GotoNext; // Next label in function

    public UNode? CasAddr; // Address of atomic variable
    public UNode? CasOld; // Old scalar value
    public UNode? CasNew; // New scalar/reference value
    public UObj? AtomicAddr; // Source address of atomic operation
    public UNode? AtomicExpr; // Value of atomic value load/update rvalue

    public UObj? Var; // Variable (for kind Var)
    public long Val; // Literal value (for kind Num)
    public double FVal; // Literal value (for kind Num)

    public UNode()
    {
        // An unfilled node reports NullExpr rather than a kind that would expect children.
        Kind = UNodeKind.NullExpr;          // Node kind
        Next = null;          // Next node
        Ty = null;            // Type, e.g. int or pointer to int
        Tok = null;           // Representative token
        Lhs = null;           // Left-hand side
        Rhs = null;           // Right-hand side
        Cond = null;          // "if" or "while" or "for" condition
        Then = null;          // "then" part of "if"
        Els = null;           // "else" part of "if"
        Init = null;          // Initialization part of "for"
        Inc = null;           // Increment part of "for"
        Body = null;          // Block
        FuncTy = null;        // Function type
        Args = null;          // Function call arguments
        PassByStack = false;  // If true, "pass-by-stack" rule is applied.
        RetBuffer = null;     // Return buffer on stack
        GotoNext = null;      // Next label in function
        CasAddr = null;       // Address of atomic variable
        CasOld = null;        // Old scalar value
        CasNew = null;        // New scalar/reference value
        AtomicAddr = null;    // Source address of atomic operation
        AtomicExpr = null;    // Value of atomic value load/update rvalue
        Var = null;           // Variable (for kind Var)
        Val = 0;              // Literal value (for kind Num)
        FVal = 0.0;           // Literal value (for kind Num)
    }

    /// <summary>
    /// Shallow copy. Children, types, tokens and objects are shared with n, not cloned, so changing
    /// a child through either node shows in both. Next is copied as well, so the copy follows n's
    /// successor in the same list.
    /// </summary>
    public void Assign(UNode n)
    {
        Kind = n.Kind;
        Next = n.Next;
        Ty = n.Ty;
        Tok = n.Tok;
        Lhs = n.Lhs;
        Rhs = n.Rhs;
        Cond = n.Cond;
        Then = n.Then;
        Els = n.Els;
        Init = n.Init;
        Inc = n.Inc;
        Body = n.Body;
        FuncTy = n.FuncTy;
        Args = n.Args;
        PassByStack = n.PassByStack;
        RetBuffer = n.RetBuffer;
        GotoNext = n.GotoNext;
        CasAddr = n.CasAddr;
        CasOld = n.CasOld;
        CasNew = n.CasNew;
        AtomicAddr = n.AtomicAddr;
        AtomicExpr = n.AtomicExpr;
        Var = n.Var;
        Val = n.Val;
        FVal = n.FVal;
    }
}
