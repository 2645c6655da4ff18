using Sputnik.UParser.LPreprocessor.LType;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LParse;

// Variable attributes such as typedef or extern.
public class UVarScope
{
    public UObj? Var;
    public UType? TypeDef;

    /// <summary>
    /// Both fields start null; an entry may carry a variable, a typedef type, or neither.
    /// </summary>
    public UVarScope()
    {
        Var = null;
        TypeDef = null;
    }
}
