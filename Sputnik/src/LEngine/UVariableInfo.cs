/*
 * Holds a variable's name, value type and scope in public fields that the constructor sets once.
 */
using Sputnik.LEnums;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine
{
    public class UVariableInfo
    {
        public string Name;
        public USvType Type;
        public USpkVarScope Scope;

        public UVariableInfo(string name, USvType type, USpkVarScope scope)
        {
            Name = name;
            Type = type;
            Scope = scope;
        }
    }
}
