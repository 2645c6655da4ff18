using System;
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;
using Sputnik;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.UParser;
using static Sputnik.UParser.ListUtils;
using Sputnik.UParser.LSpk;

using Sputnik.LBinary;


namespace Sputnik
{
    public static class Program
    {
        static void PrintWelcome(USpk spk)
        {
            spk.Console.Clear();
            spk.Console.WriteLine("Welcome to Sputnik " + LUtils.UVersionUtils.VersionToString(spk.Version, false));
            spk.Console.WriteLine("A simple programming language made by Jane Roe");
            spk.Console.WriteLine("Copyright (C) 2009-2021 http://langmaker.example");
            spk.Console.WriteLine("");
            spk.Console.WriteLine("You can type Sputnik commands etc here");
            spk.Console.WriteLine("To get started type 'help' (without quotes)");
            spk.Console.WriteLine("");
        }


        static void PrintShellHelp(USpk spk)
        {
            spk.Console.WriteLine("Help for Sputnik interactive shell:");
            spk.Console.WriteLine("The Sputnik interactive shell lets you");
            spk.Console.WriteLine("type and execute Sputnik code in a user");
            spk.Console.WriteLine("friendly way with immediate feedback");
            spk.Console.WriteLine("for quick testing and learning.");
            spk.Console.WriteLine("");
            spk.Console.WriteLine("Special commands you can type:");
            spk.Console.WriteLine("exit -- Type to close the shell");
            spk.Console.WriteLine("clear -- Type to clear the shell");
            spk.Console.WriteLine("clip -- Auto type Sputnik code from clipboard");
            spk.Console.WriteLine("help -- Type to see this message");
        }


        /// <summary>
        /// Runs a read-eval-print loop on the shared frame, so variables and functions persist
        /// between lines. It returns only by ending the process.
        /// </summary>
        static void RunInteractiveShell(USpk spk, UStack frame)
        {
            PrintWelcome(spk);
            // Set before autoexec.spk runs, so the setting also applies to the startup script.
            spk.AllowTerminate = false;
            var input = "";


            // Run the startup script if there is one
            if(LFileSystem.UIo.File.Exists("autoexec.spk"))
            {
                LFileSystem.UIo.File.GetFileEncoding("autoexec.spk", out var autoexecEnc);
                var autoexecSource = LFileSystem.UIo.File.ReadAllText("autoexec.spk", autoexecEnc);
                var autoexec = spk.Parser.Parse<USpkDecls>("autoexec.spk", autoexecSource, false, out var autoexecError);
                if(autoexec == null || autoexecError != null)
                {
                    spk.Console.WriteLine("autoexec.spk failed to parse error:");
                    spk.Console.WriteLine(autoexecError);
                }
                else
                {
                    spk.AddTokens(autoexec.ComputableList, frame);
                    spk.Execute(frame, autoexec.ComputableList);
                    spk.Console.WriteLine("autoexec.spk loaded");
                }
                spk.Console.WriteLine();
            }


            while(true)
            {
                // Starts the prompt on a fresh line when earlier output left the cursor mid-line.
                if(System.Console.CursorLeft != 0)
                    spk.Console.WriteLine("");
                spk.Console.Write("> ");
                var read = spk.Console.ReadLine();
                // The end of the input (Ctrl+D, or the end of piped lines) closes the shell.
                if(read == null)
                    Environment.Exit(0);
                input += read;


                // Commands must match exactly, so " exit" or "Exit" is parsed as code.
                if(input == "exit")
                {
                    Environment.Exit(1);
                }
                else if(input == "clear")
                {
                    PrintWelcome(spk);
                }
                else if(input == "help")
                {
                    PrintShellHelp(spk);
                }
                else
                {
                    // A trailing ";" lets a bare expression such as "1+2" parse as a statement.
                    // The empty file name marks shell input.
                    var line = spk.Parser.Parse<USpkDecls>("", input + ";", false, out var lineError);
                    if(line == null || lineError != null)
                    {
                        spk.Console.WriteLine("Parse error: ");
                        spk.Console.WriteLine(lineError);
                    }
                    else
                    {
                        spk.AddTokens(line.ComputableList, frame);
                        // Cleared first, so a line that returns nothing does not echo the one before.
                        frame.ResetRetVar();
                        spk.Execute(frame, line.ComputableList);


                        // Show what the line returned
                        var ret = frame.GetRetVar();
                        // The return variable of the line just run decides what is echoed back.
                        if(ret.Type != USvType.Null)
                        {
                            if(ret.Type == USvType.Array)
                            {
                                var array = ret.GetArray();
                                // Hash-like arrays print one entry per line; plain lists are
                                // joined with spaces. Empty arrays print nothing.
                                if(array.Count > 0)
                                    spk.Console.WriteLine(array.IsHashAny ? array.JoinHash("\n", null) : array.JoinArray(" "));
                            }
                            else
                            {
                                var text = ret.ToString();

                                // Output functions already printed their result
                                if(!LUtils.URegexUtils.MatchI(input, "^(say|echo|echon|input|print|printf|println|vprintf)"))
                                {
                                    if(!string.IsNullOrEmpty(text))
                                        spk.Console.WriteLine(text);
                                    else if(spk.InteractiveShellShowNulls)
                                        spk.Console.WriteLine("null");
                                }
                            }
                        }
                        else if(spk.InteractiveShellShowNulls)
                        {
                            spk.Console.WriteLine("null");
                        }
                    }
                }
                // Cleared every loop, so each prompt parses only its own line.
                input = "";
            }
        }


