using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.CSharp;
using Xunit;
using static Sputnik.Tests.SpkRun;

namespace Sputnik.Tests
{
    /// <summary>
    /// Built-in system functions run from scripts: TCP and SOCKS, date and time, program control,
    /// memory, DllStruct, dllimport and processes, serialization, console, LINQ, graphics, user
    /// parsers, plugins, environment and dynamic .NET objects.
    /// </summary>
    public class SystemTests
    {
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void TcpListenerAndClientOverLoopback()
        {
            int port = FreePort();
            var output = SpkRun.Script($$"""
                $srv = tcplisten("127.0.0.1", {{port}}); $c = tcpconnect("localhost", {{port}});
                for ($i = 0; $i < 400 && !($s = tcpaccept($srv)); $i++) sleep(5);
                tcpsend($c, "héllo\r\nwor"); tcpsend($c, pack("C*", 0x6C, 0x64, 10));
                for ($i = 0; $i < 400 && !tcpisreadytoreceive($s, 14); $i++) sleep(5);
                println(tcpgetip($s), tcpgetrecvsize($s), tcppeek($s, 3), tcpreadline($s), tcpreadchar($s), tcpreadline($s), isvarnull(tcpreadline($s)));
                tcpsend($s, "bye");
                println(tcpgetbytessent($c), tcpgetbytesreceived($s), tcpisconnected($c), tcpisreadytosend($s), tcpopt($c, "NoDelay", 1));
                for ($i = 0; $i < 400 && !tcpisreadytoreceive($c, 3); $i++) sleep(5);
                println(tcprecv($c, 10), tcpclose($c), isvarnull($c));
                for ($i = 0; $i < 400 && tcpisconnected($s); $i++) sleep(5);
                println(tcpisconnected($s));
                """);
            Assert.Equal(Lines("127.0.0.1", 14, "hé", "héllo", "w", "orld", "true",
                14, 14, "true", "true", "true", "bye", "true", "true", "false"), output);
        }

