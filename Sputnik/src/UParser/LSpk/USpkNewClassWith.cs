/*
 * Evaluates `new Name(args) { block }`. It creates the instance through a wrapped USpkNewClass,
 * then runs the block's statements on that instance's own stack, so names inside the block resolve
 * in the object's scope. Execute relies on the inner node having placed the object in the return
 * value first.
 */
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using System;
namespace Sputnik.UParser.LSpk
{
    public class USpkNewClassWith : USpkComputable
    {
        public USpkNewClass NewClass;
        public USpkBlock WithBlock;
        [Rule("<Value> ::= ~New Identifier <CallBlock> <Block>")]
        public USpkNewClassWith(USpkIdentifier id, USpkComputable block, USpkBlock withBlock)
        {
            NewClass = new USpkNewClass(id, block);
            WithBlock = withBlock;
            Init();
        }

        public USpkNewClassWith()
        {
            NewClass = new USpkNewClass();
            WithBlock = new USpkBlock();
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
            NewClass.Init();
        }

        public override void Execute(UStack stack)
        {
            NewClass.Execute(stack);
            var retvar = stack.GetRetVar();
            var cls = retvar.GetObject<IUClass>();
            if (cls != null && cls.IsClass())
            {
                // The return value is cleared before the block and restored after it, so the
                // block's statements cannot change what the expression yields; on success the
                // result is the new instance.
                stack.ResetRetVar();
                stack.Spk.Execute(cls.GetStack(), WithBlock.StmList.ComputableList);
                stack.SetRetVar(retvar);
            }
            else
            {
                // If no class instance was produced, the expression yields an empty return value.
                stack.ResetRetVar();
            }
        }
        public override void Serialize(UByteBuffer stream)
        {
            // The inner node is written first and the block second; Unserialize must read them in
            // the same order.
            NewClass.Serialize(stream);
            stream.AppendPBinaryN(WithBlock.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            NewClass.Unserialize(stream);
            WithBlock = FromBinary<USpkBlock>(stream.ReadPBinaryN());
            Init();
        }
    }
}
