/*
 * Represents a macro reference and resolves it lazily against the engine's macro registry. The
 * constructor keeps the name in both spellings. The first Execute that finds the macro caches it
 * in InnerMacro and sets InitDone, and every Execute after that asks the cached macro for a fresh
 * value.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.UParser.LSpk.LMacros;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("Macro")]
    public class USpkMacro : USpkComputable
    {
        public string ValueOrig; //string of the macro, incl trailing backslash getter funcs
        public string ValueLower; //lowercase for comparison
        public USpkInternalMacro InnerMacro;
        public bool InitDone;
        public USpkMacro()
        {
        }
        public USpkMacro(string value)
        {
            //string minus leading backslash
            ValueOrig = value.Substring(1);
            ValueLower = ValueOrig.ToLower();
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// Returns at once once a macro has been cached, so the registry is searched only until the
        /// first success.
        /// </summary>
        public void Init(UStack stack)
        {
            if(InitDone)
                return;
            // If no macro with this name exists yet, InitDone stays false, so the lookup is tried
            // again on each later Execute until one is found.
            if(!stack.Spk.Macros.Exists(this.ValueLower))
                return;

            InnerMacro = stack.Spk.Macros.Find(this.ValueLower);
            InitDone = true;
        }
        public override void Execute(UStack stack)
        {
            if(!InitDone)
                Init(stack);
            // An unresolved macro resets the return variable instead of calling into a null
            // InnerMacro.
            if(InnerMacro == null)
            {
                stack.ResetRetVar();
                return;
            }
            
            //directly generating new objects!
            USv val = InnerMacro.GetValue(stack);

            stack.SetRetVar(val);
        }
        public override void Serialize(UByteBuffer stream)
        {
            // Only the names are stored. InnerMacro and InitDone keep their defaults after
            // Unserialize, so the macro is looked up again on the first Execute.
            stream.AppendPStringN(ValueOrig);
            stream.AppendPStringN(ValueLower);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ValueOrig = stream.ReadPStringN();
            ValueLower = stream.ReadPStringN();
        }
    }
}
