/*
 * Runs a block on a fresh stack whose locals are filled from the caller's locals, either all of
 * them or only named ones. Each one is passed either as the same USv or as a Clone. The argument
 * list is parsed into name tables on the first Execute, and the result is kept in the fields for
 * later runs. A boolean literal switches the names after it between shifting and copying, and
 * static strings give comma-separated names with an optional + (copy) or - (shift) prefix. A
 * variable gives its own name, while another expression that resolves to a variable has that
 * variable's value read at run time as a name or an array of names.
 */
using System;
using System.Collections.Generic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk
{
    public class USpkScope : USpkComputable
    {
        public USpkComputableList Exprs;

        public USpkComputableList ComputableList;

        public bool Parsed;

        /// <summary>
        /// Names whose outer USv is handed to the new stack as it is, while CopyVars holds names
        /// that get a Clone. Only the keys are used here, and the USv values are never read.
        /// </summary>
        public UAv ShiftVars;

        public UAv CopyVars;

        /// <summary>
        /// Names of variables whose runtime value, a string or an array, lists the locals to shift.
        /// CopyVarsResolve does the same for copies.
        /// </summary>
        public UAv ShiftVarsResolve;

        public UAv CopyVarsResolve;

        /// <summary>
        /// True when every local is shifted, which happens with empty parentheses or a lone false.
        /// CopyAll is true when every local is copied, which happens with a lone true.
        /// </summary>
        public bool ShiftAll;

        public bool CopyAll;

        [Rule("<Normal Stm> ::= ~Scope ~'(' <Expressions> ~')' <Then Stm>")]
        [Rule("<Normal Stm> ::= ~Scope '(' ~')' <Then Stm>")]
        public USpkScope(USpkComputable expr, USpkComputable decls)
        {
            this.Exprs = USpkComputableList.Parse(expr);
            // Token entries are removed, so only the argument expressions are looked at in
            // Execute.
            this.Exprs.Remove<USpkToken>();
            this.ComputableList = USpkComputableList.Parse(decls);
            this.Parsed = false;
        }

        public USpkScope()
        {
            this.Exprs = new USpkComputableList();
            this.ComputableList = new USpkComputableList();
            this.Parsed = false;
        }

        public override IToken Token
        {
            get
            {
                return this;
            }
        }

        public override USpkComputableType Type
        {
            get
            {
                return USpkComputableType.Generic;
            }
        }

        public override void Execute(UStack stack)
        {
            // stack2 is disposed by the using block once the body has run.
            using (UStack stack2 = stack.Spk.NewStack())
            {
                UAv locals = stack.GetLocals();
                UAv locals2 = stack2.GetLocals();
                // Parsing happens once. Parsed is not serialized and both constructors set it
                // false, so a loaded scope parses again on its first run.
                if (!this.Parsed)
                {
                    this.ShiftVars = new UAv();
                    this.CopyVars = new UAv();
                    this.ShiftVarsResolve = new UAv();
                    this.CopyVarsResolve = new UAv();
                    // No arguments at all means every local is shifted.
                    this.ShiftAll = (this.Exprs.Count <= 0);
                    this.CopyAll = false;
                    if (!this.ShiftAll)
                    {
                        // copyMode starts false, so names before any boolean are shifted.
                        bool copyMode = false;
                        bool hasBoolean = false;
                        foreach (USpkComputable current in this.Exprs.Computables)
                        {
                            if (current is USpkBooleanLiteral)
                            {
                                // The literal's value applies to every argument after it. In
                                // scope(a, true, b), a is shifted and b is copied.
                                copyMode = (current as USpkBooleanLiteral).Value;
                                hasBoolean = true;
                            }
                            else if (current is USpkExpression)
                            {
                                USpkComputable computable = (current as USpkExpression).Resolve();
                                // Expressions that do not resolve to a variable are ignored.
                                if (!(computable is USpkSvScope))
                                {
                                    continue;
                                }
                                USpkSvScope uSpkSvScope = (computable as USpkSvScope);
                                if (copyMode)
                                {
                                    // Only the variable's name is stored here, and its value is
                                    // read each time the scope runs.
                                    this.CopyVarsResolve.Set(uSpkSvScope.Name, new USv());
                                }
                                else
                                {
                                    this.ShiftVarsResolve.Set(uSpkSvScope.Name, new USv());
                                }
                            }
                            else if (current is USpkSvScope)
                            {
                                USpkSvScope uSpkSvScope = (current as USpkSvScope);
                                if (copyMode)
                                {
                                    this.CopyVars.Set(uSpkSvScope.Name, new USv());
                                }
                                else
                                {
                                    this.ShiftVars.Set(uSpkSvScope.Name, new USv());
                                }
                            }
                            else if (current is USpkStaticStringLiteral)
                            {
                                // The string is lowercased before it is split. For example,
                                // "A,+B,-c" gives a, b and c, and empty pieces from doubled or
                                // trailing commas are skipped.
                                string value = (current as USpkStaticStringLiteral).Value.ToLower();
                                foreach (string text in value.Split(new char[] { ',' }))
                                {
                                    if (string.IsNullOrEmpty(text))
                                    {
                                        continue;
                                    }
                                    // An explicit prefix takes precedence over copyMode, so with
                                    // copyMode true "-x" is still shifted. A bare "+" or "-" adds
                                    // nothing.
                                    if (text[0] == '+')
                                    {
                                        string text2 = text.Substring(1);
                                        if (!string.IsNullOrEmpty(text2))
                                        {
                                            this.CopyVars.Set(text2, new USv());
                                        }
                                    }
                                    else if (text[0] == '-')
                                    {
                                        string text3 = text.Substring(1);
                                        if (!string.IsNullOrEmpty(text3))
                                        {
                                            this.ShiftVars.Set(text3, new USv());
                                        }
                                    }
                                    else if (copyMode)
                                    {
                                        this.CopyVars.Set(text, new USv());
                                    }
                                    else
                                    {
                                        this.ShiftVars.Set(text, new USv());
                                    }
                                }
                            }
                            // Both flags hold only for a single boolean argument: scope(false)
                            // shifts all and scope(true) copies all. Any other list leaves both
                            // false and relies on the name tables.
                            this.ShiftAll = (this.Exprs.Count == 1 && hasBoolean && !copyMode);
                            this.CopyAll = (this.Exprs.Count == 1 && hasBoolean && copyMode);
                        }
                    }
                    this.Parsed = true;
                }
                // The whole-table passes run first and the per-name loops below run after them, so
                // for a name that appears in both, the later Set comes last.
                if (this.ShiftAll)
                {
                    // Shifting passes the outer USv itself to locals2.Set, whereas the copy branch
                    // below passes pair.Value.Clone().
                    foreach (KeyValuePair<string, USv> pair in stack.GetLocals().GetHash())
                    {
                        locals2.Set(pair.Key, pair.Value);
                    }
                }
                else if (this.CopyAll)
                {
                    foreach (KeyValuePair<string, USv> pair in stack.GetLocals().GetHash())
                    {
                        locals2.Set(pair.Key, pair.Value.Clone());
                    }
                }
                if (this.ShiftVars.Count > 0L)
                {
                    foreach (KeyValuePair<string, USv> pair in this.ShiftVars.GetHash())
                    {
                        locals2.Set(pair.Key, locals.Get(pair.Key));
                    }
                }
                // Runs after the shift loop, so a name listed both ways is set last from its
                // Clone.
                if (this.CopyVars.Count > 0L)
                {
                    foreach (KeyValuePair<string, USv> pair in this.CopyVars.GetHash())
                    {
                        string key = pair.Key;
                        locals2.Set(key, locals.Get(key).Clone());
                    }
                }
                if (this.ShiftVarsResolve.Count > 0L)
                {
                    foreach (KeyValuePair<string, USv> pair in this.ShiftVarsResolve.GetHash())
                    {
                        // The named variable is read from the outer stack. An array contributes
                        // the string form of each element as a local name, and any other value
                        // contributes its own string form. For example, if that variable holds
                        // ["x", "y"], then x and y are shifted.
                        USv svLocal = UVariableTable.GetSvLocal(pair.Key, stack);
                        if (svLocal.Type == USvType.Array)
                        {
                            foreach (KeyValuePair<string, USv> item in svLocal.GetArray().GetHash())
                            {
                                string text4 = item.Value.ToString();
                                locals2.Set(text4, locals.Get(text4));
                            }
                        }
                        else
                        {
                            string text5 = svLocal.ToString();
                            locals2.Set(text5, locals.Get(text5));
                        }
                    }
                }
                if (this.CopyVarsResolve.Count > 0L)
                {
                    foreach (KeyValuePair<string, USv> pair in this.CopyVarsResolve.GetHash())
                    {
                        // Same as the shift pass above, except that each listed local is placed in
                        // the new stack as a Clone.
                        USv svLocal2 = UVariableTable.GetSvLocal(pair.Key, stack);
                        if (svLocal2.Type == USvType.Array)
                        {
                            foreach (KeyValuePair<string, USv> item in svLocal2.GetArray().GetHash())
                            {
                                string text6 = item.Value.ToString();
                                locals2.Set(text6, locals.Get(text6).Clone());
                            }
                        }
                        else
                        {
                            string text7 = svLocal2.ToString();
                            locals2.Set(text7, locals.Get(text7).Clone());
                        }
                    }
                }
                // The body runs with stack2 rather than with the caller's stack.
                stack.Spk.Execute(stack2, this.ComputableList);
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            // Only the raw argument list and the body are stored. The name tables are rebuilt from
            // Exprs on the first Execute after loading.
            this.Exprs.Serialize(stream);
            this.ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            this.Exprs.Unserialize(stream);
            this.ComputableList.Unserialize(stream);
        }
    }
}
