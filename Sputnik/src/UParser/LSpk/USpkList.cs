/*
 * Binds the elements of an assigned value to a list of variables, as in `my List($a, $b) = value`.
 * The parser supplies the scope token and parameter list, and Init derives the target scope from
 * them. An assignment reaches this node through HandleAssign, which stores the right-hand value
 * and operator in ArrValue and OpType, runs Execute, and then restores both, so those fields hold
 * call state only for that one assignment. Execute turns the value into an array and passes each
 * target to SetTheSv, which chooses between reference binding, a compound operator, or a plain
 * overwrite or creation.
 */
using System;
using System.Collections.Generic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
namespace Sputnik.UParser.LSpk
{
    public class USpkList : USpkComputable, IUOpAssignHandler
    {
        /// <summary>
        /// Token written before List; its lowercased text, "my" or "global", chooses VarScope in
        /// Init.
        /// </summary>
        public USpkComputable Scope;
        public USpkComputableList Args;
        public USpkVarScope VarScope;
        /// <summary>
        /// When true and the operator is plain Eq, SetTheSv creates the variable through SetSv
        /// instead of writing into an existing one; Init resets it to false.
        /// </summary>
        public bool ForceCreate;
        /// <summary>
        /// Value being unpacked; it is non-null only while HandleAssign runs.
        /// </summary>
        public USv ArrValue;
        /// <summary>
        /// Operator that SetTheSv applies to non-reference targets; it is Eq outside HandleAssign.
        /// </summary>
        public UOperationType OpType;
        /// <summary>
        /// Text form of the parameters, set only when Scope is a USpkToken.
        /// </summary>
        public string ArgString;
        [Rule("<Op Unary> ::= <Scope> ~List ~'(' <Params> ~')'")]
        public USpkList(USpkComputable scope, USpkComputable args)
        {
            Scope = scope;
            Args = USpkComputableList.Parse(args);
            // Init reads both Scope and Args, so they must be assigned first.
            Init();
        }

        /// <summary>
        /// Used before Unserialize, which fills Scope and Args and then calls Init; until then the
        /// defaults from Init are not applied.
        /// </summary>
        public USpkList()
        {
            Scope = null;
            Args = new USpkComputableList();
        }

        public override IToken Token
        {
            get { return this; }
        }

        public override USpkComputableType Type
        {
            get { return USpkComputableType.Generic; }
        }

        public void Init()
        {
            ForceCreate = false;
            VarScope = USpkVarScope.Local;
            ArrValue = null;
            OpType = UOperationType.Eq;
            // Any scope word other than "my" or "global" leaves VarScope at Local, as set above.
            if (Scope is USpkToken)
            {
                var token = Scope as USpkToken;
                string scope = token.Value.ToLower();
                switch (scope)
                {
                    case "my":
                        VarScope = USpkVarScope.Local;
                        break;
                    case "global":
                        VarScope = USpkVarScope.Global;
                        break;
                }
                ArgString = USpkTokenUtils.ParamsToString(Args);
            }
        }

