/*
 * Implements the script function dirgetitems, which lists the items of a directory as a script
 * array. The directory comes from the first argument, or from the current directory when none is
 * given. An optional pattern and deep flag are forwarded to GetItems. Each returned UFileRef is
 * wrapped as an object value and pushed into a new UAv. Bad counts and bad directory refs are
 * reported through the handler with the return value reset.
 */
using LumenWorks.Framework.IO.Csv;
using System.IO;
using Sputnik.LBinary;
using Sputnik.LFileSystem;
using Sputnik.LUtils;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory
{
    using Sputnik.LExtensions;

    public class USpkFuncDirGetItems : IUFunction
    {
        public USpkFuncDirGetItems()
        {
        }
        public string FunctionName { get { return "dirgetitems"; } }
        public bool IsFunction { get { return true; } }
        
        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                USpkFunctionArgs aArgs = new USpkFunctionArgs();
                return aArgs;
            }
        }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Unlike the other directory functions, zero arguments is valid; the check rejects
            // only counts above three.
            if ((args.Count != 0)
                && (args.Count != 1)
                && (args.Count != 2)
                && (args.Count != 3))
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0, 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

			UFileRef aFileDir;
			// With no arguments, a new UFileRef is built from UIo.Directory.GetCurrentDirectory().
			// With one or more, args[0] must supply the ref.
			aFileDir = (args.Count >= 1)
				? args[0].GetSv(paramStack).GetFile()
				: new UFileRef(UIo.Directory.GetCurrentDirectory());

			// The null, disposed and folder checks apply to both sources, including the ref built
			// from the current directory.
			if ((aFileDir == null)
				|| (aFileDir.IsDisposed)
				|| (!aFileDir.IsFolder()))
			{
				stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a directory ref", FunctionName);
				stack.ResetRetVar();
				return;
			}
            string sPattern;
            // The pattern is empty unless a second argument is given, in which case it is args[1]
            // as a string.
            sPattern = (args.Count >= 2) 
                ? args[1].GetSv(paramStack).ToString()
                : "";
            bool bDeep;
            // Deep is false unless a third argument is present and ToBool yields true.
            bDeep = (args.Count >= 3) && args[2].GetSv(paramStack).ToBool();
            UFileRef[] auoItems;
            // The pattern and the deep flag are passed unchanged; the array returned decides both
            // the contents and the order of the result.
            auoItems = aFileDir.GetItems(sPattern, bDeep);
            UAv uListResults;
            uListResults = new UAv();
            // Each item becomes a USv holding a UOv around the ref, pushed in array order. An
            // empty array therefore yields an empty UAv, not a null result.
            foreach (UFileRef uoItem in auoItems)
                uListResults.Push(new USv(new UOv(uoItem)));
            stack.SetRetVar(uListResults);
        }
    }
}
