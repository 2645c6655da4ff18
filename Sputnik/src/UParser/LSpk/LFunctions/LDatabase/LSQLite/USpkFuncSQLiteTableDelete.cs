/*
 * Script function sqlitetabledelete(db, table) that calls DeleteTable on a USqLite object for the
 * named table and returns its integer code. It needs exactly two arguments, with a USqLite object
 * in the first. Otherwise it reports a script error, resets the return value and returns without
 * deleting anything.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

public class USpkFuncSqLiteTableDelete : IUFunction
{
    public string FunctionName => "sqlitetabledelete";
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
        if (args.Count != 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        Sputnik.LSqLite.USqLite sqlite = args[0].GetSv(paramStack).GetObject<Sputnik.LSqLite.USqLite>();
        if (sqlite == null)
        {
            stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
            stack.ResetRetVar();
            return;
        }

        string s = args[1].GetSv(paramStack).ToString()!;
        // The code from DeleteTable goes back to the script as it is, and this function makes no
        // success check of its own.
        int code = sqlite.DeleteTable(s);
        stack.SetRetVar(code);
    }
}
