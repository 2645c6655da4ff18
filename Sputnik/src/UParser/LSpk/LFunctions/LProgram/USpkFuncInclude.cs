/*
 * Script function include loads a script file given as a file ref, parses it as declarations,
 * registers the tokens with the engine and runs them at once on the current stack. With a true
 * second argument it records the file's real path in IncludeOnce; any later once-only include of
 * that path is skipped and returns true. A parse error sets the return value to false and raises a
 * parse exception through the engine.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram
  {
  public class USpkFuncInclude : IUFunction
    {
    public USpkFuncInclude()
      {
      }

    public string FunctionName => "include";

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

      // A null, disposed or non-file ref is reported as ObjectNull, so closed refs and refs that
      // are not files are rejected before any read.
      if (file == null || file.IsDisposed || !file.IsFile())
        {
        stack.Handler.ThrowException(UError.ObjectNull,"%s() expects a file ref",FunctionName);
        stack.ResetRetVar();
        return;
        }

      bool onceOnly = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
      string file_path = file.GetRealPath();

      if (onceOnly && stack.Spk.IncludeOnce.KeyExists(file_path))
        {
        stack.SetRetVar(true);
        return;
        }

      // The path is recorded before reading and parsing, so a file that fails to parse is still
      // marked as included.
      if (onceOnly)
        stack.Spk.IncludeOnce.Set(file_path,true);

      string source = file.ReadAllText();
      USpkComputableList tokens = null;

      string errorMsg = "";
      UParserReturn<USpkDecls>? parse = stack.Spk.Parser.Parse<USpkDecls>("(Include)",source,false,out errorMsg);

      // Any non-null errorMsg counts as failure, even when a parse result came back.
      if (parse == null || errorMsg != null)
        {
        stack.SetRetVar(false);
        stack.Spk.ThrowParseException(FunctionName + "() Failed to parse source:\n" + errorMsg);
        return;
        }
      else
        tokens = parse.ComputableList;

      // Tokens are registered before Execute runs them. On success this path sets no return value.
      stack.Spk.AddTokens(tokens,stack);
      stack.Spk.Execute(stack,tokens);
      return;
      }
    }
  }
