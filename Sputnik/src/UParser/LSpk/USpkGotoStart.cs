/*
 * Implements the jump statements: goto start, end, case, next, prev and default, plus break,
 * continue, redo and `~redo`. None of them moves control itself. Execute only writes Flag, Breaks
 * and the ContinueTo or BreakTo label into stack.Handler and returns; the code running the
 * surrounding statement list reacts to those fields. The goto forms all set Flag to Continue, with
 * Breaks at Int32.MaxValue and a label starting with "_case", so the jump is found by label and
 * not limited by a count. Break and continue default to one level and accept a count or a label; a
 * count of zero or below is raised back to one.
 */
namespace Sputnik.UParser.LSpk
{
    using System;
    using LBinary;

    using LEnums;
    using LEngine;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    /// <summary>
    /// Jumps to the label "_case@start".
    /// </summary>
    public class USpkGotoStart : USpkComputable
    {
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;
        [Rule("<Normal Stm> ::= ~GotoStart ~';'")]
        public USpkGotoStart()
        {
        }

        public override void Execute(UStack stack)
        {
            // With Breaks at Int32.MaxValue no level count stops the unwinding, so the label is
            // the only target.
            stack.Handler.Flag = UStackFlag.Continue;
            stack.Handler.Breaks = Int32.MaxValue;
            stack.Handler.ContinueTo = "_case@start";
        }

        /// <summary>
        /// The statement has no operands, so Serialize and Unserialize have nothing to write or
        /// read.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
    /// <summary>
    /// Same as USpkGotoStart but targets the label "_case@end".
    /// </summary>
    public class USpkGotoEnd : USpkComputable
    {
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;
        [Rule("<Normal Stm> ::= ~GotoEnd ~';'")]
        public USpkGotoEnd()
        {
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Continue;
            stack.Handler.Breaks = Int32.MaxValue;
            stack.Handler.ContinueTo = "_case@end";
        }

        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
    /// <summary>
    /// Jumps to a case label built from a bare identifier or from an evaluated expression.
    /// </summary>
    public class USpkGotoCase : USpkComputable
    {
        public USpkComputable Expr;
        public USpkIdentifier Id;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~GotoCase <Expression> ~';'")]
        public USpkGotoCase(USpkComputable expr)
        {
            Expr = expr;
        }

        [Rule("<Normal Stm> ::= ~GotoCase Identifier ~';'")]
        public USpkGotoCase(USpkIdentifier id)
        {
            Id = id;
        }

        public USpkGotoCase()
        {
            Expr = null;
            Id = null;
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Continue;
            // The identifier is used when set; otherwise the expression is evaluated at run time
            // and turned into text. For example, identifier foo gives "_casefoo", and an
            // expression that evaluates to 3 gives "_case3".
            string exval = Id != null ? Id.GetValue() : Expr.GetSv(stack).ToString();
            stack.Handler.Breaks = Int32.MaxValue;
            stack.Handler.ContinueTo = "_case" + exval;
        }

        public override void Serialize(UByteBuffer stream)
        {
            // Which field is null depends on the constructor used, hence the null-tolerant
            // ToBinarySafe. Unserialize reads Expr and then Id in this same order.
            stream
                .AppendPBinaryN(ToBinarySafe(Expr))
                .AppendPBinaryN(ToBinarySafe(Id))
                ;
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = FromBinarySafe(stream.ReadPBinaryN());
            Id = FromBinarySafe<USpkIdentifier>(stream.ReadPBinaryN());
        }
    }
    /// <summary>
    /// Jumps to the label "_case@next".
    /// </summary>
    public class USpkGotoNext : USpkComputable
    {
        public USpkComputable Expr;
        public USpkIdentifier Id;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~GotoNext ~';'")]
        public USpkGotoNext()
        {
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Continue;
            stack.Handler.Breaks = Int32.MaxValue;
            stack.Handler.ContinueTo = "_case@next";
        }

        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
    /// <summary>
    /// Jumps to the label "_case@prev".
    /// </summary>
    public class USpkGotoPrev : USpkComputable
    {
        public USpkComputable Expr;
        public USpkIdentifier Id;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~GotoPrev ~';'")]
        public USpkGotoPrev()
        {
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Continue;
            stack.Handler.Breaks = Int32.MaxValue;
            stack.Handler.ContinueTo = "_case@prev";
        }

        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
    /// <summary>
    /// Jumps to the label "_case@default".
    /// </summary>
    public class USpkGotoDefault : USpkComputable
    {
        public USpkComputable Expr;
        public USpkIdentifier Id;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~GotoDefault ~';'")]
        public USpkGotoDefault()
        {
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Continue;
            stack.Handler.Breaks = Int32.MaxValue;
            stack.Handler.ContinueTo = "_case@default";
        }

        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
    /// <summary>
    /// Leaves one or more enclosing levels, or up to a labelled one.
    /// </summary>
    public class USpkBreak : USpkComputable
    {
        public USpkComputable Expr;
        public USpkIdentifier Id;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~Break ~';'")]
        public USpkBreak()
        {
            Expr = null;
            Id = null;
        }

