/*
 * Defines the syntax-tree nodes for several script operators: member access with '->' and '?->',
 * the '~~' family of type checks, typed reads and writes through a pointer with '[]:', function
 * references with '&name' and '&class:func', and the 'file' and 'dir' conversions. Each node is
 * built by the grammar-rule constructor named in its Rule attributes. Execute evaluates child
 * nodes against a UStack and puts the result in the stack's return variable. Serialize writes each
 * node's children in a fixed order that Unserialize reads back, and nodes with derived fields
 * rebuild them after reading, through Init or from stored flags. The pointer node also serves as
 * an assignment target through IUOpAssignHandler.
 */
using System;
using Sputnik.BSNParser.Semantic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.BSNParser.Parser;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LUtils;
using Sputnik.LMarshal;
using System.Reflection.Emit;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Policy;
using Encoding = System.Text.Encoding;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;

namespace Sputnik.UParser.LSpk
{
    //<Op Pointer> ::= <Op Pointer> '->' <Value>
    //<Op Pointer> ::= <Op Pointer> '?->' <Value>
    /// <summary>Handles class accessors.</summary>
    public class USpkOpClassAccessor : USpkComputable
    {
        /// <summary>
        /// Object expression on the left of the arrow. It is evaluated on the caller's stack at the
        /// start of each Execute.
        /// </summary>
        public USpkComputable VExpr;
        /// <summary>
        /// Right side of the arrow. A USpkCall is treated as a method call; any other node is
        /// treated as a member read.
        /// </summary>
        public USpkComputable VValue;
        /// <summary>
        /// The arrow token itself. Init reads its text to set AllowNulls.
        /// </summary>
        public USpkToken VType;
        /// <summary>
        /// True only for '?-&gt;'. When set, every failed lookup resets the return value and
        /// returns quietly instead of raising an ObjectNull error.
        /// </summary>
        public bool AllowNulls;

        /// <summary>
        /// One-entry cache for the class-object call path. CachedFunction is reused only while the
        /// target's class id equals CachedClassId. For example, calling a-&gt;foo() in a loop over
        /// objects that share a class id looks up foo once and then reuses it.
        /// </summary>
        public ulong CachedClassId;
        public IUFunction CachedFunction;

        [Rule("<Op Pointer> ::= <Op Pointer> '->' <Value>")]
        [Rule("<Op Pointer> ::= <Op Pointer> '?->' <Value>")]
        public USpkOpClassAccessor(USpkComputable expr, USpkToken type, USpkComputable value)
        {
            VExpr = expr;
            VValue = value;
            VType = type;
            Init();
        }

