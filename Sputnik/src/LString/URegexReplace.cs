/*
 * Compiles a /search/replacement/letters string into a .NET Regex and a MatchEvaluator, then
 * applies it to strings, script values, or the values or keys of script arrays. Recompile must
 * succeed first, because it sets RegexObj and Eval. Each match calls CapText, which applies the
 * replacement limits through ReplaceDone and stores the match's groups in Captures and through
 * UVariableTable. It then produces the replacement text by parsing or evaluating SReplace. Only
 * Recompile resets ReplaceDone, so the limits count across every DoReplace call made after it.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sputnik.LUtils;

namespace Sputnik.LString
{
	public class URegexReplace : IUDisposable
	{
		public string Value;
		public Regex RegexObj;
		public RegexOptions Opt;
		public bool AllowRecompile;
		public string SSearch;
		public string SReplace;
		public MatchEvaluator Eval;
		public bool ReplaceMulti;
		/// <summary>
		/// Number of replacements made since the last Recompile.
		/// </summary>
		public int ReplaceDone;
		public bool IsExpression;
		/// <summary>
		/// Upper bound on replacements; -1 means there is no bound.
		/// </summary>
		public int MaxReplace;
		public bool NonDestructive;
		public bool ResolveReplace;
		public bool ArrayReplaceKeys;

		/// <summary>
		/// Group values from the most recently replaced match, keyed by group name; entries are
		/// overwritten between matches, not cleared.
		/// </summary>
		public UAv Captures;

		public UStack Stack;

		public URegexReplace (string value)
		{
			Value = value;
			Opt = RegexOptions.None;
			Captures = new UAv ();
			RegexObj = null;
			AllowRecompile = true;
			ReplaceMulti = false;
			ReplaceDone = 0;
			IsExpression = false;
			MaxReplace = -1;
			NonDestructive = false;
			ResolveReplace = false;
			ArrayReplaceKeys = false;
			IsDisposed = false;
			Stack = null;
		}



		public URegexReplace (URegexReplacePattern pattern)
			: this (pattern.ToString ())
		{
		}

		public bool IsDisposed { get; set; }

		public void Dispose ()
		{
			if (IsDisposed) {
				return;
			}
			IsDisposed = true;
			Value = "";
			Opt = RegexOptions.None;
			Captures = new UAv ();
			RegexObj = null;
			AllowRecompile = true;
			ReplaceMulti = false;
			ReplaceDone = 0;
			IsExpression = false;
			MaxReplace = -1;
			NonDestructive = false;
			ResolveReplace = false;
			ArrayReplaceKeys = false;
		}

		/// <summary>
		/// Returns false on a malformed pattern, an unknown letter, a line break in the search part
		/// without 'x', or any exception. ReplaceDone is reset even when 'o' makes it return early.
		/// </summary>
		public bool Recompile ()
		{
			ReplaceDone = 0;
			if (!AllowRecompile) {
				return true;
			}

			try {
				string rexStr = Value;
				GroupCollection m = LUtils.URegexUtils.MatchGroupRet (rexStr, "^/(.*)/(\\w{0,})$");
				if (m.Count != 3) {
					return false;
				}

				string sChars = LUtils.URegexUtils.DoCharSets (m [1].Value);
				string sOpt = m [2].Value;
				bool   bIgnoreCase = false;
				bool   bMultiLine = false;
				bool   bSingleLine = false;
				bool   bRightToLeft = false;
				bool   bExplicitCapture = false;
				bool   bCultureInvariant = false;
				bool   bIgnoreWhitespace = false;
				bool   bPattern = false;
				// IsExpression is cleared here, but ReplaceMulti and the other fields set by
				// letters keep any earlier true value.
				IsExpression = false;

				foreach (char c in sOpt) {
					switch (c) {
                    case 'e':
                           IsExpression = true;
                           break;
                    case 'g':
                            ReplaceMulti = true;
                            break;
					case 'i':
						   bIgnoreCase = true;
						   break;
					case 'm':
						   bMultiLine = true;
						   break;
					case 's':
						   bSingleLine = true;
						   break;
					case 'o':
						   AllowRecompile = false;
						   break;
					case 'x':
						   bIgnoreWhitespace = true;
						   break;
					case 'r':
						   NonDestructive = true;
						   break;
					case 't':
						   bRightToLeft = true;
						   break;
					case 'n':
						   bExplicitCapture = true;
						   break;
					case 'c':
						   bCultureInvariant = true;
						   break;
					case 'p':
						   bPattern = true;
						   break;
					case 'P':
						   ResolveReplace = true;
						   break;
					case 'v':
						   ArrayReplaceKeys = true;
						   break;
					default:
						return false;
					}
				}

				rexStr = sChars;
				Opt = RegexOptions.None;
				if (bIgnoreCase) {
					Opt |= RegexOptions.IgnoreCase;
				}

				if (bMultiLine) {
					Opt |= RegexOptions.Multiline;
				}

				if (bSingleLine) {
					Opt |= RegexOptions.Singleline;
				}

				if (bRightToLeft) {
					Opt |= RegexOptions.RightToLeft;
				}

				if (bExplicitCapture) {
					Opt |= RegexOptions.ExplicitCapture;
				}

				if (bCultureInvariant) {
					Opt |= RegexOptions.CultureInvariant;
				}

				//Parse search and replace

				SSearch = "";
				SReplace = "";
				char pc = '.';
				bool second = false;
				// The first slash without a backslash before it ends the search part. An escaped
				// slash stays as \/ in the search, which the regex reads as a literal slash.
				// Example: the body a\/b/c gives the search a\/b and the replacement c.
				foreach (char c in rexStr) {
					if (c == '/' && pc != '\\') {
						second = true;
					}
					else if (second) {
						SReplace += c.ToString ();
					}
					else {
						// Line breaks are allowed in the replacement, but in the search only with
						// 'x'.
						if (!bIgnoreWhitespace) {
							if (c == '\n' || c == '\r') {
								return false;
							}
						}

						SSearch += c.ToString ();
					}

					pc = c;
				}

				// In the replacement an escaped slash becomes a plain slash.
				SReplace = SReplace.Replace ("\\/", "/");

				// 'p' keeps the search text as written; otherwise it goes through
				// UStringParser.Parse with Stack before any whitespace stripping.
				SSearch = bPattern ? SSearch : UStringParser.Parse(SSearch, true, false, true, true, Stack);


				// Same comment and whitespace stripping as URegexMatch.Recompile uses, applied
				// only to the search part.
				if (bIgnoreWhitespace) {
					SSearch = Regex.Replace (SSearch, "#(?=[^\"]*$).*$", "", RegexOptions.Multiline);
					SSearch = Regex.Replace (SSearch, @"[\s]       # Match a space (brackets for legibility)
                                            (?=          # Assert that the string after the current position matches...
                                             [^""]*      # any non-quote characters
                                             (?:         # followed by...
                                              ""[^""]*   # one quote, followed by 0+ non-quotes
                                              ""[^""]*   # a second quote and 0+ non-quotes
                                             )*          # any number of times, ensuring an even number of quotes
                                            $            # until the end of the string
                                            )            # End of lookahead", "", RegexOptions.IgnorePatternWhitespace);
				}

				RegexObj = new Regex (SSearch, Opt);
				Eval = new MatchEvaluator(CapText);
				return true;
			}
			catch {
				return false;
			}
		}

		private string CapText (Match m)
		{
			// Without 'g', only the first match since the last Recompile is replaced. Skipped
			// matches return their own text, so they stay unchanged.
			if (!ReplaceMulti && ReplaceDone > 0) {
				return m.Value;
			}

			// Example: MaxReplace 2 with 'g' on three matches replaces the first two and leaves
			// the third as it was.
			if (MaxReplace != -1 && ReplaceDone >= MaxReplace) {
				return m.Value;
			}

			ReplaceDone++;
			if (m.Groups.Count > 0) {
				GroupCollection mg = m.Groups;
				// Every group, including group 0 and named groups, is stored before the
				// replacement text is built.
				foreach (string g in RegexObj.GetGroupNames ()) {
					USv val = new USv(mg[g].Value);
					Captures.Set(g, val);
					UVariableTable.SetSvLocalRef(g, val, Stack);
				}
			}

			string ret;
		    // With 'e' the replacement is evaluated through UStringParser.GetCode and cast to
		    // string. Otherwise 'P' uses it as written, and the default parses it again for each
		    // match.
		    if (IsExpression)
		    {
                ret = (string)UStringParser.GetCode("RegexReplace", SReplace, true, true, true, true, Stack);
            }
            else
            {
                ret = ResolveReplace ? SReplace : UStringParser.Parse(SReplace, false, true, true, true, Stack);
            }
			return ret;
		}

		public string DoReplace (string sText)
		{
			// Relies on a successful Recompile for RegexObj and Eval.
			return RegexObj.Replace (sText, Eval);
		}

		public void DoReplace (USv a)
		{
			USvType t = a.Type;
			if (t == USvType.Array) {
				DoReplace (a.GetArray ());
			}
			else {
				// A value that isn't an array is overwritten in place with the replaced string.
				a.SetValueString (DoReplace (a.ToString ()));
			}
		}

        public void DoReplace (UAv arr)
		{
			if (ArrayReplaceKeys) {
				// Keys for which IsDigit is false are collected, and their new names computed,
				// before any key moves, so the loop never walks the hash while it is changing.
				var keys = arr.GetHash().Where(c => !c.Key.IsDigit()).Select(c => c.Key).ToList();
				var newkeys = keys.Select(DoReplace).ToList();
				int inc = 0;
				foreach (string k in keys)
				{
					USv sv = arr.Get(k);
					arr.DeleteDirect(k);
					// Each value moves to its new key: the old key is deleted, then the value is
					// set under the new one.
					arr.Set(newkeys[inc], sv);
					inc++;
				}
				newkeys.Clear();
				keys.Clear();
			} else {
				foreach (var c in arr.GetHash()) {
					// Each value's string form is replaced and stored back as a string.
					c.Value.SetValueString (DoReplace (c.Value.ToString ()));
				}
			}
		}
    }
}
