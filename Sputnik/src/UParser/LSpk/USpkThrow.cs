/*
 * Implements `throw <value>`. The value must be a live object of class `exception` or of a class
 * that inherits from it. Each failed check raises ThrowInvalid with a message and clears the
 * return slot. On success the object's local `message` variable becomes the exception text, and
 * the object itself is passed along with the raised exception.
 */
namespace Sputnik.UParser.LSpk
{
    using System;
    using LBinary;

    using LEnums;
    using LEngine;

    using LInterfaces;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    public class USpkThrow : USpkComputable
    {
        public USpkToken ThTok;
        public USpkComputable Value;
        public override IToken Token => ThTok;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Value> ::= Throw <Value>")]
        public USpkThrow(USpkToken token, USpkComputable value)
        {
            ThTok = token;
            Value = value;
        }

        public USpkThrow()
        {
            ThTok = null;
            Value = null;
        }

        public override void Execute(UStack stack)
        {
            var sv = Value.GetSv(stack);

            // The checks run in this order: object type, class, not disposed, then exception
            // ancestry.
            if (sv.Type != USvType.Object)
            {
                stack.Handler.ThrowException(UError.ThrowInvalid, "No exception class found on variable");
                stack.ResetRetVar();
                return;
            }

            var clss = sv.GetObject<IUClass>();

            if (clss == null || !clss.IsClass())
            {
                stack.Handler.ThrowException(UError.ThrowInvalid, "No exception class found on variable");
                stack.ResetRetVar();
                return;
            }

            var dis = sv.GetObject<IUDisposable>();

            // An object that was unset still holds a class but is disposed, and it gets its own
            // message.
            if (dis != null && dis.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ThrowInvalid, "No exception class found on variable (was unset)");
                stack.ResetRetVar();
                return;
            }

            bool isClass = false;

            // The class name must equal "exception" exactly, or the class must inherit from a
            // class of that name.
            if (clss.GetClassName() != "exception")
            {
                if (clss.HasInheritedClass("exception"))
                {
                    isClass = true;
                }
            }
            else
            {
                isClass = true;
            }

            if (!isClass)
            {
                stack.Handler.ThrowException(UError.ThrowInvalid, "No valid exception class found on variable");
                stack.ResetRetVar();
                return;
            }

            // This is read from the thrown object's own stack, so `message` is the value set on
            // that instance.
            var messsv = UVariableTable.GetSvLocal("message", clss.GetStack());

            // Unlike the failure paths, this path does not clear the return slot.
            stack.Handler.ThrowException(sv, UError.Throw, messsv.ToString(), sv);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(ThTok.ToBinary())
                .AppendPBinaryN(Value.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            ThTok = FromBinary<USpkToken>(stream.ReadPBinaryN());
            Value = FromBinary(stream.ReadPBinaryN());
        }
    }
}