        public override void Execute(UStack stack)
        {
            UAv arr = null;
            // An Array is used directly. An Object becomes an array through its iterator if it is
            // one, otherwise through an Array cast if it supports one. Any other type, or a failed
            // conversion, leaves arr null, so an empty array is used and every positional target
            // lacks an element.
            if (ArrValue != null)
            {
                switch (ArrValue.Type)
                {
                    case USvType.Array:
                        arr = ArrValue.GetArray();
                        break;
                    case USvType.Object:
                        var iiter = ArrValue.GetObject<IUIterator>();
                        if (iiter != null && iiter.IsIterator())
                        {
                            arr = iiter.IteratorToArray(true, true);
                        }
                        else
                        {
                            var icast = ArrValue.GetObject<IUCastable>();
                            if (icast != null && icast.IsCastable(UCastType.Array))
                            {
                                arr = (UAv) icast.CastTo(UCastType.Array);
                            }
                        }
                        break;
                }
            }
            if(arr == null)
            {
                arr = new UAv();
            }
            // Values are copied into a positional array in the hash's enumeration order, so
            // targets can be matched by index; keys are dropped here and only '@' targets use
            // them, through arr.
            USv[] arg = new USv[arr.Count];
            int index = 0;
            foreach (var p in arr.GetHash())
            {
                arg[index] = p.Value;
                index++;
            }
            // index points at the next positional element and advances once per target at the end
            // of the loop.
            index = 0;
            foreach(var x in Args.Computables)
            {
                if(x is USpkSv)
                {
                    var xsv = x as USpkSv;
                    var arsv = index < arg.Length ? arg[index] : null;
                    // A bare variable with no matching element gets a fresh empty value and raises
                    // no error.
                    SetTheSv(VarScope, xsv.ValueLower, arsv ?? new USv(), stack);
                }
                else if(x is USpkParam)
                {
                    var param = x as USpkParam;
                    // '&' and '*' select the reference branches; '@' is checked only when neither
                    // of them is present.
                    bool refch = param.Flags.IndexOf('&') >= 0;
                    bool arrch = param.Flags.IndexOf('*') >= 0;
                    bool keych = param.Flags.IndexOf('@') >= 0;
                    // '*' alone binds the element's GetRealSv result by reference. In this branch
                    // and the other non-'@' branches, when HasDefault is set, the default
                    // expression's value is used in place of the element.
                    if (!refch && arrch)
                    {
                        USv arsv = index < arg.Length ? arg[index].GetRealSv() : null;
                        USv sv = param.HasDefault ? param.ExprDefault.GetSv(stack) : arsv;
                        if (sv != null)
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, sv, stack, true);
                        }
                        else
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, new USv(), stack, true);
                            // On a missing element the variable is still bound to an empty value
                            // before the error is raised, so it exists afterwards.
                            stack.Handler.ThrowException(UError.ObjectNull, "List() array object does not have an element to supply the *");
                        }
                    }
                    else if (refch && !arrch)
                    {
                        USv arsv = index < arg.Length ? arg[index] : null;
                        USv sv = param.HasDefault ? param.ExprDefault.GetSv(stack) : arsv;
                        if (sv != null)
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, sv, stack, true);
                        }
                        else
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, new USv(), stack, true);
                            stack.Handler.ThrowException(UError.ObjectNull, "List() array object does not have an element to supply the &");
                        }
                    }
                    else if (refch && arrch)
                    {
                        USv arsv = index < arg.Length ? arg[index].GetRealSv() : null;
                        USv sv = param.HasDefault ? param.ExprDefault.GetSv(stack) : arsv;
                        if (sv != null)
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, sv, stack, true);
                        }
                        else
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, new USv(), stack, true);
                            stack.Handler.ThrowException(UError.ObjectNull, "List() array object does not have an element to supply the *&");
                        }
                    }
                    else if(keych)
                    {
                        // '@' consumes no positional slot because this decrement cancels the
                        // increment at the end of the loop. For example, with targets ($a, @b, $c)
                        // and values [10, 20], $a gets 10, @b is looked up by key, and $c gets 20.
                        index--;
                        if (!param.HasDefault)
                        {
                            // The key lookup uses ValueOrig, the name as written, while the
                            // variable is created under ValueLower.
                            if (arr.KeyExists(param.Sv.ValueOrig))
                            {
                                var data = arr.Get(param.Sv.ValueOrig);
                                SetTheSv(VarScope, param.Sv.ValueLower, data, stack, true);
                            }
                            else
                            {
                                SetTheSv(VarScope, param.Sv.ValueLower, new USv(), stack, true);
                                stack.Handler.ThrowException(UError.ObjectNull, "List() array object does not have an element to supply the @");
                            }
                        }
                        else
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, new USv(), stack, true);
                            stack.Handler.ThrowException(UError.ObjectNull, "List() array the @ includes a default = when it should not");
                        }
                    }
                    else
                    {
                        USv arsv = index < arg.Length ? arg[index] : null;
                        USv sv = param.HasDefault ? param.ExprDefault.GetSv(stack) : arsv;
                        if (sv != null)
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, sv, stack);
                        }
                        else
                        {
                            SetTheSv(VarScope, param.Sv.ValueLower, new USv(), stack, true);
                            stack.Handler.ThrowException(UError.ObjectNull, "List() array object does not have an element to supply itself");
                        }
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Rules are checked in this order: reference binding first, then a non-Eq operator, then
        /// ForceCreate, then overwriting an existing variable or creating a new one.
        /// </summary>
        private void SetTheSv(USpkVarScope scope, string key, USv value, UStack stack, bool isRef = false)
        {
            if (isRef)
            {
                UVariableTable.SetSvRef(scope, key, value, stack);
                return;
            }
            if (OpType != UOperationType.Eq)
            {
                UVariableTable.SetSv(scope, key, value, OpType, stack);
                return;
            }
            if (ForceCreate)
            {
                UVariableTable.SetSv(scope, key, value, UOperationType.Eq, stack);
                return;
            }
            // Writing the new value into the existing one in place keeps every other reference to
            // that variable pointing at the new content.
            if (UVariableTable.Exists(scope, key, stack))
            {
                var sv = UVariableTable.GetSv(scope, key, stack);
                sv.SetValueSv(value);
            }
            else
            {
                UVariableTable.SetSv(scope, key, value, UOperationType.Eq, stack);
            }
        }

        /// <summary>
        /// Returning true makes the assignment hand its value to HandleAssign.
        /// </summary>
        public bool HandlesOpAssign()
        {
            return true;
        }

        public void HandleAssign(UOperationType op, USv value, UStack stack)
        {
            var v = VarScope;
            switch (VarScope)
            {
                // None is treated as Local for this run; the saved scope in v is restored at the
                // end.
                case USpkVarScope.None:
                    VarScope = USpkVarScope.Local;
                    break;
            }
            ArrValue = value;
            var lop = OpType;
            OpType = op;
            Execute(stack);
            OpType = lop;
            ArrValue = null;
            VarScope = v;
        }

        public override void Serialize(UByteBuffer stream)
        {
            // Scope is written before Args, and Unserialize reads them back in that same order.
            stream.AppendPBinaryN(Scope.ToBinary());
            Args.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {

            Scope = FromBinary(stream.ReadPBinaryN());
            Args.Unserialize(stream);
            // VarScope and ArgString are not serialized, so Init recomputes them from the restored
            // Scope and Args.
            Init();
        }
    }
}
