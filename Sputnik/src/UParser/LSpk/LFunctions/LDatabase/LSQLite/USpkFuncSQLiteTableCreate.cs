/*
 * Script function sqlitetablecreate(db, table, columns) that passes a table name and a column
 * definition string to CreateTable on a USqLite object. It returns the integer code CreateTable
 * gives back. Exactly three arguments are required, and the first must hold a USqLite object.
 * Otherwise a script error is reported, the return value is reset and nothing is created.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

public class USpkFuncSqLiteTableCreate : IUFunction
{
    public string FunctionName => "sqlitetablecreate";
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
        if (args.Count != 3)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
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

        string tableName = args[1].GetSv(paramStack).ToString()!;
        // The column definitions are passed on as a single string, and nothing here parses or
        // checks them.
        string cols = args[2].GetSv(paramStack).ToString()!;

        int code = sqlite.CreateTable(tableName, cols);
        stack.SetRetVar(code);
    }
}
