/*
 * Script function filecrc16(file) that returns the CRC-16 checksum computed by GetCrc16 on a file
 * ref. It takes exactly one argument. A null or disposed ref, or one for which IsFile is false, is
 * reported as an ObjectNull script error, the return value is reset and no checksum is computed.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileCrc16 : IUFunction
{
    public string FunctionName => "filecrc16";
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

        UFileRef file = args[0].GetSv(paramStack).GetFile();
        // The null test comes first so that IsDisposed and IsFile are never read on a null ref.
        if (file == null || file.IsDisposed || !file.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
            stack.ResetRetVar();
            return;
        }

        stack.SetRetVar(file.GetCrc16());
    }
}
