/*
 * Implements the script function pack, which turns a format string and any number of further
 * values into a byte string via UBitConverter.Pack. FunctionExecute takes the first argument as
 * the format. It flattens every later argument through PopulateSvList, so nested arrays become a
 * flat run of values. The packed bytes are returned as a UByteString in the return variable.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using System.Collections.Generic;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBitConversion
{
    public class USpkFuncPack : IUFunction
    {
        public USpkFuncPack( ) { }

        public string FunctionName
        {
            get { return "pack"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs( ); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose( )
        {
            if( IsFunctionDisposed )
            {
                return;
            }

            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Returns a new empty value for every index, so no argument has a default.
        /// </summary>
        public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack )
        {
            return new USv( );
        }

        public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack )
        {
            // Only the format string is required; with just that argument, Pack receives an empty
            // value array.
            if( args.Count < 1 )
            {
                stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires at least 1 param", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            List<USv> computables = new List<USv>();
            int index = 0;
            // The counter skips only the first computable, which is the format and is read
            // separately below; once it reaches 1 it is never incremented again.
            foreach (USpkComputable computable in args.Computables)
            {
                if (index == 0)
                {
                    index++;
                    continue;
                }

                USv sv = computable.GetSv(paramStack);
                PopulateSvList(ref computables, sv);
            }

            byte[] result = UBitConverter.Pack((string)args[0].GetSv(paramStack), computables.ToArray());
            USv retSv = new USv(new UByteString(result, true));
            stack.SetRetVar( retSv );
        }

        /// <summary>
        /// Recurses into arrays, keeping only their values in the order GetHash enumerates them and
        /// dropping the keys, so pack(fmt, 1, [2, [3, 4]], 5) feeds 1, 2, 3, 4, 5 to Pack; an empty
        /// array adds nothing.
        /// </summary>
        public void PopulateSvList(ref List<USv> list, USv sv)
        {
            USvType svType = sv.Type;
            if (svType == USvType.Array)
            {
                foreach (KeyValuePair<string, USv> item in sv.GetArray().GetHash())
                {
                    PopulateSvList(ref list, item.Value);
                }
            }
            else
            {
                list.Add(sv);
            }
        }
    }
}
