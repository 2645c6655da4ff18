using Xunit;
using static Sputnik.Tests.SpkRun;

namespace Sputnik.Tests
{
    /// <summary>The string and conversion built-ins (LFunctions/LString), one script per group.</summary>
    public class StringTests
    {
        [Fact]
        public void BaseNCodecsRoundTripAndReadTheBinaryForms()
        {
            var output = SpkRun.Script(
                "$s = 'Hello, World!';\n" +
                "println(encode64($s), decode64('SGVsbG8sIFdvcmxkIQ'), encode32('foo'), decode32('mzxw6==='));\n" +
                "println(decode91(encode91($s)), encodeascii85('Man '), decodeascii85('<~9jqo^~>'), decodeuu(encodeuu($s, true)));\n" +
                "println(decode65536(binaryencode65536(binary('xyz'))), decodeascii85(binaryencodeascii85(binary('xyz'))));");
            Assert.Equal(Lines("SGVsbG8sIFdvcmxkIQ==", "Hello, World!", "MZXW6===", "foo",
                "Hello, World!", "<~9jqo^~>", "Man ", "Hello, World!", "xyz", "xyz"), output);
        }

        [Fact]
        public void CsvRecordsFieldsQuotesAndComments()
        {
            var output = SpkRun.Script(
                "$t = \"a, b ,'c,d'\\n# note\\n1,,'x''y'\";\n" +
                "$r = csv($t, ',', \"'\", \"'\");\n" +
                "println(count($r), $r[0][1], $r[0][2], $r[1][2], countfields($t), countrecords($t));\n" +
                "println(nthfield($t, -1, ',', \"'\"), nthrecord($t, 1)[0], csv(' a ', ',', '\"', '\\\\', '#', 3)[0][0] . '|');");
            Assert.Equal(Lines(2, "b", "c,d", "x'y", 4, 2, "c,d", 1, " a |"), output);
        }

        [Fact]
        public void RegexMatchReplaceAndStoredOperators()
        {
            var output = SpkRun.Script(
                "println(rexmatch('k=v', '/(\\w)=(\\w)/'), $1, $2, rexmatch('abc', '/x/'));\n" +
                "println(rexmatch('a1b22', '/\\d+/g', $m), count($m), $m[1][0]);\n" +
                "$r = rexref(s/o/0/g);\n" +
                "println(rexreplace('foo boo', $r), rexreplace('john smith', '/(\\w+) (\\w+)/$2 $1/'));");
            Assert.Equal(Lines("true", "k", "v", "false", "true", 2, 22, "f00 b00", "smith john"), output);
            Assert.Equal("true\n2\n", SpkRun.Script("println(rexmatch('a1b2', '/(\\d)/t'), $1);"));
            Assert.Equal("x1x2\n", SpkRun.Script("println(rexreplace('a1b2', '/\\p{L}/x/g'));"));
        }

        [Fact]
        public void LuaPatternsMatchFindIterateAndSubstitute()
        {
            var output = SpkRun.Script(
                "println(match('key=val', '(%w+)=(%w+)')[1], find('hello', 'l')[0], count(gmatch('one two three', '%a+')));\n" +
                "println(gmatch('a=1, b=2', '(%w+)=(%w+)', true)['b'], match('f(a(b)c)d', '%b()'));\n" +
                "println(gsub('hello world', 'o', '0', 1), gsub('$a+$b', '%$(%w)', array('a' => 1, 'b' => 2)), @gsubcount);\n" +
                "println(gsub('hello world', '(%w+) (%w+)', '%2 %1'), mid('hello world', 2, 4));");
            Assert.Equal(Lines("val", 2, 3, 2, "(a(b)c)", "hell0 world", "1+2", 2, "world hello", "llo"), output);
        }

        [Fact]
        public void TrTranslatesCountsAndReusesOperators()
        {
            var output = SpkRun.Script(
                "println(tr('hello', '/a-z/A-Z/'), tr('hello', '/l/L/', $n), $n);\n" +
                "println(tr('aabbcc', '/a-c//s'), tr('hello', '/lo/x/'), tr('hello', '/a-z//d') . '|');\n" +
                "$t = trref(tr/a-y/b-z/); println(tr('hal', $t));");
            Assert.Equal(Lines("HELLO", "heLLo", 2, "abc", "hexxx", "|", "ibm"), output);
        }

