using Xunit;
using static Sputnik.Tests.SpkRun;

namespace Sputnik.Tests
{
    /// <summary>Exceptions, generators, threads and locks, and the program functions, run from Sputnik.exe.</summary>
    public class FlowTests
    {
        [Fact]
        public void TryCatchFinallyAndThrowWithTheExceptionClass()
        {
            var output = SpkRun.Script(
                "class MyErr inherits 'Exception' { function Extra() { return '!'; } }\n" +
                "function f($a) { if ($a > 1) throw new MyErr('deep', 7); return 1; }\n" +
                "try { f(5); println('no'); } catch (MyErr $e) { println($e->GetMessage() . $e->Extra() . $e->GetCode()); } finally { println('fin'); }\n" +
                "try { f(2); } catch (Exception $e) { println('parent ' . $e); }\n" +
                "class SubErr inherits 'MyErr' { }\ntry { throw new SubErr('sub'); } catch (MyErr $e) { println('grandchild ' . $e->GetMessage()); }\n" +
                "try { throw new Exception('w', 2); } catch (Exception $e) when ($e->GetCode() == 1) { println('w1'); }\n" +
                "  catch (Exception $e) when ($e->GetCode() == 2) { println('w2'); }\n" +
                "try { try { throw new Exception('in'); } catch (Exception $e) { throw new Exception('re ' . $e->GetMessage()); } }\n" +
                "  catch (Exception $e) { println($e->GetMessage()); }\n" +
                "try { throw 5; } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "try { println('bare'); throw new Exception('x'); } println('after bare');");
            Assert.Equal(Lines("deep!7", "fin", "parent Exception (7): deep", "grandchild sub", "w2", "re in", "No exception class found on variable", "bare", "after bare"), output);
        }

        [Fact]
        public void FinallyKeepsAPendingReturnBreakOrUncaughtException()
        {
            var output = SpkRun.Script(
                "function r() { try { return 'try'; } finally { print('f '); } return 'after'; }\n" +
                "function o() { try { return 'try'; } finally { return 'finally'; } }\n" +
                "function u() { try { throw new Exception('u'); } catch (Other $e) { } finally { print('fu '); } return 'kept going'; }\n" +
                "println(r(), o());\n" +
                "for ($i = 0; $i < 3; $i++) { try { if ($i == 1) break; print($i); } finally { print('/'); } }\n" +
                "println();\n" +
                "try { try { throw new Exception('A'); } finally { print('fin A '); } } catch (Exception $e) { println('outer ' . $e->GetMessage()); }\n" +
                "try { u(); } catch (Exception $e) { println('caught ' . $e->GetMessage()); }");
            Assert.Equal("f try\nfinally\n0//\nfin A outer A\nfu caught u\n", output);
        }

        [Fact]
        public void GlobalListsAndExceptionsInsideExpressionsAndHostExceptions()
        {
            // `global $a, $b` makes both global; an exception inside an expression ends the
            // statement there; a .NET exception in an internal-class method is caught in try and
            // reported outside.
            var output = SpkRun.Script(
                "global $a, $b;\n" +
                "function f() { $a = 1; $b = 2; }\n" +
                "function g() { throw new Exception('boom'); }\n" +
                "function h($s) { println('h ran'); }\n" +
                "f(); println($a . ' ' . $b);\n" +
                "try { println('x' . g()); } catch (Exception $e) { println('caught ' . $e->GetMessage()); }\n" +
                "try { h(g()); } catch (Exception $e) { println('h not run'); }\n" +
                "$big = new BigInt(1);\n" +
                "try { $r = $big / 0; println('r'); } catch (Exception $e) { println('caught ' . $e->GetMessage()); }\n" +
                "println($big / 0); println('not reached');");
            Assert.Equal(Lines("1 2", "caught boom", "h not run", "caught Attempted to divide by zero.",
                "Exception (Exception):", "Attempted to divide by zero."), output);
        }

        [Fact]
        public void GeneratorsYieldToForeachAndKeepTheirReturn()
        {
            var output = SpkRun.Script(
                "'g' function counter($n) { for ($i = 0; $i < $n; $i++) yield($i * 10); return 'done'; }\n" +
                "'g' function pairs() { yield(array('a' => 1)); yieldfrom(array(2, 3)); yield(array('b' => 4)); }\n" +
                "foreach ($x in counter(3)) print($x . ' ');\n" +
                "foreach ($x in pairs()) print(isdictionary($x) ? '[]' : $x);\n" +
                "foreach ($k => $v in pairs()) print(\" $k=$v\");\n" +
                "$g = counter(5); foreach ($x in $g) { if ($x == 20) break; }\n" +
                "$h = counter(1); $h->GeneratorRewind(); $first = $h->GeneratorNext(); $h->GeneratorNext();\n" +
                "class Job inherits 'Generator' { 'g' function Run() { return 'job done'; } }\n" +
                "$j = new Job(); $j->Run();\n" +
                "println(); println($first, $h->GeneratorIsValid(), $h->GeneratorGetReturn(), $j->GeneratorGetReturn());");
            Assert.Equal(Lines("0 10 20 []23[] a=1 b=4", 0, "false", "done", "job done"), output);
        }

        [Fact]
        public void AGeneratorLeftByBreakStopsRunning()
        {
            var output = SpkRun.Script(
                "global $steps = 0;\n" +
                "'g' function inf() { global $steps; $i = 0; while (true) { $steps++; yield($i++); } }\n" +
                "foreach ($x in inf()) { if ($x >= 3) break; }\n" +
                "$a = $steps; sleep(200); println($x, $steps - $a);");
            Assert.Equal(Lines(3, 0), output);
        }

        [Fact]
        public void ExceptionsInAGeneratorOrAWalkCallbackReachTheirConsumer()
        {
            var output = SpkRun.Script(
                "'g' function gen($n) { yield(1); throw new Exception('body'); yield(2); }\n" +
                "function bad() { throw new Exception('arg'); }\n" +
                "try { foreach ($x in gen(1)) println($x); println('no'); } catch (Exception $e) { println('caught ' . $e->GetMessage()); }\n" +
                "try { foreach ($x in gen(bad())) println($x); } catch (Exception $e) { println('caught ' . $e->GetMessage()); }\n" +
                "$w = array(1, 2, 3);\n" +
                "try { walk($w, function($k, $v) { if ($v == 2) throw new Exception('walk'); return $v * 10; }); } catch (Exception $e) { println('caught ' . $e->GetMessage()); }\n" +
                "println(join($w, ','));\n" +
                "foreach ($x in gen(1)) println($x); println('not reached');");
            Assert.Equal(Lines(1, "caught body", "caught arg", "caught walk", "10,2,3", 1, "Exception (Throw):", "body"), output);
        }

        [Fact]
        public void ThreadsRunFunctionsAndCodeAndLocksSerialiseThem()
        {
            var output = SpkRun.Script(
                "global $total = 0; global $done = 0;\n" +
                "function work($n) { global $total; global $done; for ($i = 0; $i < 300; $i++) { lock ('cnt') { $total++; } } lock ('cnt') { $done++; } }\n" +
                "threadcreate('A', &work, 1); threadcreate('B', &work, 2);\n" +
                "threadcreate('C', \"global \\$done; println('code ' . threadname() . ' ' . \\$arg); lock ('cnt') { \\$done++; }\", 'x');\n" +
                "while ($done < 3) sleep(5);\n" +
                "println($total, threadexists('a'), threadkill('a'), threadexists('a'), threadname() === null);\n" +
                "try { threadcreate('b', 'println(1);'); } catch (Exception $e) { println($e->GetMessage()); }");
            Assert.Equal(Lines("code c x", 600, "true", "true", "false", "true", "threadcreate() there is already a thread called 'b'"), output);
        }

        [Fact]
        public void ProgramFunctionsAssertOptLineinfoAndDie()
        {
            var output = SpkRun.Script(
                "function add($a, $b = 10) { return $a + $b; }\n" +
                "$li = lineinfo();\n" +
                "try { assert(1 == 2, 'math broke'); } catch (Exception $e) { println($e->GetMessage() . ' ' . $e->GetCode()); }\n" +
                "try { opt('nope'); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "println($li['PositionLine'], assert(true), funcexists('add'));\n" +
                "die('dead here'); println('not reached');");
            Assert.Equal(Lines("math broke 7", "There is no option named 'nope'", 2, "true", "true",
                "Exception (Die):", "dead here"), output);
        }

        [Fact]
        public void CallingMethodsThroughCallfuncKeepsArgumentsAndResult()
        {
            // call/callfunc evaluate the arguments in the caller's frame, and the method forms
            // return the method's result.
            var output = SpkRun.Script(
                "class B { my $y = 2; function K($a) { return \"k$a$y\"; } }\n" +
                "function t() { $w = 3; $b = new B(); $ref = classfuncref('b', 'k');\n" +
                "  return array(call(array($b, 'k'), $w), callfunc(array($b, $ref), $w), callfuncarray(array($b, $ref), array($w)), callarray(array($b, 'k'), array($w))); }\n" +
                "println(join(t(), ','));");
            Assert.Equal("k32,k32,k32,k32\n", output);
        }
    }
}
