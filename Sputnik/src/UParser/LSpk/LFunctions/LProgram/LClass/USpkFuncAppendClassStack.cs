/*
 * Copies every entry of a script array into a class object's locals, skipping the "@this" key, and
 * returns true. With one argument the class is the caller's "@this" local and the argument
 * supplies the array; with two, the first argument holds the class object and the second the
 * array. A wrong argument count, or a value that is not a class, reports an error and resets the
 * return value instead.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncAppendClassStack : IUFunction
{
    #region Properties

    public string FunctionName => "appendclassstack";
    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    
    public bool IsFunctionDisposed { get; set; }

    #endregion

    #region Engine Methods

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    #endregion

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count is not (1 or 2))
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                "%s() requires 1 or 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // clssRef starts null, so a value holding no IUClass falls through to the class check
        // below; clssList is replaced in both switch branches.
        IUClass clssRef = null;
        UAv clssList = new();
        
        switch (args.Count)
        {
            case 1:
                clssRef = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
                clssList = args[0].GetSv(paramStack).GetArray();
                break;
            case 2:
                clssRef = args[0].GetSv(paramStack).GetObject<IUClass>();
                clssList = args[1].GetSv(paramStack).GetArray();
                break;
        }

        if (clssRef == null || !clssRef.IsClass())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        var locals = clssRef.GetLocals();
        
        foreach (var pair in clssList.GetHash())
        {
            // Skipping "@this" keeps the class's self reference from being overwritten by an entry
            // of the same name in the source array.
            if (pair.Key == "@this") continue;
            // Each value is passed through Clone before it is set under its key, rather than being
            // stored straight from the source array.
            locals.Set(pair.Key, pair.Value.Clone());
        }
        
        stack.SetRetVar( true );
    }
}
