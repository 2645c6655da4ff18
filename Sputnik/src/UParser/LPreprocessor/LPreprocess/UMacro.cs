/*
 * Stores a macro definition as plain fields; the constructor leaves it function-like, with null
 * name, no parameters, no variadic name, no body and no handler.
 */
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LPreprocess;

public class UMacro
{
    /// <summary>
    /// A handler receives a token and returns the token that takes its place.
    /// </summary>
    public delegate UToken AMacroHandlerFn(UToken token);
    
    public UCharStar Name;
    public bool IsObjLike; // Object-like or function-like
    public UMacroParam? Params;
    public UCharStar VaArgsName;
    public UToken? Body;
    public AMacroHandlerFn? Handler;

    public UMacro()
    {
        Name = UCharStar.Null;
        IsObjLike = false;
        Params = null;
        VaArgsName = UCharStar.Null;
        Body = null;
        Handler = null;
    }
}
