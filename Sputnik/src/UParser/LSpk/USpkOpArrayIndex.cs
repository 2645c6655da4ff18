/*
 * Evaluates a bracket suffix on a value: a single index reads one byte, character, object slot or
 * array element, while ranges or several indexes build a new array of copies. Init decides between
 * the two modes from the index list and whether its lone entry is a from-end marker. For objects,
 * GetSv tries index accessors, then index overloads, then script-level __get/__getfromend
 * functions, and only then array accessors. When AllowCreation has been called down the chain,
 * missing arrays and keys are created on the fly. ParentList and ParentString keep the container
 * and key last used by the array path.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;
using LumenWorks.Framework.IO.Csv;
using System.Globalization;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpArrayIndex : USpkComputable
    {
		/// <summary>
		/// Array means one plain or from-end index; Splice means a range or several indexes.
		/// </summary>
		public enum USpkBracketType {
			Array,
			Splice
		};
		
        public USpkComputable Value;
		public USpkComputableList ComputableList;
		/// <summary>
		/// Set only through AllowCreation; when false, a missing array or key yields null instead
		/// of creating it.
		/// </summary>
		public bool IsCreationAllowed;

		public USpkBracketType BracketType;
		public bool FromEnd;
		
		/// <summary>
		/// Container the array path last indexed, or null; overwritten on every array-path
		/// evaluation.
		/// </summary>
		public UAv ParentList;
		/// <summary>
		/// String key the array path last looked up, after any from-end conversion.
		/// </summary>
		public string ParentString;
		
        [Rule("<Op Pointer> ::= <Op Pointer> ~'[' <Expressions> ~']'")]
        public USpkOpArrayIndex(USpkComputable value, USpkComputable pars)
        {
            Value = value;
			ComputableList = USpkComputableList.Parse(pars);

            Init();
        }

        public USpkOpArrayIndex()
        {
            Value = null;
            ComputableList = new USpkComputableList();
			
			Init();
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
        
        /// <summary>
        /// Mode examples: [^2] gives Array with FromEnd, [3] gives Array, [1..3] gives Splice,
        /// [1,2] gives Splice, and an empty list also gives Splice, which yields an empty array.
        /// </summary>
        public void Init() {
			FromEnd = false;
			
			if (ComputableList.Count == 1 && ComputableList.Computables[0] is USpkOpArrayIndexFromEnd) {
				BracketType = USpkBracketType.Array;
				FromEnd = true;
			} else if (ComputableList.Count == 1 && !(ComputableList.Computables[0] is USpkOpRange)) {
				BracketType = USpkBracketType.Array;
			} else {
				BracketType = USpkBracketType.Splice;
			}
			
			ParentList = null;
			ParentString = "";
			
			IsCreationAllowed = false;
		}
		
		/// <summary>
		/// Walks down nested indexers, so in a[1][2] the inner a[1] may also create its missing
		/// array or element.
		/// </summary>
		public void AllowCreation() {
			IsCreationAllowed = true;
			
			var aix = Value as USpkOpArrayIndex;
			if (aix == null) return;
			aix.AllowCreation();
		}
		
		public USv GetSv(UStack stack)
        {
			var ret = new USv();
			switch (BracketType) {
				case USpkBracketType.Array:
					var arrsv = Value.GetSv(stack);
					var idxsv = ComputableList.Count > 0 ? ComputableList.Computables[0].GetSv(stack) : new USv();
					var isnumeric = idxsv.IsNumericCapable();
					
					switch (arrsv.Type) {
						case USvType.Binary:
							var binary = arrsv.ToBinary().Data;
							// From-end index example: ^1 on a 5-byte binary gives 5 - 1 = 4, the
							// last byte; ^0 gives 5, which is out of range and yields null.
							int index = (int)idxsv;
							
							if (FromEnd) {
								index = binary.Length - index;
							}
							
							if (index >= 0 && index < binary.Length) {
								ret.SetValueInt64(binary[index]);
							} else {
								ret.SetValueNull();
							}
							
							return ret;
						
						// Order of checks: index accessor, index overload, then a class that
						// provides __get or __getfromend. If none applies, the break lets the
						// array-accessor lookup below handle the object.
						case USvType.Object:
							var iox = arrsv.GetObject<IUIndexAccessor>();
							
							if (iox != null && iox.HasIndexAccessor()) {
								if (FromEnd) {
									ret.SetValueSv(iox.GetIndexFromEnd(idxsv.ToInt32()));
								} else {
									ret.SetValueSv(iox.GetIndex(idxsv.ToInt32()));
								}
								
								return ret;
							}
							
							var oio = arrsv.GetObject<IUOverloadsIndex>();
							
							if (oio != null && oio.OverloadsIndex()) {
								return oio[idxsv];
							}
							
							var cio = arrsv.GetObject<IUClass>();
							var fpo = arrsv.GetObject<IUFunctionProvider>();
							
							if (cio != null && cio.IsClass() && fpo != null && fpo.IsFunctionProvider()) {
								var funsv = fpo.ProviderGetFunction(FromEnd ? "__getfromend" : "__get");
								
								if (funsv != null) {
									var sstack = cio.GetStack();
									USv retsv;
									
									// The index value is passed as the only argument and the
									// callee's return variable is taken from the caller's stack.
									using (USpkComputableList lst = new USpkComputableList()) {
										lst.Add(new USpkSvLink(idxsv));
			
										sstack.Spk.CallFunction(funsv,lst,sstack,stack);
										retsv = stack.GetRetVar();
									}
									
									return retsv;
								}
							}
						break;
					}
					
					if (arrsv.Type == USvType.String) {
						var str = arrsv.ToString();
						
						// Out-of-range string indexes yield the '\0' character, whereas
						// out-of-range binary indexes yield null.
						if (isnumeric && arrsv.Type != USvType.Array && arrsv.Type != USvType.Object && arrsv.Type != USvType.Null) {
							int index = (int)idxsv;
							
							if (FromEnd) {
								index = str.Length - index;
							}
							
							if (index >= 0 && index < str.Length) {
								ret.SetValueChar(str[index]);
							} else {
								ret.SetValueChar('\0');
							}
							
							return ret;
						}
					}
					
					var arr = arrsv.Type == USvType.Array ? arrsv.GetArray() : null;
					
					if (arr == null && arrsv.Type == USvType.Object) {
						var ao = arrsv.GetObject<IUArrayAccessor>();
						
						if (ao != null && ao.HasArrayAccessor()) {
							arr = ao.AccessArray();
						}
					}
					
					ParentList = arr;
					
					// With creation allowed, the evaluated value itself is turned into an array;
					// ParentList was already assigned and stays null in this case.
					if (arr == null) {
						if (!IsCreationAllowed) {
							ret.SetValueNull();
							return ret;
						}
						
						arrsv.SetValueArray();
						arr = arrsv.GetArray();
					}
					
					// From-end integer keys count from the element count: with 3 elements, ^1
					// becomes key "2". Non-integer indexes use their plain string form even when
					// FromEnd is set.
					string key = (FromEnd && idxsv.IsIntegerCapable()) ? (arr.Count - idxsv.ToInt32()).ToString() : idxsv.ToString();
					
					ParentString = key;
					
					USv sv = arr.KeyExists(key) ? arr.Get(key) : null;
					
					if (sv == null) {
						if (!IsCreationAllowed) {
							ret.SetValueNull();
							return ret;
						}
						
						// After storing a fresh empty value, the key is read back so that sv is
						// whatever instance the array now holds.
						arr.Set(key,new USv());
						sv = arr.KeyExists(key) ? arr.Get(key) : null;
						
						if (sv == null) {
							ret.SetValueNull();
							return ret;
						}
					}
					
					// The array path returns the element obtained from the array rather than a
					// clone; the splice path below clones everything.
					return arrsv = sv;
				
				case USpkBracketType.Splice:
					USv lsv = Value.GetSv(stack);
					ret.SetValueArray();
					
					UAv rar = ret.GetArray();
					rar.Clear(false);
					
					// A non-array source gives an empty array, not null.
					if (lsv.Type != USvType.Array) {
						return ret;
					}
					
					UAv lar = lsv.GetArray();
					
					for (int offset = 0; offset < ComputableList.Count; offset++) {
						if (ComputableList[offset] is USpkOpRange) {
							var rng = ComputableList[offset] as USpkOpRange;
							
							// Numeric and character ranges are walked inclusively in either
							// direction: 3..1 looks up keys "3", "2", "1" in that order, and equal
							// bounds look up one key. Missing keys are skipped.
							if (rng.Range.IsPatternUsingNum) {
								switch (rng.Range.OpType) {
									case URange.URangeType.Number:	
										if (rng.Range.BeginNum < rng.Range.EndNum) {
											for (long i=rng.Range.BeginNum;i<=rng.Range.EndNum;i++) {
												string istr = i.ToString(CultureInfo.InvariantCulture);
												
												if (lar.KeyExists(istr)) {
													USv bsv = lar.Get(istr);
													rar.Push(bsv.Clone());
												}
											}
											
											continue;
										}
										
										if (rng.Range.BeginNum > rng.Range.EndNum) {
											for (long i=rng.Range.BeginNum;i>=rng.Range.EndNum;i--) {
												string istr = i.ToString(CultureInfo.InvariantCulture);
												
												if (lar.KeyExists(istr)) {
													USv bsv = lar.Get(istr);
													rar.Push(bsv.Clone());
												}
											}
											
											continue;
										}
										
										string pstr = rng.Range.BeginNum.ToString(CultureInfo.InvariantCulture);
										
										if (lar.KeyExists(pstr)) {
											USv bsv = lar.Get(pstr);
											rar.Push(bsv.Clone());
										}
										
										continue;
									
									case URange.URangeType.Alpha:
										if (rng.Range.BeginChar < rng.Range.EndChar) {
											for (char i=rng.Range.BeginChar;i<=rng.Range.EndChar;i++) {
												string istr = i.ToString(CultureInfo.InvariantCulture);
												
												if (lar.KeyExists(istr)) {
													USv bsv = lar.Get(istr);
													rar.Push(bsv.Clone());
												}
											}
											
											continue;
										}
										
										if (rng.Range.BeginChar > rng.Range.EndChar) {
											for (char i=rng.Range.BeginChar;i>=rng.Range.EndChar;i--) {
												string istr = i.ToString(CultureInfo.InvariantCulture);
												
												if (lar.KeyExists(istr)) {
													USv bsv = lar.Get(istr);
													rar.Push(bsv.Clone());
												}
											}
											
											continue;
										}
										
										string qstr = rng.Range.BeginChar.ToString(CultureInfo.InvariantCulture);
										
										if (lar.KeyExists(qstr)) {
											USv bsv = lar.Get(qstr);
											rar.Push(bsv.Clone());
										}
										
										continue;
									
									// Any other pattern type adds nothing for this entry.
									default:
										continue;
								}
							}
							
							// Ranges without a numeric pattern are expanded by the range itself,
							// and each produced value is used as a key.
							var arrslice = rng.Range.GetSvArray(stack).GetArray();
							
							foreach(var kvp in arrslice.GetHash()) {
								string idx = kvp.Value.ToString();
								
								if (lar.KeyExists(idx)) {
									USv bsv = lar.Get(idx);
									rar.Push(bsv.Clone());
								}
							}
						} else {
							// A plain index entry is looked up by its string form and a clone of
							// the element is appended.
							USv isv = ComputableList[offset].GetSv(stack);
							rar.Push(lar.Get(isv.ToString()).Clone());
						}
					}
					
					return ret;
			}
			
			return ret;
		}

        public override void Execute(UStack stack)
        {
			stack.SetRetVar(GetSv(stack));
        }

        public override void Serialize(UByteBuffer stream)
        {
			// Writes Value, then the index list; Unserialize reads them back in the same order.
			stream.AppendPBinaryN(Value.ToBinary());
			ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
			Value = (USpkComputable)FromBinary(stream.ReadPBinaryN());
			ComputableList.Unserialize(stream);
			
			// Mode and from-end flag are not serialized, so they are rebuilt from the restored
			// list.
			Init();
        }
    }
}
