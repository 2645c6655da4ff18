using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LEnums;
using Sputnik.UParser.LPreprocessor.LPreprocess;
using Sputnik.UParser.LPreprocessor.LPreprocess.LEnums;
using Sputnik.UParser.LPreprocessor.LTokenize;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor;

/// <summary>
/// C style preprocessor run over a script before the grammar sees it: TokenizeString splits the
/// text into tokens, Preprocess carries out the directives (#include, #define, #undef, #if,
/// #ifdef, #ifndef, #elif, #else, #endif, #line, #pragma once, #error, #warning) and expands
/// macros, and PrintTokensToString turns the result back into text that keeps every line of the
/// script on its own line number. Macros stay defined from one script to the next; the
/// conditional stack, the included files and #pragma once start again with every TokenizeString.
/// Errors are thrown as exceptions whose message names the file, line and text at fault.
/// </summary>
public partial class UPreprocessor
{
    private const int MaxIncludeDepth = 200;

    /// <summary>
    /// Folders searched for #include files after (for "file") or before (for &lt;file&gt;) the
    /// folder of the including file. A relative folder is tried against the working directory,
    /// the folder of the main script and the folder of the program, in that order.
    /// </summary>
    public UCharStarArray IncludePaths;

    /// <summary>
    /// Every file of the current run: the text given to TokenizeString first, then each included
    /// file in the order it was read. FileNo is the position in this list, counted from 1.
    /// </summary>
    public UTokenFileArray InputFiles;

    private readonly Dictionary<string, UMacro> _macros;
    private readonly HashSet<string> _pragmaOnce;
    // For an included file: the line of the main text its tokens are printed on.
    private readonly Dictionary<UTokenFile, int> _includeLine;
    private readonly Dictionary<UTokenFile, int> _includeDepth;
    private UCondIncl? _condIncl;
    private UTokenFile? _baseFile;
    private int _counter;
    private DateTime _startTime;

    public UPreprocessor()
    {
        IncludePaths = new UCharStarArray();
        InputFiles = new UTokenFileArray();
        _macros = new Dictionary<string, UMacro>();
        _pragmaOnce = new HashSet<string>(StringComparer.Ordinal);
        _includeLine = new Dictionary<UTokenFile, int>();
        _includeDepth = new Dictionary<UTokenFile, int>();
        _condIncl = null;
        _baseFile = null;
        _counter = 0;
        _startTime = DateTime.Now;
    }

    /// <summary>
    /// Defines the predefined macros: __FILE__ and __BASE_FILE__ (file names as string
    /// literals), __LINE__, __COUNTER__ (0, 1, 2 ... on each use), __INCLUDE_LEVEL__ (0 in the
    /// main text), __DATE__ ("Mmm dd yyyy") and __TIME__ ("hh:mm:ss") of the current run.
    /// </summary>
    public void InitMacros()
    {
        AddBuiltin("__FILE__", FileMacro);
        AddBuiltin("__LINE__", LineMacro);
        AddBuiltin("__COUNTER__", CounterMacro);
        AddBuiltin("__DATE__", DateMacro);
        AddBuiltin("__TIME__", TimeMacro);
        AddBuiltin("__BASE_FILE__", BaseFileMacro);
        AddBuiltin("__INCLUDE_LEVEL__", IncludeLevelMacro);
    }

    /// <summary>
    /// Starts a new run with input as its main text, named name (the script's path, or a label
    /// such as "(Execute)"; includes in it are looked up beside that path), and returns its
    /// tokens, ending with an Eof token.
    /// </summary>
    public UToken TokenizeString(UCharStar name, UCharStar input)
    {
        InputFiles = new UTokenFileArray();
        _includeLine.Clear();
        _includeDepth.Clear();
        _pragmaOnce.Clear();
        _condIncl = null;
        _startTime = DateTime.Now;

        UTokenFile file = NewFile(name ?? UCharStar.Null, input is null || input.IsNull ? "" : input);
        _baseFile = file;
        _includeDepth[file] = 0;
        return Tokenize(file);
    }

