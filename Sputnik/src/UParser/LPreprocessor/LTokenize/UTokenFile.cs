/*
 * Records one source file's name, number and text, along with a separate display name and line
 * offset; every field starts null or zero.
 */
using Sputnik.LString;

namespace Sputnik.UParser.LPreprocessor.LTokenize;

public class UTokenFile
{
    public UCharStar Name;
    public int  FileNo;

    // Source code
    public UCharStar Contents;

    // Line info for __LINE__ macro
    public UCharStar DisplayName;
    public int LineDelta;

    public UTokenFile()
    {
        Name = UCharStar.Null;
        FileNo = 0;
        Contents = UCharStar.Null;
        DisplayName = UCharStar.Null;
        LineDelta = 0;
    }
}
