/*
 * Implements calling the value of an expression with an argument block, such as a variable that
 * holds a function or a function name. A macro whose custom part is a function is called directly.
 * An array value calls each element in turn and collects the results into a new array. Any other
 * value goes to DoCall, which resolves it to a function by name or by object and either runs it or
 * wraps it in a generator object. When nothing callable is found, the return slot is just left
 * reset.
 */
namespace Sputnik.UParser.LSpk
{
    using System;

    using LBinary;

    using LInterfaces;

    using LEnums;
    using LEngine;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    using UParser.LSpk.LMacros;
    using UParser.LSpk.LMacros.LCustom;

    public class USpkSvCall : USpkComputable
    {
        public USpkComputable Expr;
        public USpkComputableList ComputableList;
        public override IToken Token => Expr.Token;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Op Unary> ::= <Op Pointer> <CallBlock>")]
        public USpkSvCall(USpkComputable expr, USpkComputable cblock)
        {
            Expr = expr;
            ComputableList = USpkComputableList.Parse(cblock);
        }

        public USpkSvCall()
        {
            Expr = null;
            ComputableList = new USpkComputableList();
        }

        public override void Execute(UStack stack)
        {
            // Macros are checked before Expr is evaluated, so a macro bound to a custom function
            // is called without its value ever being computed.
            if (Expr is USpkMacro)
            {
                var macro = (Expr as USpkMacro);
                var imac = stack.Spk.Macros.FindLc(macro.ValueLower);
                if (imac != null)
                {
                    if (imac.Custom is USpkCustomMacroFunc cmc)
                    {
                        stack.Spk.CallFunction(cmc.Function, ComputableList, stack, stack);
                        return;
                    }
                }
            }

            var sv = Expr.GetSv(stack);

            // Example: an array of two callables yields a new two-element array of their results
            // in iteration order. The slot is reset before each call, so an element that is not
            // callable adds the reset value.
            if (sv.Type == USvType.Array)
            {
                UAv nsv = new UAv();
                foreach (var v in sv.GetArray().GetHash())
                {
                    stack.ResetRetVar();
                    DoCall(v.Value, stack);
                    nsv.Push(stack.GetRetVar());
                }
                stack.SetRetVar(nsv);
                return;
            }

            stack.ResetRetVar();
            DoCall(sv, stack);
        }

        /// <summary>
        /// Resolves sv to a function and runs it with this node's argument list. The caller must
        /// reset the return slot first, because the early returns below leave it untouched.
        /// </summary>
        public void DoCall(USv sv, UStack stack)
        {
            IUFunction function;
            if (sv.Type == USvType.String)
            {
                // A string is treated as a function name and looked up in lower case.
                string svs = sv.ToString().ToLower();
                function = stack.Spk.FindFunction(svs, stack);
            }
            else
            {
                function = sv.GetObject<IUFunction>();
            }

            if (function == null)
                return;

            if (!function.IsFunction)
                return;

            // A generator function is not run here. Instead a "generator" object is created that
            // holds the function and the unevaluated argument list in its locals `func` and
            // `funcargs`, and that object becomes the result.
            if (function.FunctionFlags.HasFlag(UFunctionFlags.Generator))
            {
                var klass = stack.Spk.NewSecretClass("generator", stack, null);
                var locals = klass.GetLocals();
                locals.Set("func", new USv(new UOv(function)));
                locals.Set("funcargs", new USv(new UOv(ComputableList)));
                stack.SetRetVar(klass, true);
                return;
            }

            var clssvs = sv.GetObject<IUClass>();

            // When the value also holds a class, the call runs with that class's stack as the
            // third argument instead of the caller's.
            if (clssvs != null && clssvs.IsClass())
            {
                stack.Spk.CallFunction(function, ComputableList, clssvs.GetStack(), stack);
            }
            else
            {
                stack.Spk.CallFunction(function, ComputableList, stack, stack);
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(Expr.ToBinary())
                ;
            ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = FromBinary(stream.ReadPBinaryN());
            ComputableList.Unserialize(stream);
        }
    }
}
