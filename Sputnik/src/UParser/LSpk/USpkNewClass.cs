/*
 * Evaluates a `new Name(args)` expression. Init caches the class name from the identifier. Execute
 * asks the engine to build an instance from that name and the argument list, then leaves the
 * instance wrapped in a value as the stack's return value.
 */
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using System;
namespace Sputnik.UParser.LSpk
{
    public class USpkNewClass : USpkComputable
    {
        public USpkIdentifier Id;
        public USpkComputableList ComputableList;
        public string ClsName;
        [Rule("<Value> ::= ~New Identifier <CallBlock>")]
        public USpkNewClass(USpkIdentifier id, USpkComputable block)
        {
            Id = id;
            ComputableList = USpkComputableList.Parse(block);
            Init();
        }

        /// <summary>
        /// Leaves Id null, so Init must wait until Unserialize has set Id.
        /// </summary>
        public USpkNewClass()
        {
            Id = null;
            ComputableList = new USpkComputableList();
        }

        public override IToken Token
        {
            get { return this; }
        }

        public override USpkComputableType Type
        {
            get { return USpkComputableType.Generic; }
        }

        public void Init()
        {
            ClsName = Id.GetValue();
        }

        public override void Execute(UStack stack)
        {
            // If NewClass returns null, the return value is reset, so no earlier return value is
            // left in place.
            var vclass = stack.Spk.NewClass(ClsName, stack, ComputableList, true);
            if (vclass != null)
            {
                stack.SetRetVar(new USv(new UOv(vclass)));
            }
            else
            {
                stack.ResetRetVar();
            }
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Id.ToBinary());
            ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Id = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            ComputableList.Unserialize(stream);
            Init();
        }
    }
}
