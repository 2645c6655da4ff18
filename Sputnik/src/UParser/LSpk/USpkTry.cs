/*
 * Runs a try statement. It evaluates the resource expressions, runs the try body, sends a failure
 * to at most one matching catch clause, and then runs the finally block with the pending state
 * saved and put back. The resources are disposed after the statement finishes. A failure shows up
 * either as the handler's exception flag or as a host exception thrown out of the body. A Redo
 * flag from the body, a catch or the finally starts the whole statement again, resources included.
 */
using System.Collections.Generic;
using System.Linq;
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
public class USpkTry : USpkComputable
{
	public USpkBlock TrYx;
	public USpkBlock Finally;
	public USpkTryResources Resources;
	public USpkComputable Cachs;
	public List<USpkTryCatch> CatchList;

[Rule("<Normal Stm> ::= ~Try <TryResources> <Block> <Catchs>")]
[Rule("<Normal Stm> ::= ~Try <TryResources> <Block> <Catchs> ~Finally <Block>")]
public USpkTry(USpkTryResources resources, USpkBlock bTry, USpkComputable bCatchs, USpkBlock bFinally)
{
	TrYx = bTry;
	Finally = bFinally;
	Resources = resources;
	Cachs = bCatchs;
	Init();
}

[Rule("<Normal Stm> ::= ~Try <TryResources> <Block>")]
public USpkTry(USpkTryResources resources, USpkBlock bTry) : this(resources, bTry, null, null)
{
}

[Rule("<Normal Stm> ::= ~Try <TryResources> <Block> ~Finally <Block>")]
public USpkTry(USpkTryResources resources, USpkBlock bTry, USpkBlock bFinally) : this(resources, bTry, null, bFinally)
{
}

public USpkTry()
{
	TrYx = null;
	Finally = null;
	Resources = null;
	Cachs = null;
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

/// <summary>
/// Cachs is either a catch list or a single catch. Either way CatchList ends up holding the clauses
/// in source order, and it is empty when there are none.
/// </summary>
public void Init()
{
	CatchList = new List<USpkTryCatch>();

	if (Cachs is USpkTryCatchList catchList && catchList.Catches != null)
	{
		foreach (var c in catchList.Catches.Computables.OfType<USpkTryCatch>())
		{
			CatchList.Add(c);
		}
	}

	if (Cachs is USpkTryCatch)
	{
		CatchList.Add(Cachs as USpkTryCatch);
	}
}

public override void Execute(UStack stack)
{
	while (true)
	{
	var exit0 = false;
	var redo  = false;
	
	// Try block
	try
	{
		Resources.Begin(stack);
		stack.Handler.Breaks  = 0;
		stack.Handler.Flag    = UStackFlag.None;
		// Clearing here ensures the exception checked below comes from this body only.
		stack.Handler.ResetException();
		stack.Spk.Execute(stack, TrYx.StmList.ComputableList);
		if (stack.Handler.ExceptionTriggered) exit0 = true;
		if (stack.Handler.Flag == UStackFlag.Redo) continue;
	}
	catch
	{
		// A host exception thrown by the body is treated like a raised script exception.
		exit0 = true;
		if (stack.Handler.Flag == UStackFlag.Redo) continue;
	}

	if (exit0)
	{
		// With neither catch clauses nor finally the exception is swallowed; with a finally alone it
		// stays pending through the finally.
		if (CatchList.Count <= 0 && Finally == null)
		{
			stack.Handler.ResetException();
		}
		else if (stack.Handler.ExceptionObject == null)
		{
			// Without an exception object only clauses with no class name can match. The first one
			// whose filter passes runs, and the search stops there.
			foreach (var c in CatchList.Where(c => string.IsNullOrEmpty(c.Exception.ClassName)))
			{
				if (WhenPasses(c, stack))
				{
					try
					{
						if (c.Exception.Sv != null)
							UVariableTable.SetSvLocalRef(c.Exception.Sv.ValueLower, stack.Handler.ExceptionObject, stack);
						// The exception is cleared before the clause runs, so it counts as
						// handled. If no clause matches, it stays pending.
						stack.Handler.ResetException();
						stack.Handler.Breaks = 0;
						stack.Handler.Flag   = UStackFlag.None;
						stack.Spk.Execute(stack, c.Block.StmList.ComputableList);
						if (stack.Handler.Flag == UStackFlag.Redo) redo = true;
						break;
					}
					catch
					{
						if (stack.Handler.Flag == UStackFlag.Redo) redo = true;
						break;
					}
				}
			}
		}
		else
		{
			// An exception value that is not a class instance matches no clause and stays pending.
			if (stack.Handler.ExceptionObject.Type == USvType.Object)
			{
				var exceptionClass = stack.Handler.ExceptionObject.GetObject<IUClass>();

				if (exceptionClass != null && exceptionClass.IsClass())
				{
					var exceptionClassName = exceptionClass.GetClassName();

					// Clauses with no class name act as catch-alls, tested in order with the named
					// ones; a named clause also takes the classes that inherit the name.
					foreach (var c in CatchList.Where(c =>
						         string.IsNullOrEmpty(c.Exception.ClassName) ||
						         c.Exception.ClassName == exceptionClassName ||
						         exceptionClass.HasInheritedClass(c.Exception.ClassName)))
					{
						if (WhenPasses(c, stack))
						{
							try
							{
								if (c.Exception.Sv != null)
									UVariableTable.SetSvLocalRef(c.Exception.Sv.ValueLower, stack.Handler.ExceptionObject,
										stack);
								stack.Handler.ResetException();
								stack.Handler.Breaks =  0;
								stack.Handler.Flag   = UStackFlag.None;
								stack.Spk.Execute(stack, c.Block.StmList.ComputableList);
								if (stack.Handler.Flag == UStackFlag.Redo) redo = true;
								break;
							}
							catch
							{
								if (stack.Handler.Flag == UStackFlag.Redo) redo = true;
								break;
							}
						}
					}
				}
			}
		}
	}

	if (redo) continue;
	
	if (Finally != null)
	{
		// What the try or catch left pending (an uncaught exception, a return with its value, a
		// break or continue) is put back after the finally block unless that block sets its own.
		var h         = stack.Handler;
		var pendExc   = h.ExceptionTriggered;
		var pendMsg   = h.ExceptionMsg;
		var pendCode  = h.ExceptionCode;
		var pendObj   = h.ExceptionObject;
		var pendFlag  = h.Flag;
		var pendBreak = h.Breaks;
		var pendTo    = h.BreakTo;
		var pendCont  = h.ContinueTo;
		// The return variable is saved as well, because it is put back along with a pending return
		// or exception.
		var pendRet   = stack.GetRetVar();
		try
		{
			stack.Handler.Breaks = 0;
			stack.Handler.Flag = UStackFlag.None;
			stack.Handler.ResetException();
			stack.Spk.Execute(stack, Finally.StmList.ComputableList);
			if (stack.Handler.Flag == UStackFlag.Redo) continue;
		}
		catch
		{
			if (stack.Handler.Flag == UStackFlag.Redo) continue;
		}

		if (!h.ExceptionTriggered && h.Flag == UStackFlag.None)
		{
			h.ExceptionTriggered = pendExc;
			h.ExceptionMsg       = pendMsg;
			h.ExceptionCode      = pendCode;
			h.ExceptionObject    = pendObj;
			h.Flag               = pendFlag;
			h.Breaks             = pendBreak;
			h.BreakTo            = pendTo;
			h.ContinueTo         = pendCont;
			// The return variable is restored only when an exception or a return was pending. A
			// pending break or continue leaves it as the finally block left it.
			if (pendExc || pendFlag == UStackFlag.Return)
				stack.SetRetVar(pendRet);
		}
	}
	
	break;
	}
	// Disposal runs once, after the loop, whether the body completed, a catch ran or an exception
	// is still pending.
	Resources.End(stack);
}

/// <summary>
/// Binds the catch variable and runs the clause's when-filter, if any. The filter runs with the
/// exception state cleared (a pending exception stops every call in it) and the state is put
/// back afterwards; an exception inside the filter counts as false.
/// </summary>
private static bool WhenPasses(USpkTryCatch c, UStack stack)
{
	if (c.Cmp == null)
		return true;

	var h    = stack.Handler;
	var exc  = h.ExceptionTriggered;
	var msg  = h.ExceptionMsg;
	var code = h.ExceptionCode;
	var obj  = h.ExceptionObject;

	if (c.Exception.Sv != null)
		UVariableTable.SetSvLocalRef(c.Exception.Sv.ValueLower, obj, stack);

	h.ResetException();
	bool pass;
	try
	{
		// A filter that raises a script exception fails even if its value is true.
		pass = c.Cmp.GetSv(stack).IsTrue() && !h.ExceptionTriggered;
	}
	catch (USpkUnwind unwind)
	{
		unwind.MoveTo(stack);
		pass = false;
	}

	// Only the exception fields are put back; any flag the filter set is kept.
	h.ExceptionTriggered = exc;
	h.ExceptionMsg       = msg;
	h.ExceptionCode      = code;
	h.ExceptionObject    = obj;
	return pass;
}

public override void Serialize(UByteBuffer stream)
{
	stream.AppendPBinaryN(ToBinarySafe(TrYx));
	stream.AppendPBinaryN(ToBinarySafe(Finally));
	stream.AppendPBinaryN(ToBinarySafe(Resources));
	stream.AppendPBinaryN(ToBinarySafe(Cachs));
}

public override void Unserialize(UByteBuffer stream)
{
	TrYx      = FromBinarySafe<USpkBlock>(stream.ReadPBinaryN());
	Finally   = FromBinarySafe<USpkBlock>(stream.ReadPBinaryN());
	Resources = FromBinarySafe<USpkTryResources>(stream.ReadPBinaryN());
	Cachs     = FromBinarySafe(stream.ReadPBinaryN());
	// Init rebuilds CatchList, which is not serialized.
	Init();
}
}
}
