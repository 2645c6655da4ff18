/*
 * Script function "vardump" renders its first argument as text with USvPrinter.Dump and returns
 * that string. An optional second argument replaces the printer's first constructor value, which
 * defaults to stack.Spk.NewLine. The second constructor value is fixed at two spaces. A wrong
 * argument count raises an error and returns an empty string.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncVarDump : IUFunction
{
	public string                 FunctionName         { get { return "vardump"; } }
	public bool                   IsFunction           => true;
	public USpkFunctionArgs       FunctionArgs         => new USpkFunctionArgs();
	public UFunctionFlags         FunctionFlags        => UFunctionFlags.None;

	public bool IsFunctionDisposed { get; set; } = false;
	public void FunctionDispose()
	{
		if(IsFunctionDisposed)
		{
			return;
		}
		
		IsFunctionDisposed = true;
	}
	
	public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
	{
		return new USv();
	}
	
	public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
	{
		if(args.Count != 1 && args.Count != 2)
		{
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
			stack.SetRetVar("");
			return;
		}
		
		// The second argument is converted with an explicit string cast of the USv. Without it,
		// the engine's NewLine string is used.
		string indentCharacter = (args.Count >= 2) ? (string)args[1].GetSv(paramStack) : stack.Spk.NewLine;
		
		USv var = args[0].GetSv(paramStack);
		USvPrinter printer = new USvPrinter(indentCharacter, "  ");
		string output = printer.Dump(var);
		
		// The printer is disposed only after the output string has been taken from it, and before
		// the result is stored.
		printer.Dispose();
		stack.SetRetVar(output, true);
	}
}



}
