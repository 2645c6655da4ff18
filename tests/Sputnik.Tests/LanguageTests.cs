using Xunit;
using static Sputnik.Tests.SpkRun;

namespace Sputnik.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void ArraysKeepKeyOrderAndCopiesAreIndependent()
        {
            var output = SpkRun.Script(
                "$h = array('b' => 1, 7 => 'x', 'a' => 2);\n" +
                "$h[] = 'y'; $h['b'] = 3; $h['5'] = 'five';\n" +
                "foreach ($k => $v in $h) print(\"$k=$v \");\n" +
                "$c = $h; $c['b'] = 0; $n = array(array(1)); $m = $n; $m[0][0] = 9;\n" +
                "println(count($h), $h['b'], $n[0][0], $m[0][0]);");
            Assert.Equal("b=3 7=x a=2 8=y 5=five 5\n3\n1\n9\n", output);
        }

        [Fact]
        public void OperatorsComparisonsAndCastsAcrossTypes()
        {
            var output = SpkRun.Script(
                "println(\"2\" + 3, 7 / 2, 7 / 2.0, \"1.5\" * 2, 2 ** 3, -7 % 3);\n" +
                "println(10 / '2', '10' / '2');\n" +
                "println('a' . 1 .. 'z', 'ab' x 2, 6 & 3 | 8 ^ 1, 1 << 4 >> 1);\n" +
                "println('10' < '9', 10 < '9', 'abc' == 0, 1 == '1', 1 === '1', null == 0);\n" +
                "println(2 <=> 1, 'a' cmp 'b', 'A' eqi 'a', (int)'12' + (int)3.9, (bool)'0', (string)1.5 . '!');\n" +
                "$i = 5; $i += 2; $i .= 'x'; $z = null; $z ??= 4;\n" +
                "println($i, $z, true && '', 0 || 2);\n" +
                "println((false >= true) . (true <= false) . (true >= false));\n" +
                "$s = 'ab'; $t = $s; $u = ~$t; println($s . ~true . ~false);");
            Assert.Equal(Lines(5, 3, 3.5, 3, 8, -1, 5, 5, "za1", "abab", 11, 8,
                "true", "false", "false", "true", "false", "true",
                1, -1, "true", 15, "false", "1.5!", "7x", 4, "false", "true", "falsefalsetrue", "abfalsetrue"), output);
        }

        [Fact]
        public void DivisionAndRemainderByZeroGiveNaNOrInfinity()
        {
            var output = SpkRun.Script("println(7 % 0, 7 % 0.5, 'x' % 0, 7 / 0, -7 / null, 7.5 % 0, 'done');");
            Assert.Equal(Lines("NaN", "NaN", "NaN", "Infinity", "-Infinity", "NaN", "done"), output);
        }

        [Fact]
        public void LoopsWithBreakContinueRedoAndLabels()
        {
            var output = SpkRun.Script(
                "for ($i = 0; $i < 9; $i++) { if ($i == 1) continue; if ($i == 4) break; print($i); }\n" +
                "$i = 0; while ($i < 3) { $i++; unless ($i == 2) print($i); else print('-'); }\n" +
                "$i = 0; do { $i++; } until ($i >= 3) print($i);\n" +
                "foreach ($a in array(1, 2)) { foreach ($b in array(1, 2)) { if ($b == 2) continue 2; print(\"$a$b\"); } }\n" +
                "$r = 0; foreach ($v in array(7)) { $r++; if ($r < 3) redo; print($r); }\n" +
                "outer: { foreach ($v in array(1, 2)) { if ($v == 2) break outer; print($v); } print('no'); }\n" +
                "for ($v in 5 rr 1 by 2) print($v);");
            Assert.Equal("023" + "1-3" + "3" + "1121" + "3" + "1" + "531", output);
        }

        [Fact]
        public void SwitchCasesFallThroughAndGotoForms()
        {
            // goto case N jumps to the case at index N; goto case name to a caseid.
            var output = SpkRun.Script(
                "function t($v) {\n" +
                "  switch ($v) {\n" +
                "    case 1: print('one '); goto case 3;\n" +
                "    case 2, 3: print('two-three ');\n" +
                "    case m/^x/: print('x-word '); goto next;\n" +
                "    caseid last 9: print('last '); break;\n" +
                "    default: print('def '); goto case last;\n" +
                "  }\n" +
                "}\n" +
                "t(1); t(2); t('xy'); t(7);\n" +
                "$n = 0;\n" +
                "switch (0) { case 0: $n++; if ($n < 3) goto start; print(\"n=$n \"); goto default; default: print('end'); }\n" +
                "select { case 1 > 2: print('no'); case 2 > 1: println(' yes'); }");
            Assert.Equal("one last two-three x-word last x-word last def last n=3 end yes\n", output);

            // goto start tests the cases again against the value the body changed.
            output = SpkRun.Script(
                "$v = 1;\n" +
                "switch ($v) { case 1: print('one '); $v = 2; goto start; case 2: println('two'); }");
            Assert.Equal("one two\n", output);

            // goto end leaves the switch only: the loop and the script go on after it.
            output = SpkRun.Script(
                "for ($i = 0; $i < 2; $i++) { switch (1) { case 1: print('end '); goto end; case 2: print('no '); } print($i . ' '); }\n" +
                "println('done');");
            Assert.Equal("end 0 end 1 done\n", output);

            // A default before the last case runs once and falls into that case, which ends the switch.
            Assert.Equal("def two\n", SpkRun.Script("switch (5) { case 1: print('one'); break; default: print('def '); case 2: println('two'); }"));
        }

        [Fact]
        public void FunctionsWithDefaultReferenceAndVariadicParameters()
        {
            var output = SpkRun.Script(
                "function add($a, $b = 10) { return $a + $b; }\n" +
                "function bump('&' $v, $by = 1) { $v += $by; }\n" +
                "function total('...' $all) { $t = 0; foreach ($x in $all) $t += $x; return $t; }\n" +
                "function fact($n) { if ($n <= 1) return 1; return $n * fact($n - 1); }\n" +
                "function triple($x) => ($x * 3);\n" +
                "$q = 1; bump($q); bump($q, 5); $arr = array(1); bump($arr[0], 2);\n" +
                "$dbl = function ($x) { return $x * 2; }; $inc = function ($x) => ($x + 1);\n" +
                "println(add(1), add(1, 2), $q, $arr[0], total(1, 2, 3), fact(5), $dbl(4), $inc(4), triple(2));");
            Assert.Equal(Lines(11, 3, 7, 3, 6, 120, 8, 5, 6), output);
        }

        [Fact]
        public void UnknownFunctionWarnsWithFileAndLineAndGoesOn()
        {
            var output = SpkRun.Script("println(1);\nnofunc(2);\nprintln(3);");
            Assert.Equal("1\nWarning!, Could not find a function named 'nofunc'\n" +
                "Where: 'test.spk', Line: '2', Column: '1', Text: 'nofunc(2);', \n\n3\n", output);
        }

        [Fact]
        public void IncludeRunsAFileAndRequireOnlyDeclaresIt()
        {
            var output = SpkRun.Script(
                "require(file 'lib.spk');\n" +
                "println(twice(4));\n" +
                "include(file 'run.spk');\n" +
                "include(file 'run.spk', true);\n" +
                "include(file 'run.spk', true);\n" +
                "include(file 'none.spk');",
                null,
                ("lib.spk", "function twice($x) { return $x * 2; }\nprintln('lib ran');\n"),
                ("run.spk", "println('run ran');\n"));
            Assert.Equal("8\nrun ran\nrun ran\nException (ObjectNull):\ninclude() expects a file ref\n", output);
        }
    }
}
