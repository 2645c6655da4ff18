/*
 * A forward-only cursor over a string for hand-written scanners. The text is held once, and
 * Position moves through it while callers test what lies at the cursor and skip past runs of
 * matching characters. Peek and its variants read without moving and return UCharUtils.NullChar
 * for any index at or past the end, so the IsXHere and MovePastX helpers can keep testing at the
 * end without indexing out of range. MoveAhead clamps at Text.Length, and the MoveTo searches park
 * the cursor there when nothing is found, so these moves do not carry Position past the end. Reset
 * swaps in new text or rewinds the cursor to the start.
 */
using Sputnik.LUtils;
using System;
using System.Linq;

namespace Sputnik.LString
{
    public class UTextParser
    {
        // CONSTRUCTORS
        public UTextParser()
        {
            // Starts on empty text at position 0, so EndOfText is true at once and Remaining is 0.
            Reset((string)null);
        }
        public UTextParser( string text)
        {
            Reset( text); 
        }

        public string Text { get; private set; }
        public int Position { get; private set; }
        public int Remaining { get { return Text.Length - Position; } }
        public bool EndOfText { get { return Position >= Text.Length; } }

        /// <summary>
        /// Rewinds to the start but keeps the current text, so the same input can be scanned again.
        /// </summary>
        public void Reset()
        {
            Position = 0;
        }
        public void Reset(string text)
        {
            Text = text ?? string.Empty; // Ensure Text is never null
            Position = 0;
        }

        public char Peek(bool ignoreCase=false)
        {
            var c = Peek(0);
            return ignoreCase ? c.ToLower() : c;
        }
        /// <summary>
        /// Position + ahead must not be negative. Any index at or past the end yields NullChar
        /// instead of throwing; for example, with Text "ab" and Position 1, Peek(1) returns
        /// NullChar.
        /// </summary>
        public char Peek(int ahead, bool ignoreCase = false)
        {
            int index = Position + ahead;
            var c = index < Text.Length ? Text[index] : UCharUtils.NullChar;
            return ignoreCase ? c.ToLower() : c;
        }
        /// <summary>
        /// Peeks at the position specified.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public char PeekAt(int pos, bool ignoreCase = false)
        {
            // The position is absolute, not relative to Position, and must not be negative.
            var c = pos < Text.Length ? Text[pos] : UCharUtils.NullChar;
            return ignoreCase ? c.ToLower() : c;
        }
        /// <summary>
        /// Peeks forward by a specific count
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public string PeekStr(int count, bool ignoreCase = false) { return PeekStrAt(Position, count, ignoreCase); }
        /// <summary>
        /// Peeks forward ahead by a count
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public string PeekStr(int ahead, int count, bool ignoreCase = false) { return PeekStrAt(Position+ahead, count, ignoreCase); }
        /// <summary>
        /// Returns everything from pos to the end of the text, since Extract(pos) passes
        /// Text.Length as the end.
        /// </summary>
        public string PeekStrAt(int pos, bool ignoreCase = false)
        {
            var s = Extract(pos);
            return ignoreCase ? s.ToLower() : s;
        }
        public string PeekStrAt(int pos, int count, bool ignoreCase = false)
        {
            var s = ExtractByCount(pos, count);
            return ignoreCase ? s.ToLower() : s;
        }

        public string Extract(int start) { return Extract(start, Text.Length); }
        /// <summary>
        /// The end is exclusive, because the count handed to SubStr is end - start; Extract(2, 5)
        /// asks for three characters.
        /// </summary>
        public string Extract(int start, int end) { return UStringUtils.SubStr(Text,start, end-start); }
        public string ExtractByCount(int start, int count) { return UStringUtils.SubStr(Text, start, count); }

        public void MoveAhead() { MoveAhead(1); }
        public void MoveAhead(int ahead)
        {
            // Clamped at Text.Length: with Text "abc" at Position 2, MoveAhead(5) stops at 3.
            Position = Math.Min(Position + ahead, Text.Length);
        }

