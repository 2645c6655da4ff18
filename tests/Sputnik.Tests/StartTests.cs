using System.IO;
using Xunit;
using static Sputnik.Tests.SpkRun;

namespace Sputnik.Tests
{
    /// <summary>The starts of Sputnik.exe: a script file, the shell, a binary script, a compiled executable.</summary>
    public class StartTests
    {
        [Fact]
        public void RunsAScriptFile()
        {
            Assert.Equal("3\n", SpkRun.Script("println(1 + 2);"));
        }

        [Fact]
        public void ReportsAnUncaughtException()
        {
            Assert.Equal("a\nException (Throw):\nboom\n", SpkRun.Script("println('a'); throw new Exception('boom', 3); println('b');"));
        }

        [Fact]
        public void ReportsAMissingFile()
        {
            Assert.Equal("Exception (Error):\nnothere.spk file not found\n", SpkRun.Run(NewDir(), "nothere.spk"));
        }

        [Fact]
        public void ShellEchoesLinesAndRunsAutoexec()
        {
            var dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "autoexec.spk"), "function Twice($x) { return $x * 2; }");
            var output = SpkRun.Run(dir, "", "1 + 2\nTwice(21)\nhelp\nexit\n");
            Assert.Contains("autoexec.spk loaded", output);
            Assert.Contains("> 3\n> 42\n> Help for Sputnik interactive shell:", output);
        }

        [Fact]
        public void RunsABinaryScript()
        {
            var dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "make.spk"), "filesavebinary(file('hello.spkb'), codecompile('println(\"bin \" . @argv[1]);'));");
            SpkRun.Run(dir, "make.spk");
            Assert.Equal("bin x\n", SpkRun.Run(dir, "hello.spkb x"));
        }

        [Fact]
        public void RunsACompiledExecutable()
        {
            var dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "hello.spk"), "println(@Elements['Greeting'] . ' ' . @argv[0] . ' ' . @Compiled);");
            File.WriteAllText(Path.Combine(dir, "build.spk"),
                "$c = new SpkCompiler('hello.spk'); $c->AddElement('Greeting', 'Hi'); println($c->Build('out/hello.exe'));");
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            Assert.Equal("true\n", SpkRun.Run(dir, "build.spk"));
            Assert.Equal("Hi x true\n", SpkRun.Run(Path.Combine(dir, "out"), "x", exe: Path.Combine(dir, "out", "hello.exe")));
            Assert.Equal("false\nFile not found: nothere.spk\nfalse\n", SpkRun.Script(
                "$c = new SpkCompiler('nothere.spk'); println($c->Build('n.exe')); println($c->GetError()); println(fileexists(file('n.exe')));"));
        }
    }
}
