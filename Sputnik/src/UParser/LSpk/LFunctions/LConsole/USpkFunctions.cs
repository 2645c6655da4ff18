/*
 * Console builtins for the Spk script engine. Each class implements IUFunction with a fixed script
 * name, an empty argument list and no flags, and does its work in FunctionExecute. FunctionExecute
 * first checks the argument count, reports a wrong count through stack.Handler.ThrowException and
 * returns at once. Otherwise it evaluates the argument computables against paramStack and reads or
 * writes stack.Spk.Console. Functions that give a result pass it back through stack.SetRetVar, and
 * the input functions return an empty string in GuiMode without reading anything.
 */
using System;
using System.Globalization;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LConsole;

/// <summary>
/// printfln formats its first argument as a format string over the remaining arguments with
/// UStringUtils.Sprintf, then writes the result followed by a line ending.
/// </summary>
public class USpkFuncPrintfln : IUFunction
{
    public USpkFuncPrintfln()
    {
    }

    public string FunctionName => "printfln";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    /// <summary>
    /// Only sets the flag, because the function holds no resources; a second call does nothing.
    /// </summary>
    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
        {
            return;
        }

        IsFunctionDisposed = true;
    }

    /// <summary>
    /// No arguments are declared, so every index gives an empty USv.
    /// </summary>
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count < 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param",
                FunctionName);
            return;
        }

        USv paramFormat = args.Computables[0].GetSv(paramStack);
        // Math.Max keeps the length from going negative. With three computables the array has two
        // entries, taken from indices 1 and 2; a lone format argument gives an empty array.
        USv[] paramArgs = new USv[Math.Max(args.Computables.Length - 1, 0)];
        for (int i = 0; i < paramArgs.Length; i++)
        {
            paramArgs[i] = args.Computables[i + 1].GetSv(paramStack);
        }

        // Converts the format value to text through USv's string conversion before it is
        // formatted.
        string convert = paramFormat;
        string b = UStringUtils.Sprintf(convert, paramArgs);
        // IMPORTANT:
        // Use console as script UOut::Puts converts line endings to LF.
        stack.Spk.Console.WriteLine(b);
    }
}

/// <summary>
/// cls clears the console and accepts no arguments.
/// </summary>
public class USpkFuncCls : IUFunction
{
    public USpkFuncCls()
    {
    }

    public string FunctionName => "cls";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count != 0)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 params", FunctionName);
            return;
        }

        stack.Spk.Console.Clear();
    }
}

/// <summary>
/// input reads one line from the console. With one argument it prints that argument as a prompt on
/// the same line. With two, the truthiness of the second chooses whether the prompt ends with a
/// line break.
/// </summary>
public class USpkFuncInput : IUFunction
{
    public USpkFuncInput()
    {
    }

    public string FunctionName => "input";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count is not 0 and not 1 and not 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0, 1 or 2 params",
                FunctionName);
            return;
        }

        switch (args.Count)
        {
            case 0:
            {
                // In GUI mode no read happens and the result is an empty string; the same check
                // repeats in each branch.
                if (stack.Spk.GuiMode)
                {
                    stack.SetRetVar("");
                    break;
                }

                string read = stack.Spk.Console.ReadLine();
                stack.SetRetVar(read, true);
                break;
            }
            case 1:
            {
                if (stack.Spk.GuiMode)
                {
                    stack.SetRetVar("");
                    break;
                }

                USv paramPrompt = args[0].GetSv(paramStack);
                stack.Spk.Console.Write(paramPrompt);
                string read = stack.Spk.Console.ReadLine();
                stack.SetRetVar(read, true);
                break;
            }
            case 2:
            {
                if (stack.Spk.GuiMode)
                {
                    stack.SetRetVar("");
                    break;
                }

                USv paramPrompt = args[0].GetSv(paramStack);
                USv paramNewLine = args[1].GetSv(paramStack);
                // For example, input("Name:", 1) prints the prompt with WriteLine, so the user
                // types on the next line.
                bool newLine = paramNewLine.ToBool();
                if (newLine)
                {
                    stack.Spk.Console.WriteLine(paramPrompt);
                }
                else
                {
                    stack.Spk.Console.Write(paramPrompt);
                }

                string read = stack.Spk.Console.ReadLine();
                stack.SetRetVar(read, true);
                break;
            }
            default:
            {
                stack.SetRetVar("");
                break;
            }
        }
    }
}

/// <summary>
/// inputc reads a single key press. With no argument it returns the key's name. With one argument,
/// true returns an array describing the key, an integer selects one field of it, and any other
/// value is printed as a prompt before the key is read.
/// </summary>
public class USpkFuncInputC : IUFunction
{
    public USpkFuncInputC()
    {
    }

