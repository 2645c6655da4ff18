/*
 * Runs while and until loops, including the do-first form, against the interpreter stack. Execute
 * takes one of three paths. If the condition is a single regex match on an array, it walks each
 * element; if it is a single regex match on a scalar, it matches once; any other condition is
 * re-tested before each pass. All paths handle control flow the same way through stack.Handler,
 * where Break, Continue, Redo and Return flags set by the body are either consumed or passed
 * outward. The keyword token, condition and body are serialized in that order, and Init rebuilds
 * the flags that depend on them.
 */
using System;
using System.Collections.Generic;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk {
	public class USpkWhile : USpkComputable {
		public USpkToken VType;
		public USpkComputableList VCmp;
		public USpkComputableList VDecl;
		/// <summary>
		/// Init derives this from VType instead of reading it from the serialized data.
		/// </summary>
		public bool IsWhile = false; // else is until
		/// <summary>
		/// When set, the first pass of the body runs without being gated by the condition. Init
		/// clears this flag, so any caller must set it after Init.
		/// </summary>
		public bool DoFirst = false;

		[Rule("<Then Stm> ::= While ~'(' <Arg> ~')' <Then Stm>")]
		[Rule("<Then Stm> ::= Until ~'(' <Arg> ~')' <Then Stm>")]
		[Rule("<Stm> ::= While ~'(' <Arg> ~')' <Stm>")]
		[Rule("<Stm> ::= Until ~'(' <Arg> ~')' <Stm>")]
		public USpkWhile(USpkToken type, USpkComputable cmp, USpkComputable decl) {
			VType = type;
			VCmp = USpkComputableList.Parse(cmp);
			VDecl = USpkComputableList.Parse(decl);
			Init();
		}
		/// <summary>
		/// VType is left null here, so Init can only run once Unserialize has filled it in.
		/// </summary>
		public USpkWhile() {
			VType = null;
			VCmp = new USpkComputableList();
			VDecl = new USpkComputableList();
		}

		public override IToken Token {
			get { return this; }
		}
		public override USpkComputableType Type {
			get { return USpkComputableType.Generic; }
		}
		public void Init() {
			DoFirst = false;
			// The comparison ignores case, and any keyword other than while is treated as until.
			IsWhile = (VType.Value.ToLower() == "while");
		}

		public override void Execute(UStack stack) {
			bool brk = false;
			bool first = false;

			// do-regex vs. regular do-while
			if (VCmp.Count == 1 && VCmp[0] is USpkOpRegexMatch) {
				USpkOpRegexMatch regex = (VCmp[0] as USpkOpRegexMatch);
				// The matcher is bound to this stack and recompiled on every Execute, before the
				// input expression is evaluated.
				regex.Regex.Matcher.Stack = stack;
				regex.Regex.Matcher.Recompile();
				USv input = regex.Expr.GetSv(stack);

				if (input.Type == USvType.Array) {
					bool again;
					do {
						again = false;
						foreach (KeyValuePair<string, USv> pair in input.GetArray().GetHash()) {
							stack.Spk.WipeRegexCaptures(stack);
							UAv output = new UAv();
							// With while, elements that don't match are skipped; with until,
							// elements that do match are skipped; with DoFirst, no element is
							// skipped. ArrayMatchKeys decides whether the key or the value is
							// matched.
							if (!DoFirst && ((IsWhile && !regex.Regex.Matcher.DoMatch(output,
												regex.Regex.Matcher.ArrayMatchKeys ? new USv((string) pair.Key) : pair.Value)) || 
												(!IsWhile && regex.Regex.Matcher.DoMatch(output,
												regex.Regex.Matcher.ArrayMatchKeys ? new USv((string) pair.Key) : pair.Value)))) continue;
							stack.Spk.PushRegexCaptures(output, stack);
							output.ClearNoDispose();
							output.Dispose();
							USv groupsSv = UVariableTable.GetSvLocal("@groups", stack);
							long group = groupsSv.ToInt64();
							long idx = 0;
							// The body runs once per group count in @groups, with @_ set to 0, 1
							// and 2 when there are three groups. Because first is shared across
							// elements, the extra DoFirst pass happens at most once per Execute.
							while ((DoFirst && !first) || (group > 0)) {
								first = true;
								// The flags are cleared before each pass, so afterwards only what
								// this body set is seen.
								stack.Handler.Breaks = 0;
								stack.Handler.Flag = UStackFlag.None;
								if (stack.Handler.ExceptionTriggered) return;
								UVariableTable.SetSvLocalRef("@_", new USv(idx), stack);
								stack.Spk.Execute(stack, VDecl);
								if (stack.Handler.ExceptionTriggered) return;
								switch (stack.Handler.Flag) {
									case UStackFlag.Continue:
										// Breaks counts loop levels. At 2, it drops to 1 and this
										// loop exits with the flag still set, so the enclosing
										// loop sees Breaks 1 and handles the flag itself.
										if (stack.Handler.Breaks > 1) {
											stack.Handler.Breaks--;
											brk = true;
										} else {
											stack.Handler.Flag = UStackFlag.None;
											stack.Handler.Breaks = 0;
										}
										break;
									case UStackFlag.Break:
										if (stack.Handler.Breaks > 1) {
											stack.Handler.Breaks--;
											brk = true;
										} else {
											brk = true;
											stack.Handler.Flag = UStackFlag.None;
											stack.Handler.Breaks = 0;
										}
										break;
									case UStackFlag.Redo:
										stack.Handler.Flag = UStackFlag.None;
										// In this branch, Redo leaves the current element and
										// restarts the walk from the first element of the array.
										again = true;
										break;
									case UStackFlag.Return:
										// The method returns at once and leaves the Return flag
										// for the caller.
										return;
								}
								if (again) break;
								if (brk) break;
								group--;
								idx++;
							}
							if (again) break; // force array to begin again
							if (brk) break;
						}
					} while (again);
					return;
				} else {
					stack.Spk.WipeRegexCaptures(stack);
					UAv o = new UAv();
					// With DoFirst, the condition short-circuits before DoMatch is called, so the
					// captures pushed come from the empty output.
					if ((DoFirst || (IsWhile && regex.Regex.Matcher.DoMatch(o, input))
							|| (!IsWhile && !regex.Regex.Matcher.DoMatch(o, input)))) {
						stack.Spk.PushRegexCaptures(o, stack);
						o.ClearNoDispose();
						o.Dispose();
						USv groupsSv = UVariableTable.GetSvLocal("@groups", stack);
						long group = groupsSv.ToInt64();
						long idx = 0;
						while ((DoFirst && !first) || (group > 0)) {
							first = true;
							bool again;
							// Redo reruns the body with the same @_ index, without decrementing
							// group.
							do {
								again = false;
								stack.Handler.Breaks = 0;
								stack.Handler.Flag = UStackFlag.None;
								if (stack.Handler.ExceptionTriggered) return;
								UVariableTable.SetSvLocalRef("@_", new USv(idx), stack);
								stack.Spk.Execute(stack, VDecl);
								if (stack.Handler.ExceptionTriggered) return;
								switch (stack.Handler.Flag) {
									case UStackFlag.Continue:
										if (stack.Handler.Breaks > 1) {
											stack.Handler.Breaks--;
											brk = true;
										} else {
											stack.Handler.Flag = UStackFlag.None;
											stack.Handler.Breaks = 0;
										}
										break;
									case UStackFlag.Break:
										if (stack.Handler.Breaks > 1) {
											stack.Handler.Breaks--;
											brk = true;
										} else {
											brk = true;
											stack.Handler.Flag = UStackFlag.None;
											stack.Handler.Breaks = 0;
										}
										break;
									case UStackFlag.Redo:
										stack.Handler.Flag = UStackFlag.None;
										again = true;
										break;
									case UStackFlag.Return:
										return;
								}
							} while (again);
							if (brk) break;
							group--;
							idx++;
						}
					}
				}

				return;
			}

			// The condition is re-evaluated before each pass; on the first pass, DoFirst bypasses
			// it.
			while ((DoFirst && !first) || ((IsWhile && VCmp.IsTrue(stack)) || (!IsWhile && !VCmp.IsTrue(stack)))) {
				first = true;
				bool again;
				do {
					again = false;
					stack.Handler.Breaks = 0;
					stack.Handler.Flag = UStackFlag.None;
					if (stack.Handler.ExceptionTriggered) return;
					stack.Spk.Execute(stack, VDecl);
					if (stack.Handler.ExceptionTriggered) return;
					switch (stack.Handler.Flag) {
						case UStackFlag.Continue:
							if (stack.Handler.Breaks > 1) {
								stack.Handler.Breaks--;
								brk = true;
							} else {
								stack.Handler.Flag = UStackFlag.None;
								stack.Handler.Breaks = 0;
							}
							break;
						case UStackFlag.Break:
							if (stack.Handler.Breaks > 1) {
								stack.Handler.Breaks--;
								brk = true;
							} else {
								brk = true;
								stack.Handler.Flag = UStackFlag.None;
								stack.Handler.Breaks = 0;
							}
							break;
						// Redo repeats the body without re-testing the condition.
						case UStackFlag.Redo:
							stack.Handler.Flag = UStackFlag.None;
							again = true;
							break;
						case UStackFlag.Return:
							return;
					}
				} while (again);
				if (brk) break;
			}
			return;
		}

		public override void Serialize(UByteBuffer stream) {
			// The order is token, condition, body, and Unserialize reads them back in the same
			// order; IsWhile and DoFirst are not stored.
			stream.AppendPBinaryN(VType.ToBinary());
			VCmp.Serialize(stream);
			VDecl.Serialize(stream);
		}
		public override void Unserialize(UByteBuffer stream) {
			VType = USpkComputable.FromBinary<USpkToken>(stream.ReadPBinaryN());
			VCmp.Unserialize(stream);
			VDecl.Unserialize(stream);
			// This rebuilds IsWhile and resets DoFirst to false; USpkDo sets DoFirst again itself.
			Init();
		}
	}
}
