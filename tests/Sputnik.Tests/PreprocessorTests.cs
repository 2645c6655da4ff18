using Xunit;

namespace Sputnik.Tests
{
    public class PreprocessorTests
    {
        [Fact]
        public void IncludeDefineAndConditionalTogether()
        {
            var output = SpkRun.Script(
                "#include <cfg.spk>\n" +
                "#define STR(x) #x\n" +
                "#define NAME(a, b) a ## b\n" +
                "#if LEVEL > 1 && defined(SQR)\n" +
                "println(SQR(1 + 2), STR(LEVEL x));\n" +
                "#elif LEVEL\n" +
                "println('low');\n" +
                "#endif\n" +
                "#ifndef LEVEL\n" +
                "println('never');\n" +
                "#endif\n" +
                "NAME($x, y) = 5; println($xy, __LINE__);\n",
                null,
                ("include/cfg.spk", "#define LEVEL 2\n#define SQR(x) ((x) * (x))\n"));
            // __LINE__ still counts the script's own lines after the include.
            Assert.Equal("9\nLEVEL x\n5\n12\n", output);
        }

        [Fact]
        public void MissingIncludeIsAPreprocessorError()
        {
            var output = SpkRun.Script("println(1);\n#include \"gone.spk\"\n");
            Assert.StartsWith(
                "Parse error: \n" +
                "Error type: 'Preprocessor Error'\n" +
                "Error: 'include file not found: \"gone.spk\"'\n" +
                "at file: 'test.spk'\n" +
                "at line: '2'\n" +
                "at column: '10'\n" +
                "got text: '\"gone.spk\"'\n" +
                "got line text: '#include \"gone.spk\"'\n", output);
            Assert.DoesNotContain("\n1\n", output);
        }
    }
}