        [STAThread]
        static void Main(string[] args)
        {
            // The order matters: arguments are set up before the compiled handler runs, so that
            // script can read them.
            var spk = new USpk();
            var frame = spk.Stack;
            var fileToOpen = "";
            var sourceCode = "";


            // Setup arguments array for use in Sputnik
            spk.SetupArgs(args);


            // Check if its a compiled executable
            var compiledHandlerSpk = UResourceGrabber.GetResourceText(null, $"UParser.LSpk.LInternalCode.LSource.CompiledHandler.spk");
            // The handler script sets IsCompiled for a payload build. Such a build ignores the
            // command line and stops here.
            spk.Execute(frame, compiledHandlerSpk);
            if(spk.IsCompiled)
            {
                // Output uncaught errors
                if(frame.Handler.ExceptionTriggered)
                    spk.ShowException(frame);


                spk.Terminate();
                return;
            }


            // Design mode always runs Main.spk. Without arguments and outside GUI mode the shell
            // runs; GUI mode with no arguments falls through to Main.spk below.
            if(spk.IsInDesignMode)
            {
                args = new[] { "Main.spk" };
            }
            else if(args.Length == 0 && !spk.GuiMode)
            {
                RunInteractiveShell(spk, frame);
            }


            // Execute a file?
            if(args.Length > 0)
            {
                // Otherwise assume a file is being executed
                fileToOpen = args[0];


                // See if it's a binary file by just extensively reading the first few characters to check if it matches Sputnik's
                // source code, or if its a compiled Sputnik executable `.spk` or a binary file in general
                var ext = Sputnik.LFileSystem.UIo.Path.GetExtension(fileToOpen).ToLower();
                var fileToOpenLower = fileToOpen.ToLower();
                // The extension check is case-insensitive, so ".spk" files are always parsed as
                // source even if their content looks binary.
                // A missing file is left to the existence check below.
                if(ext != ".spk" && LFileSystem.UIo.File.Exists(fileToOpen))
                {
                    // Binary input is handed to the script-side CodeExec through the $argb local
                    // rather than being parsed here.
                    if(fileToOpenLower.EndsWith(".spkb") || fileToOpenLower.EndsWith(".bin") || LFileSystem.UIo.File.IsBinary(fileToOpen))
                    {
                        // Read the raw binary
                        var binary = Sputnik.LFileSystem.UIo.File.ReadAllBytes(fileToOpen);

                        // Add to the `argb`
                        UVariableTable.SetSvLocalRef("argb", new USv(new UByteString(binary)), frame);


                        // Execute it like it has been included
                        spk.Execute(frame, $"CodeExec($argb);");


                        // Output uncaught errors
                        if(frame.Handler.ExceptionTriggered)
                            spk.ShowException(frame);


                        // Auto close
                        spk.Terminate();
                        return;
                    }
                }
                

                // Set script dir to the folder holding the file
                spk.ScriptDir = new LFileSystem.UFileRef(Sputnik.LFileSystem.UIo.Path.GetFullPath(fileToOpen)).GetParent();
            }
            else
            {
                fileToOpen = "Main.spk";
            }


            // Check the file exists
            if(!LFileSystem.UIo.File.Exists(fileToOpen))
            {
                frame.Handler.ThrowException(UError.Error, "%s file not found", fileToOpen);
                spk.ShowException(frame);
            }


            // Get the encoding of the file
            LFileSystem.UIo.File.GetFileEncoding(fileToOpen, out var srcEnc);


            // Load the souce code of the file
            sourceCode = LFileSystem.UIo.File.ReadAllText(fileToOpen, srcEnc);


            // Parse the program
            var program = spk.Parser.Parse<USpkDecls>(fileToOpen, sourceCode, false, out var parseError);
            // Either a null result or a reported error counts as failure.
            if(program == null || parseError != null)
            {
                spk.Console.WriteLine("Parse error: ");
                spk.Console.WriteLine(parseError);
                spk.Terminate();
                return;
            }


            // Convert, parse, and execute the tokens
            var tokens = program.ComputableList;


            // Convert the tokens to bytecode and then back again
            if(spk.IsInDesignMode)
            {
                // Design mode runs the tokens rebuilt by FromBinary, so the source path executes
                // the same form a binary file would.
                var bc = program.ComputableList.ToBinary();
                tokens = USpkComputableList.FromBinary(bc);
            }


            // Convert from BC
            spk.AddTokens(tokens, frame);


            spk.Execute(frame, tokens);


            // Output uncaught exceptions
            if(frame.Handler.ExceptionTriggered)
                spk.ShowException(frame);


            // Close streams, etc
            spk.Terminate();
        }
    }
}