    /// <summary>
    /// Carries out the directives and expands the macros of a token list from TokenizeString.
    /// The returned list holds no directive lines and ends with the Eof token of the main text.
    /// </summary>
    public UToken Preprocess(UToken tok)
    {
        _condIncl = null;
        UToken result = PreprocessTokens(tok);
        if (_condIncl != null)
        {
            UToken start = _condIncl.Tok!;
            _condIncl = null;
            throw Error(start, "unterminated conditional directive");
        }

        return result;
    }

    private UToken PreprocessTokens(UToken tok)
    {
        UToken head = new UToken();
        UToken cur = head;

        while (tok.Kind != UTokenKind.Eof)
        {
            if (ExpandMacro(ref tok))
            {
                continue;
            }

            if (!IsHash(tok))
            {
                cur.Next = tok;
                cur = tok;
                tok = tok.Next!;
                continue;
            }

            UToken start = tok;
            tok = tok.Next!;

            // A "#" alone on its line does nothing.
            if (tok.AtBol)
            {
                continue;
            }

            // "# 12 "name"" is the short form of #line.
            if (tok.Kind == UTokenKind.PpNum)
            {
                tok = ReadLineMarker(start, tok);
                continue;
            }

            switch (tok.Kind == UTokenKind.Ident ? Text(tok) : "")
            {
                case "include":
                    tok = IncludeFile(start, tok.Next!);
                    continue;

                case "define":
                    tok = ReadMacroDefinition(tok.Next!);
                    continue;

                case "undef":
                    {
                        UToken name = tok.Next!;
                        CheckMacroName(name);
                        _macros.Remove(Text(name));
                        tok = SkipLine(name.Next!);
                        continue;
                    }

                case "if":
                    {
                        bool included = EvalConstExpr(tok, out tok) != 0;
                        PushCondIncl(start, included);
                        if (!included)
                        {
                            tok = SkipCondIncl(tok);
                        }
                        continue;
                    }

                case "ifdef":
                case "ifndef":
                    {
                        UToken name = tok.Next!;
                        CheckMacroName(name);
                        bool included = _macros.ContainsKey(Text(name)) == (Text(tok) == "ifdef");
                        tok = SkipLine(name.Next!);
                        PushCondIncl(start, included);
                        if (!included)
                        {
                            tok = SkipCondIncl(tok);
                        }
                        continue;
                    }

                case "elif":
                    if (_condIncl == null || _condIncl.Ctx == UCondInclType.InElse)
                    {
                        throw Error(start, "#elif without #if");
                    }

                    _condIncl.Ctx = UCondInclType.InElif;
                    if (!_condIncl.Included && EvalConstExpr(tok, out tok) != 0)
                    {
                        _condIncl.Included = true;
                    }
                    else
                    {
                        // Either an earlier branch was taken or this one is false.
                        tok = SkipCondIncl(SkipLine(tok));
                    }
                    continue;

                case "else":
                    if (_condIncl == null || _condIncl.Ctx == UCondInclType.InElse)
                    {
                        throw Error(start, "#else without #if");
                    }

                    _condIncl.Ctx = UCondInclType.InElse;
                    tok = SkipLine(tok.Next!);
                    if (_condIncl.Included)
                    {
                        tok = SkipCondIncl(tok);
                    }
                    continue;

                case "endif":
                    if (_condIncl == null)
                    {
                        throw Error(start, "#endif without #if");
                    }

                    _condIncl = _condIncl.Next;
                    tok = SkipLine(tok.Next!);
                    continue;

                case "line":
                    tok = ReadLineMarker(start, tok.Next!);
                    continue;

                case "pragma":
                    {
                        UToken what = tok.Next!;
                        if (!what.AtBol && Is(what, "once"))
                        {
                            _pragmaOnce.Add(FullPath(start.File.Name.ToString()));
                        }

                        // Any other pragma is meant for someone else and is left alone.
                        tok = SkipLine(what);
                        continue;
                    }

                case "error":
                    throw Error(tok, "#error " + LineText(tok.Next!));

                case "warning":
                    Console.Error.WriteLine(LocationOf(tok) + ": warning: " + LineText(tok.Next!));
                    tok = SkipLine(tok.Next!);
                    continue;
            }

            throw Error(tok, "invalid preprocessor directive");
        }

        cur.Next = tok;
        return head.Next!;
    }

