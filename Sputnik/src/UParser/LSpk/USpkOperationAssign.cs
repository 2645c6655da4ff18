/*
 * Executes assignment and compound assignment, such as '=', '+=', '??=' or '..='. The right side
 * is evaluated once, up front, and then the first matching route does the work. The routes are, in
 * order: an assignment handler on the target; a class's '__set' or '__setfromend', with '__get'
 * for compound operators, when indexing a scoped variable that holds a class; in-place edits of an
 * indexed byte, character or accessor element; a value implementing IUOperable; and finally the
 * operator's own Operate. Init flags an indexed target and must run whenever Left changes.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;

namespace Sputnik.UParser.LSpk
{
    public class USpkOperationAssign : USpkComputable
    {
        public USpkComputable Left;
        /// <summary>
        /// Supplies the operation type and, through ModifyLeft and Operate, how the final generic
        /// path applies it.
        /// </summary>
        public USpkOperator Op;
        public USpkComputable Right;

        [Rule("<Op Assign> ::= <Op Special> '<<<=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '!!=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '^=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '+=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '&=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '|=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '-=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '.=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '<<=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '>>>=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '**=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '&&=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '/=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '||=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '??=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '..=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '%=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '>>=' <Op Special>")]
        [Rule("<Op Assign> ::= <Op Special> '*=' <Op Special>")]
        public USpkOperationAssign(USpkComputable left, USpkOperator op, USpkComputable right)
        {
            Left = left;
            Op = op;
            Right = right;
            Init();
        }
        public USpkOperationAssign()
        {
            Left = null;
            Op = null;
            Right = null;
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
            // Flags an indexed target through AllowCreation before any execution; both the parsing
            // constructor and Unserialize call this.
            var leftArrayIndex = Left as USpkOpArrayIndex;
            if (leftArrayIndex != null) {
                leftArrayIndex.AllowCreation();
            }
        }

        public override void Execute(UStack stack)
        {
            var arrayIndex = Left.As<USpkOpArrayIndex>();
            // The right side is evaluated before anything on the left, and only once, so every
            // route below reuses rightSv.
            var rightSv = Right.GetSv(stack);

            // If assignments happens on a scoped variable, it overrides the
            // scope
            if (Op.OpType == UOperationType.Eq &&
                Left is USpkSvScope) {
                var variable = Left as USpkSvScope;
                // Only plain '=' on a non-global scoped variable that already exists locally
                // deletes it first; compound operators keep the existing variable.
                if (variable.VarScope != USpkVarScope.Global &&
                    variable.VarExistsLocal(stack)){
                    variable.DeleteVarLocal(stack);

                }
            }
            // A target that handles assignment itself receives the operator type and right value,
            // and the method ends there.
            IUOpAssignHandler handler = Left as IUOpAssignHandler;
            if (handler != null && handler.HandlesOpAssign()) {
                handler.HandleAssign(Op.OpType, rightSv, stack);
                return;
            }
            // Indexing a scoped variable whose value is both a function provider and a class
            // routes the write through that class's own functions.
            if (arrayIndex?.Value is USpkSvScope) {
                var variable = arrayIndex.Value as USpkSvScope;
                var target_sv = variable.GetVar(stack);
                var uclass = target_sv.GetObject<IUClass>();
                var ufncprovider = target_sv.GetObject<IUFunctionProvider>();

                if (ufncprovider != null &&
                    ufncprovider.IsFunctionProvider() &&
                    uclass != null &&
                    uclass.IsClass()) {
                    // The index's from-end flag chooses between '__setfromend' and '__set'. If the
                    // chosen function is missing, execution falls through to the generic indexed
                    // handling below.
                    var fnc_callback = ufncprovider.ProviderGetFunction(arrayIndex.FromEnd ? "__setfromend" : "__set");

                    if (fnc_callback != null) {
                        var fnc_stack = uclass.GetStack();
                        // An index with no entries passes an empty USv as the index argument.
                        var index_sv = arrayIndex.ComputableList.Count > 0 ?
                            arrayIndex.ComputableList[0].GetSv(stack) :
                            new USv();
                        // The argument list is disposed once the call returns.
                        using (var argList = new USpkComputableList()) {
                            //First, push the index argument 
                            argList.Add(new USpkSvLink(index_sv));

                            //Now detect use-case
                            if (Op.OpType == UOperationType.Eq) {
                                argList.Add(new USpkSvLink(rightSv));
                                fnc_stack.Spk.CallFunction(fnc_callback, argList, fnc_stack, stack);
                                return;
                            } else {
                                // Compound operators read the element through '__get', which is
                                // used even for from-end indexing, apply the operator to a clone
                                // of its result and pass that to the setter. Example: if '__get'
                                // returns 4, 'a[2] += 3' calls the setter with (2, 7).
                                var fnc_get = ufncprovider.ProviderGetFunction("__get");
                                if (fnc_get != null) {
                                    fnc_stack.Spk.CallFunction(fnc_get, argList, fnc_stack, stack);
                                    var svget = stack.GetRetVar().Clone();
                                    USv.DoOperation(svget, rightSv, this.Op.OpType);
                                    argList.Add(new USpkSvLink(svget));
                                    fnc_stack.Spk.CallFunction(fnc_callback, argList, fnc_stack, stack);
                                    return;
                                }
                                else {
                                    // Without '__get', a compound operator hands the setter the
                                    // unmodified right value, the same as '='.
                                    argList.Add(new USpkSvLink(rightSv));
                                    fnc_stack.Spk.CallFunction(fnc_callback, argList, fnc_stack, stack);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // The remaining indexed writes are done in place by target type. An object without an
            // index accessor, or any other type, falls through to the whole-value path at the end.
            if (arrayIndex != null) {
                var target_sv = arrayIndex.Value.GetSv(stack);
                switch (target_sv.Type) {
                // If binary, manipulate through binary
                case USvType.Binary: {
                        // Only the first index expression is used.
                        var index_sv = arrayIndex.ComputableList.Computables[0];
                        var index = index_sv.GetSv(stack).ToInt32();
                        var binary = target_sv.ToBinary();
                        // From-end indexes count back from the length: a length of 5 with index 1
                        // gives position 4.
                        if (arrayIndex.FromEnd) {
                            index = binary.Length - index;
                        }
                        // A negative position, including one produced by the from-end conversion,
                        // clears the return value and writes nothing.
                        if (index < 0) {
                            stack.ResetRetVar();
                            return;
                        }
                        // Grow is called with index + 1 and a zero fill, so the position exists
                        // before it is written.
                        if (binary.Data.Length <= index) {
                            binary.Grow(1 + index, 0x00);
                        }
                        if (Op.OpType == UOperationType.Eq) {
                            // A string right side is stored as its character code cast to a byte;
                            // anything else goes through ToByte.
                            if (rightSv.Type == USvType.String) {
                                binary.Data[index] = (byte)(rightSv.ToChar());
                            }
                            else {
                                binary.Data[index] = rightSv.ToByte();
                            }
                            stack.SetRetVar(binary.Data[index]);
                        }
                        else {
                            // Compound operators widen the byte to a long USv, apply the operator
                            // and cast the result back to a byte.
                            var d = new USv((long)binary.Data[index]);
                            USv.DoOperation(d, rightSv, this.Op.OpType);
                            binary.Data[index] = (byte)d;
                            stack.SetRetVar(binary.Data[index]);
                            d.Dispose();
                        }
                        return;
                    }
                // If string, manipulate through string
                case USvType.String: {
                        var index_sv = arrayIndex.ComputableList.Computables[0].GetSv(stack);
                        var target_t = target_sv.Type;
                        var right_t = rightSv.Type;
                        var index = index_sv.ToInt32();
                        // The raw index is checked here, before the from-end conversion, and
                        // checked again after it.
                        if (index < 0) {
                            stack.ResetRetVar();
                            return;
                        }
                        // The target is a string in this case, so this in effect requires the
                        // right value to be a char, a string or numeric-only; otherwise nothing is
                        // written.
                        if ((target_t != USvType.Char && target_t != USvType.String
                            && !target_sv.IsNumericOnly())
                            || (right_t != USvType.Char && right_t != USvType.String
                            && !rightSv.IsNumericOnly())) {
                            stack.ResetRetVar();
                            return;
                        }
                        var s = (string)target_sv;
                        if (arrayIndex.FromEnd) {
                            // Example: 'abc' with from-end index 1 targets position 2.
                            index = s.Length - index;
                            if (index < 0) {
                                stack.ResetRetVar();
                                return;
                            }
                        }
                        // Writing past the end pads the string with spaces through Grow and then
                        // rereads it from the target.
                        if (s.Length <= index) {
                            target_sv.Grow(1 + index, ' ');
                            s = (string)target_sv;
                        }
                        // The character is replaced through a UCharPtr over the string. '=' stores
                        // the right value's ToChar, and compound operators work on the character
                        // as a USv.
                        using (var p = new UCharPtr(s)) {
                            if (Op.OpType == UOperationType.Eq) {
                                p[index] = rightSv.ToChar();
                                stack.SetRetVar(p[index]);
                            }
                            else {
                                var d = new USv(p[index]);
                                USv.DoOperation(d, rightSv, this.Op.OpType);
                                p[index] = (char)d;
                                stack.SetRetVar(p[index]);
                                d.Dispose();
                            }
                        }
                        return;
                    }
                // If an object, do a softcast
                case USvType.Object: {
                        var iaccessor = target_sv.GetObject<IUIndexAccessor>();
                        // The index is passed as given; for from-end access the conversion is not
                        // done here but left to GetIndexFromEnd and SetIndexFromEnd.
                        if (iaccessor != null && iaccessor.HasIndexAccessor()) {
                            var index_sv = arrayIndex.ComputableList.Computables[0].GetSv(stack);
                            var index = index_sv.ToInt32();
                            
                            if (index < 0) {
                                stack.ResetRetVar();
                                return;
                            }
                            if (arrayIndex.FromEnd) {
                                switch (Op.OpType) {
                                case UOperationType.Eq: {
                                    // '=' stores a new USv built from the right value rather than
                                    // rightSv itself, then returns what the accessor reads back.
                                    iaccessor.SetIndexFromEnd(index, new USv(rightSv));
                                    stack.SetRetVar(iaccessor.GetIndexFromEnd(index));
                                    break;
                                }
                                default: {
                                    // Compound operators read, operate, write back and reread the
                                    // element, so the result is what the accessor holds.
                                    var d = iaccessor.GetIndexFromEnd(index);
                                    USv.DoOperation(d, rightSv, this.Op.OpType);
                                    iaccessor.SetIndexFromEnd(index, d);
                                    stack.SetRetVar(iaccessor.GetIndexFromEnd(index));
                                    break;
                                }
                                }
                            }
                            else {
                                switch (Op.OpType) {
                                case UOperationType.Eq: {
                                    iaccessor.SetIndex(index, new USv(rightSv));
                                    stack.SetRetVar(iaccessor.GetIndex(index));
                                    break;
                                }
                                default: {
                                    var d = iaccessor.GetIndex(index);
                                    USv.DoOperation(d, rightSv, this.Op.OpType);
                                    iaccessor.SetIndex(index, d);
                                    stack.SetRetVar(iaccessor.GetIndex(index));
                                    break;
                                }
                                }
                            }
                            return;
                        }
                        break;
                    }
                }
            }

            // Reached for non-indexed targets and for indexed targets that none of the branches
            // above handled.
            var leftSv = Left.GetSv(stack);

            /* USv has an inbuilt handling of arrays, but a user-defined array
             * type may overload the operator in such a way that it treats the
             * entire array mass/string/binary/whatever as one "value", which
             * the UContainer class does. */
            var operable = leftSv.GetObject<IUOperable>();
            if (operable != null && operable.IsOperable(Op.OpType)) {
                // The operator's ModifyLeft flag is passed to the value's own implementation along
                // with the right value.
                var r = operable.Operate(Op.OpType, rightSv, Op.ModifyLeft);
                stack.SetRetVar(r);
            }
            else {
                // Otherwise the operator applies itself to the left and right values, with the
                // stack passed along.
                Op.Operate(leftSv, rightSv, stack);
            }
            return;
        }

        public override void Serialize(UByteBuffer stream)
        {
            // Written as Left, Op, Right; Unserialize reads them in the same order and reruns
            // Init.
            stream.AppendPBinaryN(Left.ToBinary());
            stream.AppendPBinaryN(Op.ToBinary());
            stream.AppendPBinaryN(Right.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Left = USpkComputable.FromBinary(stream.ReadPBinaryN());
            Op = (USpkOperator)USpkComputable.FromBinary(stream.ReadPBinaryN());
            Right = USpkComputable.FromBinary(stream.ReadPBinaryN());
            Init();
        }
    }
}
