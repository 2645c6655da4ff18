/*
 * Turns source text into a typed root token, using a compiled grammar and its semantic actions. A
 * parser is built with a grammar file path and a preprocessor whose include paths start with
 * "./include". Init must then succeed once before Parse does any work. Parse preprocesses only in
 * one case, publishes the source name, the source lines and the USpk through the static
 * UParserInfo, runs the semantic processor, and returns either the accepted root token or a
 * formatted error report. The constructor, Init, Dispose and Parse all hold the single static
 * ParserLock, so work across all instances runs one call at a time.
 */
using System;
using System.IO;
using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.UParser.LPreprocessor;
using Sputnik.UParser.LSpk;

namespace Sputnik.UParser
{
    public class UParser<T> : SemanticToken
        where T : SemanticToken
    {
        /// <summary>
        /// Public field, so its include paths and macros can still be changed between construction
        /// and Parse.
        /// </summary>
        public UPreprocessor Preprocessor;
        private CompiledGrammar _grammar;
        private SemanticTypeActions<T> _actions;
        private bool _bInitalized;
        /// <summary>
        /// Holds the latest formatted error report, which is stored even when ignoreErrors keeps it
        /// out of the out parameter.
        /// </summary>
        private string _lastError;
        private readonly string _cgtFile;
        private readonly USpk _spk;

        public UParser(string cgtFile)
        {
            lock (UParserInfo.ParserLock)
            {
                Preprocessor = new UPreprocessor();
                Preprocessor.IncludePaths.Add((UCharStar)"./include");
                Preprocessor.InitMacros();
                _cgtFile = cgtFile;
                _lastError = "";
                _bInitalized = false;
                IsDisposed = false;
            }
        }

        public UParser(string cgtFile, USpk spk)
            : this(cgtFile)
        {
            // Only this overload sets _spk. Without it, Parse never preprocesses and sets
            // UParserInfo.Spk to null.
            _spk = spk;
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Calling this again does nothing. Afterwards Init returns false, and Parse returns an
        /// empty result with a null error.
        /// </summary>
        public void Dispose()
        {
            lock (UParserInfo.ParserLock)
            {
                if (IsDisposed)
                    return;
                IsDisposed = true;
                _grammar = null;
                _actions = null;
            }
        }

        public bool Init()
        {
            string error;
            return Init(out error);
        }

        public bool Init(out string error)
        {
            lock (UParserInfo.ParserLock)
            {
                error = null;
                if (IsDisposed)
                    return false;
                // A second call returns false even if the first one loaded successfully, so false
                // alone does not mean the grammar is missing.
                if (_bInitalized)
                    return false;
                // The flag is set before loading, so a failed load is never retried; Parse then
                // finds _actions null and returns an empty result.
                _bInitalized = true;
                try
                {
                    _grammar = CompiledGrammar.Load(typeof(T), _cgtFile);
                    var actions = new SemanticTypeActions<T>(_grammar);
                    actions.Initialize(true);
                    // The field is assigned only after Initialize completes, so a throw leaves it
                    // null.
                    _actions = actions;
                }
                catch (InvalidOperationException ex)
                {
                    error = ex.Message;
                    return false;
                }
                return true;
            }
        }

        public UParserReturn<TJ> Parse<TJ>(string uniqueName, string input) where TJ : SemanticToken
        {
            string error;
            return Parse<TJ>(uniqueName, input, false, out error);
        }

        public UParserReturn<TJ> Parse<TJ>(string uniqueName, string input, bool ignoreErrors) where TJ : SemanticToken
        {
            string error;
            return Parse<TJ>(uniqueName, input, ignoreErrors, out error);
        }

        public UParserReturn<TJ> Parse<TJ>(string uniqueName, string input, bool ignoreErrors, out string error) where TJ : SemanticToken
        {
            lock (UParserInfo.ParserLock)
            {
                var ret = new UParserReturn<TJ>();

                error = null;
                // These early returns give an empty result with error still null, even when
                // ignoreErrors is false.
                if (IsDisposed)
                    return ret;
                if (!_bInitalized || _actions == null)
                    return ret;

                // The exact-type check means a subclass of USpkDecls does not trigger
                // preprocessing.
                if ((_spk != null) && ((typeof(TJ) == (typeof(USpkDecls)))))
                {
                    try
                    {
                        var list = Preprocessor.TokenizeString((UCharStar)uniqueName, (UCharStar)input);
                        list = Preprocessor.Preprocess(list);
                        // The input is replaced by the printed token stream, so every line quoted
                        // in a later parse error comes from the preprocessed text.
                        input = Preprocessor.PrintTokensToString(list);
                    }
                    catch (Exception e)
                    {
                        using (var sb = new UStringBuilder())
                        {
                            sb.AppendLine("Error type: 'Preprocessor Error'");
                            sb.Append(e.Message);
                            sb.AppendLine(@"Source name: '" + (string)UParserInfo.UniqueName + @"'");
                            _lastError = sb.ToString();
                        }

                        // With ignoreErrors, error stays null but _lastError still holds the
                        // report.
                        if (ignoreErrors)
                        {
                            return ret;
                        }

                        error = _lastError;
                        return ret;
                    }
                }

                // These statics are shared by all parsers; the held lock keeps another parse from
                // overwriting them while this one runs.
                UParserInfo.Spk = _spk;
                UParserInfo.CurrentToken = null;
                UParserInfo.UniqueName.SetValueString(uniqueName);
                UParserInfo.SourceLines = new UAv(UStringUtils.GetLines(input));

                var spk = new SemanticProcessor<T>(new StringReader(input), _actions, uniqueName);
                try
                {
                    var message = spk.ParseAll();
                    if (message == ParseMessage.Accept)
                    {
                        // If the accepted root is not a TJ, an error message is returned instead
                        // of a token.
                        var token = spk.CurrentToken as TJ;
                        if (token != null)
                        {
                            ret.AddToken(token);
                            return ret;
                        }

                        error = "Could not find entry point check source file is valid";
                        return ret;
                    }

                    var tok = (IToken)spk.CurrentToken;
                    using (var sb = new UStringBuilder())
                    {
                        if (tok.Position.Line - 2 >= 0)
                        {
                            sb.AppendLine("Line Above: \t\t");
                            sb.AppendLine(@"'" + UParserInfo.SourceLines[tok.Position.Line - 2].ToString().TrimEnd() + @"'");
                        }

                        sb.AppendLine("Could not parse: \t");
                        sb.AppendLine(@"'" + UParserInfo.SourceLines[tok.Position.Line - 1].ToString().TrimEnd() + @"'");
                        
                        // When the error is on the last line, Line equals Count and there is no
                        // line below to quote.
                        if (tok.Position.Line < UParserInfo.SourceLines.Count)
                        {
                            sb.AppendLine("Line Below: \t\t");
                            sb.AppendLine(@"'" + UParserInfo.SourceLines[tok.Position.Line].ToString().TrimEnd() + @"'");
                        }

                        sb.AppendLine(@"Error type: '" + message + @"'");
                        sb.Append(GetTokenErrorInfo(tok, spk.CurrentState));
                        sb.AppendLine(@"Source name: '" + (string)UParserInfo.UniqueName + @"'");
                        _lastError = sb.ToString();
                    }
                    
                    if (ignoreErrors)
                    {
                        return ret;
                    }

                    error = _lastError;
                    return ret;
                }
                catch (Exception e)
                {
                    if (ignoreErrors)
                        return ret;
                    error = e.Message;
                    return ret;
                }

            }
        }

        /// <summary>
        /// Formats the failing token's position, symbol and text, plus the symbols the state
        /// expected, as one line each.
        /// </summary>
        private static string GetTokenErrorInfo(IToken token, LalrState state)
        {
            using (var sb = new UStringBuilder())
            {
                sb.AppendLine(@"at line: '" + token.Position.Line + @"'");
                sb.AppendLine(@"at column: '" + token.Position.Column + @"'");
                sb.AppendLine(@"got symbol: '" + token.Symbol + @"'");
                sb.AppendLine(@"got text: '" + token.Position.Text + @"'");
                sb.AppendLine(@"got line text: '" + token.Position.LineText.Trim() + @"'");
                sb.AppendLine(@"at position: '" + token.Position.Index + @"'");
                // The symbols the parser state at the error has an action for.
                sb.AppendLine(@"expected symbols: '" + string.Join(@"', '", state.ExpectedSymbols) + @"'");
                return sb.ToString();
            }
        }
    }
}