        /// <summary>
        /// Leaves the cursor on the first character of the match, not after it, so the caller must
        /// still skip the matched text. The comparison is ordinal, optionally ignoring case.
        /// </summary>
        public bool MoveTo(string s, bool ignoreCase = false)
        {
            Position = Text.IndexOf(s, Position, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            // When the target is not found, the cursor parks at the end and false is returned.
            if (Position < 0) { Position = Text.Length; return false; }
            return true;
        }
        public bool MoveTo(string[] s, bool ignoreCase = false)
        {
            return s.Any(c => MoveTo(c, ignoreCase));
        }

        public bool MoveTo(char c)
        {
            // Follows the same parking rule as the string search: when the character is not found,
            // the cursor goes to the end and false is returned.
            Position = Text.IndexOf(c, Position);
            if (Position < 0) { Position = Text.Length; return false; }
            return true;
        }
        public bool MoveTo(char[] chars)
        {
            // Stops at whichever of the given characters occurs first in the text from the cursor
            // on.
            Position = Text.IndexOfAny(chars, Position);
            if (Position < 0) { Position = Text.Length; return false; }
            return true;
        }

        public void MoveToEndOfLine()
        {
            // Stops on the '\r' or '\n' itself without consuming it, and the EndOfText test ends
            // the loop when the last line has no terminator.
            for (var ch = Peek(); ch != '\r' && ch != '\n' && !EndOfText; ch = Peek())
                MoveAhead();
        }
        public void MoveToAndPastEndOfLine()
        {
            MoveToEndOfLine();
            // MovePast skips any run made of '\r' and '\n', so following empty lines are skipped
            // too: in "a\r\n\r\nb" the cursor goes from 'a' straight to 'b'.
            MovePast("\r\n");
        }


        public bool IsHere(char s, bool ignoreCase = false)
        {
            if (Position < 0 || Position >= Text.Length) return false;
            // Only the text character goes through ToLower; s is compared as given.
            var ch = ignoreCase ? Text[Position].ToLower() : Text[Position];
            return ch  == s;
        }
        public bool IsHere(char[] s, bool ignoreCase = false)
        {
            if (Position < 0 || Position >= Text.Length) return false;
            var ch = ignoreCase ? Text[Position].ToLower() : Text[Position];
            return ch.IsCharOf(s);
        }

        public bool IsHere(string s, bool ignoreCase = false)
        {
            // The search starts at Position over a span of s.Length, and only a result of 0 counts
            // as a match right at the cursor.
            var loc = UStringUtils.IndexOf(Text, s, Position, s.Length, ignoreCase);
            return loc == 0;
        }
        public string IsAnyHere(string[] s, bool ignoreCase = false)
        {
            // Longest candidates are tried first, so a longer token wins over its own prefix:
            // given "<" and "<=" and the text "<=x", "<=" is returned. ToArray makes a new array,
            // so the caller's order is left unchanged. Returns null when no candidate is here.
            s = s.OrderByDescending(c=>c.Length).ToArray();
            foreach (var cC in s)
                if (IsHere(cC, ignoreCase)) return cC;
            return null;
        }


        public bool IsAlphaHere()                           { return UCharUtils.IsAlpha(Peek()); }
        public bool IsAlphaNumericHere()                    { return UCharUtils.IsAlphaNumeric(Peek()); }
        public bool IsAsciiHere()                           { return UCharUtils.IsAscii(Peek()); }
        public bool IsBlankHere()                           { return UCharUtils.IsBlank(Peek()); }
        public bool IsCharOfHere(char[] chars)              { return UCharUtils.IsCharOf(Peek(), chars); }
        public bool IsCharOfHere(string chars)              { return UCharUtils.IsCharOf(Peek(), chars); }

        public bool IsControlHere()                         { return UCharUtils.IsControl(Peek()); }
        public bool IsDigitHere()                           { return UCharUtils.IsDigit(Peek()); }
        public bool IsGraphHere()                           { return UCharUtils.IsGraph(Peek()); }
        public bool IsOctDigitHere()                        { return UCharUtils.IsOctDigit(Peek()); }
        public bool IsPunctuationHere()                     { return UCharUtils.IsPunctuation(Peek()); }
        public bool IsPunctuationAltHere()                  { return UCharUtils.IsPunctuationAlt(Peek()); }
        public bool IsSeparatorHere()                       { return UCharUtils.IsSeparator(Peek()); }
        public bool IsSpaceHere()                           { return UCharUtils.IsSpace(Peek()); }
        public bool IsSymbolHere()                          { return UCharUtils.IsSymbol(Peek()); }
        public bool IsValidDigitHere(int radix)             { return UCharUtils.IsValidDigit(Peek(), radix); }
        public bool IsVowelHere()                           { return UCharUtils.IsVowel(Peek()); }
        public bool IsWhiteSpaceHere()                      { return UCharUtils.IsWhiteSpace(Peek()); }
        public bool IsWordCharHere(string map)              { return UCharUtils.IsWordChar(Peek(), map); }
        public bool IsXDigitHere()                          { return UCharUtils.IsXDigit(Peek()); }
        public bool IsLowercaseHere()                       { return UCharUtils.IsLower(Peek()); }
        public bool IsUppercaseHere(int count)
        {
            // Checks count characters from the cursor with absolute PeekAt reads; a count of 0
            // returns true without reading anything.
            int pos = Position;
            for (int i = 0; i < count; i++)
                if (!PeekAt(pos + i).IsUpper())
                    return false;
            return true;
        }
        public bool IsUppercaseHere()                       { return UCharUtils.IsUpper(Peek()); }

        public void MovePast(string chars)
        {
            // Skips a run of characters that are each any member of the set, in any order; it does
            // not match the string as a whole.
            var arr = chars.ToCharArray();
            while (Peek().InArray(arr))
                MoveAhead();
        }
        public void MovePast(char[] chars)
        {
            while (Peek().InArray(chars))
                MoveAhead();
        }
        public bool MovePastCharStack(char ch, char chSt) 
        {
            return MovePastCharStack(ch, chSt, out var szTemp);
        }

        /// <summary>
        /// Matches a balanced pair where chSt opens and ch closes, starting on an opener at the
        /// cursor. Depth rises on each opener and falls on each closer, and szResult collects the
        /// text between the outer pair with inner pairs kept. For "(a(b)c)d" with '(' and ')', it
        /// gives "a(b)c" and leaves the cursor on 'd'. On false, Position is left where it was.
        /// </summary>
        public bool MovePastCharStack(char ch, char chSt, out string szResult) 
        {
            int fromPos = Position;
            int stCount = 0;
            szResult = "";

            // The cursor must sit on the opening character, otherwise nothing is scanned.
            if (Peek() != chSt) return false;

            for (int i = fromPos; i < Text.Length; ++i)
            {
                char scanChar = PeekAt(i);
                if (scanChar == '\0') return false; // Null terminator

                if (scanChar == chSt)
                {
                    // The outermost opener is left out of szResult, while nested openers are kept.
                    if (stCount > 0) szResult += scanChar;
                    stCount++;
                    continue;
                }
                if (scanChar == ch && stCount != 0)
                {
                    stCount--;
                    if(stCount>0)
                        szResult += scanChar;
                    
                    if (stCount == 0)
                    {
                        // i is the index of the closing character, and MoveAhead then puts the
                        // cursor just after it.
                        Position = i;
                        MoveAhead();
                        return true;
                    }
                }
                else szResult += scanChar;
            }

            // Reached when the text ends before depth returns to zero; for example, "(a(b)" ends
            // at depth 1.
            return false; // No matching character found
        }
        /// <summary>
        /// Each MovePast helper loops while its UCharUtils test holds for the character at the
        /// cursor, so it stops on the first character that fails the test.
        /// </summary>
        public void MovePastAlpha()         { while (UCharUtils.IsAlpha(Peek())) MoveAhead(); }
        public void MovePastAlphaNumeric()  { while (UCharUtils.IsAlphaNumeric(Peek())) MoveAhead(); }
        public void MovePastAscii()         { while (UCharUtils.IsAscii(Peek())) MoveAhead(); }
        public void MovePastBlank()         { while (UCharUtils.IsBlank(Peek())) MoveAhead(); }
        public void MovePastControl()       { while (UCharUtils.IsControl(Peek())) MoveAhead(); }
        public void MovePastDigit()         { while (UCharUtils.IsDigit(Peek())) MoveAhead(); }
        public void MovePastGraph()         { while (UCharUtils.IsGraph(Peek())) MoveAhead(); }

        public void MovePastValidDigit(int radix) { while (UCharUtils.IsValidDigit(Peek(), radix)) MoveAhead(); }
        public void MovePastOctDigit()              { while (UCharUtils.IsOctDigit(Peek())) MoveAhead(); }
        public void MovePastPunctuation()           { while (UCharUtils.IsPunctuation(Peek())) MoveAhead(); }
        public void MovePastPunctuationAlt()        { while (UCharUtils.IsPunctuationAlt(Peek())) MoveAhead(); }
        public void MovePastSeparator()             { while (UCharUtils.IsSeparator(Peek())) MoveAhead(); }
        public void MovePastSpace()                 { while (UCharUtils.IsSpace(Peek())) MoveAhead(); }
        public void MovePastWhitespace()            { while (UCharUtils.IsWhiteSpace(Peek())) MoveAhead(); }
        public void MovePastSymbol()                { while (UCharUtils.IsSymbol(Peek())) MoveAhead(); }
        public void MovePastVowel()                 { while (UCharUtils.IsVowel(Peek())) MoveAhead(); }
        public void MovePastWordChar(string map)    { while (UCharUtils.IsWordChar(Peek(), map)) MoveAhead(); }
        public void MovePastXDigit()                { while (UCharUtils.IsXDigit(Peek())) MoveAhead(); }
        public void MovePastLowercase()             { while (UCharUtils.IsLower(Peek())) MoveAhead(); }
        public void MovePastUppercase()             { while (UCharUtils.IsUpper(Peek())) MoveAhead(); }

        public override string ToString()
        {
            // Shows the unread remainder of the text, from the cursor on.
            return PeekStrAt(Position);
        }
    }

}
