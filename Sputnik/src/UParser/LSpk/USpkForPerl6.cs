/*
 * Runs a numeric loop over the two ends of a .. range, counting up or down by a step, with loop
 * control passed through the stack handler. Each pass writes the counter into the given loop
 * variable, or into the local @_ when there is none, and then runs the body. Init takes the range
 * ends from the expression; every parsing constructor and Unserialize call it. Both ends are
 * evaluated once, before the first pass.
 */
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Utils;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.UParser.LSpk
{
	public class USpkForPerl6 : USpkComputable
	{
		public USpkComputable Expr;
		public USpkComputable MainVar = null;
		public USpkComputable ByVar = null;

		public USpkComputableList Decl;

		public USpkComputable To;
		public USpkComputable From;

	[Rule("<Stm> ::= ~For ~'(' <Expression> ~')' <Stm>")]
	[Rule("<Then Stm> ::= ~For ~'(' <Expression> ~')' <Then Stm>")]
	public USpkForPerl6(USpkComputable expr, USpkComputable decl) : this(null, expr, decl)
	{
	}

	/// <summary>
	/// The For keyword is not suppressed in this rule, so its token arrives as the first argument
	/// and is dropped.
	/// </summary>
	[Rule("<Stm> ::= For ~'(' <Expression> ~by <Expression> ~')' <Stm>")]
	[Rule("<Then Stm> ::= For ~'(' <Expression> ~by <Expression> ~')' <Then Stm>")]
	public USpkForPerl6(USpkToken ignore, USpkComputable expr, USpkComputable by, USpkComputable decl) : this(null, expr, decl)
	{
		this.ByVar = by;
	}

	[Rule("<Stm> ::= ~For ~'(' <Expression> ~in <Expression> ~')' <Stm>")]
	[Rule("<Then Stm> ::= ~For ~'(' <Expression> ~in <Expression> ~')' <Then Stm>")]
	public USpkForPerl6(USpkComputable mainVar, USpkComputable expr, USpkComputable decl)
	{
		this.Expr    = expr;
		this.MainVar = mainVar;
		this.Decl    = USpkComputableList.Parse(decl);

		From = null;
		To   = null;
		
		Init();
	}

	[Rule("<Stm> ::= ~For ~'(' <Expression> ~in <Expression> ~by <Expression> ~')' <Stm>")]
	[Rule("<Then Stm> ::= ~For ~'(' <Expression> ~in <Expression> ~by <Expression> ~')' <Then Stm>")]
	public USpkForPerl6(USpkComputable mainVar, USpkComputable expr, USpkComputable byVar, USpkComputable decl) :
		this(mainVar, expr, decl)
	{
		this.ByVar = byVar;
	}

	public USpkForPerl6()
	{
		this.Expr    = null;
		this.MainVar = null;
		this.Decl    = new USpkComputableList();

		From = null;
		To   = null;
	}
	
	public override IToken Token => this;
	public override USpkComputableType Type => USpkComputableType.Generic;

	public void Init()
	{
		// An expression other than a range is reported as a parse error.
		if (Expr is USpkOpRange)
		{
			var range = Expr as USpkOpRange;
			From = range.Range.First;
			To = range.Range.Second;
		}
		else
		{
			UParserInfo.Spk.ThrowParseException("This kind of For() requires a range .. as the expression");
		}
	}
		
		public override void Execute(UStack stack)
		{
			var exit0 = false;

			stack.Handler.Breaks  = 0;
			stack.Handler.Flag    = UStackFlag.None;

			var pSv = (long) From.GetSv(stack);
			var pFSv = (long) To.GetSv(stack);
			var pCVal  = pSv;
			// The loop variable is resolved once, so every pass writes into the same slot.
			var mainVar  = MainVar?.GetSv(stack);
			// Direction comes from the ends alone. For 5..1 by 2 the counter takes 5, 3 and 1 and
			// stops at -1, while 3..3 runs once. The step is added when counting up and subtracted
			// when counting down.
			var isDown = pCVal > pFSv;
			var step = ByVar != null ? (int)ByVar.GetSv(stack) : 1;
			while ((isDown == false && pCVal <= pFSv) || (isDown && pFSv <= pCVal))
			{
				stack.Handler.Breaks = 0;
				stack.Handler.Flag   = UStackFlag.None;
				if (stack.Handler.ExceptionTriggered) return;

				if (mainVar != null)
				{
					mainVar.SetValueInt64(pCVal);
				}
				else
				{
					// Each pass binds a new value to @_ holding the current counter.
					UVariableTable.SetSvLocalRef("@_", new USv(pCVal), stack);
				}

				stack.Spk.Execute(stack, Decl);
				if (stack.Handler.ExceptionTriggered) return;

				switch (stack.Handler.Flag)
				{
					case UStackFlag.Continue:
					{
						if (stack.Handler.Breaks > 1)
						{
							stack.Handler.Breaks -= 1;
							exit0                =  true;
						}
						else
						{
							stack.Handler.Flag   = UStackFlag.None;
							stack.Handler.Breaks = 0;
						}

						break;
					}
					case UStackFlag.Break:
					{
						if (stack.Handler.Breaks > 1)
						{
							stack.Handler.Breaks -= 1;
							exit0                =  true;
						}
						else
						{
							exit0                = true;
							stack.Handler.Flag   = UStackFlag.None;
							stack.Handler.Breaks = 0;
						}

						break;
					}
					case UStackFlag.Redo:
					{
						stack.Handler.Flag = UStackFlag.None;
						continue;
					}
					case UStackFlag.Return:
						return;
				}

				if (exit0) break;

				// Continue and unmatched flags reach this point and advance the counter; Redo
				// skips it and reruns the same value.
				if (isDown == false) pCVal += step; else pCVal -= step;
			}
		}

	public override void Serialize(UByteBuffer stream)
	{
		// Only Expr, MainVar, To and ByVar are written. The Init call at the end of Unserialize
		// rebuilds From and overwrites To.
		stream.AppendPBinaryN(ToBinarySafe(Expr));
		stream.AppendPBinaryN(ToBinarySafe(MainVar));
		stream.AppendPBinaryN(ToBinarySafe(To));
		stream.AppendPBinaryN(ToBinarySafe(ByVar));
		Decl.Serialize(stream);
	}

	public override void Unserialize(UByteBuffer stream)
	{
		Expr = FromBinarySafe(stream.ReadPBinaryN());
		MainVar = FromBinarySafe(stream.ReadPBinaryN());
		To = FromBinarySafe(stream.ReadPBinaryN());
		ByVar = FromBinarySafe(stream.ReadPBinaryN());
		Decl.Unserialize(stream);
		Init();
	}
}
}
