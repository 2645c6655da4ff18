/*
 * Implements the repeated increment and decrement operators, where a token such as '++' or '---'
 * adds or subtracts one less than its length. Init turns the token into Count, its USv copy
 * CountSv, and Op. Execute applies the step to the operand through the first matching route: an
 * assignment handler on the operand, an indexed byte, character or accessor element, an operand
 * value implementing IUOperable, string increment, or plain in-place arithmetic. Only the token
 * and operand are serialized, and Unserialize reruns Init to rebuild the derived fields.
 */
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpMultiAssign : USpkComputable
    {
        public USpkToken Assign;
        public USpkComputable Expr;
        /// <summary>
        /// Step size, equal to the token length minus one.
        /// </summary>
        public int Count;
        public USv CountSv;
        public UOperationType Op;

        [Rule("<Op Unary> ::= MultiAssign <Op Unary>")]
        public USpkOpMultiAssign(USpkToken assign, USpkComputable expr)
        {
            Assign = assign;
            Expr = expr;
            Init();
        }
        /// <summary>
        /// Both the prefix and postfix forms store the same fields, and Execute does not tell them
        /// apart, so both yield the updated value.
        /// </summary>
        [Rule("<Op Unary> ::= <Op Pointer> MultiAssign")]
        public USpkOpMultiAssign(USpkComputable expr, USpkToken assign)
        {
            Assign = assign;
            Expr = expr;
            Init();
        }
        public USpkOpMultiAssign()
        {
            Assign = null;
            Expr = null;
            Count = 0;
            CountSv = null;
            Op = UOperationType.None;
        }

        public override IToken Token {
            get {
                return this;
            }
        }

        public override USpkComputableType Type {
            get {
                return USpkComputableType.Generic;
            }
        }

        public void Init()
        {
            // Example: '++' gives Count 1 and '+++' gives 2. Only the first character picks the
            // operation, so any other first character leaves Op as it was.
            Count = Assign.Value.Length - 1;
            CountSv = new USv((long)Count);
            switch (Assign.Value[0])
            {
                case '+':
                    Op = UOperationType.PlusEq;
                    break;
                case '-':
                    Op = UOperationType.MinusEq;
                    break;
            }
        }

        public override void Execute(UStack stack)
        {
            // An operand that handles compound assignment itself gets the operation and step, and
            // nothing else runs.
            IUOpAssignHandler opOverride = Expr as IUOpAssignHandler;
            if (opOverride != null && opOverride.HandlesOpAssign()) {
                opOverride.HandleAssign(Op, CountSv, stack);
                return;
            }

            // Indexed operands are changed element-wise in place. An object without an index
            // accessor, or any other type, falls through to the whole-value path below.
            var arrayIndex = Expr.As<USpkOpArrayIndex>();
            if (arrayIndex != null) {
                var target_sv = arrayIndex.Value.GetSv(stack);
                switch (target_sv.Type) {
                // If binary, manipulate through binary
                case USvType.Binary: {
                        // Only the first index expression is used.
                        var index_sv = arrayIndex.ComputableList.Computables[0];
                        var index = index_sv.GetSv(stack).ToInt32();
                        var binary = target_sv.ToBinary();
                        // A negative index clears the return value and changes nothing.
                        if (index < 0) {
                            stack.ResetRetVar();
                            return;
                        }
                        // Grow is called with index + 1 and a zero fill, so the position exists
                        // before it is read.
                        if (binary.Data.Length <= index) {
                            binary.Grow(1 + index, 0x00);
                        }

                        // The byte is widened to a long USv so the step applies numerically, then
                        // cast back to a byte for storage; the stored byte is the result.
                        var d = new USv((long)binary.Data[index]);
                        USv.DoOperation(d, CountSv, this.Op);
                        binary.Data[index] = (byte)d;
                        stack.SetRetVar(binary.Data[index]);
                        d.Dispose();
                        return;
                    }
                // If string, manipulate through string
                case USvType.String: {
                        var index = arrayIndex.ComputableList.Computables[0].GetSv(stack).ToInt32();
                        if (index < 0) {
                            stack.ResetRetVar();
                            return;
                        }
                        var s = (string)target_sv;
                        if (s.Length <= index) {
                            // A short string is padded with spaces up to the index, then reread
                            // from the target.
                            target_sv.Grow(1 + index, ' ');
                            s = (string)target_sv;
                        }
                        // The character is changed through a UCharPtr over that string, and the
                        // changed character becomes the result.
                        using (var p = new UCharPtr(s)) {
                            var d = new USv(p[index]);
                            USv.DoOperation(d, CountSv, this.Op);
                            p[index] = (char)d;
                            stack.SetRetVar(p[index]);
                            d.Dispose();
                        }
                        return;
                    }
                // If an object, do a softcast
                case USvType.Object: {
                        var iaccessor = target_sv.GetObject<IUIndexAccessor>();
                        if (iaccessor != null && iaccessor.HasIndexAccessor()) {
                            var index = arrayIndex.ComputableList.Computables[0].GetSv(stack).ToInt32();
                            if (index < 0) {
                                stack.ResetRetVar();
                                return;
                            }
                            // The element is read, stepped, written back and read again, so the
                            // result is what the accessor actually holds.
                            var d = iaccessor.GetIndex(index);
                            USv.DoOperation(d, CountSv, this.Op);
                            iaccessor.SetIndex(index, d);
                            stack.SetRetVar(iaccessor.GetIndex(index));
                            return;
                        }
                        break;
                    }
                }
            }

            var leftSv = Expr.GetSv(stack);

            /* USv has an inbuilt handling of arrays, but a user-defined array
                * type may overload the operator in such a way that it treats the
                * entire array mass/string/binary/whatever as one "value", which
                * the UContainer class does. */
            var operable = leftSv.GetObject<IUOperable>();
            if (operable != null && operable.IsOperable(Op)) {
                // Passes true where ordinary compound assignment passes the operator's ModifyLeft
                // flag.
                var op = operable.Operate(Op, CountSv, true);
                stack.SetRetVar(op);
            } else if (Op == UOperationType.PlusEq && leftSv.Type == USvType.String) {
                var s = leftSv.ToString();
                for (var i = 0; i < Count; i++) {
                    // Warning, loop: May become slow
                    s = UStringUtils.Increment(s);
                }
                // The value is updated in place and a clone is returned, so the return value is a
                // separate object from the operand's value.
                leftSv.SetValueStringRef(s);
                stack.SetRetVar(leftSv.Clone());
            } else {
                USv.DoOperation(leftSv, CountSv, Op);
                stack.SetRetVar(leftSv.Clone());
            }
        }
        public override void Serialize(UByteBuffer stream)
        {
            // Count, CountSv and Op are not written; Init rebuilds them from Assign.
            stream.AppendPBinaryN(Assign.ToBinary());
            stream.AppendPBinaryN(Expr.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Assign = (USpkToken)USpkComputable.FromBinary(stream.ReadPBinaryN());
            Expr = USpkComputable.FromBinary(stream.ReadPBinaryN());
            Init();
        }
    }
}
