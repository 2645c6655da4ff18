/*
 * Keeps script variables in three tables: a local table, the shared global table and a set of
 * constant names, and routes every read, write and delete through one of them by scope. The local
 * table is either the stack's own locals or the shared Spk.LocalVariables, chosen per call by
 * GetLocalTable. Lookups that miss the local table can fall through to the fields of the class
 * object stored under "@this". Scope-based entry points first turn FlowGraceLocal into a concrete
 * scope with ResolveScope and then dispatch to the Local or Global helpers. All table access
 * happens under stack.Spk.VariableLock; C# locks are re-entrant, so the helpers can call each
 * other while the lock is held.
 */
using System;
using System.Collections.Generic;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine
{
    public static class UVariableTable
    {
        /// <summary>
        /// Marks a name as constant by adding it to ConstVariables; a second call for the same name
        /// leaves the entry alone. Only the global helpers consult this set, so a constant blocks
        /// global set and delete, but not local ones.
        /// </summary>
        public static void AddConst(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                if (stack.Spk.ConstVariables.KeyExists(name)) return;
                stack.Spk.ConstVariables.Set(name, true);
            }
        }

        /// <summary>
        /// Removing a name that was never marked constant does nothing.
        /// </summary>
        public static void DelConst(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                if (stack.Spk.ConstVariables.KeyExists(name)) stack.Spk.ConstVariables.Delete(name, true);
            }
        }

        public static bool HasConst(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                return stack.Spk.ConstVariables.KeyExists(name);
            }
        }

        /// <summary>
        /// Builds a fresh list of name and type entries from whichever local table is active, so
        /// callers can iterate it after the lock is released.
        /// </summary>
        public static List<UVariableInfo> GetLocalVarInfo(UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                var result = new List<UVariableInfo>();
                var table = GetLocalTable(stack);
                foreach (var pair in table.GetHash())
                {
                    var type = pair.Value.Type;
                    result.Add(new UVariableInfo(pair.Key, type, USpkVarScope.Local));
                }
                return result;
            }
        }

        /// <summary>
        /// Walks Spk.GlobalVariables the same way GetLocalVarInfo walks the local table, building a
        /// new list from each entry's key and Type.
        /// </summary>
        public static List<UVariableInfo> GetGlobalVarInfo(UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                var result = new List<UVariableInfo>();
                var table = stack.Spk.GlobalVariables;
                foreach (var pair in table.GetHash())
                {
                    var type = pair.Value.Type;
                    result.Add(new UVariableInfo(pair.Key, type, USpkVarScope.Local));
                }
                return result;
            }
        }

        /// <summary>
        /// When UseStackVariables is set, the stack's own locals are used, otherwise the shared
        /// Spk.LocalVariables; every local helper goes through this choice.
        /// </summary>
        private static UAv GetLocalTable(UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                return stack.UseStackVariables ? stack.GetLocals() : stack.Spk.LocalVariables;
            }
        }

        public static bool GlobalExists(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                return stack.Spk.GlobalVariables.KeyExists(name);
            }
        }

        public static bool LocalExists(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                UAv vs = GetLocalTable(stack);
                if (vs.KeyExists(name)) return true;
                if (vs.KeyExists("@this"))
                {
                    var t = vs.Get("@this");
                    var uc = t.GetObject<IUClass>();
                    if (uc != null)
                    {
                        if (uc.IsClass())
                        {
                            return uc.GetStack().HasLocalVar(name);
                        }
                    }
                    // "@this" exists but does not hold a class object, so there is nowhere else to
                    // look.
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Consolidated Variable Exists Checks
        /// 
        /// </summary>
        /// <param name="scope"> searching in scope</param>
        /// <param name="name"> variable name</param>
        /// <param name="stack"> stack to search in </param>
        /// <returns></returns>
        public static bool Exists(USpkVarScope scope, string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // Only FlowGraceLocal is changed here; the other scopes keep their value.
                scope = ResolveScope(scope, name, stack);
                switch (scope)
                {
                    // Any looks in the local table first and then the global one; N_A and any
                    // other value end at the false below.
                    case USpkVarScope.Any:
                        return LocalExists(name, stack) || GlobalExists(name, stack);
                    case USpkVarScope.Global:
                        return GlobalExists(name, stack);
                    case USpkVarScope.Local:
                        return LocalExists(name, stack);
                }
                return false;
            }
        }

        public static bool ClearGlobal(UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // Returns whatever the global table's Clear reports, while ClearLocal ignores that
                // result and always returns true.
                return stack.Spk.GlobalVariables.Clear(false);
            }
        }

        public static bool ClearLocal(UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                UAv vs = GetLocalTable(stack);
                vs.Clear(false);
                return true;
            }
        }

        public static void DelSvLocal(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                UAv vs = GetLocalTable(stack);
                vs.Delete(name, false);
            }
        }

        public static void DelSvGlobal(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // Constant globals cannot be deleted; the call returns without doing anything.
                if (HasConst(name, stack)) return;
                stack.Spk.GlobalVariables.Delete(name, false);
            }
        }

        public static void DelSv(USpkVarScope scope, string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                scope = ResolveScope(scope, name, stack);
                switch (scope)
                {
                    case USpkVarScope.N_A:
                        break;
                    case USpkVarScope.Any:
                        // For Any the local variable wins when one exists, so a global with the
                        // same name survives the delete.
                        if (LocalExists(name, stack))
                        {
                            DelSvLocal(name, stack);
                        }
                        else
                        {
                            DelSvGlobal(name, stack);
                        }
                        break;
                    case USpkVarScope.Local:
                        DelSvLocal(name, stack);
                        break;
                    case USpkVarScope.Global:
                        DelSvGlobal(name, stack);
                        break;
                }
            }
        }

        /// <summary>
        /// Consolidated Variable Getters
        /// </summary>
        /// <param name="scope"> if scope is any it will search local then global</param>
        /// <param name="name"> variable name</param>
        /// <param name="stack"> stack to search on</param>
        /// <returns></returns>
        public static USv GetSv(USpkVarScope scope, string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // Any returns the local value (including a class field through "@this") when there
                // is one, otherwise the global value; N_A gets an empty USv.
                scope = ResolveScope(scope, name, stack);
                switch (scope)
                {
                    case USpkVarScope.Any:
                        return LocalExists(name, stack) ? GetSvLocal(name, stack) : GetSvGlobal(name, stack);
                    case USpkVarScope.Local:
                        return GetSvLocal(name, stack);
                    case USpkVarScope.Global:
                        return GetSvGlobal(name, stack);
                }
                return new USv();
            }
        }

        /// <summary>
        /// Consolidated Variable Setters 
        /// will delete the variable than create it new one and add it
        /// WARNING - All variable refrences will break
        /// </summary>
        /// <param name="scope"> where this variable exist </param>
        /// <param name="name">variable name</param>
        /// <param name="value">new value</param>
        /// <param name="stack"> stack this variable stuff in</param>
        public static void SetSvRef(USpkVarScope scope, string name, USv value, UStack stack)
        {
            // Scope is resolved and the old entry deleted before this method takes the lock;
            // ResolveScope, LocalExists and DelSv each take the lock themselves.
            scope = ResolveScope(scope, name, stack);
            // With stack variables in use, any scope other than Global, N_A included, is forced to
            // Local.
            if (scope != USpkVarScope.Global && stack.UseStackVariables) scope = USpkVarScope.Local;
            // Any is settled here from the current local state, so the switch below receives Local
            // or Global.
            if (scope == USpkVarScope.Any) scope = LocalExists(name, stack) ? USpkVarScope.Local : USpkVarScope.Global;
            // The old entry is removed first so the new object replaces it outright. Any holder of
            // the old object keeps the old one, which is why the summary warns that references
            // break.
            DelSv(scope, name, stack);
            lock (stack.Spk.VariableLock)
            {
                switch (scope)
                {
                    case USpkVarScope.N_A:
                        return;
                    case USpkVarScope.Any:
                        if (!LocalExists(name, stack))
                        {
                            SetSvGlobalRef(name, value, stack);
                        }
                        else
                        {
                            SetSvLocalRef(name, value, stack);
                        }
                        break;
                    case USpkVarScope.Local:
                        SetSvLocalRef(name, value, stack);
                        break;
                    case USpkVarScope.Global:
                        SetSvGlobalRef(name, value, stack);
                        break;
                }
            }
        }

        /// <summary>
        /// Consolidated Variable Setters 
        /// </summary>
        /// <param name="scope"> if scope is any it uses the local variable when one exists, otherwise the global one</param>
        /// <param name="name"> variable name</param>
        /// <param name="value"> new value</param>
        /// <param name="action"> operation </param>
        /// <param name="stack"> stack to do operation on</param>
        public static void SetSv(USpkVarScope scope, string name, USv value, UOperationType action, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                scope = ResolveScope(scope, name, stack);
                // The same narrowing as in SetSvRef: with stack variables, anything other than
                // Global becomes Local.
                if (scope != USpkVarScope.Global && stack.UseStackVariables) scope = USpkVarScope.Local;
                // Records whether an assignment under Any targets an existing local before the
                // delete below removes it.
                bool wasLocal = scope == USpkVarScope.Any && action == UOperationType.Eq && LocalExists(name, stack);
                // Assignment replaces the entry instead of changing it in place. The compound
                // operations keep the entry and apply the operation to it.
                if (action == UOperationType.Eq) DelSv(scope, name, stack);
                // Example: Any, "x" local, Eq. wasLocal is true and DelSv removes the local "x",
                // so LocalExists is false. The scope becomes Local and the new value goes back
                // into the local table instead of landing in the globals.
                if (wasLocal && !LocalExists(name, stack)) scope = USpkVarScope.Local;
                switch (scope)
                {
                    case USpkVarScope.N_A:
                        return;
                    case USpkVarScope.Any:
                        if (!LocalExists(name, stack))
                        {
                            SetSvGlobal(name, value, action, stack);
                        }
                        else
                        {
                            // A compound operation on an existing local is applied to the USv
                            // object held by the table, or by the class stack through "@this",
                            // instead of going through a setter.
                            USv localVar = GetSvLocal(name, stack);
                            USv.DoOperation(localVar, value, action);
                        }
                        break;
                    case USpkVarScope.Local:
                        SetSvLocal(name, value, action, stack);
                        break;
                    case USpkVarScope.Global:
                        SetSvGlobal(name, value, action, stack);
                        break;
                }
            }
        }

        // Reference Coping (Can Cause issues!)

        /// <summary>
        /// will delete the variable than create it new one and add it and when used in a class will probably mess up the
        /// reference in a class like @this or @parent but can be useful in stuff like system insert table or class fields in 
        /// stacks
        /// 
        /// WARNING - All variable refrences will break
        /// </summary>
        /// <param name="name">variable name</param>
        /// <param name="value">new value</param>
        /// <param name="stack"> stack this variable stuff in</param>
        public static void SetSvLocalRef(string name, USv value, UStack stack)
        {
            // Stores the caller's object itself, not a clone, so later changes through either
            // reference are visible in the variable.
            lock (stack.Spk.VariableLock)
            {
                UAv vs = GetLocalTable(stack);
                vs.Set(name, value);
            }
        }

        public static void SetSvLocal(string name, USv value, UOperationType action, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // Assignment deletes first, so the key check below fails and a clone of the new
                // value is stored.
                if (action == UOperationType.Eq) DelSv(USpkVarScope.Local, name, stack);
                UAv vs = GetLocalTable(stack);
                // Only the direct local table is checked here; class fields reached through
                // "@this" are not used by this helper.
                if (vs.KeyExists(name))
                {
                    USv.DoOperation(vs.Get(name), value, action);
                    return;
                }
                // A missing name gets a clone of the value whatever the action, so for example
                // "+=" 5 on an absent name stores a copy of 5.
                vs.Set(name, value.Clone());
            }
        }

        public static void SetSvGlobalRef(string name, USv value, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // Writes to a constant name are dropped silently.
                if (HasConst(name, stack)) return;
                stack.Spk.GlobalVariables.Set(name, value);

            }
        }

        public static void SetSvGlobal(string name, USv value, UOperationType action, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                // The constant check comes before the delete, so a constant global is neither
                // removed nor replaced.
                if (HasConst(name, stack)) return;
                if (action == UOperationType.Eq) DelSv(USpkVarScope.Global, name, stack);
                UAv vs = stack.Spk.GlobalVariables;
                if (vs.KeyExists(name))
                {
                    USv.DoOperation(vs.Get(name), value, action);
                    return;
                }
                // Stores a clone, so the caller's object and the global do not share state.
                vs.Set(name, value.Clone());
            }
        }

        public static USv GetSvLocal(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                UAv vs = GetLocalTable(stack);
                // Returns the stored object itself, so operations on the result change the
                // variable.
                if (vs.KeyExists(name)) return vs.Get(name);
                if (vs.KeyExists("@this"))
                {
                    var t = vs.Get("@this");
                    var uc = t.GetObject<IUClass>();
                    if (uc != null)
                    {
                        if (uc.IsClass())
                        {
                            var lvs = uc.GetStack();
                            // A class field missing from the class stack yields a new empty USv,
                            // the same as any other miss.
                            return lvs.HasLocalVar(name) ? lvs.GetLocalVar(name) : new USv();
                        }
                    }

                    return new USv();
                }
                return new USv();
            }
        }

        public static USv GetSvGlobal(string name, UStack stack)
        {
            lock (stack.Spk.VariableLock)
            {
                UAv vs = stack.Spk.GlobalVariables;
                // Constant globals are handed out as clones, so a caller cannot change the stored
                // constant through the returned object; other globals return the live object.
                return vs.KeyExists(name) ? (HasConst(name, stack) == true ? vs.Get(name).Clone() : vs.Get(name)) : new USv();
            }
        }

        /// <summary>
        /// FlowGraceLocal becomes Local when the name exists locally (directly or through
        /// "@this"), Global when only a global of that name exists, and Local otherwise, so a new
        /// variable lands in the local table. Every other scope is returned unchanged.
        /// </summary>
        private static USpkVarScope ResolveScope(USpkVarScope scope, string name, UStack stack)
        {
            if (scope != USpkVarScope.FlowGraceLocal) return scope;
            if (LocalExists(name, stack)) return USpkVarScope.Local;
            return GlobalExists(name, stack) ? USpkVarScope.Global : USpkVarScope.Local;
        }

        /// <summary>
        /// FlowGraceLocal and any other unlisted value map to "N/A".
        /// </summary>
        public static string VarScopeToString(USpkVarScope scope)
        {
            switch (scope)
            {
                case USpkVarScope.N_A:
                    return "N/A";
                case USpkVarScope.Any:
                    return "Any";
                case USpkVarScope.Global:
                    return "Global";
                case USpkVarScope.Local:
                    return "Local";
            }

            return "N/A";
        }

        /// <summary>
        /// Matching is case-sensitive. "N/A" and every other unknown text map to Any, so N_A does
        /// not survive a round trip through VarScopeToString.
        /// </summary>
        public static USpkVarScope StringToVarScope(string scope)
        {
            switch (scope)
            {
                case "Any":
                    return USpkVarScope.Any;
                case "Global":
                    return USpkVarScope.Global;
                case "Local":
                    return USpkVarScope.Local;
                default:
                    return USpkVarScope.Any;
            }
        }
    }
}
