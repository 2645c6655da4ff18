/*
 * Handles the `Class:Function(args)` syntax. Execute asks the class reference node to resolve the
 * named function into the return slot and takes it out. If it is a live function, it runs it
 * through a USpkCall with this node's argument list. Otherwise it raises an error that says
 * whether the class or only the function is missing.
 */
namespace Sputnik.UParser.LSpk
{
    using LBinary;

    using LInterfaces;

    using LEnums;
    using LEngine;

    using UParser.LSpk.LMacros;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    public class USpkCallClassFunction : USpkComputable
    {
        public USpkComputableList ComputableList;
        public USpkOpClsRef ClsRef;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Value> ::= Identifier ~':' Identifier <CallBlock>")]
        public USpkCallClassFunction(USpkIdentifier clsIdentifier, USpkIdentifier funcIdentifier, USpkComputable expr)
        {
            ClsRef = new USpkOpClsRef(clsIdentifier, funcIdentifier);
            ComputableList = USpkComputableList.Parse(expr);
        }

        public USpkCallClassFunction()
        {
            ClsRef = null;
            ComputableList = new USpkComputableList();
        }

        public override void Execute(UStack stack)
        {
            // The return slot is cleared before and after the lookup so the function reference
            // never leaks out as this expression's result.
            stack.ResetRetVar();
            ClsRef.Execute(stack);
            var sv = stack.GetRetVar();
            stack.ResetRetVar();
            IUFunction function = sv.GetObject<IUFunction>();

            // A disposed function counts as missing, the same as a null or non-function value.
            if (function == null || !function.IsFunction || function.IsFunctionDisposed)
            {
                // The class table tells the two failures apart: an unknown class name gives
                // FunctionWrongParamType, and a known class without that function gives
                // FunctionNotFound.
                if (!stack.Spk.ClassList.KeyExists(ClsRef.ClsName))
                {
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class named '%s'"
                                                     , ClsRef.FuncName
                                                     , ClsRef.ClsName);
                }
                else
                {
                    stack.Handler.ThrowException(UError.FunctionNotFound, "There is no function named '%s' in the class '%s'"
                                                     , ClsRef.FuncName
                                                     , ClsRef.ClsName
                                                    );
                }

                stack.ResetRetVar();
                return;
            }

            // A new USpkCall is built on each run, binding the resolved function to the
            // unevaluated argument list.
            USpkCall cl = new USpkCall(function, ComputableList);
            cl.Execute(stack);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(ClsRef.ToBinary())
                ;
            // Unserialize reads the class reference first and the argument list second, so this
            // order must stay in step with it.
            ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            ClsRef = FromBinary<USpkOpClsRef>(stream.ReadPBinaryN());
            ComputableList.Unserialize(stream);
        }
    }
}