        /// <summary>
        /// Used before Unserialize. AllowNulls and the cache keep their defaults until Unserialize
        /// calls Init.
        /// </summary>
        public USpkOpClassAccessor()
        {
            VExpr = null;
            VValue = null;
            VType = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// Derives AllowNulls and empties the cache. Unserialize also calls it, so a freshly read
        /// node never reuses a function resolved for another class.
        /// </summary>
        public void Init()
        {
            AllowNulls = VType.Value == "?->";
            CachedClassId = 0;
            CachedFunction = null;
        }

        /// <summary>
        /// The left value takes one of two routes. A UDynamic object goes through InvokeMethod or
        /// InvokeGet. Anything else must be a class that is also a function provider, and the call
        /// is resolved through the cache or through '__call'. Every failure resets the return value
        /// before it either returns or raises an error.
        /// </summary>
        public override void Execute(UStack stack)
        {
            USv v = VExpr.GetSv(stack);
            // If evaluating the left side raised a script exception, the node stops here with an
            // empty return value, so a half-built result is never used.
            v = v.GetRealSv();
            if (stack.Handler.ExceptionTriggered)
            {
                stack.ResetRetVar();
                return;
            }

            UDynamic dObj = v.GetObject<UDynamic>();
            if (dObj != null)
            {
                // The variable is set to null, but dObj still holds the object, so the dynamic
                // branch below is still taken.
                if (dObj.Error) {
                    v.SetValueNull();
                }
            }

            if (dObj != null)
            {
                USpkCall vCheckFn = VValue as USpkCall;
                if (vCheckFn != null)
                {
                    string s_fname = vCheckFn.Id.GetValueOrig();
                    // Arguments are evaluated left to right on the caller's stack and converted to
                    // plain objects for the dynamic call.
                    object[] args = new object[vCheckFn.ComputableList.Count];
                    for (int i = 0; i < vCheckFn.ComputableList.Count; i++) {
                        args[i] = vCheckFn.ComputableList[i].GetSv(stack).ToObject();
                    }

                    // 'failed' decides the outcome when no valid result comes back. If it is
                    // false, execution falls through to the end with the return value reset and no
                    // exception.
                    UDynamic result = dObj.InvokeMethod(out bool failed, s_fname, args); //this is dynamic
                    if (result != null && result.IsValid())
                    {
                        stack.SetRetVar(result, true);
                        return;
                    }
                    // This reset happens before 'failed' is checked, so an invalid result that did
                    // not fail still leaves the return value empty.
                    stack.ResetRetVar();

                    if (failed)
                    {
                        // With '?->', a method that cannot be found yields an empty result instead
                        // of an error.
                        if (AllowNulls) return;
                        stack.Handler.ThrowException(UError.ObjectNull, "Cannot find function '%s' on the obj", s_fname);
                        return;
                    }
                } else {
                    // Only a plain scoped variable on the right is read as a property, using its
                    // original-case name. Any other right-hand form falls through to the error
                    // below.
                    if (VValue is USpkSvScope) {
                        USpkSvScope vVal = VValue as USpkSvScope;
                        if (vVal != null)
                        {
                            UDynamic result = dObj.InvokeGet(vVal.Sv.ValueOrig); //this is dynamic
                            if (result != null && result.IsValid())
                            {
                                stack.SetRetVar(result, true);
                                return;
                            }
                        }
                    }
                    stack.ResetRetVar();

                    // The read failed or the right-hand form was not supported. '?->' suppresses
                    // the error in both cases.
                    if (AllowNulls) return;
                    stack.Handler.ThrowException(UError.ObjectNull, "Cannot get variable from obj");
                    return;
                }
            } else
            {
                // Non-dynamic path. The value must hold a class object, or the access fails.
                IUClass vClass = v.GetObject<IUClass>();
                if (vClass == null || !vClass.IsClass())
                {
                    stack.ResetRetVar();

                    if (AllowNulls) return;
                    stack.Handler.ThrowException(UError.ObjectNull, "Variable does not contain a class");
                    return;
                }

                // A class that cannot supply functions by name cannot serve '->', even for a
                // member read.
                IUFunctionProvider vFN = vClass as IUFunctionProvider;
                if (vFN == null || !vFN.IsFunctionProvider())
                {
                    stack.ResetRetVar();

                    if (AllowNulls) return;
                    stack.Handler.ThrowException(UError.ObjectNull, "Variable does not contain a class that supports functions!");
                    return;
                }

                // The object's own stack. Member reads are evaluated on it, and it is passed as
                // the callee stack for method calls.
                UStack vStack = vClass.GetStack();

                USpkCall vCName = VValue as USpkCall;
                if (vCName != null)
                {
                    // Cache hit: the same class id was seen before and its function was found, so
                    // the name lookup is skipped.
                    if (CachedFunction != null && CachedClassId == vClass.GetClassId())
                    {
                        vStack.Spk.CallFunction(CachedFunction, vCName.ComputableList, vStack, stack);
                    }
                    else
                    {
                        // The class id is stored before the lookup. If the lookup fails,
                        // CachedFunction stays null, so the next call looks the name up again.
                        CachedClassId = vClass.GetClassId();
                        CachedFunction = vFN.ProviderGetFunction(vCName.FName);
                        if (CachedFunction == null)
                        {
                            stack.ResetRetVar();

                            // With '?->', a missing method returns immediately, before the
                            // '__call' fallback is tried.
                            if (AllowNulls) return;
                            // Fallback for unknown methods. For example, obj->Foo(1, 2) on a class
                            // without Foo but with __call runs __call("foo", 1, 2): the lowercased
                            // name is placed first. The cloned list is disposed after the call and
                            // the node's own argument list is left unchanged.
                            IUFunction vCall = vFN.ProviderGetFunction("__call");
                            if (vCall != null)
                            {
                                using (USpkComputableList argList = vCName.ComputableList.Clone())
                                {
                                    USpkStaticStringLiteral fNameLit = new USpkStaticStringLiteral(vCName.FName.ToLower(), true);
                                    argList.Insert(0, fNameLit);
                                    vStack.Spk.CallFunction(vCall, argList, vStack, stack);
                                }
                            }
                            else
                            {
                                stack.Handler.ThrowException(UError.ObjectNull, "Class '%s' does not have a function called '%s'", vClass.GetClassName(), vCName.FName);
                                return;
                            }
                            
                        }
                        else
                        {
                            vStack.Spk.CallFunction(CachedFunction, vCName.ComputableList, vStack, stack);
                        }
                    }
                }
                else
                {
                    // Member reads are evaluated on the object's stack, so a variable name
                    // resolves inside the object rather than in the caller's scope.
                    USv fn = VValue.GetSv(vStack);
                    stack.SetRetVar(fn);
                }
            }
        }

        /// <summary>
        /// The write order VExpr, VValue, VType must match the read order in Unserialize.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VExpr.ToBinary());
            stream.AppendPBinaryN(VValue.ToBinary());
            stream.AppendPBinaryN(VType.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            VExpr = FromBinary(stream.ReadPBinaryN());
            VValue = FromBinary(stream.ReadPBinaryN());
            // Init recomputes AllowNulls from the restored token and clears any cached function.
            VType = FromBinary<USpkToken>(stream.ReadPBinaryN());
            Init();
        }
    }