        [Fact]
        public void WordsAreExtractedCountedAndWrapped()
        {
            var output = SpkRun.Script(
                "println(count(extractallwordex('one, two;three four')), extractwordex('one two three', -1));\n" +
                "println(wordexposition('one two three', 2), iswordexpresent('a-b-c', 'b', '-'), wordexcount('a  b'));\n" +
                "println(countwords('Hello there world'), countwords('Hello there world', 2)[6], words('Hi, you!')[1]);\n" +
                "println(wordwrap('The quick brown fox', 10, '|', true), ucwords('hello world'), lcwords('HELLO WORLD'));");
            Assert.Equal(Lines(4, "three", 8, "true", 2, 3, "there", "you", "The quick|brown fox",
                "Hello World", "hELLO wORLD"), output);
            Assert.Equal("The quick<br>brown fox\n", SpkRun.Script("println(wordwrap('The quick<br>brown fox', 10, '<br>', true));"));
        }

        [Fact]
        public void FormattingAndPadding()
        {
            var output = SpkRun.Script(
                "println(sprintf(\"%05d|%-4s|%x|%.2f|%'*6s|%c\", 42, 'ab', 255, 3.14159, 'x', 65));\n" +
                "println(vsprintf('%s-%s', array('a', 'b')), fmtnumber(1234567.891, 2), fmtnumber(1234.5, 1, '.', ','));\n" +
                "println(padleft('5', 3, '0'), padright('5', 3, '0'), strpad('ab', 7, '*', 2), padsep('ab', '-', 3), decpad(-42, 5));\n" +
                // Separator and begin markers in an array argument: one separator between each pair of values.
                "$a = array(1, 2, 3); $a[bt64(tb64(\"\\0SepSpr@\"))] = ','; $a[bt64(tb64(\"\\0BegSpr@\"))] = '['; println(sprintf('%d', $a));\n" +
                "$h = array('a' => 1, 'b' => 2); $h[bt64(tb64(\"\\0SepSpr@\"))] = ','; println(sprintf(array('%s=%s'), $h));\n" +
                // randstr gives lowercase letters and digits only.
                "println(strlen(rexreplace(randstr(400), '/[a-z0-9]//g')));");
            Assert.Equal(Lines("00042|ab  |ff|3.14|*****x|A", "a-b", "1,234,567.89", "1.234,5",
                "005", "500", "**ab***", "ab-ab-ab", "-0042", "[1,[2,[3", "a=1,b=2", 0), output);
        }

        [Fact]
        public void NumberConversions()
        {
            var output = SpkRun.Script(
                "println(decbin(10), bindec('1010'), decoct(64), hex(255), dec('ff'), decrom(1994), romdec('MCMXCIV'));\n" +
                "println(str2hex('Hi'), hex2str('4869'), strtob('n=0777', 2), strtob(' 0x4FFz', 0, $o), $o, atob('0x10'));\n" +
                "println(atoi('abc12', 3), strtol('x7f', 1, $o2, 16), $o2, sectostr(90061), strtosec(sectostr(90061)));");
            Assert.Equal(Lines(1010, 10, 100, "FF", 255, "MCMXCIV", 1994,
                "4869", "Hi", 511, 1279, 6, 16,
                12, 127, 3, "1:01:01:01", 90061), output);
        }

        [Fact]
        public void GsubCallsAFunctionReplacementForEveryMatch()
        {
            var output = SpkRun.Script(
                "println(gsub('hello', 'l', function($m) { return uc($m); }), @gsubcount);\n" +
                "println(gsub('hello', '(l)(l)', function($a, $b) { return $b . '-' . $a; }));");
            Assert.Equal(Lines("heLLo", 2, "hel-lo"), output);
        }

