/*
 * Implements the script function sprintfh, which builds a string from a format value and the
 * parameters after it through UStringUtils.Sprintfh. When the format value is a script array, the
 * parameters are collected into a temporary UAv according to the argument count. When it is not,
 * they are copied into a USv array. The text produced becomes the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;


namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// 格式化函数 sprintfh(format, param1, param2, ...)
	/// </summary>
	public class USpkFuncSprintfh : IUFunction
	{
		public string FunctionName => "sprintfh";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose()
		{
			if (IsFunctionDisposed) return;
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Only a call with no arguments is rejected. A format alone is accepted on both paths.
			if (args.Count < 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at lest 1 param", FunctionName);
				stack.ResetRetVar(); return;
			}

			USv tfmt = args[0].GetSv(paramStack);

			if (tfmt.Type == USvType.Array)
			{
				// On this path the format is cast with (string) rather than ToString, and the
				// parameters are passed as a UAv.
				switch (args.Count)
				{
					case 1:
						string s = UStringUtils.Sprintfh((string)tfmt);
						stack.SetRetVar(s, true);
						return;
					case 2:
						// With exactly two arguments, a second argument that is an array supplies
						// the whole parameter list. For example, sprintfh(fmt, [1, 2]) formats
						// with 1 and 2.
						USv firstArg = args[1].GetSv(paramStack);
						if (firstArg.Type == USvType.Array)
						{
							string result = UStringUtils.Sprintfh((string)tfmt, firstArg.GetArray());
							stack.SetRetVar(result, true);
							return;
						}
						else
						{
							UAv uavs = new UAv();
							int i = 0;
							// With two arguments this loop runs only for j = 1, so uavs ends up
							// holding just firstArg.
							for (int j = 1; j < args.Count; j++)
							{
								uavs.Push(firstArg);
								i++;
							}
							string result2 = UStringUtils.Sprintfh((string)tfmt, uavs);
							// The pushed values come from the arguments, not from this list, so
							// the list is emptied with ClearNoDispose before the list itself is
							// disposed.
							uavs.ClearNoDispose(); uavs.Dispose();
							stack.SetRetVar(result2, true);
							return;
						}
					default:
						// Three or more arguments: every argument after the format is pushed in
						// order, and the temporary list is emptied and disposed the same way after
						// use.
						UAv uavs3 = new UAv();
						int k = 0;
						for (int j = 1; j < args.Count; j++)
						{
							uavs3.Push(args[j].GetSv(paramStack));
							k++;
						}
						string result3 = UStringUtils.Sprintfh((string)tfmt, uavs3);
						uavs3.ClearNoDispose(); uavs3.Dispose();
						stack.SetRetVar(result3, true);
						return;
				}


			}

			// The array length is the argument count minus the format, so a lone format gives an
			// empty array. For example, sprintfh(f, 1, 2) gives {1, 2}.
			USv[] ss = new USv[args.Count - 1];
			int index = 0;
			for (int i = 1; i < args.Count; i++)
			{
				ss[index] = args[i].GetSv(paramStack);
				index++;
			}

			string result4 = UStringUtils.Sprintfh(tfmt.ToString(), ss);

			stack.SetRetVar(result4, true);
		}
	}
}
