/*
 * Script function sqlite(path) that builds a USqLite object from its single argument and returns
 * it as an object value. The other sqlite* functions take that object as their first argument, so
 * a script calls this one first.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LSqLite;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

public class USpkFuncSqLite : IUFunction
{
    public string FunctionName => "sqlite";
    public bool IsFunction => true;
    public USpkFunctionArgs FunctionArgs => new();
    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // Whatever value is passed is converted with ToString, so no type check happens before the
        // USqLite object is created.
        string s = args[0].GetSv(paramStack).ToString()!;
        stack.SetRetVar((object)new USqLite(s), true);
    }
}
