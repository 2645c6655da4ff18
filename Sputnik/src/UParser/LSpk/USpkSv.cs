/*
 * Represents a variable reference made of one or more leading dollars and a name. The constructor
 * counts the dollars and keeps the bare name in both spellings. Execute follows one extra level of
 * indirection for each dollar after the first, creates the final variable if it is missing, and
 * returns it. All five fields are serialized, in the order Unserialize reads them.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LString;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("SV")]
    public class USpkSv : USpkComputable
    {
        public string ValueOrig; //string of the sv without leading dollars
        public string ValueLower; //lowercase for comparison
        public bool IsVariableVariable;
        public int SymCount;
        public USpkVarScope Scope;
        public USpkSv()
        {
        }
        public USpkSv(string value)
        {
            // SymCount counts the characters up to the last dollar: "$a" gives 1, "$$a" gives 2
            // and marks a variable variable, and text with no dollar gives 0 and is kept whole.
            SymCount = value.LastIndexOf('$') + 1;
            IsVariableVariable = SymCount > 1;
            ValueOrig = value.Substring(SymCount);
            ValueLower = ValueOrig.ToLower();
            Scope = USpkVarScope.Any;
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            // Every dollar after the first takes the next name from the variable read so far.
            string name = ValueLower;
            // For $$a where a holds "B", the loop runs once: it reads a in any scope and lowers
            // it, so name becomes "b".
            for (int i = 1; i < SymCount; i++)
                name = UVariableTable.GetSv(USpkVarScope.Any, name, stack).ToString().ToLower();

            // The intermediate reads above use the Any scope, while the final name is checked and
            // created in Scope. A missing final variable is created empty before it is read, so
            // naming an unknown variable defines it.
            if(!UVariableTable.Exists(Scope, name, stack))
                UVariableTable.SetSv(Scope, name, new USv(), UOperationType.Eq, stack);

            //-------------------------------------------
            USv val = UVariableTable.GetSv(Scope, name, stack);
            stack.SetRetVar(val);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(ValueOrig);
            stream.AppendPStringN(ValueLower);
            stream.AppendPack('C', IsVariableVariable ? 1 : 0);
            stream.AppendPack('N', SymCount); //int
            // Scope is written as one byte and cast back to the enum on Unserialize, and this
            // field order has to match Unserialize exactly.
            stream.AppendPack('C', (byte)Scope);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ValueOrig = stream.ReadPStringN();
            ValueLower = stream.ReadPStringN();
            IsVariableVariable = stream.ReadUnpack('C').ToByte() != 0;
            SymCount = stream.ReadUnpack('N').ToInt32(); //int
            Scope = (USpkVarScope)stream.ReadUnpack('C').ToByte();
        }
    }
}