    /// <summary>
    /// A "#" first on its line, read from the source rather than made by a macro, starts a
    /// directive.
    /// </summary>
    private static bool IsHash(UToken tok)
    {
        return tok.AtBol && tok.Origin == null && tok.Kind == UTokenKind.Punct && Is(tok, "#");
    }

    private void PushCondIncl(UToken start, bool included)
    {
        _condIncl = new UCondIncl
        {
            Next = _condIncl,
            Ctx = UCondInclType.InThen,
            Tok = start,
            Included = included
        };
    }

    /// <summary>
    /// Skips the lines of a branch that is not taken, nested conditionals included, and stops at
    /// the "#" of the #elif, #else or #endif that belongs to it (or at Eof).
    /// </summary>
    private static UToken SkipCondIncl(UToken tok)
    {
        int depth = 0;
        while (tok.Kind != UTokenKind.Eof)
        {
            if (IsHash(tok))
            {
                UToken dir = tok.Next!;
                if (!dir.AtBol && (Is(dir, "if") || Is(dir, "ifdef") || Is(dir, "ifndef")))
                {
                    depth++;
                }
                else if (!dir.AtBol && (Is(dir, "elif") || Is(dir, "else") || Is(dir, "endif")))
                {
                    if (depth == 0)
                    {
                        return tok;
                    }

                    if (Is(dir, "endif"))
                    {
                        depth--;
                    }
                }
            }

            tok = tok.Next!;
        }

        return tok;
    }

    /// <summary>
    /// Moves to the first token of the next line; what is left of a directive line is ignored.
    /// </summary>
    private static UToken SkipLine(UToken tok)
    {
        while (!tok.AtBol)
        {
            tok = tok.Next!;
        }

        return tok;
    }

    /// <summary>
    /// Copies the rest of the line into a new list ending with Eof; rest is the first token of
    /// the next line.
    /// </summary>
    private static UToken CopyLine(UToken tok, out UToken rest)
    {
        UToken head = new UToken();
        UToken cur = head;
        while (!tok.AtBol)
        {
            cur.Next = Copy(tok);
            cur = cur.Next;
            tok = tok.Next!;
        }

        cur.Next = NewEof(tok);
        rest = tok;
        return head.Next!;
    }

    private static void CheckMacroName(UToken tok)
    {
        if (tok.AtBol || tok.Kind != UTokenKind.Ident || !IsIdentStart(tok.Loc[0]))
        {
            throw Error(tok, "macro name must be an identifier");
        }
    }

    /// <summary>
    /// #define NAME body, or #define NAME(params) body when "(" follows the name with no space
    /// between. A parameter list may end with "..." (the rest is __VA_ARGS__) or "name..." (the
    /// rest is name). A second definition replaces the first.
    /// </summary>
    private UToken ReadMacroDefinition(UToken tok)
    {
        CheckMacroName(tok);
        string name = Text(tok);
        if (name == "defined")
        {
            throw Error(tok, "\"defined\" cannot be used as a macro name");
        }

        UMacro macro = new UMacro { Name = name };
        UToken t = tok.Next!;

        if (!t.AtBol && !t.HasSpace && Is(t, "("))
        {
            UMacroParam head = new UMacroParam();
            UMacroParam cur = head;
            var seen = new HashSet<string>(StringComparer.Ordinal);
            t = t.Next!;

            if (!t.AtBol && Is(t, ")"))
            {
                t = t.Next!;
            }
            else
            {
                while (true)
                {
                    if (t.AtBol)
                    {
                        throw Error(tok, "missing \")\" in macro parameter list");
                    }

                    if (Is(t, "..."))
                    {
                        macro.VaArgsName = "__VA_ARGS__";
                        t = ExpectCloseParen(t.Next!, tok);
                        break;
                    }

                    if (t.Kind != UTokenKind.Ident || !IsIdentStart(t.Loc[0]))
                    {
                        throw Error(t, "expected a parameter name");
                    }

                    string param = Text(t);
                    if (param == "__VA_ARGS__" || !seen.Add(param))
                    {
                        throw Error(t, "duplicate or reserved macro parameter \"" + param + "\"");
                    }

                    t = t.Next!;
                    if (!t.AtBol && Is(t, "..."))
                    {
                        macro.VaArgsName = param;
                        t = ExpectCloseParen(t.Next!, tok);
                        break;
                    }

                    cur.Next = new UMacroParam { Name = param };
                    cur = cur.Next;

                    if (!t.AtBol && Is(t, ")"))
                    {
                        t = t.Next!;
                        break;
                    }

                    if (t.AtBol || !Is(t, ","))
                    {
                        throw Error(t.AtBol ? tok : t, "expected \",\" or \")\" in macro parameter list");
                    }

                    t = t.Next!;
                }
            }

            macro.IsObjLike = false;
            macro.Params = head.Next;
        }
        else
        {
            macro.IsObjLike = true;
        }

        macro.Body = CopyLine(t, out UToken rest);
        CheckMacroBody(macro);
        _macros[name] = macro;
        return rest;
    }

