/*
 * Script function require loads a script file from a file ref, parses it as declarations and
 * registers the tokens through AddTokens. Unlike include, it never executes them. A true second
 * argument makes the call once-only, tracked by real path in RequireOnce, which is a table
 * separate from IncludeOnce. A parse error sets the return value to false and raises a parse
 * exception.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram
  {
  public class USpkFuncRequire : IUFunction
    {
    public USpkFuncRequire()
      {
      }

    public string FunctionName => "require";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose ()
      {
      if (IsFunctionDisposed)
        return;
      IsFunctionDisposed = true;
      }

    public USv FunctionGetDefaultArg (int index,UStack paramStack,UStack stack)
      {
      return new USv();
      }

    public void FunctionExecute (USpkComputableList args,UStack paramStack,UStack stack)
      {
      if (args.Count != 1 && args.Count != 2)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params",FunctionName);
        stack.ResetRetVar();
        return;
        }

      USv argFileRef = args[0].GetSv(paramStack);
      UFileRef? file = argFileRef.GetFile();

      // Null, disposed or non-file refs fail with ObjectNull before anything is read.
      if (file == null || file.IsDisposed || !file.IsFile())
        {
        stack.Handler.ThrowException(UError.ObjectNull,"%s() expects a file ref",FunctionName);
        stack.ResetRetVar();
        return;
        }

      bool onceOnly = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
      string file_path = file.GetRealPath();

      if (onceOnly && stack.Spk.RequireOnce.KeyExists(file_path))
        {
        stack.SetRetVar(true);
        return;
        }

      // The path is marked before the read and parse, so a failed parse still blocks later
      // once-only requires of that path.
      if (onceOnly)
        stack.Spk.RequireOnce.Set(file_path,true);

      string source = file.ReadAllText();
      USpkComputableList tokens = null;

      string errorMsg = "";
      UParserReturn<USpkDecls>? parse = stack.Spk.Parser.Parse<USpkDecls>("(Require)",source,false,out errorMsg);

      // A non-null errorMsg is treated as failure even if parse itself is non-null.
      if (parse == null || errorMsg != null)
        {
        stack.SetRetVar(false);
        stack.Spk.ThrowParseException(FunctionName + "() Failed to parse source:\n" + errorMsg);
        return;
        }
      else
        tokens = parse.ComputableList;

      // Only AddTokens is called here, with no Execute, and no return value is set on success.
      stack.Spk.AddTokens(tokens,stack);
      return;
      }
    }
  }
