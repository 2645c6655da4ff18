using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LString;

namespace Sputnik.UParser.LSpk
{
	/// <summary>
	/// Repetition `a x n`. An array is concatenated n times, and any other value is repeated as a
	/// string n times.
	/// </summary>
	public class USpkOpRepetition : USpkComputable
	{
		public USpkComputable VLeft;
		public USpkComputable VRight;

		[Rule("<Op Unary> ::= <Op Pointer> ~x <Op Unary>")]
		public USpkOpRepetition(USpkComputable left, USpkComputable right)
		{
			VLeft = left;
			VRight = right;
		}

		public USpkOpRepetition()
		{
			VLeft = null;
			VRight = null;
		}

		public override IToken Token {
			get {
				return this;
			}
		}

		public override USpkComputableType Type {
			get {
				return USpkComputableType.Generic;
			}
		}

		public override void Execute(UStack stack)
		{
			/*
			 * The 'issue' is that in cLike VArray, this would turn into a
			 * PHP array repetition, for example:
			 * 
			 *     a = { 1, 5, 'f' }
			 *     b = a x 2
			 *     
			 * So instead, an array index operator can be used to override this.
			 * 
			 *     b = (a x 2)[1]
			 *       = 5 //not a + 5
			 *       
			 * On a side-note this is also why you want to copy the array by force
			 * unless specified otherwise.
			 */
			USv multSv = new USv();
			USv leftSv = VLeft.GetSv(stack);
			if (leftSv.Type == USvType.Array) {
				var leftArray = leftSv.GetArray();
				multSv.SetValueArray();
				var multArray = multSv.GetArray();
				multArray.Clear(false);
				// A count of zero or below produces an empty array. Each element is cloned, so the
				// copies do not share values with the source.
				int times = (int)VRight.GetSv(stack);
				for (int i = 0; i < times; ++i) {
					foreach (var elem in leftArray.GetHash()) {
						multArray.Push(elem.Value.Clone());
					}
				}
			}
			else {
				multSv.SetValueString("");
				using (var str = new UStringBuilder()) {
					int times = (int)VRight.GetSv(stack);
					// The first copy reuses the value already read, and the left expression is
					// evaluated again for every later copy. A count of 3 therefore evaluates the
					// left side three times in total, and any side effects happen that many times.
					if (times > 0) {
						str.Append(leftSv.ToString());
					}
					// The decrement accounts for the copy appended above. A count of zero or below
					// leaves the string empty.
					--times;
					for (int i = 0; i < times; ++i) {
						str.Append(VLeft.GetSv(stack).ToString());
					}
					multSv.SetValueStringRef(str.ToString());
				}
			}
			stack.SetRetVar(multSv);
		}

		public override void Serialize(UByteBuffer stream)
		{
			stream.AppendPBinaryN(VLeft.ToBinary());
			stream.AppendPBinaryN(VRight.ToBinary());
		}
		public override void Unserialize(UByteBuffer stream)
		{
			VLeft = USpkComputable.FromBinary(stream.ReadPBinaryN());
			VRight = USpkComputable.FromBinary(stream.ReadPBinaryN());
		}
	}
}