    private static UToken ExpectCloseParen(UToken tok, UToken macroName)
    {
        if (tok.AtBol || !Is(tok, ")"))
        {
            throw Error(tok.AtBol ? macroName : tok, "expected \")\" in macro parameter list");
        }

        return tok.Next!;
    }

    /// <summary>
    /// "##" needs a token on both sides, and in a function-like macro "#" must name a parameter.
    /// </summary>
    private static void CheckMacroBody(UMacro macro)
    {
        UToken body = macro.Body!;
        if (body.Kind == UTokenKind.Eof)
        {
            return;
        }

        if (Is(body, "##"))
        {
            throw Error(body, "\"##\" cannot appear at either end of a macro expansion");
        }

        for (UToken t = body; t.Kind != UTokenKind.Eof; t = t.Next!)
        {
            if (Is(t, "##") && t.Next!.Kind == UTokenKind.Eof)
            {
                throw Error(t, "\"##\" cannot appear at either end of a macro expansion");
            }

            if (!macro.IsObjLike && Is(t, "#") && !IsParam(macro, t.Next!))
            {
                throw Error(t, "\"#\" is not followed by a macro parameter");
            }
        }
    }

    private static bool IsParam(UMacro macro, UToken tok)
    {
        if (tok.Kind != UTokenKind.Ident)
        {
            return false;
        }

        string name = Text(tok);
        for (UMacroParam? p = macro.Params; p != null; p = p.Next)
        {
            if (p.Name.IsSame(name))
            {
                return true;
            }
        }

        return !macro.VaArgsName.IsNull && macro.VaArgsName.IsSame(name);
    }

    /// <summary>
    /// #include "file", #include 'file' or #include &lt;file&gt;, or a line whose macros expand to
    /// one of those. The tokens of the file are put in place of the directive line.
    /// </summary>
    private UToken IncludeFile(UToken start, UToken tok)
    {
        string name = ReadIncludeName(start, tok, out bool angle, out UToken rest);
        string? path = FindIncludeFile(name, angle, start);
        if (path == null)
        {
            throw Error(tok, "include file not found: \"" + name + "\"");
        }

        if (_pragmaOnce.Contains(FullPath(path)))
        {
            return rest;
        }

        int depth = DepthOf(start.File) + 1;
        if (depth > MaxIncludeDepth)
        {
            throw Error(tok, "#include nested too deeply");
        }

        string text;
        try
        {
            text = File.ReadAllText(path);
        }
        catch (Exception e)
        {
            throw Error(tok, "cannot read include file \"" + path + "\": " + e.Message);
        }

        UTokenFile file = NewFile(path, text);
        _includeDepth[file] = depth;
        _includeLine[file] = PrintLineOf(start);
        return Append(Tokenize(file), rest);
    }

    private string ReadIncludeName(UToken start, UToken tok, out bool angle, out UToken rest)
    {
        angle = false;
        if (tok.AtBol)
        {
            throw Error(start, "expected a file name after #include");
        }

        if (IsQuotedString(tok))
        {
            rest = SkipLine(tok.Next!);
            return tok.Str!.ToString();
        }

        if (Is(tok, "<"))
        {
            UToken close = tok.Next!;
            while (!Is(close, ">"))
            {
                if (close.AtBol)
                {
                    throw Error(tok, "expected \">\"");
                }

                close = close.Next!;
            }

            angle = true;
            rest = SkipLine(close.Next!);
            // The name is the text between the brackets just as written.
            UCharStar from = tok.Loc + 1;
            return from.ToString(close.Loc - from).Trim();
        }

        // The name comes from macros.
        UToken line = ExpandMacros(CopyLine(tok, out rest));
        if (IsQuotedString(line))
        {
            return line.Str!.ToString();
        }

        if (Is(line, "<"))
        {
            var sb = new StringBuilder();
            for (UToken t = line.Next!; ; t = t.Next!)
            {
                if (t.Kind == UTokenKind.Eof)
                {
                    throw Error(tok, "expected \">\"");
                }

                if (Is(t, ">"))
                {
                    break;
                }

                if (t.HasSpace && sb.Length > 0)
                {
                    sb.Append(' ');
                }

                sb.Append(Text(t));
            }

            angle = true;
            return sb.ToString();
        }

        throw Error(tok, "expected a file name after #include");
    }