    //<Op Compare> ::= <Op Compare> '~~' Identifier
    //<Op Compare> ::= <Op Compare> '~~~' Identifier
    //<Op Compare> ::= <Op Compare> '!~~' Identifier
    //<Op Compare> ::= <Op Compare> '!~' Identifier
    /// <summary>Handles type comparison via ~~ !~ etc.</summary>
    public class USpkOpTypeCheck : USpkComputable
    {
        /// <summary>
        /// VLeft is the value being tested, VType is the type name after the operator, and VSymType
        /// is the operator token.
        /// </summary>
        public USpkComputable VLeft;
        public USpkIdentifier VType;
        public USpkToken VSymType;

        /// <summary>
        /// Both flags are derived in Init from the operator text.
        /// </summary>
        public bool Positive;
        public bool Strict;

        /// <summary>
        /// OnTrue and OnFalse map the assignability result onto the returned boolean, swapping it
        /// for the negated operators.
        /// </summary>
        public bool OnTrue;
        public bool OnFalse;

        [Rule("<Op Compare> ::= <Op Compare> '~~' Identifier")]
        [Rule("<Op Compare> ::= <Op Compare> '~~~' Identifier")]
        [Rule("<Op Compare> ::= <Op Compare> '!~~' Identifier")]
        [Rule("<Op Compare> ::= <Op Compare> '!~' Identifier")]
        public USpkOpTypeCheck(USpkComputable left, USpkToken symType, USpkIdentifier type)
        {
            VLeft = left;
            VSymType = symType;
            VType = type;
            Init();
        }

