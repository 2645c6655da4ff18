/*
 * Implements sort: it orders an array's entries and either returns a new sorted array or, with
 * NoReturn, rewrites the given array and returns true. FunctionExecute reads the flags and
 * optional comparer, then copies the key/value pairs into a list for SortInternal. It rebuilds the
 * result from that sorted list afterwards. SortInternal calls List.Sort with either a script
 * comparer run on its own stack or a string comparison chosen by the flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
	/// <summary>
	/// 
	/// </summary>
	public class USpkFuncSort : IUFunction
	{
		/// <summary>
		/// 
		/// </summary>
		public USpkFuncSort()
		{

		}

		/// <summary>
		/// 
		/// </summary>
		public string FunctionName => "sort";

		/// <summary>
		/// 
		/// </summary>
		public bool IsFunction => true;

		/// <summary>
		/// 
		/// </summary>
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

		/// <summary>
		/// 
		/// </summary>
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		/// <summary>
		/// 
		/// </summary>
		public bool IsFunctionDisposed { get; set; }

		/// <summary>
		/// 
		/// </summary>
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
				return;
			IsFunctionDisposed = true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="paramStack"></param>
		/// <param name="stack"></param>
		/// <returns></returns>
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="args"></param>
		/// <param name="paramStack"></param>
		/// <param name="stack"></param>
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2 && args.Count != 3)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1, 2 or 3 params", FunctionName);
				return;
			}

			USv svArr = args[0].GetSv(paramStack);
			if (svArr.Type != USvType.Array)
			{
				stack.ResetRetVar();
				return;
			}

			// With one argument the flags are 0, which means values compared with the
			// culture-sensitive string.Compare and a new array returned.
			USortFlags flags = (args.Count >= 2) ? (USortFlags)args[1].GetSv(paramStack).ToInt32() : 0;
			bool doNoReturn = UEnumUtils.HasFlag(flags, USortFlags.NoReturn);

			UAv av = null;
			// In return mode an empty array becomes the return value first, and av holds its array
			// for filling after the sort. With NoReturn the provisional result is false.
			if (doNoReturn)
				stack.SetRetVar(false);
			else
			{
				USv arr = new USv();
				arr.SetValueArray();
				av = arr.GetArray();
				stack.SetRetVar(arr);
			}

			UAv arrV = svArr.GetArray();
			// Arrays of 0 or 1 entries skip sorting. Return mode returns the input array itself,
			// and NoReturn leaves the result false, not true.
			if (arrV.Count <= 1)
			{
				if (!doNoReturn)
					stack.SetRetVar(arrV);
				return;
			}

			List<KeyValuePair<string, USv>> myList = arrV.Array.ToList();
			object obj = null;                                      // will contain an IUFunction, a USpkCall or a USpkComputableList
			bool params3OrMore = args.Count >= 3;
			if (params3OrMore)
			{
				// The comparer is resolved in order. A USpkCall node is kept unevaluated;
				// otherwise the value is tried as an IUFunction, then as binary-encoded code, then
				// as source text to parse. Anything else wraps the argument node itself in a
				// computable list.
				if (args[2] is USpkCall)
				{
					USpkCall call = args[2] as USpkCall;
					obj = call;
				}
				else
				{
					USv sv3 = args[2].GetSv(paramStack);        // may contain a function or expression to be parsed
					IUFunction func = sv3.GetObject<IUFunction>();
					if (func == null)
					{
						if (sv3.Type == USvType.Binary)            // this should be the serialized spk code to execute
							obj = USpkComputableList.FromBinaryEnc(sv3.ToBinary().Data);          // comparison function
						else if (sv3.Type == USvType.String)
						{
							string err = "";
							UParserReturn<USpkDecls> rtn = stack.Spk.Parser.Parse<USpkDecls>("(Sort)",
								sv3.ToString(), false, out err);
							// A null result or a non-null err counts as failure. The return value
							// is reset and the parser's message is raised.
							if (rtn == null || err != null)
							{
								stack.ResetRetVar();
								stack.Spk.ThrowParseException("%s() failed to parse source:\n%s", FunctionName, err);
								return;
							}
							obj = rtn.ComputableList;
						}
						else
						{
							obj = new USpkComputableList(new USpkComputable[] { args[2] });
						}
					}
					else
						obj = func;
				}
			}

			SortInternal(stack.Spk, flags, myList, params3OrMore, obj);

			if (doNoReturn)
			{
				stack.SetRetVar(true);
				// The original array is emptied without disposal and refilled. Keys that IsDigit
				// accepts are renumbered from 0, so keys 5, 2, 9 in sorted order become 0, 1, 2,
				// while other keys keep their names.
				arrV.ClearNoDispose();
				int index = 0;
				foreach (KeyValuePair<string, USv> pair in myList)
				{
					if (UStringUtils.IsDigit(pair.Key))
					{
						arrV.Set(index, pair.Value);
						++index;
					}
					else
						arrV.Set(pair.Key, pair.Value);
				}
			}
			else
			{
				int index = 0;
				foreach (KeyValuePair<string, USv> pair in myList)
				{
					if (UStringUtils.IsDigit(pair.Key))
					{
						av.Set(index, pair.Value);
						++index;
					}
					else
						av.Set(pair.Key, pair.Value);
				}
			}
			myList.Clear();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="spk"></param>
		/// <param name="iFlags"></param>
		/// <param name="myList"></param>
		/// <param name="params3OrMore"></param>
		/// <param name="obj"></param>
		public void SortInternal(USpk spk, USortFlags iFlags, List<KeyValuePair<string, USv>> myList,
			bool params3OrMore, object obj)
		{
			// DoHash switches comparisons from values to keys. IncludeAll gives a script comparer
			// the other half of each pair too, and Recursive also sorts nested arrays.
			bool doHash = UEnumUtils.HasFlag(iFlags, USortFlags.DoHash);
			bool doCaseInsensitive = UEnumUtils.HasFlag(iFlags, USortFlags.DoCaseInsensitive);
			bool doOrdinal = UEnumUtils.HasFlag(iFlags, USortFlags.DoOrdinal);
			bool includeAll = UEnumUtils.HasFlag(iFlags, USortFlags.IncludeAll);
			bool recursive = UEnumUtils.HasFlag(iFlags, USortFlags.Recursive);
			// determine how to process.  I'm being overly cautious here
			bool isFunction = obj is IUFunction;
			IUFunction function = isFunction ? obj as IUFunction : null;
			bool isCall = obj is USpkCall;
			USpkCall call = isCall ? obj as USpkCall : null;
			bool isComputableList = obj is USpkComputableList;
			USpkComputableList computableList = isComputableList ? obj as USpkComputableList : null;

			// One stack is reused for every comparer call and disposed after all sorting. Each
			// comparison reads its result from that stack's return variable.
			using (UStack st = spk.NewStack())
			{
				// so process can be called from itself for recursive sorts.
				int recursionCount = 0;
				Stack<UAv> arrStack = new Stack<UAv>();
				Stack<List<KeyValuePair<string, USv>>> lstStack = new Stack<List<KeyValuePair<string, USv>>>();

				// The loop sorts the top list first, then each nested list queued during
				// comparisons. arrStack and lstStack are pushed and popped together, so each list
				// stays paired with its source array.
				do
				{
					UAv cur = null;
					List<KeyValuePair<string, USv>> alist = null;
					if (recursionCount > 0)
					{
						alist = lstStack.Pop();
						cur = arrStack.Pop();
						--recursionCount;
					}
					else
					{
						alist = myList;
					}

					alist.Sort(
						(KeyValuePair<string, USv> firstPair, KeyValuePair<string, USv> nextPair) =>
						{
							// Nested arrays are queued from inside the comparer, once for every
							// comparison an array value takes part in. How often one is queued
							// therefore depends on how often List.Sort compares it.
							if (recursive)
							{
								if (firstPair.Value.Type == USvType.Array)
								{
									UAv av = firstPair.Value.GetArray();
									List<KeyValuePair<string, USv>> list = av.Array.ToList();
									arrStack.Push(av);
									lstStack.Push(list);
									++recursionCount;
								}
								if (nextPair.Value.Type == USvType.Array)
								{
									UAv av = nextPair.Value.GetArray();
									List<KeyValuePair<string, USv>> list = av.Array.ToList();
									arrStack.Push(av);
									lstStack.Push(list);
									++recursionCount;
								}
							}
							if (params3OrMore)
							{
								int cmpResult = 0;
								if (isFunction)
								{
									using (USpkComputableList args = new USpkComputableList())
									{
										// A native function gets the compared keys under DoHash,
										// or the values otherwise, and IncludeAll appends the
										// other half, giving 2 or 4 arguments. Script comparers
										// see the same items as locals a, b, c and d.
										if (doHash)
										{
											args.Add(new USpkSvLink(new USv(firstPair.Key)));
											args.Add(new USpkSvLink(new USv(nextPair.Key)));
											if (includeAll)
											{
												args.Add(new USpkSvLink(firstPair.Value));
												args.Add(new USpkSvLink(nextPair.Value));
											}
										}
										else
										{
											args.Add(new USpkSvLink(firstPair.Value));
											args.Add(new USpkSvLink(nextPair.Value));
											if (includeAll)
											{
												args.Add(new USpkSvLink(new USv(firstPair.Key)));
												args.Add(new USpkSvLink(new USv(nextPair.Key)));
											}
										}
										spk.CallFunction(function, args, st, st);
									}
								}
								else
								{
									if (doHash)
									{
										UVariableTable.SetSvLocalRef("a", new USv(firstPair.Key), st);
										UVariableTable.SetSvLocalRef("b", new USv(nextPair.Key), st);
										if (includeAll)
										{
											UVariableTable.SetSvLocalRef("c", firstPair.Value, st);
											UVariableTable.SetSvLocalRef("d", nextPair.Value, st);
										}
									}
									else
									{
										UVariableTable.SetSvLocalRef("a", firstPair.Value, st);
										UVariableTable.SetSvLocalRef("b", nextPair.Value, st);
										if (includeAll)
										{
											UVariableTable.SetSvLocalRef("c", new USv(firstPair.Key), st);
											UVariableTable.SetSvLocalRef("d", new USv(nextPair.Key), st);
										}
									}

									if (isCall && call != null)
										call.Execute(st, st);
									else if (isComputableList)
										spk.Execute(st, computableList);
								}
								// The result is cast to int and used directly. A negative value
								// puts the first pair earlier, a positive value puts it later, and
								// zero means equal.
								cmpResult = (int)st.GetRetVar();
								return cmpResult;
							}

							// DoOrdinal is checked before DoCaseInsensitive, so when both are set
							// the comparison is case-sensitive ordinal.
							if (doOrdinal)
							{
								if (!doHash)
									return string.CompareOrdinal((string)firstPair.Value, (string)nextPair.Value);
								return string.CompareOrdinal(firstPair.Key, nextPair.Key);
							}
							else if (doCaseInsensitive)
							{
								if (!doHash)
									return string.Compare((string)firstPair.Value, (string)nextPair.Value, true);
								return string.Compare(firstPair.Key, nextPair.Key, StringComparison.OrdinalIgnoreCase);
							}

							if (!doHash)
								return string.Compare((string)firstPair.Value, (string)nextPair.Value);
							return string.CompareOrdinal(firstPair.Key, nextPair.Key);
						});

					// Nested lists are written back into their source array with SetFromList. The
					// top list has no cur and is rebuilt by FunctionExecute.
					if (cur != null)
					{
						cur.SetFromList(alist);
						alist.Clear();
					}
				} while (recursionCount > 0);
			}
		}
	}
}