    private static bool IsQuotedString(UToken tok)
    {
        return tok.Kind == UTokenKind.Str && tok.Str != null &&
               (tok.StrKind == UStringKind.QuotedDouble || tok.StrKind == UStringKind.QuotedSingle);
    }

    /// <summary>
    /// The path of an existing file for an #include name, or null. "file" is looked for beside
    /// the including file first and then in IncludePaths; &lt;file&gt; in IncludePaths first.
    /// </summary>
    private string? FindIncludeFile(string name, bool angle, UToken start)
    {
        if (name.Length == 0)
        {
            throw Error(start, "empty file name in #include");
        }

        // Scripts written on Windows may separate folders with backslashes.
        if (Path.DirectorySeparatorChar != '\\')
        {
            name = name.Replace('\\', Path.DirectorySeparatorChar);
        }

        if (IsRooted(name))
        {
            return File.Exists(name) ? name : null;
        }

        var folders = new List<string>();
        string here = DirectoryOf(start.File.Name.ToString());
        if (!angle)
        {
            folders.Add(here);
        }

        for (int i = 0; i < IncludePaths.Length; i++)
        {
            string folder = IncludePaths[i].ToString();
            folders.Add(folder);
            if (!IsRooted(folder))
            {
                if (_baseFile != null)
                {
                    folders.Add(Combine(DirectoryOf(_baseFile.Name.ToString()), folder));
                }

                folders.Add(Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
            }
        }

        if (angle)
        {
            folders.Add(here);
        }

        foreach (string folder in folders)
        {
            string path = Combine(folder, name);
            if (path.Length > 0 && File.Exists(path))
            {
                return path;
            }
        }

        return null;
    }

    /// <summary>
    /// #line N "name" (or its short form "# N "name""): the next line counts as line N, of file
    /// name when one is given, for __LINE__, __FILE__ and error reports.
    /// </summary>
    private UToken ReadLineMarker(UToken start, UToken tok)
    {
        int lastLine = start.LineNo;
        for (UToken t = tok; !t.AtBol; t = t.Next!)
        {
            lastLine = t.LineNo;
        }

        UToken line = ExpandMacros(CopyLine(tok, out UToken rest));
        if (line.Kind != UTokenKind.PpNum)
        {
            throw Error(line.Kind == UTokenKind.Eof ? start : line, "invalid line number");
        }

        ConvertPpNumber(line);
        UCharStar? name = null;
        UToken t2 = line.Next!;
        if (IsQuotedString(t2))
        {
            name = t2.Str;
        }

        int delta = (int)line.Val - (lastLine + 1);
        UTokenFile file = start.File;
        file.LineDelta = delta;
        if (name != null)
        {
            file.DisplayName = name;
        }

        for (UToken t = rest; t.Kind != UTokenKind.Eof && t.File == file; t = t.Next!)
        {
            t.LineDelta = delta;
            if (name != null)
            {
                t.FileName = name;
            }
        }

        return rest;
    }

    private UTokenFile NewFile(UCharStar name, UCharStar contents)
    {
        UTokenFile file = new UTokenFile
        {
            Name = name,
            Contents = contents,
            DisplayName = name,
            LineDelta = 0
        };
        file.FileNo = InputFiles.Length + 1;
        InputFiles.Add(file);
        return file;
    }

    private int DepthOf(UTokenFile file)
    {
        return _includeDepth.TryGetValue(file, out int depth) ? depth : 0;
    }

    /// <summary>
    /// Puts list (ending with Eof) in front of rest, dropping its Eof.
    /// </summary>
    private static UToken Append(UToken list, UToken rest)
    {
        if (list.Kind == UTokenKind.Eof)
        {
            return rest;
        }

        UToken t = list;
        while (t.Next!.Kind != UTokenKind.Eof)
        {
            t = t.Next;
        }

        t.Next = rest;
        return list;
    }

    /// <summary>
    /// The source token a macro expansion started from (the token itself when it was not made by
    /// a macro).
    /// </summary>
    private static UToken Root(UToken tok)
    {
        while (tok.Origin != null)
        {
            tok = tok.Origin;
        }

        return tok;
    }

    private static UToken Copy(UToken tok)
    {
        UToken copy = new UToken();
        copy.Assign(tok);
        copy.Next = null;
        return copy;
    }

    private static UToken NewEof(UToken tok)
    {
        UToken eof = Copy(tok);
        eof.Kind = UTokenKind.Eof;
        eof.Len = 0;
        eof.AtBol = true;
        eof.Str = null;
        eof.StrKind = UStringKind.None;
        return eof;
    }

    /// <summary>
    /// The text of a token as written.
    /// </summary>
    private static string Text(UToken tok)
    {
        return tok.Loc.ToString(tok.Len);
    }

    /// <summary>
    /// True when the token's text is exactly s.
    /// </summary>
    private static bool Is(UToken tok, string s)
    {
        if (tok.Len != s.Length || tok.Kind == UTokenKind.Eof)
        {
            return false;
        }

        for (int i = 0; i < s.Length; i++)
        {
            if (tok.Loc[i] != s[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The tokens from tok to the end of its line as text, for #error and #warning.
    /// </summary>
    private static string LineText(UToken tok)
    {
        var sb = new StringBuilder();
        for (; !tok.AtBol; tok = tok.Next!)
        {
            if (sb.Length > 0 && tok.HasSpace)
            {
                sb.Append(' ');
            }

            sb.Append(Text(tok));
        }

        return sb.ToString();
    }

    private static string FileNameOf(UToken tok)
    {
        if (tok.FileName is { IsNull: false })
        {
            return tok.FileName.ToString();
        }

        return tok.File != null ? tok.File.Name.ToString() : "";
    }

    private static string LocationOf(UToken tok)
    {
        return FileNameOf(tok) + ":" + (tok.LineNo + tok.LineDelta);
    }

    private static int ColumnOf(UToken tok)
    {
        int column = 1;
        while (tok.Loc[-column] != '\n' && tok.Loc[-column] != '\0')
        {
            column++;
        }

        return column;
    }

    /// <summary>
    /// The exception for a preprocessor error, its message laid out like the parser's reports:
    /// one "name: 'value'" line each for the error, file, line, column, text and line text.
    /// </summary>
    private static Exception Error(UToken tok, string message)
    {
        var sb = new StringBuilder();
        sb.Append("Error: '").Append(message).Append("'\n");
        sb.Append("at file: '").Append(FileNameOf(tok)).Append("'\n");
        sb.Append("at line: '").Append(tok.LineNo + tok.LineDelta).Append("'\n");
        sb.Append("at column: '").Append(ColumnOf(tok)).Append("'\n");
        if (tok.Kind != UTokenKind.Eof)
        {
            sb.Append("got text: '").Append(Text(tok)).Append("'\n");
        }

        sb.Append("got line text: '").Append(tok.GetLineText().ToString().Trim()).Append("'\n");
        return new Exception(sb.ToString());
    }

    private static bool IsRooted(string path)
    {
        try
        {
            return Path.IsPathRooted(path);
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    private static string DirectoryOf(string path)
    {
        try
        {
            return Path.GetDirectoryName(path) ?? "";
        }
        catch (ArgumentException)
        {
            return "";
        }
        catch (PathTooLongException)
        {
            return "";
        }
    }

    private static string Combine(string folder, string name)
    {
        try
        {
            return folder.Length == 0 ? name : Path.Combine(folder, name);
        }
        catch (ArgumentException)
        {
            return "";
        }
    }

    private static string FullPath(string path)
    {
        try
        {
            return Path.GetFullPath(path);
        }
        catch (Exception)
        {
            return path;
        }
    }
}