    public string FunctionName => "inputc";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count is not 0 and not 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param",
                FunctionName);
            return;
        }

        switch (args.Count)
        {
            case 0:
            {
                if (stack.Spk.GuiMode)
                {
                    stack.SetRetVar("");
                    break;
                }

                ConsoleKeyInfo read = stack.Spk.Console.ReadKey();
                stack.SetRetVar(read.Key.ToString(), true);
                break;
            }
            case 1:
            {
                if (stack.Spk.GuiMode)
                {
                    stack.SetRetVar("");
                    break;
                }

                USv paramValue = args[0].GetSv(paramStack);
                // Only a Bool that is true takes this branch; a false Bool continues to the checks
                // below.
                if (paramValue.Type == USvType.Bool && paramValue.ToBool())
                {
                    ConsoleKeyInfo keyInfo = stack.Spk.Console.ReadKey();
                    // The array order is key code, character code, key name, character as text,
                    // then the modifier bits. This is the same order as format ids 0 to 4 below.
                    UAv av = new();
                    av.Push(new USv((long)keyInfo.Key));
                    av.Push(new USv((long)keyInfo.KeyChar));
                    av.Push(new USv(keyInfo.Key.ToString()));
                    av.Push(new USv(keyInfo.KeyChar.ToString(CultureInfo.InvariantCulture)));
                    av.Push(new USv((long)keyInfo.Modifiers));
                    stack.SetRetVar(av);
                    break;
                }

                if (paramValue.IsIntegerOnly())
                {
                    ConsoleKeyInfo keyInfo = stack.Spk.Console.ReadKey();
                    long formatId = paramValue.ToInt64();
                    // For example, 2 returns the key name, such as "Enter" for the Enter key, and
                    // 4 returns the modifier flags as a number.
                    switch (formatId)
                    {
                        case 0:
                        {
                            stack.SetRetVar(new USv((long)keyInfo.Key));
                            break;
                        }
                        case 1:
                        {
                            stack.SetRetVar(new USv((long)keyInfo.KeyChar));
                            break;
                        }
                        case 2:
                        {
                            stack.SetRetVar(new USv(keyInfo.Key.ToString(), true));
                            break;
                        }
                        case 3:
                        {
                            stack.SetRetVar(new USv(keyInfo.KeyChar.ToString(CultureInfo.InvariantCulture), true));
                            break;
                        }
                        case 4:
                        {
                            stack.SetRetVar(new USv((long)keyInfo.Modifiers));
                            break;
                        }
                        default:
                        {
                            // For any other id, such as 7, a second ReadKey runs and its key name
                            // is returned, so two key presses are used up.
                            stack.SetRetVar(stack.Spk.Console.ReadKey().Key.ToString(), true);
                            break;
                        }
                    }
                    break;
                }

                // A value that is neither true nor an integer is written as a prompt, and the name
                // of the next key is returned.
                stack.Spk.Console.Write(paramValue.ToString());
                ConsoleKeyInfo r = stack.Spk.Console.ReadKey();
                stack.SetRetVar(r.Key.ToString(), true);
                break;
            }
            default:
            {
                stack.ResetRetVar();
                break;
            }
        }
    }
}

/// <summary>
/// pause accepts no arguments and hands the wait to the console's Pause.
/// </summary>
public class USpkFuncPause : IUFunction
{
    public USpkFuncPause()
    {
    }

    public string FunctionName => "pause";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count != 0)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 params", FunctionName);
            return;
        }

        stack.Spk.Console.Pause();
    }
}

/// <summary>
/// printf builds its text the same way printfln does but writes it without a line ending.
/// </summary>
public class USpkFuncPrintf : IUFunction
{
    public USpkFuncPrintf()
    {
    }

    public string FunctionName => "printf";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count < 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param",
                FunctionName);
            return;
        }

        USv paramFormat = args.Computables[0].GetSv(paramStack);
        USv[] paramArgs = new USv[Math.Max(args.Computables.Length - 1, 0)];
        for (int i = 0; i < paramArgs.Length; i++)
        {
            paramArgs[i] = args.Computables[i + 1].GetSv(paramStack);
        }

        string convert = paramFormat;
        string b = UStringUtils.Sprintf(convert, paramArgs);
        // IMPORTANT:
        // Use console as script UOut::Puts converts line endings to LF.
        stack.Spk.Console.Write(b);
    }
}

/// <summary>
/// printr writes the VarDump text of its first argument. The optional second argument turns on hex
/// output and the optional third sets the line ending. For example, printr(x) calls VarDump(false,
/// stack.Spk.NewLine).
/// </summary>
public class USpkFuncPrintr : IUFunction
{
    public USpkFuncPrintr()
    {
    }

    public string FunctionName => "printr";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count is not 1 and not 2 and not 3)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params",
                FunctionName);
            return;
        }

        USv paramValue = args.Computables[0].GetSv(paramStack);
        // The USv is converted to bool, and false is used when there is no second argument.
        bool paramHex = args.Count >= 2 ? args.Computables[1].GetSv(paramStack) : false;
        string paramNewLine = (args.Count >= 3) ? args[2].GetSv(paramStack) : stack.Spk.NewLine;
        string r = paramValue.VarDump(paramHex, paramNewLine);
        // IMPORTANT:
        // Use console as script UOut::Puts converts line endings to LF.
        stack.Spk.Console.Write(r);
    }
}

/// <summary>
/// say writes each argument on its own line, so say(1, 2) prints two lines; with no arguments it
/// prints one empty line.
/// </summary>
public class USpkFuncSay : IUFunction
{
    public USpkFuncSay()
    {
    }

    public string FunctionName => "say";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed)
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
        if (args.Count <= 0)
        {
            // IMPORTANT:
            // Use console as script UOut::Puts converts line endings to LF.
            stack.Spk.Console.WriteLine();
            return;
        }

        foreach (var item in args.Computables)
        {
            // Each argument is evaluated just before its own line is written, so output from
            // earlier arguments appears before any side effects of later ones.
            USv paramValue = item.GetSv(paramStack);
            // IMPORTANT:
            // Use console as script UOut::Puts converts line endings to LF.
            stack.Spk.Console.WriteLine(paramValue.ToString());
        }
    }
}