        /// <summary>
        /// A minimal SOCKS4/SOCKS5 proxy in the test: it notes each CONNECT request, refuses hosts
        /// ending in ".invalid" and relays the others to 127.0.0.1.
        /// </summary>
        [Fact]
        public void TcpThroughSocks4And5Proxies()
        {
            int port = FreePort();
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            int proxyPort = ((IPEndPoint)proxy.LocalEndpoint).Port;
            var seen = new StringBuilder();
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await proxy.AcceptTcpClientAsync();
                    _ = Task.Run(() => Relay(client, seen));
                }
            });
            var output = SpkRun.Script($$"""
                $srv = tcplisten("127.0.0.1", {{port}});
                $c5 = tcpconnectviaproxy("localhost", {{port}}, "127.0.0.1", {{proxyPort}});
                $c4 = tcpconnectviaproxy("127.0.0.1", {{port}}, "127.0.0.1", {{proxyPort}}, 1, "bob");
                for ($i = 0; $i < 2000 && !($s5 = tcpaccept($srv)); $i++) sleep(5);
                tcpsend($c5, "ping\n");
                for ($i = 0; $i < 2000 && ($l = tcpreadline($s5)) === null; $i++) sleep(5);
                tcpsend($s5, "pong\n");
                for ($i = 0; $i < 2000 && ($m = tcpreadline($c5)) === null; $i++) sleep(5);
                println($l, $m, isvarobj($c4), tcpconnectviaproxy("gone.invalid", 80, "127.0.0.1", {{proxyPort}}));
                """);
            proxy.Stop();
            Assert.Equal(Lines("ping", "pong", "true", "false"), output);
            Assert.Contains("5 localhost:" + port + ";", seen.ToString());
            Assert.Contains("4 127.0.0.1:" + port + " bob;", seen.ToString());
        }

        static void Relay(TcpClient client, StringBuilder seen)
        {
            using (client)
            {
                var s = client.GetStream();
                byte[] Read(int n)
                {
                    var b = new byte[n];
                    for (int got = 0; got < n;)
                        got += s.Read(b, got, n - got);
                    return b;
                }
                string host, note;
                int port;
                if (Read(1)[0] == 5)
                {
                    Read(Read(1)[0]);
                    s.Write(new byte[] { 5, 0 }, 0, 2);
                    var head = Read(4);
                    host = head[3] == 3 ? Encoding.ASCII.GetString(Read(Read(1)[0])) : new IPAddress(Read(4)).ToString();
                    var p = Read(2);
                    port = p[0] * 256 + p[1];
                    note = "5 " + host + ":" + port;
                }
                else
                {
                    var head = Read(7);
                    port = head[1] * 256 + head[2];
                    host = new IPAddress(new[] { head[3], head[4], head[5], head[6] }).ToString();
                    var user = new StringBuilder();
                    for (int c; (c = Read(1)[0]) != 0;)
                        user.Append((char)c);
                    note = "4 " + host + ":" + port + " " + user;
                }
                lock (seen)
                    seen.Append(note + ";");
                bool v5 = note[0] == '5';
                if (host.EndsWith(".invalid"))
                {
                    s.Write(v5 ? new byte[] { 5, 5, 0, 1, 0, 0, 0, 0, 0, 0 } : new byte[] { 0, 91, 0, 0, 0, 0, 0, 0 }, 0, v5 ? 10 : 8);
                    return;
                }
                using (var target = new TcpClient("127.0.0.1", port))
                {
                    s.Write(v5 ? new byte[] { 5, 0, 0, 1, 127, 0, 0, 1, 0, 0 } : new byte[] { 0, 90, 0, 0, 0, 0, 0, 0 }, 0, v5 ? 10 : 8);
                    var t = target.GetStream();
                    Task.WaitAny(s.CopyToAsync(t), t.CopyToAsync(s));
                }
            }
        }

        [Fact]
        public void TcpRefusalsAndClosedSockets()
        {
            int port = FreePort();
            var output = SpkRun.Script($$"""
                $srv = tcplisten("127.0.0.1", {{port}});
                println(tcpisconnected($srv), tcpisconnected(tcplisten("127.0.0.1", {{port}})), tcpconnect("127.0.0.1", {{FreePort()}}), tcpconnect("no.such.host.invalid", 80));
                $c = tcpconnect("127.0.0.1", {{port}}); tcpclose($c);
                try { tcpsend($c, "x"); } catch (Exception $e) { println($e->GetMessage()); }
                try { tcppoll($srv, 10, "sideways"); } catch (Exception $e) { println($e->GetMessage()); }
                try { tcpopt($srv, "bogus"); } catch (Exception $e) { println($e->GetMessage()); }
                """);
            // A second listener on a port in use does not bind.
            Assert.Equal(Lines("true", "false", "false", "false", "tcpsend() expects a socket",
                "tcppoll() selectMode 'sideways' is invalid", "tcpopt() option 'bogus' is not valid"), output);
        }

        [Fact]
        public void DateAndTime()
        {
            var output = SpkRun.Script("""
                $t = timefromunix(946684799);
                println(date("%Y-%m-%d %H:%M:%S %j %A %b", $t), timetounix(timeaddseconds($t, 1)), date("%d %H", timeadddays(timeaddhours($t, -25), 1)));
                println(timecmp($t, timeaddminutes($t, 1)), timecmp($t, ">=", $t), isleapyear(2000), isleapyear(1900));
                $s = timetostamp($t); println($s["year"], date("%T", stamptotime($s)), date("%T", timefrombinary(timetobinary($t))), date("%T", timefrombinarystamp(timetobinarystamp($t))));
                $e = epoch(); $m = epochmil(); $x = tickcount(); sleep(30);
                println($m / 1000 - $e < 2, tickcount($x) >= 25);
                $S = objcreate("Sputnik.LDateTime.UDateTimeStamp", 2); $a = $S->FromUnixTime(978307210); $b = $S->FromUnixTime(946684800);
                $c = $S->op_Addition($a, 5); $d = $S->op_Subtraction($a, 20);
                println($S->op_Subtraction($a, $b), $a->$Year . " " . $a->$Seconds . " " . $b->$Year . " " . $b->$Seconds, $c->$Year . " " . $c->$Seconds . " " . $d->$Year . " " . $d->$Seconds);
                """);
            // Stamp arithmetic leaves its operands as they were: 2001 with 10 s stays so.
            Assert.Equal(Lines("1999-12-31 23:59:59 365 Friday Dec", 946684800, "31 22",
                -1, "true", "true", "false", 1999, "23:59:59", "23:59:59", "23:59:59", "true", "true",
                31622410, "2001 10 2000 0", "2001 15 2000 31622390"), output);
        }

        [Fact]
        public void DateFormatsWeekdaysAndBadSpecifiers()
        {
            var output = SpkRun.Script("""
                $t = timefromunix(946684799);
                println(date("%D|%F|%T|%C|%U %W %V %G|%P %%|", $t) . date("%U %W %V", timefromunix(978307200)) . "|" . strlen(date("%Z %z", $t)));
                $a = date("*t", $t); println($a["yday"], $a["wday"], date("%F", time($a)), calculateweekday(1, 1, 2000), calculateweekday(31, 2, 2000));
                try { date("%Y %q"); } catch (Exception $e) { println($e->GetMessage()); }
                println(date("%-", timefromunix(946684800)));
                """ + $"print(shellexec(\"LC_ALL=de_DE.UTF-8 mono '{Exe}' de.spk\"));", null, ("de.spk", "println(date('%c|%L', timefromunix(946684799)));"));
            // 31 Dec 1999 is in ISO week 53, 1 Jan 2001 in Sunday-week 01. A German locale leaves the formatter's culture alone.
            Assert.True(output.StartsWith("12/31/99|1999-12-31|23:59:59|19|52 52 52 1999|pm %|00 01 01|"), output);
            Assert.EndsWith(Lines(365, 5, "1999-12-31", 6, 0, "invalid conversion specifier '%q'", "Sat, Jan 1, 2000, 12:00:00 AM", "Fri, 31 Dec 1999 23:59:59|12/31/1999"), output);
        }

        [Fact]
        public void ProgramControlCallsAndRunsCode()
        {
            var output = SpkRun.Script("""
                function add($a, $b) { return $a + $b; }
                class K { $n = 10; function plus($x) { return $n + $x; } function __call($name, $args) { return "no $name"; } }
                $k = new K();
                println(call("add", 2, 3), callarray("add", array(4, 5)), callfunc(funcref("add"), 6, 7), callfuncarray(funcref("add"), array(8, 9)));
                println(call(array($k, "Plus"), 5), callarray(array($k, "other"), array(1)), call("strlen", "four"));
                $x = 5; println(codeexec("return \$x * 2;")); codeexec("\$y = \$x + 1;"); println($y);
                $bin = codecompile("return count(\$@elements) . \$@elements[1];", array("a", "b")); println(getvartypename($bin), codeexec($bin), codeexec(codecompile("return (int)c'Ω';")));
                codeexec("function keep() { return 'kept'; }", 4); println(keep(), codeexec(codecompile("return 'obj';", true)), codesyntaxcheck("return 1;"));
                try { callfunc("add", 1, 2); } catch (Exception $e) { println($e->GetMessage()); }
                """);
            Assert.Equal(Lines(5, 9, 13, 17, 15, "no other", 4, 10, 6, "Binary", "2b", 937, "kept", "obj", "true",
                "callfunc() could not find a function"), output);
        }

        [Fact]
        public void MemoryAllocReadWriteAndStrings()
        {
            var output = SpkRun.Script("""
                $p = alloc(8, 0x41);
                println(ptrread($p, "v", 0, 3), ptrwrite($p, "i", 0, 0x01020304), ptrread($p, "B", 0), ptrread($p, "S", 2), ptrread($p, "i", 0));
                ptrwrite($p, "d", 0, 2.5); $p = realloc($p, 16); println(ptrread($p, "d", 0), ptrread($p, "B", 12));
                ptrwrite($p, "v", 0, "hi\0"); println(ptrtostr($p, 0), free($p));
                $w = strtoptr("wide é", 1); println(ptrtostr($w, 1), ptrread($w, "C", 2)); free($w);
                """);
            Assert.Equal(Lines("AAA", "true", 4, 258, 16909060, 2.5, 0, "hi", "true", "wide é", "i"), output);
        }

        [Fact]
        public void DllStructLayoutsNestingAndUnions()
        {
            var output = SpkRun.Script("""
                dllstructcreatedef("Pt", "int x; int y");
                dllstructcreatedef("Rec", "char tag; struct:pt pos; short vals[3]; wchar name[4]; double d");
                $r = dllstructcreate("REC");
                dllstructsetdata($r, "tag", 65); dllstructsetdata($r, "vals", 7, 1); dllstructsetdata($r, "name", "abcdef"); dllstructsetdata($r, "d", 1.25);
                $p = dllstructcreate("pt", dllstructgetptr($r, "pos")); dllstructsetdata($p, "y", -5);
                $v = dllstructgetvars($r);
                println(dllstructgetsize($r), $v["vals"]["Position"], $v["d"]["Position"], dllstructgetdef("rec"));
                println(dllstructgetdata($r, "tag"), dllstructgetdata($r, "vals", 1), dllstructgetdata($r, "name"), ptrread(dllstructgetptr($r), "i", 8), dllstructgetsize(dllstructcreateunion("rec")));
                println(dllstructdump($p));
                println(dllstructdel("rec"), dllstructexists("rec"), count(dllstructlist()));
                """);
            Assert.Equal(Lines(40, 12, 32, "char tag;struct:pt pos;short vals[3];wchar name[4];double d;",
                "A", 7, "abcd", -5, 8, "struct pt size 8 at ADDR {", "  0x0000 int x = 0", "  0x0004 int y = -5", "}",
                "true", "false", 1), Regex.Replace(output, "0x[0-9A-F]{6,}", "ADDR"));
        }

        [Fact]
        public void MemoryAndStructArgumentErrors()
        {
            var output = SpkRun.Script("""
                $p = alloc(8);
                try { ptrread($p, "q", 0); } catch (Exception $e) { println($e->GetMessage()); }
                try { ptrread($p, "v", 0); } catch (Exception $e) { println($e->GetMessage()); }
                try { ptrwrite($p, "i", 0); } catch (Exception $e) { println($e->GetMessage()); }
                try { strtoptr("x", 9); } catch (Exception $e) { println($e->GetMessage()); }
                dllstructcreatedef("pt", "int x; int y"); $s = dllstructcreate("pt");
                try { dllstructsetdata($s, "x", 1, 2); } catch (Exception $e) { println($e->GetMessage()); }
                try { dllstructgetdata($s, "z"); } catch (Exception $e) { println($e->GetMessage()); }
                try { dllstructcreatedef("bad", "int a; int A"); } catch (Exception $e) { println($e->GetMessage()); }
                try { dllstructcreatedef("bad", "int a; widget w"); } catch (Exception $e) { println($e->GetMessage()); }
                try { dllstructcreate("nope"); } catch (Exception $e) { println($e->GetMessage()); }
                """);
            Assert.Equal(Lines("ptrread() type 'q' is invalid", "ptrread() flag 'v' requires a 4th parameter",
                "ptrwrite() requires 4 params", "strtoptr() type '9' is invalid",
                "dllstructsetdata() Could not set data reason: index 2 is outside 'x' (1 elements)",
                "dllstructgetdata() Could not get data reason: the struct 'pt' has no field 'z'",
                "dllstructcreatedef() Could not create struct def reason: the name 'A' is used twice",
                "dllstructcreatedef() Could not create struct def reason: 'widget' is neither a known type nor a registered struct",
                "dllstructcreate() Could not create struct reason: there is no struct definition named 'nope'"), output);
        }

        [Fact]
        public void DllImportAndShellExec()
        {
            var output = SpkRun.Script("""
                println(dllimport("libc.so.6", "abs", "cabs", "int", "int"), cabs(-42));
                dllimport(array("@cc:cdecl", array("libm.so.6", "pow", "cpow", "double", "double, double"), array("libc.so.6", "strlen", "cstrlen", "uptr", "str")));
                dllimport(array("gen.dll", array("libc.so.6", "labs", "clabs", "long", "long"))); println(dllimportfuncexists("clabs"), dllimport("gen.dll"), clabs(-9));
                $pid = dllimportfunc("libc.so.6", "getpid", "", "int", "");
                dllstructcreatedef("tv", "int64 sec; int64 usec"); $tv = dllstructcreate("tv");
                dllimport("libc.so.6", "gettimeofday", "", "int", "ptr, ptr");
                println(cpow(2, 10), cstrlen("héllo"), $pid() > 1, gettimeofday($tv, 0), dllstructgetdata($tv, "sec") > 1600000000);
                $i = dllimportfuncinfo("cabs"); println($i["Name"], $i["Args"], count(dllimportlist()), dllimportunset("cpow"), dllimportfuncexists("cpow"));
                $lines = array(); println(shellexec("echo out; echo err 1>&2; exit 3", $lines), join($lines, ","));
                print(shellexec("printf 'a\\nb\\n'")); println(shellexec("echo x; echo y 1>&2", function($l) { print("[$l]"); }, true));
                try { dllimport("libc.so.6", "abs", "cabs2", "gizmo", "int"); } catch (Exception $e) { println($e->GetMessage()); }
                """);
            Assert.Equal(Lines("true", 42, "false", "true", 9, 1024, 6, "true", 0, "true", "cabs", "p0", 5, "true", "false",
                3, "out,err", "a", "b", "[x][y]0", "dllimport() failed to create source: 'gizmo' is not a known return type"), output);
        }

        [Fact]
        public void SerializationTextJsonAndBinary()
        {
            var output = SpkRun.Script("""
                $a = array("x" => 1, "y" => array(1.5, "two", true, null));
                $s = serialize($a); println($s, serialize(unserialize($s)) == $s);
                $j = serializejson($a); println($j, unserializejson($j, 2)["y"][1], serializejson("a\"/é"));
                $b = unserializebinary(serializebinary($a)); println($b["y"][1], count($b));
                class Foo { $p = 1; $q = "z"; }
                $f = new Foo(); $f->$p = 5;
                $g = unserialize(serialize($f)); $h = unserializebinary(serializebinary($f));
                println($g->$p, $h->$q, serializejson($f), isvarnull(unserialize("garbage")), isvarnull(unserializejson("{bad")));
                $f->$q = $f; println(serializejson($f), unserializejson('["2020-01-02T03:04:05"]')[0]);
                """);
            Assert.Equal(Lines("a:2:0:0:{s:1:\"x\";i:1;s:1:\"y\";a:4:0:4:{i:0;d:1.5;i:1;s:3:\"two\";i:2;b:1;i:3;N;}}", "true",
                "{\"x\":1,\"y\":[1.5,\"two\",true,null]}", "two", "\"a\\\"\\/\\u00E9\"", "two", 2,
                5, "z", "{\"p\":5,\"q\":\"z\"}", "true", "true",
                "{\"p\":5,\"q\":{\"p\":5,\"q\":null}}", "2020-01-02T03:04:05"), output);
        }

        [Fact]
        public void ConsoleOutputAndPipedInput()
        {
            var output = SpkRun.Script("""
                print("a", 1, 2.5, "\n"); printf("%d-%s-%.2f|", 5, "x", 3.14159); printfln("[%5s]", "ab");
                vprintf("%s=%d;", array("a", 1), 7, array("b", 2)); vprintfln("<%s>", array("z")); say("s1", "s2");
                printr(array(1, array("k" => 2)));
                $n = input("Name? "); $l = input("Line:", true); println("[$n][$l]");
                """, "Bob\nsecond\n");
            Assert.Equal(Lines("a12.5", "5-x-3.14|[   ab]", "a=1;b=2;<z>", "s1", "s2",
                "Array", "(", "    [0] => 1", "    [1] => Array", "        (", "            [k] => 2", "        )", ")",
                "Name? Line:", "[Bob][second]"), output);
        }

        [Fact]
        public void LinqOverArraysAndHashes()
        {
            var output = SpkRun.Script("""
                $a = array(3, 8, 1, 12, 5); $h = array("a" => 1, "b" => 2, "c" => 3);
                println(join(where($a, $v => $v > 4), ","), join(wherenot($a, $v => $v > 4), ","), join(where($h, [$k, $v] => $k != "b"), ","));
                println(any($a, $v => $v > 10), any($a, $v => $v > 20), all($a, $v => $v > 0), all($a, $v => $v > 1));
                println(first($a, $v => $v > 4), last($a, $v => $v > 4), firstordefault($a, $v => $v > 40, "none"), lastordefault($a, $v => $v < 0, "-"), isvarnull(first($a, $v => $v > 99)));
                println(sumint($a, $v => $v), sumdouble($a, $v => $v / 2.0), sumuint($h, [$k, $v] => $v), join(obtain($h, [$k, $v] => "$k$v"), ","), join(concat($a, array(1), array("x")), ","));
                """);
            Assert.Equal(Lines("8,12,5", "3,1", "1,3", "true", "false", "true", "false",
                8, 5, "none", "-", "true", 29, 14.5, 6, "a1,b2,c3", "3,8,1,12,5,1,x"), output);
        }

        [Fact]
        public void GraphicsBitmapPixelsPointsAndRects()
        {
            var output = SpkRun.Script("""
                $hdr = pack("A2VvvV", "BM", 62, 0, 0, 54) . pack("VllvvVVllVV", 40, 2, 1, 1, 24, 0, 8, 2835, 2835, 0, 0);
                filesavebinary(file("t.bmp"), $hdr . pack("C*", 0, 0, 255, 255, 0, 0, 0, 0));
                $b = new Bitmap("t.bmp"); println($b, $b->GetWidth(), $b->GetHeight(), $b->IsEmpty());
                try { new Bitmap("missing.png"); } catch (Exception $e) { println($e->GetMessage()); }
                $c = pixelargb(128, 255, 16, 1); $r = pixelrgb(255, 128, 8);
                println(pixelalpha($c), pixelred($c, true), pixelgreen($c, true), pixelblue($c, true), $r, pixelred($r), pixelgreen($r), pixelblue($r), pixelrgb(1, 2, 3, true));
                $p = new Point(3, 4); $rc = new Rect(0, 0, 10, 10);
                println($p + new Point(1, 1), $p * 2, $p == new Point(3, 4), $rc->Contains($p), $rc->Intersects(new Rect(20, 0, 5, 5)), new Pointf(1.5, 2.25));
                """);
            Assert.Equal(Lines("{Bitmap;W=2, H=1}", 2, 1, "false", "new Bitmap() could not create a bitmap from the input given",
                128, 255, 16, 1, 64513, 255, 130, 8, 66051, "{X=4, Y=5}", "{X=6, Y=8}", "true", "true", "false", "{X=1.5, Y=2.25}"), output);
        }

        [Fact]
        public void UserParsersFromGrammarText()
        {
            var output = SpkRun.Script("""
                $grm = "\"Start Symbol\" = <Sum>\nNumber = {Digit}+\n<Sum> ::= <Sum> '+' <Num> | <Num>\n<Num> ::= Number\n";
                class Num { $v = 0; function __construct($text) { $v = (int)$text; } function value() { return $v; } }
                class Add { $l; $r; function __construct($left, $right) { $l = $left; $r = $right; } function value() { return $l->value() + $r->value(); } }
                $rules = array(array(array("Num", array("Number"))), array(array("Add", array("<Sum> ::= <Sum> ~'+' <Num>"))));
                $p = createparser("Calc", $grm, $rules);
                $cgt = createparsercgt($grm); $p2 = createparser("Calc2", $cgt, $rules);
                println(parse($p, "1+22+300")->value(), parse($p, " 7 ")->value(), getvartypename($cgt), parse($p2, "4 + 5")->value());
                """);
            Assert.Equal(Lines(323, 7, "Binary", 9), output);
        }

        [Fact]
        public void UserParserErrors()
        {
            var output = SpkRun.Script("""
                $p = createparser("Calc", "\"Start Symbol\" = <N>\nNumber = {Digit}+\n<N> ::= Number\n", array(array(), array()));
                try { parse($p, "1 2"); } catch (Exception $e) { println($e->GetMessage()); }
                try { createparsercgt("\"Start Symbol\" = <A>\n<A> ::= <B>\n"); } catch (Exception $e) { println($e->GetMessage()); }
                try { parse("x", "1"); } catch (Exception $e) { println($e->GetMessage()); }
                """);
            Assert.Equal(Lines("parse() failed to return token after parse", "Could not parse: '1 2'", "Error type: 'SyntaxError'",
                "at line: '1'", "at column: '3'", "got symbol: 'Number'", "got text: '2'", "got line text: '1 2'", "at position: '2'", "",
                "createparsercgt() failed to parse grammar:", "Critical: Undefined nonterminal", "Warning: Nonterminal derives no text", "",
                "parse() no parser found on variable"), output);
        }

        [Fact]
        public void PluginsLoadListAndUnload()
        {
            var dir = NewDir();
            var parameters = new CompilerParameters(new[] { "System.dll", SpkRun.Exe }, Path.Combine(dir, "hello.dll"));
            var built = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "namespace TestPlug { public class Hello : Sputnik.UParser.LSpk.UPlugins.UPlugin {\n" +
                " public override string Name { get { return \"Hello\"; } }\n" +
                " public override void OnConstruct(Sputnik.UParser.LSpk.USpk spk) { System.Console.WriteLine(\"up\"); }\n" +
                " public override void OnDestruct(Sputnik.UParser.LSpk.USpk spk) { System.Console.WriteLine(\"down\"); } } }");
            Assert.Empty(built.Errors);
            File.WriteAllText(Path.Combine(dir, "test.spk"),
                "println(join(pluginload('hello.dll'), ','), pluginexists('HELLO'), join(pluginlist(), ','), count(pluginload('hello.dll')));\n" +
                "println(pluginunload('hello'), pluginunload('hello'), pluginexists('hello'), count(pluginload('missing.dll')));\n" +
                "println(join(pluginload(array('Hello', 'TestPlug.%Name, hello')), ','));");
            Assert.Equal(Lines("up", "Hello", "true", "Hello", 0, "down", "true", "false", "false", 0, "up", "Hello"),
                SpkRun.Run(dir, "test.spk"));
        }

        [Fact]
        public void EnvironmentVariables()
        {
            var output = SpkRun.Script("""
                println(envset("SPK_T1", "abc"), envget("SPK_T1"), envexpand("x-%SPK_T1%-%SPK_NOPE%"), isvarnull(envget("SPK_NOPE")));
                $m = envmap(); println($m["SPK_T1"], count(envkeys()) == count($m), count(envvalues()) == count($m), inarray(envkeys(), "SPK_T1"));
                print(shellexec("echo \$SPK_T1"));
                """);
            Assert.Equal(Lines("true", "abc", "x-abc-%SPK_NOPE%", "true", "abc", "true", "true", "true", "abc"), output);
        }

        [Fact]
        public void DynamicDotNetObjects()
        {
            var output = SpkRun.Script("""
                $sb = objcreate("System.Text.StringBuilder"); $sb->Append("abc"); $sb->Append(42); $sb->Insert(0, "<");
                $m = objcreate("System.Math", 2); $l = objcreate("System.Collections.Generic.List`1[System.String]"); $l->Add("x"); $l->Add("y");
                println($sb->ToString(), $sb->$Length, $m->Max(3, 9), $m->Abs(-2.5), $m->$PI > 3.14, $l->$Count, objcreate("System.String", 1)->$FullName);
                println($m->Max(3, 9) * 2, $m->Abs(-8) / 2);
                foreach ($i in $l) print($i, ";"); println();
                try { objcreate("No.Such.Type"); } catch (Exception $e) { println($e->GetMessage()); }
                """);
            Assert.Equal(Lines("<abc42", 6, 9, 2.5, "true", 2, "System.String", 18, 4, "x;y;",
                "objcreate() could not create obj 'No.Such.Type'", "Reason:Type 'No.Such.Type' not found"), output);
        }
    }
}
