/*
 * Resolves a static class variable reference, written as Identifier : SV. Init copies the
 * lowercased class name into Key and the lowercased variable name into Value, and Unserialize
 * reruns it because only ClsId and Sv are stored. Execute finds the class through the engine,
 * creates the variable on first access if it is missing, and hands back the stored entry.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    public class USpkStaticClassVariable : USpkComputable
    {
        //------------------------------------------------------------------------------
        /// <summary>
        /// <Value> ::= Identifier ~':' SV
        /// </summary>
        public USpkIdentifier ClsId;
        public USpkSv Sv;

        //computed on initialization or deserialization:
        public string Key;
        public string Value;

        [Rule("<Value> ::= Identifier ~':' SV")]
        public USpkStaticClassVariable(USpkIdentifier clsId, USpkSv sv)
        {
            this.ClsId = clsId;
            this.Sv = sv;
            this.Init();
        }
        public USpkStaticClassVariable()
        {
            this.ClsId = null;
            this.Sv = null;
        }
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public void Init()
        {
            this.Key = ClsId.GetValue();
            this.Value = Sv.ValueLower;
        }
        //////////////
        public override void Execute(UStack stack)
        {
            // An unknown class resets the return variable and stops before the static variables
            // are touched.
            USpkClass cClass = stack.Spk.FindClass(Key, stack);
            if (cClass == null)
            {
                stack.ResetRetVar();
                return;
            }
            // Reading a static variable that has never been set creates it as an empty USv, so
            // from this read onward the name exists in StaticVars.
            if (!cClass.StaticVars.KeyExists(Value))
                cClass.StaticVars.Set(Value, new USv());
            // Unlike the enum member lookup, the stored USv is passed on without Clone.
            stack.SetRetVar(cClass.StaticVars.Get(Value));
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(ClsId.ToBinary());
            stream.AppendPBinaryN(Sv.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ClsId = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            Sv = FromBinary<USpkSv>(stream.ReadPBinaryN());
            // Key and Value are not serialized, so they are rebuilt here from the ClsId and Sv
            // just read.
            Init();
        }
    }
}
