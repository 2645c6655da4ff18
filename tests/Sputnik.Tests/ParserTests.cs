using System.IO;
using System.Runtime.CompilerServices;
using GOLDBuilder.LUtils;
using Sputnik.UParser.LSpk;
using Xunit;

namespace Sputnik.Tests
{
    public class ParserTests
    {
        static string GrammarFile([CallerFilePath] string here = "") =>
            Path.Combine(Path.GetDirectoryName(here), "..", "..", "Sputnik", "src", "UParser", "LSpk", "Spk.grm");

        [Fact]
        public void EmbeddedTablesAreCompiledFromSpkGrm()
        {
            bool fail = false, warning = false;
            byte[] built = File.ReadAllText(GrammarFile()).CompileGrammar(ref fail, ref warning);
            Assert.False(fail);
            byte[] embedded;
            using (var s = typeof(USpk).Assembly.GetManifestResourceStream("Sputnik.UParser.LSpk.Spk.cgt"))
            using (var m = new MemoryStream())
            {
                s.CopyTo(m);
                embedded = m.ToArray();
            }
            Assert.Equal(embedded, built);
        }

        // One script per rule group; each must parse into the given number of top-level nodes.
        [Theory]
        [InlineData("declarations", 5, "function f($a, $b = 2, '&' $c) { } 'g' function g() { yield(1); } my $x = 1; global $y; const $z = 3;")]
        [InlineData("statements", 11, "if (1) ; else { } unless (0) ; while (0) ; until (1) ; do { } while (0) do ; until (1) for ($i = 0; $i < 1; $i++) ; for ($v in 1 rr 3 by 2) ; lbl: { break lbl; } with (1) ; scope () ;")]
        [InlineData("operators", 11, "$a = 1 ? 2 : 3; $a += 1 || 2 && 3; $a = 1 | 2 ^ 3 & 4; $a = 1 == 2 !== 3 eq 4; $a = 1 <=> 2 lgi 3; $a = 1 << 2 >>> 3; $a = 'a' . 'b' .. 'c'; $a = 1 + 2 * 3 ** 4 % 5; $a = !-~$b x 2 ?? $c++; $a = (int)$b[0]->$c; $a = 1 rr 2; ")]
        [InlineData("literals", 1, "$a = array(1, 0, 0x1F, 017, 0b11, 1u, 0x1u, 01u, 0b1u, 12n, 1.5, 1e3, 2f, 2.5d, 0x3f800000p, true, null, c'x', \"s$a\\n\", 'raw', m/a+/i, s/a/b/g, tr/a-z/A-Z/, @line);")]
        [InlineData("classes and enums", 4, "class A { $v = 1; function m() { return $v; } } 'x' class B inherits 'A' { } enum E { $P, $Q = 4 } $o = new A() { };")]
        [InlineData("foreach forms", 4, "foreach ($l) ; foreach ($v in $l) ; foreach ($k => $v in $l from 1) ; foreach ($v in $l from 0 to 2) ;")]
        [InlineData("try and catch", 3, "try { throw new Exception('x'); } catch (Exception $e) when ($e) { } finally { } try (1) { } catch { } try { } finally { }")]
        [InlineData("switch, case and goto", 2, "switch ($a) { case 1, 2: goto case 2; caseid n 3: goto next; default: goto start; } select { case $a > 1: goto prev; case 0: goto end; default: goto default; }")]
        [InlineData("functions and calls", 5, "$f = function ($x) => $x; $g = function () { }; $h = &strlen; $a = $f(1); println $a, 2;")]
        public void ParsesEachRuleGroup(string group, int nodes, string source)
        {
            var spk = new USpk();
            var result = spk.Parser.Parse<USpkDecls>(group, source, false, out var error);
            Assert.Null(error);
            Assert.Equal(nodes, result.ComputableList.Count);
        }

        [Fact]
        public void BrokenScriptIsReportedWithLineColumnAndText()
        {
            var output = SpkRun.Script("println(1);\n$x = (2 +;\n");
            Assert.StartsWith("Parse error: \n", output);
            Assert.Contains("Could not parse: \t\n'$x = (2 +;'\n", output);
            Assert.Contains("Error type: 'SyntaxError'\nat line: '2'\nat column: '10'\ngot symbol: ';'\n", output);
            Assert.DoesNotContain("\n1\n", output);
            Assert.Contains("\nexpected symbols: '!', '&', '(', '*', '-', 'BigDecLiteral', ", output);
        }
    }
}
