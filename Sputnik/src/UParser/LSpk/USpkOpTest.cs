/*
 * Evaluates a unary file-test expression. The operand becomes a path, and each letter of the test
 * operator runs one check against that path or against the operand's file object. The letters act
 * as a chain of conditions that all have to pass for a true result, except that two letters end
 * evaluation early and return a value other than a boolean. TestOp only supplies the letters; its
 * own Execute is not called.
 */
using System.IO;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpTest : USpkComputable
    {

        //------------------------------------------------------------------------------
        /// <summary>
        /// <Op Unary> ::= TestOperator <Op Unary>
        /// </summary>
        public USpkTestOperator TestOp;
        public USpkComputable Expr;
        [Rule("<Op Unary> ::= TestOperator <Op Unary>")]
        public USpkOpTest(USpkTestOperator testOp, USpkComputable expr)
        {
            this.TestOp = testOp;
            this.Expr = expr;
        }
        public USpkOpTest()
        {
            this.Expr = null;
        }
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        // "remember" in stack: boolean         for these operators:        -ref/-etc/-ft..
        //          in TermTest: object         for these operators:        -r
        public override void Execute(UStack stack)
        {
            // The operand is evaluated first. If it yields a file object, its absolute path is
            // used; otherwise its string form is used.
            USv valueRaw = Expr.GetSv(stack);

            UFileRef fileRef = valueRaw.GetFile();
            string value = fileRef == null ? valueRaw.ToString() : fileRef.GetAbsolutePath();
            // Starts true, so an empty letter string gives true, and each failing letter sets it
            // false.
            bool result = true;
            
            // The loop stops at the first failure. For example, e followed by f on a directory: e
            // passes, f fails, and the result is false.
            foreach(char chTest in TestOp.Value)
            {
                switch(chTest)
                {
                    // 'r' returns at once with a file object, either the operand's own or a new
                    // one made from the path, and ignores any later letters.
                    case 'r': //object
                        //referenced file or object
                        if (fileRef != null) //termtest
                            stack.SetRetVar(fileRef, true);
                        else //should be Left on Stack to get file object from!!! (case -r "ToFilePath.txt")
                            stack.SetRetVar(new UFileRef(value), true);
                        return;

                    //------------------------------
                    case 'e': if(!UIo.File.Exists(value) && !UIo.Directory.Exists(value))
                                    result = false;         break;
                    case 'f': if(!UIo.File.Exists(value))           
                                    result = false;         break;
                    // 'F' and 'D' check the file object itself, so a plain string operand fails
                    // them even when the path exists.
                    case 'F': if(fileRef == null || !fileRef.IsFile()) 
                                    result = false;         break;
                    case 'd': if(!UIo.Directory.Exists(value))      
                                    result = false;         break;
                    case 'D': if(fileRef == null || !fileRef.IsFolder())
                                    result = false;         break;
                    // 'T' and 'B' first require an existing file, then put the content check's
                    // answer straight into result.
                    case 'T':
                        if(!UIo.File.Exists(value))             result = false;
                        else            result = UIo.File.IsText(out _, value);       break;
                    case 'B':
                        if(!UIo.File.Exists(value))             result = false;
                        else            result = UIo.File.IsBinary(out _, value);     break;
                    // 'z' passes only for an existing file of size 0.
                    case 'z':   if(!UIo.File.Exists(value) 
                                    || UIo.File.GetSize(value) > 0)
                                    result = false;         break;
                    // 's' on an existing non-empty file returns its size instead of a boolean and
                    // skips any later letters, so a lone s on a 10-byte file gives 10. A missing
                    // or empty file gives false.
                    case 's':
                        if(!UIo.File.Exists(value)) result = false;
                        else
                        {
                            ulong size = UIo.File.GetSize(value);
                            if(size <= 0)
                                result = false;
                            else
                            {
                                stack.SetRetVar(size);
                                return;
                            }
                        }
                        break;

                    // Any letter not listed fails the whole test.
                    default: result = false; break;
                }
                if(!result)
                    break;
            }

            stack.SetRetVar(result);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(TestOp.ToBinary());
            stream.AppendPBinaryN(Expr.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            // TestOp and Expr are read back in the order Serialize wrote them; Expr's concrete
            // type comes from its own binary block.
            TestOp = FromBinary<USpkTestOperator>(stream.ReadPBinaryN());
            Expr = FromBinary(stream.ReadPBinaryN());
        }
    }
}
