/*
 * Turns per-class terminal and grammar rule tables, together with the script classes registered on
 * a stack, into C# source for a parser, compiles that source in memory and creates an instance of
 * the parser class it contains. The expected order is the constructor, then CreateSource,
 * CompileParser and LoadParser, after which MyParser.Execute parses text. Each step reads what the
 * previous one stored in SourceCode, Asm or MyParser, and reports failure through its return value
 * and ErrorStr. Each generated token class builds a script object in its constructor, so a
 * successful parse yields a token tree whose InternalClass fields hold those objects. MyLock
 * serializes the building steps, while the generated code serializes parsing on
 * UParserInfo.ParserLock.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;
using Sputnik.BSNParser.Semantic;
using Sputnik.LEngine;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;

namespace Sputnik.UParser
{
	public class UParserSpk : IUDisposable
	{
		/// <summary>
		/// Output of the last CompileParser call, kept so the caller can inspect every compiler
		/// message, not just the formatted ErrorStr.
		/// </summary>
		public CompilerResults Results = null;

        /// <summary>
        /// Base of the generated token classes. Each generated constructor stores the script object
        /// it creates in InternalClass, and grammar-rule constructors read their child tokens'
        /// InternalClass to pass them on as arguments.
        /// </summary>
        public abstract class UParserSpkInternalToken : SemanticToken
        {
            public IUClass InternalClass = null;
        }
		/// <summary>
		/// Base of the single generated parser class that LoadParser instantiates. The generated
		/// Execute returns null on failure and leaves the reason in Error.
		/// </summary>
		public abstract class UParserSpkInternal
		{
			public UStringBuilder Error;
			//--------------------------------------------------
			public abstract SemanticToken Execute(string src, UStack stack);
		}
        /// <summary>
        /// The provider option selects the v4.0 C# compiler that compiles the generated parser
        /// source.
        /// </summary>
        public CodeDomProvider Compiler = new CSharpCodeProvider(new System.Collections.Generic.Dictionary<string, string> { { "CompilerVersion", "v4.0" } });
        public CompilerParameters Parameters = new CompilerParameters();
        /// <summary>
        /// Raw compiled-grammar bytes, embedded into the generated source as a hex string constant
        /// and loaded back on the first Execute.
        /// </summary>
        public byte[] GrammarFile = null;
        public string SourceCode = null;
        public string ErrorStr = null;
        /// <summary>
        /// Name of the generated base token class, also used as the prefix of every generated token
        /// and parser class name.
        /// </summary>
        public string TokenName = null;
        /// <summary>
        /// Index 0 holds terminal entries and index 1 grammar-rule entries; each entry is an array
        /// whose element 0 is a script class name and element 1 an array of pattern strings.
        /// </summary>
        public UAv Rules = null;
        public UAv TrimRules = null;
        public UParserSpkInternal MyParser = null;
        public Assembly Asm = null;
		public readonly Object MyLock = new Object();
		//--------------------------------------------------
		public UParserSpk(string name, UAv rules, UAv trimRules, byte[] grammarFile)
		{
			// The lock makes the whole initial state visible as a unit to any thread that later
			// takes MyLock in the build methods.
			lock (MyLock)
			{
				// The in-memory assembly is compiled for the x64 platform.
				Parameters.CompilerOptions = "/platform:x64";
				TokenName = name;
				Rules = rules;
				TrimRules = trimRules;
				GrammarFile = grammarFile;
				SourceCode = "";
				ErrorStr = "";
				MyParser = null;
				Asm = null;
				IsDisposed = false;
			}
		}
		//--------------------------------------------------
		public Boolean IsDisposed { get; set; }
		public void Dispose()
		{
			// The flag is set before the compiler is disposed, so a second call returns at once
			// instead of disposing twice.
			if (IsDisposed)
				return;
			IsDisposed = true;
			Compiler.Dispose();
		}
		//--------------------------------------------------
		public bool IsClassOurs(string className)
		{
			// A class takes part in the generated parser when it appears in either the terminal
			// table or the grammar-rule table.
			return DoesClassHaveTerminals(className) || DoesClassHaveGrammarRules(className);
		}
		//--------------------------------------------------
		public bool DoesClassHaveTerminals(string className)
		{
			// Scans terminal entries and matches the class name case-insensitively under the
			// current culture, so "Num" and "NUM" count as the same class.
			foreach (var rule in Rules[0].GetArray().GetHash())
			{
				var arrayRule = rule.Value.GetArray();
				string classRule = arrayRule.Get(0).ToString();
				if (String.Equals(classRule, className, StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
		//--------------------------------------------------
		public UAv GetClassTerminals(string className)
		{
			// Returns the terminal patterns of the first entry whose name matches
			// case-insensitively; when no entry matches, an empty array is returned, so callers
			// can iterate it without a null check.
			foreach (var rule in Rules[0].GetArray().GetHash())
			{
				var arrayRule = rule.Value.GetArray();
				string classRule = arrayRule.Get(0).ToString();
				if (String.Equals(classRule, className, StringComparison.CurrentCultureIgnoreCase))
				{
					return arrayRule.Get(1).GetArray();
				}
			}
			return new UAv();
		}
		//--------------------------------------------------
		public bool DoesClassHaveGrammarRules(string className)
		{
			// Same case-insensitive scan as for terminals, but over the grammar-rule table in
			// Rules[1].
			foreach (var rule in Rules[1].GetArray().GetHash())
			{
				var arrayRule = rule.Value.GetArray();
				string classRule = arrayRule.Get(0).ToString();
				if (String.Equals(classRule, className, StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
		//--------------------------------------------------
		public UAv GetClassGrammarRules(string className)
		{
			// Returns the rule patterns of the first matching grammar entry, or an empty array
			// when the class has none.
			foreach (var rule in Rules[1].GetArray().GetHash())
			{
				var arrayRule = rule.Value.GetArray();
				string classRule = arrayRule.Get(0).ToString();
				if (String.Equals(classRule, className, StringComparison.CurrentCultureIgnoreCase))
				{
					return arrayRule.Get(1).GetArray();
				}
			}
			return new UAv();
		}
		//--------------------------------------------------
		public bool CreateSource(UStack stack)
		{
			// Rebuilds SourceCode from scratch on every call. The method always returns true;
			// problems in the generated text only show up later in CompileParser.
			lock (MyLock)
			{
				int countTerminals = 0;
				int countGrammar = 0;
				ErrorStr = "";
				SourceCode = "";
				UStringBuilder source = new UStringBuilder();
				source.AppendLine("using System;");
				source.AppendLine("using System.Text;");
				source.AppendLine("using System.IO;");
				source.AppendLine("using System.Collections.Generic;");
				source.AppendLine("using Sputnik.BSNParser.Grammar;");
				source.AppendLine("using Sputnik.BSNParser.Parser;");
				source.AppendLine("using Sputnik.BSNParser.Semantic;");
				source.AppendLine("using Sputnik;");
				source.AppendLine("using Sputnik.LBinary;");
				source.AppendLine("using Sputnik.LEngine;");
				source.AppendLine("using Sputnik.LFileSystem;");
				source.AppendLine("using Sputnik.LString;");
				source.AppendLine("using Sputnik.LUtils;");
				source.AppendLine("using Sputnik.UParser;");
				source.AppendLine("using Sputnik.UParser.LSpk;");

				// Trim rules are optional (createparser's fourth argument).
				foreach (var trim in TrimRules?.GetHash() ?? Enumerable.Empty<KeyValuePair<string, USv>>())
				{
					// Keys and values are pasted between quotes unchanged, so they must already be
					// valid C# string-literal content. SemanticTokenType points at the base token
					// class generated just below.
					source.AppendLine("[assembly: RuleTrim(\"" + trim.Key + "\", \"" + (string)trim.Value + "\", SemanticTokenType = typeof(" + TokenName + "))]");
				}
				source.AppendLine("namespace Sputnik");
				source.AppendLine("{");
				int indent = 1;
				// Every generated token class derives from this empty class, which is the type
				// argument of the generated actions and processor.
				source.AppendLine(UStringUtils.GenTabs(indent) + "public class " + TokenName + ": UParserSpk.UParserSpkInternalToken { }");
				foreach (var thing in stack.Spk.ClassList.GetHash())
				{
					string cName = "";
					IUFunction construct = null;
					USpkClass csnClass = null;
					// Host classes that are IUClass but not function providers are skipped. Any
					// other entry is read as a USpkClass, whose constructor comes from its
					// function list.
					IUClass cClass = thing.Value.GetObject<IUClass>() as IUClass;
					if ((cClass != null) && cClass.IsClass())
					{
						IUFunctionProvider funcClass = cClass as IUFunctionProvider;
						if ((funcClass != null) && funcClass.IsFunctionProvider())
						{
							cName = cClass.GetClassName();
							construct = funcClass.ProviderGetFunction("__construct");
						}
						else
						{
							continue;
						}
					}
					else
					{
						csnClass = thing.Value.GetObject<USpkClass>() as USpkClass;
						cName = csnClass.CName;
						construct = csnClass.FuncList.Get("__construct").GetObject<IUFunction>();

					}
					bool hasGrammar = DoesClassHaveGrammarRules(cName);
					bool hasTerminals = DoesClassHaveTerminals(cName);
					if(hasGrammar || hasTerminals)
					{
						if (IsClassOurs(cName))
						{
							// The counter increments after use, so the first terminal class is
							// ParserXTerminal0 and the first rule class ParserXRule0 when
							// TokenName is X. A class with both terminals and rules takes a
							// Terminal name, but its parameters are still typed as tokens because
							// hasGrammar is tested at those points.
							string tokenName = (hasTerminals ? ("Parser" + TokenName + "Terminal" + countTerminals++) : ("Parser" + TokenName + "Rule" + countGrammar++));

							string useName = tokenName;
							UAv terminals = GetClassTerminals(cName);
							// Terminal attributes go on the class itself, whereas rule attributes
							// further down go on its constructor.
							foreach (var terminal in terminals.GetHash())
							{
								source.AppendLine(UStringUtils.GenTabs(indent) + "[Terminal(\"" + (string)terminal.Value + "\")]");
							}
							source.AppendLine(UStringUtils.GenTabs(indent) + "public class " + useName + ": " + TokenName);
							source.AppendLine(UStringUtils.GenTabs(indent) + "{");
							indent++;
							using (UStringBuilder parArgs = new UStringBuilder())
							using (UStringBuilder parLoop = new UStringBuilder())
							using (UStringBuilder parDec = new UStringBuilder())
							using (UStringBuilder parInit = new UStringBuilder())
							{
								// The flag turns true after the first argument, so separators go
								// between parameters only.
								bool first = false;
								if(construct != null && construct.FunctionArgs.Count() > 0)
								{
									USpkFunctionArgs funcArgs = construct.FunctionArgs;
									// Each constructor argument named value yields a field
									// ParValue, a constructor parameter parValue, an assignment
									// and a list entry. For a terminal class this gives (string
									// parValue) and ParValue = new USv(parValue); for a rule class
									// the parameter has the token type and its InternalClass is
									// wrapped in a UOv.
									for(int i = 0; i < funcArgs.Count(); ++i)
									{
										USpkFunctionArg funcArg = funcArgs.GetArg(i);
										string param = UStringUtils.UppercaseFirst(funcArg.Name);
										if(first)
										{
											parArgs.Append(", ");
										}
										if (hasGrammar)
										{
											// indent + 1 is used because indent is only raised
											// after parInit is appended, keeping these lines at
											// constructor-body depth.
											parInit.AppendLine(UStringUtils.GenTabs(indent + 1) + "Par" + param + " = new USv(new UOv(par" + param + ".InternalClass));");
										}
										else
										{
											parInit.AppendLine(UStringUtils.GenTabs(indent + 1) + "Par" + param + " = new USv(par" + param + ");");
										}
										parLoop.AppendLine(UStringUtils.GenTabs(indent + 1) + "cl.Add(new USpkSvLink(Par" + param + "));");
										parDec.AppendLine(UStringUtils.GenTabs(indent) + "public USv Par" + param + ";");
										parArgs.Append((hasGrammar ? TokenName : "string") + " par" + param);
										first = true;
									}
								}
								// Field declarations come before the rule attributes so that those
								// attributes stay directly above the constructor they describe.
								source.Append(parDec.ToString());
								UAv grammarRules = GetClassGrammarRules(cName);
								foreach (var grammarRule in grammarRules.GetHash())
								{
									source.AppendLine(UStringUtils.GenTabs(indent) + "[Rule(\"" + (string)grammarRule.Value + "\")]");
								}
								source.AppendLine(UStringUtils.GenTabs(indent) + "public " + useName + "(" + parArgs + ")");
								source.AppendLine(UStringUtils.GenTabs(indent) + "{");
								source.Append(parInit.ToString());
								indent++;
								// The constructor reads the engine from UParserInfo.Spk, which the
								// generated Parse sets before parsing; a token built outside Parse
								// would not find it set.
								source.AppendLine(UStringUtils.GenTabs(indent) + "USpk spk = UParserInfo.Spk;");
								source.AppendLine(UStringUtils.GenTabs(indent) + "UStack stack = spk.NewStack();");
								source.AppendLine(UStringUtils.GenTabs(indent) + "USpkComputableList cl = new USpkComputableList();");
								source.Append(parLoop.ToString());
								// The class name and the collected argument links are handed to
								// NewClass, and the resulting script object becomes this token's
								// InternalClass.
								source.AppendLine(UStringUtils.GenTabs(indent) + "InternalClass = stack.Spk.NewClass(\"" + cName + "\", stack, cl);");
								indent--;
								source.AppendLine(UStringUtils.GenTabs(indent) + "}");
							}
							indent--;
							source.AppendLine(UStringUtils.GenTabs(indent) + "}");
						}
					}
				}
				// indent is back to 1 here, so the parser class sits beside the token classes
				// inside namespace Sputnik.
				source.AppendLine(UStringUtils.GenTabs(indent) + "public class Parser" + TokenName + " : UParserSpk.UParserSpkInternal");
				source.AppendLine(UStringUtils.GenTabs(indent) + "{");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\tBoolean init;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\tCompiledGrammar _grammar;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\tSemanticTypeActions<" + TokenName + "> _actions;");
				// The grammar bytes are stored as a hex constant so the compiled assembly carries
				// its own grammar and needs no file at run time.
				source.AppendLine(UStringUtils.GenTabs(indent) + "\tprivate const string GrammarFile = \"" + UBinaryUtils.BinToHexString(GrammarFile, "") + "\";");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\tpublic override SemanticToken Execute(String src, UStack stack)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t{");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\tlock (UParserInfo.ParserLock)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t{");
				// After the first successful initialization, later calls go straight to Parse. If
				// loading or initialization throws, init stays false, the message goes to Error,
				// and the next call tries the load again.
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t\tif (init)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        return Parse(src, stack);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    using (Stream fileStream = new MemoryStream(UBinaryUtils.HexStringToBin(GrammarFile)))");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    {");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t            Error = new UStringBuilder();");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        try");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        {");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t_grammar = CompiledGrammar.Load(fileStream);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t_actions = new SemanticTypeActions<" + TokenName + ">(_grammar);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \ttry");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t{");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t\t_actions.Initialize(true);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t                init = true;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t\treturn Parse(src, stack);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \tcatch (InvalidOperationException ex)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t{");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t\tError.AppendLine(ex.Message);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        }");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        catch (Exception ex)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        {");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \tError.AppendLine(ex.Message);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        }");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        finally");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        {");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        \tfileStream.Close();");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        }");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t        return null;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    }");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\tpublic SemanticToken Parse(string sText, UStack stack)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t{");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\tlock (UParserInfo.ParserLock)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t{");
				// Publishing the engine here is what lets the token constructors run during
				// ParseAll; it is reset to null on both the accept path and the failure path.
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    UParserInfo.Spk = stack.Spk;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    UParserInfo.CurrentToken = null;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    Error.Clear();");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    SemanticProcessor<" + TokenName + "> processor = new SemanticProcessor<" + TokenName + ">(new StringReader(sText), _actions);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    try");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    {");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tParseMessage parseMessage = processor.ParseAll();");
				// On acceptance the root token is returned, and through its InternalClass the
				// script object built for the whole input.
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tif (parseMessage == ParseMessage.Accept)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \t{");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t            UParserInfo.Spk = null;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \t\treturn processor.CurrentToken;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tString[] lines = UStringUtils.GetLines(sText);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tIToken token = processor.CurrentToken;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tif(token.Position.Line - 2 >= 0) Error.AppendLine(\"Line Above: '\" + lines[token.Position.Line - 2].TrimEnd() + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"Could not parse: '\" + lines[token.Position.Line - 1].TrimEnd() + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tif(token.Position.Line < lines.Length) Error.AppendLine(\"Line Below: '\" + lines[token.Position.Line].TrimEnd() + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"Error type: '\" + parseMessage + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"at line: '\" + token.Position.Line + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"at column: '\" + token.Position.Column + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"got symbol: '\" + token.Symbol + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"got text: '\" + token.Position.Text + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"got line text: '\" + (token.Position.LineText.Trim()) + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(\"at position: '\" + (token.Position.Index) + \"'\");");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    }");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    catch (Exception e)");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    {");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    \tError.AppendLine(e.Message);");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    }");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    UParserInfo.Spk = null;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t    return null;");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t\t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "\t}");
				source.AppendLine(UStringUtils.GenTabs(indent) + "}");
				source.AppendLine("}");
				SourceCode = source.ToString();
				source.Dispose();
				return true;
			}
		}
		//--------------------------------------------------
		public bool LoadParser()
		{
			lock (MyLock)
			{
				try
				{
					ErrorStr = "";
					Type[] types = Asm.GetTypes();
					// Picks the first type whose direct base is UParserSpkInternal, which is the
					// generated Parser class, and creates it with its parameterless constructor.
					// If no type matches, MyParser keeps its previous value and true is still
					// returned.
					foreach (Type type in types.Where(type => type.BaseType == typeof(UParserSpkInternal)))
					{
						MyParser = Activator.CreateInstance(type) as UParserSpkInternal;
						break;
					}
					return true;
				}
				catch (PathTooLongException)
				{
					ErrorStr = "Class name is too long.";
					return false;
				}
				catch (Exception)
				{
					ErrorStr = "An unknown error occured and has been logged.";
					return false;
				}
			}
		}
		//--------------------------------------------------
		public bool CompileParser()
		{
			lock (MyLock)
			{
				ErrorStr = "";
				string divider = new string('-', 25);
				Parameters.GenerateExecutable = false;
				// The assembly is built in memory only, and its location is never read later;
				// LoadParser takes it from Asm.
				Parameters.GenerateInMemory = true;
				Parameters.MainClass = TokenName;
				// The entry assembly is referenced so that the generated code can resolve the
				// Sputnik types it names.
				Parameters.ReferencedAssemblies.Add(Assembly.GetEntryAssembly().Location);
				Parameters.ReferencedAssemblies.Add("System.dll");
				Parameters.ReferencedAssemblies.Add("System.Data.dll");
				Results = Compiler.CompileAssemblyFromSource(Parameters, new[] { SourceCode });
				// Warnings alone do not count, because the count is used only when HasErrors is
				// true; a build with warnings still takes case 0 and sets Asm.
				switch (Results.Errors.HasErrors ? Results.Errors.Count : 0)
				{
					case 0:
						Asm = Results.CompiledAssembly;
						return true;
					case 1:
						// A single error is reported on its own, without a divider.
						CompilerError error = Results.Errors[0];
						StringBuilder temp = new StringBuilder();
						temp.AppendLine("Error " + error.ErrorNumber);
						temp.AppendLine("Message: " + error.ErrorText);
						temp.AppendLine("Line: " + error.Line);
						ErrorStr = temp.ToString();
						temp.Length = 0;
						temp.Capacity = 0;
						temp = null;
						return false;
					default:
						temp = new StringBuilder();
						// With several errors, each block after the first is preceded by a blank
						// line, a line of 25 dashes and another blank line.
						bool first = true;
						foreach (CompilerError err in Results.Errors)
						{
							if (!first)
							{
								temp.AppendLine();
								temp.AppendLine(divider);
								temp.AppendLine();
							}
							temp.AppendLine("Error #" + err.ErrorNumber);
							temp.AppendLine("Message: " + err.ErrorText);
							temp.AppendLine("Line: " + err.Line);
							if (first)
							{
								first = false;
							}
						}
						ErrorStr = temp.ToString();
						temp.Length = 0;
						temp.Capacity = 0;
						temp = null;
						return false;
				}
			}
		}
	}
}