        [Rule("<Normal Stm> ::= ~Break <Expression> ~';'")]
        public USpkBreak(USpkComputable expr)
        {
            Expr = expr;
        }

        [Rule("<Normal Stm> ::= ~Break Identifier ~';'")]
        public USpkBreak(USpkIdentifier id)
        {
            Id = id;
        }

        /// <summary>
        /// Starts as a one-level break, then lets the label and then the count override it. A count
        /// given by an expression replaces the Int32.MaxValue that a label sets.
        /// </summary>
        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Break;
            stack.Handler.Breaks = 1;
            if (Id != null)
            {
                var id = Id.GetValue();
                // A label makes the level count unlimited, so unwinding ends only at the named
                // target.
                stack.Handler.Breaks = Int32.MaxValue;
                stack.Handler.BreakTo = id;
            }
            if (Expr != null)
            {
                // The expression value is cast to Int32 at run time, so `break 3;` asks for three
                // levels.
                stack.Handler.Breaks = (Int32)Expr.GetSv(stack);
            }

            // A count of zero or below is raised to one, so `break 0;` and `break -2;` act like a
            // plain `break;`.
            if (stack.Handler.Breaks > 0)
                return;

            stack.Handler.Breaks = 1;
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(ToBinarySafe(Expr))
                .AppendPBinaryN(ToBinarySafe(Id))
                ;
        }

        public override void Unserialize(UByteBuffer stream)
        {
            // Fields are read back in the order Serialize wrote them, using the null-tolerant
            // reader since either may be absent.
            Expr = FromBinarySafe(stream.ReadPBinaryN());
            Id = FromBinarySafe<USpkIdentifier>(stream.ReadPBinaryN());
        }
    }
    /// <summary>
    /// Built like USpkBreak, but sets the Continue flag and writes its label into ContinueTo
    /// instead of BreakTo.
    /// </summary>
    public class USpkContinue : USpkComputable
    {
        public USpkComputable Expr;
        public USpkIdentifier Id;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~Continue ~';'")]
        public USpkContinue()
        {
            Expr = null;
            Id = null;
        }

        [Rule("<Normal Stm> ::= ~Continue <Expression> ~';'")]
        public USpkContinue(USpkComputable expr)
        {
            Expr = expr;
        }

        [Rule("<Normal Stm> ::= ~Continue Identifier ~';'")]
        public USpkContinue(USpkIdentifier id)
        {
            Id = id;
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Continue;
            stack.Handler.Breaks = 1;
            if (Id != null)
            {
                var id = Id.GetValue();
                // As with break, a label lifts the level limit so only the named target ends the
                // unwinding.
                stack.Handler.Breaks = Int32.MaxValue;
                stack.Handler.ContinueTo = id;
            }
            if (Expr != null)
            {
                stack.Handler.Breaks = (Int32)Expr.GetSv(stack);
            }

            // Counts of zero or below fall back to one level, as in USpkBreak.
            if (stack.Handler.Breaks > 0)
                return;

            stack.Handler.Breaks = 1;
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(ToBinarySafe(Expr))
                .AppendPBinaryN(ToBinarySafe(Id))
                ;
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = FromBinarySafe(stream.ReadPBinaryN());
            Id = FromBinarySafe<USpkIdentifier>(stream.ReadPBinaryN());
        }
    }
    /// <summary>
    /// Only sets the Redo flag; Breaks and the labels are left as they are.
    /// </summary>
    public class USpkRedo : USpkComputable
    {
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~Redo ~';'")]
        public USpkRedo()
        {
        }

        public override void Execute(UStack stack)
        {
            stack.Handler.Flag = UStackFlag.Redo;
        }

        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
    /// <summary>
    /// Execute is empty, so running this node changes nothing; only its Type,
    /// USpkComputableType.RedoAll, sets it apart from USpkRedo.
    /// </summary>
    public class USpkRedoAll : USpkComputable
    {
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.RedoAll;

        [Rule("<Normal Stm> ::= ~'~' ~Redo ~';'")]
        public USpkRedoAll()
        {
        }

        public override void Execute(UStack stack)
        {
        }

        public override void Serialize(UByteBuffer stream)
        {
        }

        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
}
