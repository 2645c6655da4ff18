/*
 * Stands for every grammar terminal listed below as one inert node that keeps only its text in
 * Value. Executing it does nothing and its type is NonExecute. USpkExpressions.CarryScope tests a
 * node's Scope for this class to tell an explicit scope word from none. Serialization writes Value
 * as a string.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
	// Each Terminal attribute binds one terminal symbol of the grammar to this class: keywords,
	// operators, brackets, comment and whitespace markers, and the error and end-of-file symbols.
	// Every one of those symbols therefore yields a USpkToken. A terminal that needs its own
	// behaviour has to be taken out of this list.
	[Terminal("Embedded")]
	
	[Terminal("List")]
	[Terminal("Vec")]
	
	[Terminal("Using")]
	[Terminal("IfUsing")]
	[Terminal("UnlessUsing")]
	[Terminal("MultiAssign")]
	[Terminal("Redo")]
	[Terminal("=~")]
	[Terminal("{")]
	[Terminal("Until")]
	[Terminal("ff")]
	[Terminal("Continue")]
	[Terminal("Break")]
	[Terminal("rr")]
	[Terminal("Lock")]
	[Terminal("x")]
	[Terminal("xx")]
	[Terminal("->>")]
	[Terminal("=>>")]
	[Terminal("~~~")]
	[Terminal("!~~")]
	[Terminal("~~")]
	[Terminal("!~")]
	[Terminal("?->")]
	[Terminal("Const")]
	[Terminal("Enum")]
	[Terminal("->")]
	[Terminal("New")]
	[Terminal("(Whitespace)")]
	[Terminal("Class")]
	[Terminal("Inherits")]
	[Terminal(":")]
	[Terminal("!")]
	[Terminal("?")]
	[Terminal("!?")]
	[Terminal("Foreach")]
	[Terminal("Function")]
	[Terminal("Else")]
	[Terminal("For")]
	[Terminal("(Comment Line)")]
	[Terminal(";")]
	[Terminal("(Comment Start)")]
	[Terminal("(Comment End)")]
	[Terminal("~")]
	[Terminal(",")]
	[Terminal("(")]
	[Terminal(")")]
	[Terminal("in")]
	[Terminal("If")]
	[Terminal("to")]
	[Terminal("by")]
	[Terminal("My")]
	[Terminal("While")]
	[Terminal("Unless")]
	[Terminal("Global")]
	[Terminal("]")]
	[Terminal("=>")]
	[Terminal("}")]
	[Terminal("[")]
	[Terminal("Do")]
	[Terminal("from")]
	[Terminal("??")]
	[Terminal("!!")]
	[Terminal("Switch")]
	[Terminal("]:")]
	[Terminal("]::")]
	[Terminal("<<>>")]
	[Terminal("Finally")]
	[Terminal("When")]
	[Terminal("Throw")]
	[Terminal("(Error)")]
	[Terminal("(EOF)")]
	[Terminal("With")]
	[Terminal("file")]
	[Terminal("dir")]
	[Terminal("Scope")]
	[Terminal("Default")]
	[Terminal("GotoNext")]
	[Terminal("GotoPrev")]
	[Terminal("Select")]
	[Terminal("Case")]
	[Terminal("CaseId")]
	[Terminal("GotoEnd")]
	[Terminal("Try")]
	[Terminal("Catch")]
	[Terminal("GotoDefault")]
	[Terminal("GotoCase")]
	[Terminal("GotoStart")]
	public class USpkToken : USpkComputable
	{
		// Null after the parameterless constructor, which FromBinary uses before Unserialize fills
		// it in.
		public string Value;

		public USpkToken()
		{
			Value = null;
		}

		public USpkToken(string value)
		{
			Value = value;
		}

		#region SpkToken
		public override IToken Token => this;
		public override USpkComputableType Type => USpkComputableType.NonExecute;
		// Empty on purpose: a token does not set the return slot, so a value read through GetSv is
		// whatever the reset before execution left there.
		public override void Execute(UStack stack)
		{
		}
		#endregion

		#region Serializable
		public override void Serialize(UByteBuffer stream)
		{
			stream.AppendPStringN(Value);
		}

		public override void Unserialize(UByteBuffer stream)
		{
			Value = stream.ReadPStringN();
		}
		#endregion
	}
}
