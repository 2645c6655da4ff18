/*
 * Runs a C-style counted loop. The init list runs once, then the condition is tested before the
 * first pass and after every step, with the body running in between. Loop control travels through
 * the shared stack handler: the body sets Flag and Breaks, and this loop either consumes them or
 * leaves them set so that an enclosing loop sees them. An exception flag on the handler ends the
 * loop at once, with the exception still pending.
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

namespace Sputnik.UParser.LSpk {
public class USpkFor : USpkComputable
{
	public USpkComputableList VInit;
	public USpkComputableList VTo;
	public USpkComputableList VStep;
	public USpkComputableList VDecl;

[Rule("<Then Stm> ::= ~For ~'(' <Arg> ~';' <Arg> ~';' <Arg> ~')' <Then Stm>")]
[Rule("<Stm> ::= ~For ~'(' <Arg> ~';' <Arg> ~';' <Arg> ~')' <Stm>")]
public USpkFor(USpkComputable init, USpkComputable to, USpkComputable step, USpkComputable decl)
{
	VInit = USpkComputableList.Parse(init);
	VTo = USpkComputableList.Parse(to);
	VStep = USpkComputableList.Parse(step);
	VDecl = USpkComputableList.Parse(decl);
}

public USpkFor()
{
	VInit = new USpkComputableList();
	VTo = new USpkComputableList();
	VStep = new USpkComputableList();
	VDecl = new USpkComputableList();
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

public override void Execute(UStack stack)
{
	var exit0 = false;

	stack.Handler.Breaks = 0;
	stack.Handler.Flag   = UStackFlag.None;
	if (stack.Handler.ExceptionTriggered) return;

	VInit.Execute(stack);
	if (stack.Handler.ExceptionTriggered) return;

	// A false condition here means the body never runs.
	if (VTo.IsTrue(stack) == false) return;

	while (true)
	{
		stack.Handler.Breaks = 0;
		stack.Handler.Flag   = UStackFlag.None;
		if (stack.Handler.ExceptionTriggered) return;

		stack.Spk.Execute(stack, VDecl);
		if (stack.Handler.ExceptionTriggered) return;

		switch (stack.Handler.Flag)
		{
			case UStackFlag.Continue:
			{
				// Breaks counts how many nested loops the statement targets. With 2, this loop
				// exits, the count drops to 1 and the Continue flag stays set for the next loop
				// out.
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
			// Redo repeats the body without running the step or testing the condition again.
			case UStackFlag.Redo:
			{
				stack.Handler.Flag = UStackFlag.None;
				continue;
			}
			// Return leaves the flag set so that code further out also stops.
			case UStackFlag.Return:
				return;
			default:
				break;
		}

		if (exit0) break;

		stack.Handler.Breaks = 0;
		stack.Handler.Flag   = UStackFlag.None;
		if (stack.Handler.ExceptionTriggered) return;

		VStep.Execute(stack);
		if (stack.Handler.ExceptionTriggered) return;

		if (VTo.IsTrue(stack) == false) break;
	}
}

public override void Serialize(UByteBuffer stream)
{
	VInit.Serialize(stream);
	VTo.Serialize(stream);
	VStep.Serialize(stream);
	VDecl.Serialize(stream);
}

public override void Unserialize(UByteBuffer stream)
{
	VInit.Unserialize(stream);
	VTo.Unserialize(stream);
	VStep.Unserialize(stream);
	VDecl.Unserialize(stream);
}
}
}
