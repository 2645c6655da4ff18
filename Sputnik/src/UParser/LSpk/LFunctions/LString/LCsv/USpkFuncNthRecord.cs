/*
 * Provides the script function nthrecord, which reads one record out of CSV text and returns it as
 * a script array. FunctionExecute reads the arguments in a fixed order: text, record index,
 * delimiter, quote, escape, comment character and trimming mode. Every argument after the index is
 * optional and falls back to a default. The work is done by UStringUtils.NthRecord, and whatever
 * array it returns becomes the return value.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LCsv {
	public class USpkFuncNthRecord : LInterfaces.IUFunction {
		public USpkFuncNthRecord() {
		}

		public string FunctionName => "nthrecord";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			// Between 2 and 7 arguments are accepted. Any other count clears the return value and
			// raises a parameter-count error.
			if (args.Count != 2 &&
			    args.Count != 3 &&
			    args.Count != 4 &&
			    args.Count != 5 &&
				args.Count != 6 &&
				args.Count != 7) {
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, FunctionName + "() requires 2, 3, 4, 5, 6 or 7 params");
				return;
			}
			
			string csv = (string) args[0].GetSv(paramStack);

			// Null or empty CSV text returns the cleared value without raising an error, so
			// callers cannot tell it apart from an empty result.
			if (string.IsNullOrEmpty(csv)) {
				stack.ResetRetVar();
				return;
			}
			
			int row = args[1].GetSv(paramStack).ToInt32();

			char delimiter = args.Count > 2 ? args[2].GetSv(paramStack).ToChar() : ',';
			char quotation = args.Count > 3 ? (char) args[3].GetSv(paramStack) : '"';
			char escaping = args.Count > 4 ? (char) args[4].GetSv(paramStack) : '\\';

			char comment = args.Count > 5 ? (char) args[5].GetSv(paramStack) : '#';

			int trimmingOption = args.Count > 6 ? (int) args[6].GetSv(paramStack) : 0;

			// A trimming mode outside 0..3 also returns silently with the cleared value.
			if (trimmingOption < 0 || trimmingOption > 3) {
				stack.ResetRetVar();
				return;
			}

			ValueTrimmingOptions tOpt;

			// The numbers map to the library's ValueTrimmingOptions. 1 is QuotedOnly, 2 is All and
			// 3 is None, and the default 0 becomes UnquotedOnly. For example, passing 3 turns all
			// trimming off.
			switch (trimmingOption) {
				case 1: {
					tOpt = ValueTrimmingOptions.QuotedOnly;
					break;
				}
				
				case 2: {
					tOpt = ValueTrimmingOptions.All;
					break;
				}

				case 3: {
					tOpt = ValueTrimmingOptions.None;
					break;
				}

				default: {
					tOpt = ValueTrimmingOptions.UnquotedOnly;
					break;
				}
			}


			UAv csvRow = UStringUtils.NthRecord(
				csv,
				row,
				delimiter,
				quotation,
				escaping,
				comment,
				tOpt
			);

			stack.SetRetVar(csvRow);
		}
	}

}