        [Fact]
        public void TrReversedRangesAndEscapedSlashes()
        {
            // "c-a" is the range c, b, a; "\/" in a list is a slash.
            var output = SpkRun.Script("println(tr('abc', '/c-a/1-3/'), tr('a/b', '/\\//|/'));");
            Assert.Equal(Lines(123, "a|b"), output);
        }

        [Fact]
        public void AnyAndNotOfAnySearchesWeighEveryNeedle()
        {
            // lastindexofany takes the last occurrence of any needle; the "not of any" searches
            // find the first place where none of the needles is.
            var output = SpkRun.Script(
                "println(lastindexofany('abab', 'a'), indexnotofany('abc', 'ba'), lastindexnotofany('cab', 'ab'), indexnotofany('aaa', 'a'));");
            Assert.Equal(Lines(2, 2, 0, -1), output);
            Assert.Equal("2\n2\n", SpkRun.Script("println(indexofany('hello', 'ol')); println(indexofany('hello', array('o', 'l')));"));
        }

        [Fact]
        public void DigestsAndChecksumsAreTheStandardValues()
        {
            var output = SpkRun.Script(
                "println(md5('abc'), crc32('abc'), crc64('123456789'), crc16('abc'), sha1('abc'));");
            Assert.Equal(Lines("900150983CD24FB0D6963F7D28E17F72", 891568578, -5113460487230320639L, 38712,
                "A9993E364706816ABA3E25717850C26C9CD0D89D"), output);
        }

        [Fact]
        public void HelperSlipsInRangesSetsAndDefaults()
        {
            var output = SpkRun.Script(
                "println(fmtnumber(1234.5, 1, ' '), isblank(\" \\t\"), isblank(\"\\n\"), strspin('abcd', 1, 1, 2));\n" +
                "println(strtosec('90'), strtosec('1:30'), count(splitsep('a1b1c', '1')), stripws('  a   b  ', 11) . '|');\n" +
                "println(striptags('<p>x<br/></p>', '<br>'));");
            Assert.Equal(Lines("1 234.5", "true", "false", "acdd", 90, 90, 3, "ab|", "x<br/>"), output);
            // A negative start in startswith counts from the end of the text.
            Assert.Equal(Lines("true", "false", "false"), SpkRun.Script(
                "println(startswith('hello world', 'world', false, -5), startswith('hello world', 'xyz', false, -5), startswith('hello', 'xyz', false, -50));"));
            // strindex with a character gives the changed text and leaves the variable passed in as it was.
            Assert.Equal(Lines("1x3", "e!", "true", "true", 2, 2), SpkRun.Script(
                "$n = 123; $a = array(1, 2); println(strindex($n, 1, 'x'), strindex('ee', -1, '!')); strindex($a, 0, 'z');\n" +
                "println(isvarint64($n), isarray($a), count($a), $a[1]);"));
        }

        [Fact]
        public void GFormatUsesSignificantDigitsWithoutTrailingZeros()
        {
            var output = SpkRun.Script("println(sprintf('%g|%g|%g|%g|%g|%G', 0.5, 3.14159, 1.1, 9.9999999, 0.0001, 1.5e-7));");
            Assert.Equal("0.5|3.14159|1.1|10|0.0001|1.5E-07\n", output);
        }

        [Fact]
        public void BadArgumentsRaiseCatchableErrorsOrGiveEmptyResults()
        {
            // Text that strdecompress cannot read gives an empty result; replace() with an empty
            // search text leaves the text as it is.
            var output = SpkRun.Script(
                "try { tr('abc', '/a/b/q'); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "try { rexmatch('abc', '/(/'); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "try { trref('/a/b/'); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "try { strtob('1', 2, null, 4); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "println(strtob('12', 99) . '|' . nthfield('a,b', 0, ',', '\"', '\\\\', '#', 9) . '|' . decode64('@@') . '|' . strdecompress('plain') . replace('abc', '', 'x'));");
            Assert.Equal(Lines("tr() requires a valid tanslation pattern", "rexmatch() requires a valid regex pattern",
                "trref() requires a translation operator", "strtob() requires 1, 2 or 3 params", "0|||abc"), output);
        }
    }
}
