/*
 * Script function sqlitetablecolumns(db, table) that returns the array built by GetTableColumns
 * for the named table of a USqLite object. Exactly two arguments are required, and the first must
 * hold a USqLite object. If either check fails, a script error is reported, the return value is
 * reset and the function stops.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

public class USpkFuncSqLiteTableColumns : IUFunction
{
    public string FunctionName => "sqlitetablecolumns";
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

        // The table name comes from ToString on whatever value was passed, so it reaches
        // GetTableColumns without a type check.
        string s = args[1].GetSv(paramStack).ToString()!;
        UAv arr = sqlite.GetTableColumns(s);
        stack.SetRetVar(arr);
    }
}