        public USpkOpTypeCheck()
        {
            VLeft = null;
            VSymType = null;
            VType = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// The operator text must be non-empty, since its first character is read. Worked cases:
        /// '~~' gives Positive true and Strict false; '~~~' gives Positive true and Strict true;
        /// '!~~' gives Positive false and Strict true; '!~' gives Positive false and Strict false.
        /// </summary>
        public void Init()
        {
            Positive = VSymType.Value[0] != '!';
            Strict = VSymType.Value.Length == 3;

            if (Positive)
            {
                OnTrue = true;
                OnFalse = false;
            }
            else
            {
                OnTrue = false;
                OnFalse = true;
            }
        }

        public override void Execute(UStack stack)
        {
            USv vVar = VLeft.GetSv(stack);

            // Both the lowercased and the original-case type names are passed, along with the
            // Strict flag chosen by the operator length.
            bool isTrue = UTypeUtils.IsTypeAssignableFrom(vVar, VType.ValueLower, VType.ValueOrig, Strict);

            // For '!~', a value that does match the type returns false.
            stack.SetRetVar(isTrue ? OnTrue : OnFalse);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VLeft.ToBinary());
            stream.AppendPBinaryN(VSymType.ToBinary());
            stream.AppendPBinaryN(VType.ToBinary());
        }

        /// <summary>
        /// The read order must match Serialize. Init then rebuilds the Positive, Strict, OnTrue and
        /// OnFalse flags from the restored token.
        /// </summary>
        public override void Unserialize(UByteBuffer stream)
        {
            VLeft = FromBinary(stream.ReadPBinaryN());
            VSymType = FromBinary<USpkToken>(stream.ReadPBinaryN());
            VType = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            Init();
        }
    }

    //<Op Pointer> ::= <Op Pointer> ~'[' <Expression> ']:' Identifier
    //<Op Pointer> ::= <Op Pointer> ~'[' <Expression> ']::' Identifier
    /// <summary>Gets or sets bytes or values to an IntPtr via []:i </summary>
    public class USpkOpIntPtrRw : USpkComputable, IUOpAssignHandler
    {
        /// <summary>
        /// Var is the pointer expression and Expr is the index expression. VarType is the element
        /// type chosen by the suffix letter. Unicode is set only for 'C'. TrueIndex is set for
        /// ']::', where the index is used as a raw byte offset instead of being scaled by the
        /// element size.
        /// </summary>
        public USpkComputable Var;
        public USpkComputable Expr;
        public UCastType VarType;
        public bool Unicode;
        public bool TrueIndex;

        [Rule("<Op Pointer> ::= <Op Pointer> ~'[' <Expression> ']:' Identifier")]
        [Rule("<Op Pointer> ::= <Op Pointer> ~'[' <Expression> ']::' Identifier")]
        public USpkOpIntPtrRw(USpkComputable value, USpkComputable expr, USpkToken type, USpkIdentifier id)
        {
            TrueIndex = type.Value == "]::";
            Var = value;
            Expr = expr;
            Unicode = false;

            // Lowercase letters select signed types and uppercase letters select their unsigned
            // pair. 'c' and 'C' both select Char and differ only in the Unicode flag. 'f', 'd',
            // 't' and 'T' select Float, Double, IntPtr and UIntPtr. Any other letter raises a
            // parse exception.
            switch (id.ValueOrig)
            {
                case "c":
                    VarType = UCastType.Char;
                    break;
                case "C":
                    VarType = UCastType.Char;
                    Unicode = true;
                    break;
                case "b":
                    VarType = UCastType.SByte;
                    break;
                case "B":
                    VarType = UCastType.Byte;
                    break;
                case "s":
                    VarType = UCastType.Int16;
                    break;
                case "i":
                    VarType = UCastType.Int32;
                    break;
                case "l":
                    VarType = UCastType.Int64;
                    break;
                case "S":
                    VarType = UCastType.UInt16;
                    break;
                case "I":
                    VarType = UCastType.UInt32;
                    break;
                case "L":
                    VarType = UCastType.UInt64;
                    break;
                case "f":
                    VarType = UCastType.Float;
                    break;
                case "d":
                    VarType = UCastType.Double;
                    break;
                case "t":
                    VarType = UCastType.IntPtr;
                    break;
                case "T":
                    VarType = UCastType.UIntPtr;
                    break;
                default:
                    UParserInfo.Spk.ThrowParseException("Type '" + id.GetValue() + "' is invalid for the []:");
                    break;
            }
        }

        /// <summary>
        /// Used before Unserialize, which restores every field from the stream.
        /// </summary>
        public USpkOpIntPtrRw()
        {
            Unicode = false;
            TrueIndex = false;
            VarType = UCastType.Null;
            Var = null;
            Expr = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// Evaluates the pointer first and then the index. A value that is neither IntPtr nor
        /// UIntPtr gives an empty USv. The index is scaled by GetIndex before the read.
        /// </summary>
        public USv GetOur(UStack stack)
        {
            USv vVar = Var.GetSv(stack);
            USv iIndex = Expr.GetSv(stack);

            if (vVar.Type != USvType.IntPtr && vVar.Type != USvType.UIntPtr) {
                return new USv();
            }
                

            IntPtr ptr = vVar.ToIntPtr();
            int idx = (int)iIndex;
            int tempIdx = GetIndex(idx);

            return GetValue(ptr, tempIdx);
        }

        /// <summary>
        /// Returns false without writing when the pointer is zero or VarType is not one of the
        /// listed types. Otherwise it writes at the byte offset 'index' and returns true.
        /// </summary>
        public bool SetValue(IntPtr ptr, int index, USv value)
        {
            if (ptr == IntPtr.Zero)
            {
                return false;
            }

            switch (VarType)
            {
                case UCastType.Char:
                    if (Unicode)
                    {
                        UMarshalHelper.WriteUInt16(ptr, (UInt16)value.ToChar(), index);
                    }
                    else
                    {
                        // The cast to byte keeps only the low 8 bits of the character, so an ASCII
                        // write stores one byte.
                        UMarshalHelper.WriteByte(ptr, (byte)value.ToChar(), index);
                    }
                    break;
                case UCastType.SByte:
                    UMarshalHelper.WriteSByte(ptr, value.ToSByte(), index);
                    break;
                case UCastType.Byte:
                    UMarshalHelper.WriteByte(ptr, value.ToByte(), index);
                    break;
                case UCastType.Int16:
                    UMarshalHelper.WriteInt16(ptr, value.ToInt16(), index);
                    break;
                case UCastType.Int32:
                    UMarshalHelper.WriteInt32(ptr, value.ToInt32(), index);
                    break;
                case UCastType.Int64:
                    UMarshalHelper.WriteInt64(ptr, value.ToInt64(), index);
                    break;
                case UCastType.UInt16:
                    UMarshalHelper.WriteUInt16(ptr, value.ToUInt16(), index);
                    break;
                case UCastType.UInt32:
                    UMarshalHelper.WriteUInt32(ptr, value.ToUInt32(), index);
                    break;
                case UCastType.UInt64:
                    UMarshalHelper.WriteUInt64(ptr, value.ToUInt64(), index);
                    break;
                case UCastType.Float:
                    UMarshalHelper.WriteFloat(ptr, value.ToFloat(), index);
                    break;
                case UCastType.Double:
                    UMarshalHelper.WriteDouble(ptr, value.ToDouble(), index);
                    break;
                case UCastType.IntPtr:
                    UMarshalHelper.WriteIntPtr(ptr, value.ToIntPtr(), index);
                    break;
                case UCastType.UIntPtr:
                    UMarshalHelper.WriteUIntPtr(ptr, value.ToUIntPtr(), index);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty USv for a zero pointer or an unlisted VarType. Signed integers are
        /// widened into an Int64 value and unsigned ones into a UInt64 value, while floats and
        /// pointers keep their own kinds.
        /// </summary>
        public USv GetValue(IntPtr ptr, int index)
        {
            USv value = new USv();

            if (ptr == IntPtr.Zero)
            {
                return value;
            }

            switch (VarType)
            {
                case UCastType.Char:
                    value.SetValueChar(Unicode ? UMarshalHelper.ReadChar(ptr, index) : UMarshalHelper.ReadCharAscii(ptr, index));
                    break;
                case UCastType.SByte:
                    value.SetValueInt64(UMarshalHelper.ReadSByte(ptr, index));
                    break;
                case UCastType.Byte:
                    value.SetValueUInt64(UMarshalHelper.ReadByte(ptr, index));
                    break;
                case UCastType.Int16:
                    value.SetValueInt64(UMarshalHelper.ReadInt16(ptr, index));
                    break;
                case UCastType.Int32:
                    value.SetValueInt64(UMarshalHelper.ReadInt32(ptr, index));
                    break;
                case UCastType.Int64:
                    value.SetValueInt64(UMarshalHelper.ReadInt64(ptr, index));
                    break;
                case UCastType.UInt16:
                    value.SetValueUInt64(UMarshalHelper.ReadUInt16(ptr, index));
                    break;
                case UCastType.UInt32:
                    value.SetValueUInt64(UMarshalHelper.ReadUInt32(ptr, index));
                    break;
                case UCastType.UInt64:
                    value.SetValueUInt64(UMarshalHelper.ReadUInt64(ptr, index));
                    break;
                case UCastType.Float:
                    value.SetValueFloat(UMarshalHelper.ReadFloat(ptr, index));
                    break;
                case UCastType.Double:
                    value.SetValueDouble(UMarshalHelper.ReadDouble(ptr, index));
                    break;
                case UCastType.IntPtr:
                    value.SetValueIntPtr(UMarshalHelper.ReadIntPtr(ptr, index));
                    break;
                case UCastType.UIntPtr:
                    value.SetValueUIntPtr(UMarshalHelper.ReadUIntPtr(ptr, index));
                    break;
            }

            return value;
        }

        /// <summary>
        /// Turns an element index into a byte offset. For example, with suffix 'i' the expression
        /// p[3]:i gives 3 * Int32Size, while p[3]::i gives 3. An unlisted VarType yields 0.
        /// </summary>
        public int GetIndex(int iIndex)
        {
            int index = 0;
            switch (VarType)
            {
                case UCastType.Char:
                    if (Unicode)
                    {
                        index = TrueIndex ? iIndex : iIndex * UMarshalHelper.UnicodeCharSize;
                    }
                    else
                    {
                        index = TrueIndex ? iIndex : iIndex * UMarshalHelper.AsciiCharSize;
                    }
                    break;
                case UCastType.SByte:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.ByteSize;
                    break;
                case UCastType.Byte:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.ByteSize;
                    break;
                case UCastType.Int16:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.Int16Size;
                    break;
                case UCastType.Int32:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.Int32Size;
                    break;
                case UCastType.Int64:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.Int64Size;
                    break;
                case UCastType.UInt16:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.UInt16Size;
                    break;
                case UCastType.UInt32:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.UInt32Size;
                    break;
                case UCastType.UInt64:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.UInt64Size;
                    break;
                case UCastType.Float:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.FloatSize;
                    break;
                case UCastType.Double:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.DoubleSize;
                    break;
                case UCastType.IntPtr:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.IntPtrSize;
                    break;
                case UCastType.UIntPtr:
                    index = TrueIndex ? iIndex : iIndex * UMarshalHelper.UIntPtrSize;
                    break;
            }

            return index;
        }

        /// <summary>
        /// Tells the assignment machinery that this node carries out both plain and compound
        /// assignments itself.
        /// </summary>
        public bool HandlesOpAssign()
        {
            return true;
        }

        /// <summary>
        /// Assigns through the pointer. A non-pointer target is ignored without any error. The
        /// pointer is evaluated before the index.
        /// </summary>
        public void HandleAssign(UOperationType op, USv value, UStack stack)
        {
            USv vVar = Var.GetSv(stack);
            USvType vType = vVar.Type;
            if (vType != USvType.IntPtr && vType != USvType.UIntPtr) {
                return;
            }
                

            int iIndex = Expr.GetSv(stack).ToInt32();

            IntPtr ptr = vVar.ToIntPtr();

            int index = GetIndex(iIndex);

            // A plain '=' writes the value directly, converted by the matching To* call inside
            // SetValue.
            if (op == UOperationType.Eq)
            {
                SetValue(ptr, index, value);
            }
            else
            {
                // Compound assignment is a read-modify-write. For example, p[2]:i += 5 reads the
                // int at offset 2 * Int32Size, adds 5, and writes the result back to the same
                // offset. Both operands are converted to VarType first. The right side is cloned
                // so that ChangeTo does not alter the caller's value.
                USv tempValue = GetValue(ptr, index);
                tempValue.ChangeTo(VarType);

                USv valueClone = value.Clone();
                valueClone.ChangeTo(VarType);
                USv.DoOperation(tempValue, valueClone, op);

                SetValue(ptr, index, tempValue);

                // Both temporaries are disposed after the result has been written back.
                tempValue.Dispose();
                valueClone.Dispose();
            }
        }

        public override void Execute(UStack stack)
        {
            stack.SetRetVar(GetOur(stack));
        }

        /// <summary>
        /// The flags and VarType are stored as single bytes ahead of the two child nodes. No Init
        /// step is needed, because all derived state is stored directly.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPack('C', Unicode ? 1 : 0);
            stream.AppendPack('C', TrueIndex ? 1 : 0);
            stream.AppendPack('C', (byte)VarType);
            stream.AppendPBinaryN(Var.ToBinary());
            stream.AppendPBinaryN(Expr.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Unicode = stream.ReadUnpack('C').ToByte() != 0;
            TrueIndex = stream.ReadUnpack('C').ToByte() != 0;
            // Must read in the same order Serialize wrote: Unicode, TrueIndex, VarType, then the
            // pointer and index nodes.
            VarType = (UCastType)stream.ReadUnpack('C').ToByte();
            Var = FromBinary(stream.ReadPBinaryN());
            Expr = FromBinary(stream.ReadPBinaryN());
        }
    }

    // <Op Unary> ::= ~'&' Identifier
    /// <summary>Returns a reference to a function via &func</summary>
    public class USpkOpRef : USpkComputable
    {
        /// <summary>
        /// Id is the identifier after '&amp;', and Name is its text cached by Init.
        /// </summary>
        public USpkIdentifier Id;
        public string Name;

        [Rule("<Op Unary> ::= ~'&' Identifier")]
        public USpkOpRef(USpkIdentifier id)
        {
            Id = id;
            Init();
        }

        public USpkOpRef()
        {
            Id = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        public void Init()
        {
            Name = Id.GetValue();
        }

        public override void Execute(UStack stack)
        {
            USv cls = UVariableTable.GetSvLocal("@this", stack);
            IUClass iUClass = cls.GetObject<IUClass>();
            if (iUClass != null && iUClass.IsClass())
            {
                IUFunctionProvider vFN = iUClass as IUFunctionProvider;
                if (vFN != null && vFN.IsFunctionProvider())
                {
                    IUFunction vMethod = vFN.ProviderGetFunction(Name);
                    if (vMethod != null)
                    {
                        stack.SetRetVar(new USv(new UOv(vMethod)));
                        return;
                    }
                }
            }

            IUFunction vFunc = stack.Spk.FindFunction(Name, stack);
            if (vFunc == null)
            {
                // The error is raised first and then the return value is reset, so the caller sees
                // an empty result.
                stack.Handler.ThrowException(UError.FunctionNotFound, "There is no function named '%s'", Name);
                stack.ResetRetVar();
                return;
            }

            stack.SetRetVar(new USv(new UOv(vFunc)));
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Id.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Id = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            // Name is rebuilt from the restored identifier.
            Init();
        }
    }

    // <Op Unary> ::= ~'&' Identifier ~':' Identifier
    /// <summary>Returns a class function reference to a function via &class:func</summary>
    public class USpkOpClsRef : USpkComputable
    {
        /// <summary>
        /// Identifiers for the class and the function, with their text cached in ClsName and
        /// FuncName by Init.
        /// </summary>
        public USpkIdentifier ClsId;
        public USpkIdentifier FuncId;
        public string ClsName;
        public string FuncName;

        [Rule("<Op Unary> ::= ~'&' Identifier ~':' Identifier")]
        public USpkOpClsRef(USpkIdentifier clsId, USpkIdentifier funcId)
        {
            ClsId = clsId;
            FuncId = funcId;
            Init();
        }

        public USpkOpClsRef()
        {
            ClsId = null;
            FuncId = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        public void Init()
        {
            ClsName = ClsId.GetValue();
            FuncName = FuncId.GetValue();
        }

        /// <summary>
        /// Looks up the class by name in the script's class list. A script-defined class
        /// (USpkClass) supplies the function from its FuncList. Any other class is asked through
        /// IUFunctionProvider. On success the function is returned wrapped in a UOv inside a USv.
        /// </summary>
        public override void Execute(UStack stack)
        {
            IUFunction iFN = null;

            bool exists = stack.Spk.ClassList.KeyExists(ClsName);
            if (!exists)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class named '%s'", ClsName);
                stack.ResetRetVar();
                return;
            }

            USv cls = stack.Spk.ClassList.Get(ClsName);
            USpkClass uClass = cls.GetObject<USpkClass>();
            if (uClass != null)
            {
                iFN = uClass.FuncList.Get(FuncName).GetObject<IUFunction>();
            }
            else
            {
                IUClass iUClass = cls.GetObject<IUClass>();
                IUFunctionProvider vFN = iUClass as IUFunctionProvider;
                // A class that is not a function provider leaves iFN null, which leads to the
                // not-found error below.
                if (vFN != null)
                {
                    iFN = vFN.ProviderGetFunction(FuncName);
                }
            }

            if (iFN == null)
            {
                stack.Handler.ThrowException(UError.FunctionNotFound, "There is no function named '%s' in the class '%s'", FuncName, ClsName);
                stack.ResetRetVar();
                return;
            }

            stack.SetRetVar(new USv(new UOv(iFN)));
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(ClsId.ToBinary());
            stream.AppendPBinaryN(FuncId.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            // Read order matches Serialize: class identifier, then function identifier. Init then
            // refreshes both cached names.
            ClsId = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            FuncId = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            Init();
        }
    }

    //<Op Unary> ::= ~file <Op Unary>
    /// <summary>Converts a path to a file ref</summary>
    public class USpkOpFile : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary> ::= ~file <Op Unary>")]
        public USpkOpFile(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpFile()
        {
            Expr = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// A value that already holds a live file reference is returned as a clone, so the result
        /// does not share the original reference. Any other value is converted to text and wrapped
        /// in a new UFileRef.
        /// </summary>
        public override void Execute(UStack stack)
        {
            USv a = Expr.GetSv(stack);

            UFileRef fileRef = a.GetFile();
            if (fileRef != null && !fileRef.IsDisposed)
            {
                stack.SetRetVar(fileRef.Clone(), true);
            } else
            {
                // Non-file values are used as a path string. A disposed file reference also takes
                // this route.
                string fPath = a.ToString();
                stack.SetRetVar(new UFileRef(fPath), true);
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Expr.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = FromBinary(stream.ReadPBinaryN());
        }
    }

    //<Op Unary> ::= ~dir <Op Unary>
    /// <summary>Converts a path to a directory ref</summary>
    public class USpkOpDirectory : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary> ::= ~dir <Op Unary>")]
        public USpkOpDirectory(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpDirectory()
        {
            Expr = null;
        }

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// Handles 'dir' in exactly the same way as the 'file' operator above and produces the same
        /// UFileRef type: a live reference is cloned, and anything else becomes a new UFileRef
        /// built from its text.
        /// </summary>
        public override void Execute(UStack stack)
        {
            USv a = Expr.GetSv(stack);

            UFileRef fileRef = a.GetFile();
            if (fileRef != null && !fileRef.IsDisposed)
            {
                stack.SetRetVar(fileRef.Clone(), true);
            }
            else
            {
                string fPath = a.ToString();
                stack.SetRetVar(new UFileRef(fPath), true);
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Expr.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            // Only the operand node is stored, since this node has no derived state.
            Expr = FromBinary(stream.ReadPBinaryN());
        }
    }
}
