/*
 * Keeps the interpreter's table of built-in script functions. CoreInit records the owning USpk,
 * registers one instance of each built-in function class through Add, and in design mode scans the
 * assembly for function classes that were never registered. Add, Find, Exists and Remove all match
 * entries by comparing FunctionName with ordinal, case-sensitive equality over a list kept in
 * registration order. The owning USpk is shared state: it reports duplicate names and design-mode
 * warnings, so CoreInit must set it before Add can report a clash. Clear disposes every function
 * object before emptying the table, while ClearWithoutDispose only empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sputnik.LInterfaces;

using Sputnik.UParser.LSpk.LFunctions.LProcess;
using Sputnik.UParser.LSpk.LFunctions.LConsole;
using Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;
using Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;
using Sputnik.UParser.LSpk.LFunctions.LFileSystem.LMisc;
using Sputnik.UParser.LSpk.LFunctions.LFileSystem.LPath;
using Sputnik.UParser.LSpk.LFunctions.LProgram;
using Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;
using Sputnik.UParser.LSpk.LFunctions.LProgram.LCodeDom;
using Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum;
using Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction;
using Sputnik.UParser.LSpk.LFunctions.LProgram.LMacro;
using Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads;
using Sputnik.UParser.LSpk.LFunctions.LVariables.LArray;
using Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon;
using Sputnik.UParser.LSpk.LFunctions.LVariables.LEnums;
using Sputnik.UParser.LSpk.LFunctions.LVariables.LInfo;
using Sputnik.UParser.LSpk.LFunctions.LVariables.LMisc;
using Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes;

using Sputnik.UParser.LSpk.LFunctions.LLinq;

using Sputnik.UParser.LSpk.LFunctions.LBinary;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LBitConversion;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LBits;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LCore;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList;
using Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LListEx;

using Sputnik.UParser.LSpk.LFunctions.LCasting;
using Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

using Sputnik.UParser.LSpk.LFunctions.LDynamic;

using Sputnik.UParser.LSpk.LFunctions.LEncryption;
using Sputnik.UParser.LSpk.LFunctions.LEnvironment;
using Sputnik.UParser.LSpk.LFunctions.LGraphics;
using Sputnik.UParser.LSpk.LFunctions.LMath;
using Sputnik.UParser.LSpk.LFunctions.LMemory;
using Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct;
using Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp;
using Sputnik.UParser.LSpk.LFunctions.LPlugin;
using Sputnik.UParser.LSpk.LFunctions.LString;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToBin;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToDouble;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToFloat;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToInt64;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.SecToStr;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.StrToHex;
using Sputnik.UParser.LSpk.LFunctions.LString.LCsv;
using Sputnik.UParser.LSpk.LFunctions.LString.LLua;
using Sputnik.UParser.LSpk.LFunctions.LString.LRegex;
using Sputnik.UParser.LSpk.LFunctions.LString.LTranslation;
using Sputnik.UParser.LSpk.LFunctions.LString.LWordEx;
using Sputnik.UParser.LSpk.LFunctions.LTime;

using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base32;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base64;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base91;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base65536;

using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToOct;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToRom;

using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.UU;
using Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Ascii85;
using Sputnik.UParser.LSpk.LFunctions.LParser;

using Sputnik.UParser.LSpk.LFunctions.LSerialization;

using Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream;

namespace Sputnik.UParser.LSpk.LFunctions
{
    /// <summary>
    /// Owns the built-in function table for one USpk, a flat list of IUFunction objects identified
    /// by FunctionName alone. Every lookup is a linear scan from the front, so lookup and
    /// registration costs grow with the number of entries, and the list order is always the
    /// registration order.
    /// </summary>
    public class USpkFuncList
    {
        /// <summary>
        /// Registration-ordered store. Find returns the first entry whose name matches, and Remove
        /// deletes only that first one. The readonly modifier fixes the list object itself, while
        /// Add, Remove and the two clear methods change its contents.
        /// </summary>
        private readonly List<IUFunction> _functions;
        /// <summary>
        /// Null until CoreInit assigns it. Add dereferences it only when reporting a duplicate
        /// name, and CoreInit uses it for the design-mode flag and for the unlinked-function
        /// warning.
        /// </summary>
        private USpk _spk;

        /// <summary>
        /// Starts with an empty table. Until CoreInit runs, Find returns null and Exists returns
        /// false for every name, and All returns an empty array.
        /// </summary>
        public USpkFuncList()
        {
            _functions = new List<IUFunction>();
        }

        /// <summary>
        /// Registers every built-in function and, in design mode, audits the assembly for function
        /// classes that were not registered. It does not clear the table first, so a second call on
        /// the same list would try to add each name again, and each Add would report that name as
        /// already existing.
        /// </summary>
        public void CoreInit(USpk spk)
        {
            // Assigned before any Add because Add reports a duplicate through _spk. With the field
            // still null, that report would end in a NullReferenceException instead of the core
            // exception.
            _spk = spk;

            // database functions
            Add(new USpkFuncSqLite());
            
            // Every Add first calls Exists, which scans the whole list, so registration cost grows
            // with the table. The nth registration compares against n-1 names; for example, ten
            // registrations cost 0+1+...+9 = 45 comparisons in total.
            Add(new USpkFuncSqLiteDatabaseCreate());
            Add(new USpkFuncSqLiteDatabaseExists());
            Add(new USpkFuncSqLiteDatabaseDelete());
            Add(new USpkFuncSqLiteDatabaseFile());
            Add(new USpkFuncSqLiteDatabaseSwitch());

            // Each class is instantiated exactly once here, and that single object is what Find
            // hands back for every later lookup of its name. Any state a function object keeps is
            // therefore shared by all calls to it.
            Add(new USpkFuncSqLiteTableCreate());
            Add(new USpkFuncSqLiteTableColumns());
            Add(new USpkFuncSqLiteTableInfo());
            Add(new USpkFuncSqLiteTableExists());
            Add(new USpkFuncSqLiteTableDelete());

            // Registration order is also lookup order. Find walks the list from the front, so
            // these early database entries are matched after few comparisons, while names
            // registered near the end of CoreInit are compared against almost every other entry
            // first.
            Add(new USpkFuncSqLiteInsert());
            Add(new USpkFuncSqLiteQuery());
            Add(new USpkFuncSqLiteRead());
            Add(new USpkFuncSqLiteSelect());
            Add(new USpkFuncSqLiteDelete());
            Add(new USpkFuncSqLiteUpdate());

            Add(new USpkFuncSqLiteBegin());
            Add(new USpkFuncSqLiteEnd());
            
            // runtime specific functions
            Add(new USpkFuncInclude());
            // Nothing in Add depends on which group comes first. Order affects only where an entry
            // sits for Find and Remove, and the sequence in which All reports the entries.
            Add(new USpkFuncRequire());
            Add(new USpkFuncDie());
            Add(new USpkFuncOpt());
            Add(new USpkFuncAssert());
            Add(new USpkFuncReturn());
            Add(new USpkFuncYield());
            Add(new USpkFuncYieldFrom());
            Add(new USpkFuncLineInfo());
            Add(new USpkFuncExit());
            Add(new USpkFuncGc());
            Add(new USpkFuncWarn());
            Add(new USpkFuncClone());

            Add(new USpkFuncSetCompiledFlag());

            // threads
            Add(new USpkFuncThreadCreate());
            // A clash is detected only against entries added earlier. If a class here shared a
            // FunctionName with one from a previous group, the report would come from this later
            // Add and would name the later function.
            Add(new USpkFuncThreadName());
            Add(new USpkFuncThreadExists());
            Add(new USpkFuncThreadSuspend());
            Add(new USpkFuncThreadResume());
            Add(new USpkFuncThreadKill());
            Add(new USpkFuncThreadList());
            Add(new USpkFuncThreadPriority());

            // code dom
            Add(new USpkFuncCodeCompile());
            // Each CoreInit call constructs fresh instances with new. Two lists initialised for
            // two USpk objects therefore never share function objects, even though the same
            // classes are registered in both.
            Add(new USpkFuncCodeExec());
            Add(new USpkFuncCodeSyntaxCheck());
            Add(new USpkFuncCodeSpkNew());
            Add(new USpkFuncCodeSpkGetCurrent());
            Add(new USpkFuncCodeSpkGetId());

            // macros
            Add(new USpkFuncMacroAdd());
            // Entries registered here are not permanent. Remove can take any of them out by name,
            // after which Find returns null for it and Add will accept a different function under
            // that name.
            Add(new USpkFuncMacroDel());
            Add(new USpkFuncMacroExists());
            Add(new USpkFuncMacroList());
            Add(new USpkFuncMacroInfo());

            // class
            Add(new USpkFuncNewClass());
            // Uniqueness depends only on FunctionName, not on the class. USpkFuncClassExists and
            // USpkFuncGetClassFuncExists can sit side by side only while their FunctionName values
            // differ; if they matched, the second Add would report a duplicate.
            Add(new USpkFuncNewClassFromArray());
            Add(new USpkFuncConvertClass());
            Add(new USpkFuncClassInfo());
            Add(new USpkFuncClassAddFunc());
            Add(new USpkFuncClassExists());
            Add(new USpkFuncClassFuncExists());
            Add(new USpkFuncClassList());
            Add(new USpkFuncClassFuncList());
            Add(new USpkFuncClassFuncRef());
            Add(new USpkFuncGetClassName());
            Add(new USpkFuncGetClassId());
            Add(new USpkFuncGetClassFuncExists());
            Add(new USpkFuncGetClassFuncList());
            Add(new USpkFuncGetClassVarList());
            Add(new USpkFuncGetStaticClassVarList());
            Add(new USpkFuncAppendClassStack());
            Add(new USpkFuncClearClassStack());
            Add(new USpkFuncGetClassStack());
            Add(new USpkFuncSetClassStack());
            Add(new USpkFuncGetClassInherited());
            Add(new USpkFuncHasClassInherited());
            Add(new USpkFuncUnsetClass());
            Add(new USpkFuncUnsetClassFunc());

            // enum
            Add(new USpkFuncEnumCreate());
            // If a class in this or any other group were left out of CoreInit, the only sign
            // outside design mode would be Find returning null for its name. The reflection scan
            // at the end of CoreInit reports such classes when IsInDesignMode is set.
            Add(new USpkFuncEnumerate());
            Add(new USpkFuncEnumKeys());
            Add(new USpkFuncEnumValues());
            Add(new USpkFuncEnumList());
            Add(new USpkFuncEnumExists());
            Add(new USpkFuncEnumUnset());
            Add(new USpkFuncEnumHasKey());
            Add(new USpkFuncEnumHasValue());
            Add(new USpkFuncEnumKeyToValue());
            Add(new USpkFuncEnumValueToKey());
            Add(new USpkFuncEnumAdd());
            Add(new USpkFuncEnumDel());
            Add(new USpkFuncEnumInfo());
            Add(new USpkFuncEnumSum());

            // function
            Add(new USpkFuncCall());
            // All returns these objects in exactly the order of the Add calls, so any listing
            // built from it shows the groups in this sequence.
            Add(new USpkFuncCallArray());
            Add(new USpkFuncCallFunc());
            Add(new USpkFuncCallFuncArray());
            Add(new USpkFuncFuncRef());
            Add(new USpkFuncFuncExists());
            Add(new USpkFuncFuncList());
            Add(new USpkFuncFuncInfo());
            Add(new USpkFuncFuncName());
            Add(new USpkFuncMkFunc());
            Add(new USpkFuncUnsetFunc());
            Add(new USpkFuncUnsetCoreFunc());

            // system functions

            // console
            Add(new USpkFuncCls());
            // Every entry is created with a parameterless constructor. The design-mode scan builds
            // its own instances through Activator.CreateInstance, which needs a public one.
            Add(new USpkFuncPrint());
            Add(new USpkFuncPrintf());
            Add(new USpkFuncPrintfln());
            Add(new USpkFuncPrintr());
            Add(new USpkFuncPrintln());
            Add(new USpkFuncVPrintf());
            Add(new USpkFuncVPrintfln());

            Add(new USpkFuncPause());
            Add(new USpkFuncSay());
            Add(new USpkFuncInput());
            Add(new USpkFuncInputC());

            // environment

            Add(new USpkFuncEnvGet());
            Add(new USpkFuncEnvSet());
            Add(new USpkFuncEnvExpand());
            Add(new USpkFuncEnvMap());
            Add(new USpkFuncEnvKeys());
            Add(new USpkFuncEnvValues());

            // dynamic
            Add(new USpkFuncObjCreate());

            // casting

            Add(new USpkFuncAscii());
            // Several casting classes look alike, such as Int, Int32, Integer, Long and Int64.
            // Each is registered separately, so each must report its own FunctionName, or the
            // later one triggers the duplicate report in Add.
            Add(new USpkFuncBinary());
            Add(new USpkFuncBool());
            Add(new USpkFuncBoolean());
            Add(new USpkFuncByte());
            Add(new USpkFuncChar());
            Add(new USpkFuncClass());
            Add(new USpkFuncClassOf());
            Add(new USpkFuncDouble());
            Add(new USpkFuncFloat());
            Add(new USpkFuncInteger());
            Add(new USpkFuncInt());
            Add(new USpkFuncInt16());
            Add(new USpkFuncInt32());
            Add(new USpkFuncInt64());
            Add(new USpkFuncIntPtr());
            Add(new USpkFuncLong());
            Add(new USpkFuncPtr());
            Add(new USpkFuncSByte());
            Add(new USpkFuncShort());
            Add(new USpkFuncString());
            Add(new USpkFuncUInt());
            Add(new USpkFuncUInt16());
            Add(new USpkFuncUInt32());
            Add(new USpkFuncUInt64());
            Add(new USpkFuncUInteger());
            Add(new USpkFuncUIntPtr());
            Add(new USpkFuncULong());
            Add(new USpkFuncUPtr());
            Add(new USpkFuncUShort());
            Add(new USpkFuncUKey());
            Add(new USpkFuncGuid());

            // encryption
            Add(new USpkFuncEncCreateKey());
            // Clear calls FunctionDispose on these objects along with every other registered
            // function, in this registration order.
            Add(new USpkFuncEncCreatePass());
            Add(new USpkFuncEncKeyInfo());
            Add(new USpkFuncEncPassInfo());
            Add(new USpkFuncEncKeyToXml());
            Add(new USpkFuncEncKeyFromXml());
            Add(new USpkFuncEncKeyToBinary());
            Add(new USpkFuncEncKeyFromBinary());
            Add(new USpkFuncEncPassToBinary());
            Add(new USpkFuncEncPassFromBinary());
            Add(new USpkFuncEncrypt());
            Add(new USpkFuncDecrypt());
            Add(new USpkFuncEncryptChunk());
            Add(new USpkFuncDecryptChunk());
            Add(new USpkFuncEncryptPass());
            Add(new USpkFuncDecryptPass());
            Add(new USpkFuncEncryptAes());
            Add(new USpkFuncDecryptAes());
            Add(new USpkFuncSign());
            Add(new USpkFuncVerify());

            // binary
            Add(new USpkFuncBin());
            // USpkFuncBin here and USpkFuncBinary in the casting group are different classes.
            // Uniqueness is decided with ==, which is ordinal and case-sensitive, so two names
            // that differ only in letter case, such as 'bin' and 'Bin', would both be accepted.
            Add(new USpkFuncBinNew());
            Add(new USpkFuncBt());
            Add(new USpkFuncBt64());
            Add(new USpkFuncTb());
            Add(new USpkFuncTb64());

            Add(new USpkFuncOp());

            Add(new USpkFuncBinaryExpand());
            Add(new USpkFuncBinaryExpandPrint());
            Add(new USpkFuncBinaryExpandPrintLn());
            Add(new USpkFuncBinaryLen());
            Add(new USpkFuncBinaryMid());
            Add(new USpkFuncBinarySpin());
            // CRC and hash functions appear as distinct classes in the binary, file and string
            // groups, for example BinaryCrc32, FileCrc32 and Crc32. They can all be registered
            // only as long as their FunctionName values differ.
            Add(new USpkFuncBinaryCrc16());
            Add(new USpkFuncBinaryCrc32());
            Add(new USpkFuncBinaryCrc64());
            Add(new USpkFuncBinarySha1());
            Add(new USpkFuncBinarySha256());
            Add(new USpkFuncBinarySha384());
            Add(new USpkFuncBinarySha512());
            Add(new USpkFuncBinaryHash32());
            Add(new USpkFuncBinaryHash64());
            Add(new USpkFuncBinaryEncodeAscii85());
            Add(new USpkFuncBinaryDecodeAscii85());
            Add(new USpkFuncBinaryEncode32());
            Add(new USpkFuncBinaryDecode32());
            Add(new USpkFuncBinaryEncode64());
            Add(new USpkFuncBinaryDecode64());
            Add(new USpkFuncBinaryEncode91());
            Add(new USpkFuncBinaryDecode91());
            Add(new USpkFuncBinaryEncode65536());
            Add(new USpkFuncBinaryDecode65536());
            Add(new USpkFuncBinaryEncodeUU());
            Add(new USpkFuncBinaryDecodeUU());

            Add(new USpkFuncClearBit());
            Add(new USpkFuncFillBit());
            Add(new USpkFuncGetBit());
            Add(new USpkFuncInvertBit());
            Add(new USpkFuncSetBit());

            Add(new USpkFuncPack());
            Add(new USpkFuncUnpack());
            Add(new USpkFuncPackSingle());
            Add(new USpkFuncUnpackSingle());
            

            // The NBT, list, list-ex and compound functions go into the same flat table as
            // everything else. There is no namespacing, so a function's FunctionName alone
            // identifies it.
            Add(new USpkFuncNbt());
            Add(new USpkFuncNbtNew());
            Add(new USpkFuncNbtClone());
            Add(new USpkFuncNbtCompare());
            Add(new USpkFuncNbtHash());
            Add(new USpkFuncNbtToString());
            Add(new USpkFuncNbtToVar());
            Add(new USpkFuncNbtGetId());
            Add(new USpkFuncNbtGetName());
            Add(new USpkFuncNbtSetName());
            Add(new USpkFuncNbtIsTypeValid());
            Add(new USpkFuncNbtTypeToString());
            Add(new USpkFuncNbtStringToType());

            
            Add(new USpkFuncNbtListAppendTag());
            Add(new USpkFuncNbtListInsertTag());
            Add(new USpkFuncNbtListTagType());
            Add(new USpkFuncNbtListTagCount());
            Add(new USpkFuncNbtListIsIdValid());
            Add(new USpkFuncNbtListGetAt());
            Add(new USpkFuncNbtListGetTagAt());
            Add(new USpkFuncNbtListRemoveTagAt());

            Add(new USpkFuncNbtListExAppendTag());
            Add(new USpkFuncNbtListExInsertTag());
            Add(new USpkFuncNbtListExTagCount());
            Add(new USpkFuncNbtListExIsIdValid());
            Add(new USpkFuncNbtListExGetAt());
            Add(new USpkFuncNbtListExGetTagAt());
            Add(new USpkFuncNbtListExRemoveTagAt());

            Add(new USpkFuncNbtCompoundRemove());
            Add(new USpkFuncNbtCompoundCount());
            Add(new USpkFuncNbtCompoundClear());
            Add(new USpkFuncNbtCompoundIsEmpty());
            Add(new USpkFuncNbtCompoundSet());
            Add(new USpkFuncNbtCompoundGet());
            Add(new USpkFuncNbtCompoundGetKeys());
            Add(new USpkFuncNbtCompoundGetValues());
            Add(new USpkFuncNbtCompoundGetTags());
            Add(new USpkFuncNbtCompoundGetMap());
            Add(new USpkFuncNbtCompoundGetTagMap());
            Add(new USpkFuncNbtCompoundHasKey());
            Add(new USpkFuncNbtCompoundCompress());
            Add(new USpkFuncNbtCompoundDecompress());
            Add(new USpkFuncNbtCompoundWriteFile());
            Add(new USpkFuncNbtCompoundWriteSafeFile());
            Add(new USpkFuncNbtCompoundReadFile());
            Add(new USpkFuncNbtCompoundRead());
            Add(new USpkFuncNbtCompoundWrite());
            Add(new USpkFuncNbtCompoundReadCompressed());
            Add(new USpkFuncNbtCompoundWriteCompressed());

            // math
            Add(new USpkFuncAbs());
            // Taking one of these out with Remove does not dispose it. Only Clear calls
            // FunctionDispose.
            Add(new USpkFuncACos());
            Add(new USpkFuncASin());
            Add(new USpkFuncATan());
            Add(new USpkFuncATan2());
            Add(new USpkFuncBitAnd());
            Add(new USpkFuncBitXor());
            Add(new USpkFuncBitOr());
            Add(new USpkFuncCeiling());
            Add(new USpkFuncFloor());
            Add(new USpkFuncDist());
            Add(new USpkFuncDist2D());
            Add(new USpkFuncDist3D());
            Add(new USpkFuncSqrt());
            Add(new USpkFuncRound());
            Add(new USpkFuncPow());
            Add(new USpkFuncBaseConv());
            Add(new USpkFuncBitSwap());
            Add(new USpkFuncCombineHash32());
            Add(new USpkFuncCombineHash64());
            Add(new USpkFuncBresenhamLine());
            Add(new USpkFuncRandomBytes());
            Add(new USpkFuncRandomSByte());
            Add(new USpkFuncRandomByte());
            Add(new USpkFuncRandomInt32());
            Add(new USpkFuncRandomUInt32());
            Add(new USpkFuncRandomInt64());
            Add(new USpkFuncRandomUInt64());
            Add(new USpkFuncRandomFloat());
            Add(new USpkFuncRandomDouble());
            Add(new USpkFuncRandomSeed32());
            Add(new USpkFuncRandomSeed64());
            Add(new USpkFuncRandomSeedBin());
            Add(new USpkFuncRandomSeedSet());
            Add(new USpkFuncIsPrime());
            Add(new USpkFuncInvSqrt());

            // network/sockets/tcp
            Add(new USpkFuncTcpAccept());
            // Tcp functions, like the rest, stay registered until Remove or one of the clear
            // methods takes them out. The list never drops entries on its own.
            Add(new USpkFuncTcpConnect());
            Add(new USpkFuncTcpConnectViaProxy());
            Add(new USpkFuncTcpListen());
            Add(new USpkFuncTcpClose());
            Add(new USpkFuncTcpSend());
            Add(new USpkFuncTcpRecv());
            Add(new USpkFuncTcpPeek());
            Add(new USpkFuncTcpPoll());
            Add(new USpkFuncTcpOpt());

            Add(new USpkFuncTcpReadChar());
            Add(new USpkFuncTcpReadLine());

            Add(new USpkFuncTcpGetPeekSize());
            Add(new USpkFuncTcpGetRecvSize());
            Add(new USpkFuncTcpGetBytesSent());
            Add(new USpkFuncTcpGetBytesReceived());
            Add(new USpkFuncTcpGetLastRecvTime());
            Add(new USpkFuncTcpGetLastSendTime());
            Add(new USpkFuncTcpGetConnectTime());
            Add(new USpkFuncTcpGetIp());
            Add(new USpkFuncTcpGetUnsentSize());

            Add(new USpkFuncTcpIsConnected());
            Add(new USpkFuncTcpIsReadyToReceive());
            Add(new USpkFuncTcpIsReadyToSend());
            Add(new USpkFuncTcpIsReadyToPeek());

            // file system
            Add(new USpkFuncFile());
            Add(new USpkFuncFileCreateTemp());
            Add(new USpkFuncFileAppend());
            Add(new USpkFuncFileAppendBinary());
            Add(new USpkFuncFileCrc16());
            Add(new USpkFuncFileCrc32());
            Add(new USpkFuncFileCrc64());
            Add(new USpkFuncFileCopy());
            Add(new USpkFuncFileCreate());
            Add(new USpkFuncFileDelete());
            Add(new USpkFuncFileExists());
            Add(new USpkFuncFileSize());
            Add(new USpkFuncFileIsBinary());
            Add(new USpkFuncFileIsText());
            Add(new USpkFuncFileEncoding());
            Add(new USpkFuncFileGetName());
            Add(new USpkFuncFileGetNameWithoutExtension());
            Add(new USpkFuncFileGetParent());
            Add(new USpkFuncFileGetAbsPath());
            Add(new USpkFuncFileGetPath());
            Add(new USpkFuncFileHasExtension());
            Add(new USpkFuncFileGetExtension());
            Add(new USpkFuncFileMatch());
            Add(new USpkFuncFileMd5());
            Add(new USpkFuncFileMove());
            Add(new USpkFuncFileMkDirs());
            Add(new USpkFuncFileLoad());
            Add(new USpkFuncFileLoadBinary());
            Add(new USpkFuncFileLoadLines());
            Add(new USpkFuncFileSha1());
            Add(new USpkFuncFileSha256());
            Add(new USpkFuncFileSha384());
            Add(new USpkFuncFileSha512());
            Add(new USpkFuncFileSave());
            Add(new USpkFuncFileSaveBinary());
            Add(new USpkFuncFileSaveLines());
            Add(new USpkFuncFileGetAttributes());
            Add(new USpkFuncFileSetAttributes());
            Add(new USpkFuncFileCreationTime());
            Add(new USpkFuncFileCreationTimeUtc());
            Add(new USpkFuncFileModifyTime());
            Add(new USpkFuncFileModifyTimeUtc());
            Add(new USpkFuncFileAccessTime());
            Add(new USpkFuncFileAccessTimeUtc());

            // file stream
            Add(new USpkFuncFileCanRead());
            Add(new USpkFuncFileCanSeek());
            Add(new USpkFuncFileCanTimeout());
            Add(new USpkFuncFileCanWrite());
            Add(new USpkFuncFileClose());
            Add(new USpkFuncFileFlush());
            Add(new USpkFuncFileLength());
            Add(new USpkFuncFileOpen());
            Add(new USpkFuncFilePosition());
            Add(new USpkFuncFileRead());
            Add(new USpkFuncFileReadByte());
            Add(new USpkFuncFileReadInto());
            Add(new USpkFuncFileReadTimeout());
            Add(new USpkFuncFileSeek());
            Add(new USpkFuncFileWrite());
            Add(new USpkFuncFileWriteByte());
            Add(new USpkFuncFileWriteTimeout());

            // directory
            Add(new USpkFuncDir());
            Add(new USpkFuncDirMkDirs());

            Add(new USpkFuncDirCreate());
            Add(new USpkFuncDirCopy());
            Add(new USpkFuncDirMove());
            Add(new USpkFuncDirExists());
            Add(new USpkFuncDirDelete());
            Add(new USpkFuncDirSize());
            Add(new USpkFuncDirFileCount());
            Add(new USpkFuncDirGlob());
            Add(new USpkFuncDirDirectoryCount());
            Add(new USpkFuncDirGetName());
            Add(new USpkFuncDirGetAbsPath());
            Add(new USpkFuncDirGetPath());
            Add(new USpkFuncDirGetParent());
            Add(new USpkFuncDirGetItems());
            Add(new USpkFuncDirGetFiles());
            Add(new USpkFuncDirGetDirectories());
            Add(new USpkFuncDirGetAttributes());
            Add(new USpkFuncDirSetAttributes());
            Add(new USpkFuncDirAccessTime());
            Add(new USpkFuncDirAccessTimeUtc());
            Add(new USpkFuncDirCreationTime());
            Add(new USpkFuncDirCreationTimeUtc());
            Add(new USpkFuncDirModifyTime());
            Add(new USpkFuncDirModifyTimeUtc());

            // path
            Add(new USpkFuncPathGetSegment());
            Add(new USpkFuncPathGetSegments());
            Add(new USpkFuncPathGetSegmentCount());
            

            Add(new USpkFuncCurDir());

            Add(new USpkFuncPixelARgb());
            Add(new USpkFuncPixelRgb());
            Add(new USpkFuncPixelAlpha());
            Add(new USpkFuncPixelRed());
            Add(new USpkFuncPixelGreen());
            Add(new USpkFuncPixelBlue());

            // linq
            Add(new USpkFuncAll());
            // USpkFuncAll is a registered script function and has no connection to this class's
            // All method, which returns the whole table.
            Add(new USpkFuncAny());
            Add(new USpkFuncConcat());
            Add(new USpkFuncFirst());
            Add(new USpkFuncFirstOrDefault());
            Add(new USpkFuncLast());
            Add(new USpkFuncLastOrDefault());
            Add(new USpkFuncObtain());
            Add(new USpkFuncSumDouble());
            Add(new USpkFuncSumInt());
            Add(new USpkFuncSumUInt());
            Add(new USpkFuncWhere());
            Add(new USpkFuncWhereNot());

            // serialization
            Add(new USpkFuncSerialize());
            Add(new USpkFuncUnserialize());
            Add(new USpkFuncSerializeJson());
            Add(new USpkFuncUnserializeJson());
            Add(new USpkFuncSerializeBinary());
            Add(new USpkFuncUnserializeBinary());

            // string
            Add(new USpkFuncAtod());
            // Each Add in this block scans every entry registered before it, and several hundred
            // entries are already present by this point.
            Add(new USpkFuncAtof());
            Add(new USpkFuncAtoi());
            Add(new USpkFuncAtol());
            Add(new USpkFuncAtou());
            Add(new USpkFuncAtouL());
            Add(new USpkFuncAtob());
            Add(new USpkFuncAddBr());
            Add(new USpkFuncAddCSlashes());
            Add(new USpkFuncAsc());
            Add(new USpkFuncAscW());
            Add(new USpkFuncAscArray());
            Add(new USpkFuncAscWArray());
            Add(new USpkFuncBCrypt());
            Add(new USpkFuncBCryptVerify());
            Add(new USpkFuncChop());
            Add(new USpkFuncChomp());
            Add(new USpkFuncChr());
            Add(new USpkFuncChrArray());
            Add(new USpkFuncChrW());
            Add(new USpkFuncChrWArray());
            Add(new USpkFuncChunkSplit());
            Add(new USpkFuncContains());
            Add(new USpkFuncContainsAny());
            Add(new USpkFuncCountChars());
            Add(new USpkFuncCountWords());
            Add(new USpkFuncCrc16());
            Add(new USpkFuncCrc32());
            Add(new USpkFuncCrc64());
            Add(new USpkFuncDecPad());
            Add(new USpkFuncEndsWith());
            Add(new USpkFuncFirstChar());
            Add(new USpkFuncFmtNumber());
            Add(new USpkFuncGenTabs());
            Add(new USpkFuncHash32());
            Add(new USpkFuncHash64());
            Add(new USpkFuncHashEquals());
            Add(new USpkFuncIndexOf());
            Add(new USpkFuncIndexOfAny());
            Add(new USpkFuncIndexNotOf());
            Add(new USpkFuncIndexNotOfAny());
            Add(new USpkFuncLastIndexOf());
            Add(new USpkFuncLastIndexOfAny());
            Add(new USpkFuncLastIndexNotOf());
            Add(new USpkFuncLastIndexNotOfAny());
            Add(new USpkFuncInStr());
            Add(new USpkFuncInStrRev());
            Add(new USpkFuncIsAlpha());
            Add(new USpkFuncIsAlphaNumeric());
            Add(new USpkFuncIsAscii());
            Add(new USpkFuncIsBlank());
            Add(new USpkFuncIsCharOf());
            Add(new USpkFuncIsControl());
            Add(new USpkFuncIsDigit());
            Add(new USpkFuncIsEmptyAsString());
            Add(new USpkFuncIsEmptyString());
            Add(new USpkFuncIsGraph());
            Add(new USpkFuncIsLower());
            Add(new USpkFuncIsNullOrEmpty());
            Add(new USpkFuncIsNumeric());
            Add(new USpkFuncIsOctDigit());
            Add(new USpkFuncIsPunctuation());
            Add(new USpkFuncIsSeparator());
            Add(new USpkFuncIsSpace());
            Add(new USpkFuncIsSymbol());
            Add(new USpkFuncIsUpper());
            Add(new USpkFuncIsValidDigit());
            Add(new USpkFuncIsVowel());
            Add(new USpkFuncIsWhiteSpace());
            Add(new USpkFuncIsWordChar());
            Add(new USpkFuncIsXDigit());
            Add(new USpkFuncLastChar());
            Add(new USpkFuncSprintfh());
            Add(new USpkFuncSprintf());
            Add(new USpkFuncSprintr());
            Add(new USpkFuncStartsWith());
            Add(new USpkFuncStrCompress());
            Add(new USpkFuncStrDecompress());
            Add(new USpkFuncStrEncrypt());
            Add(new USpkFuncStrErase());
            Add(new USpkFuncStrGrow());
            Add(new USpkFuncStrDecrypt());
            Add(new USpkFuncStrSort());
            Add(new USpkFuncStrrChr());
            Add(new USpkFuncStrChr());
            Add(new USpkFuncStrRepeat());
            Add(new USpkFuncStrPad());
            Add(new USpkFuncStrRev());
            Add(new USpkFuncStrSpn());
            Add(new USpkFuncStrStr());
            Add(new USpkFuncStrTok());
            Add(new USpkFuncStrpbrk());
            Add(new USpkFuncStrShuffle());
            Add(new USpkFuncStrShuffleMid());
            Add(new USpkFuncStrCmp());
            Add(new USpkFuncStrCSpn());
            Add(new USpkFuncStrPos());
            Add(new USpkFuncStrTr());
            Add(new USpkFuncStrIncrement());
            Add(new USpkFuncStrIndex());
            Add(new USpkFuncStripCSlashes());
            Add(new USpkFuncStripTags());
            Add(new USpkFuncStripWs());
            Add(new USpkFuncStrLen());
            Add(new USpkFuncStrProper());
            Add(new USpkFuncStrNatCmp());
            Add(new USpkFuncStrVersCmp());
            Add(new USpkFuncStrToB());
            Add(new USpkFuncStrToD());
            Add(new USpkFuncStrToF());
            Add(new USpkFuncStrToL());
            Add(new USpkFuncStrTouL());
            Add(new USpkFuncStrDup());
            Add(new USpkFuncStrClone());
            Add(new USpkFuncStrNew());
            Add(new USpkFuncStrInsert());
            Add(new USpkFuncStr2Number());
            Add(new USpkFuncStrSpin());
            Add(new USpkFuncStrSpinW());
            Add(new USpkFuncStrWild());
            Add(new USpkFuncSubStr());
            Add(new USpkFuncSubStrCount());
            Add(new USpkFuncSwitchCase());
            Add(new USpkFuncTrim());
            Add(new USpkFuncTrimEnd());
            Add(new USpkFuncTrimLeft());
            Add(new USpkFuncTrimRight());
            Add(new USpkFuncTrimStart());
            Add(new USpkFuncTrimToNull());
            Add(new USpkFuncLines());
            Add(new USpkFuncMd5());
            Add(new USpkFuncMetaphone());
            Add(new USpkFuncNthLine());
            Add(new USpkFuncOrd());
            Add(new USpkFuncOrdW());
            Add(new USpkFuncOrdArray());
            Add(new USpkFuncOrdWArray());
            Add(new USpkFuncPadLeft());
            Add(new USpkFuncPadRight());
            Add(new USpkFuncPadSep());
            Add(new USpkFuncPrintableEncode());
            Add(new USpkFuncPrintableDecode());
            Add(new USpkFuncRabinFind());
            Add(new USpkFuncRandStr());
            Add(new USpkFuncReplace());
            Add(new USpkFuncResolveStr());
            Add(new USpkFuncReverse());
            Add(new USpkFuncRevHex());
            Add(new USpkFuncRot13());
            Add(new USpkFuncSimilarText());
            Add(new USpkFuncScanf());
            Add(new USpkFuncSha1());
            Add(new USpkFuncSha256());
            Add(new USpkFuncSha384());
            Add(new USpkFuncSha512());
            Add(new USpkFuncSoundex());
            Add(new USpkFuncSplit());
            Add(new USpkFuncSplitSep());
            Add(new USpkFuncSplitWidth());
            Add(new USpkFuncLevenshtein());
            Add(new USpkFuncLc());
            Add(new USpkFuncUc());
            Add(new USpkFuncLcFirst());
            Add(new USpkFuncUcFirst());
            Add(new USpkFuncLcLast());
            Add(new USpkFuncUcLast());
            Add(new USpkFuncLcWords());
            Add(new USpkFuncUcWords());
            Add(new USpkFuncWordWrap());
            Add(new USpkFuncWords());
            Add(new USpkFuncVSprintf());

            // string converstion

            // ascii85
            Add(new USpkFuncDecodeAscii85());
            // These string encoders are separate classes from the Binary encoders in the binary
            // group, for example USpkFuncEncode64 and USpkFuncBinaryEncode64. Both sets are
            // registered, so their FunctionName values must differ.
            Add(new USpkFuncEncodeAscii85());

            // base32
            Add(new USpkFuncDecode32());
            Add(new USpkFuncEncode32());

            // base64
            Add(new USpkFuncDecode64());
            Add(new USpkFuncEncode64());

            // base91
            Add(new USpkFuncDecode91());
            Add(new USpkFuncEncode91());

            // base65536
            Add(new USpkFuncDecode65536());
            Add(new USpkFuncEncode65536());

            // decbin
            Add(new USpkFuncDecBin());
            Add(new USpkFuncBinDec());

            // decoct
            Add(new USpkFuncDecOct());
            Add(new USpkFuncOctDec());

            // decrom
            Add(new USpkFuncDecRom());
            Add(new USpkFuncRomDec());

            // Hex To Int64
            Add(new USpkFuncDec());
            Add(new USpkFuncHex());

            // Hex To Float
            Add(new USpkFuncFDec());
            Add(new USpkFuncFHex());

            // Hex To Double
            Add(new USpkFuncDDec());
            Add(new USpkFuncDHex());

            // sectostr
            Add(new USpkFuncSecToStr());
            Add(new USpkFuncStrToSec());

            // strtohex
            Add(new USpkFuncStr2Hex());
            Add(new USpkFuncHex2Str());

            // UU
            Add(new USpkFuncDecodeUU());
            Add(new USpkFuncEncodeUU());

            // csv
            Add(new USpkFuncCsv());
            Add(new USpkFuncNthField());
            Add(new USpkFuncNthRecord());
            Add(new USpkFuncCountFields());
            Add(new USpkFuncCountRecords());

            // regex
            Add(new USpkFuncRexRef());
            Add(new USpkFuncRexMatch());
            Add(new USpkFuncRexReplace());

            // lua
            Add(new USpkFuncFind());
            Add(new USpkFuncGMatch());
            Add(new USpkFuncMatch());
            Add(new USpkFuncGSub());
            Add(new USpkFuncMid());

            // translation
            Add(new USpkFuncTrRef());
            Add(new USpkFuncTr());

            // word ex
            Add(new USpkFuncIsWordExPresent());
            Add(new USpkFuncWordExCount());
            Add(new USpkFuncExtractWordEx());
            Add(new USpkFuncExtractAllWordEx());
            Add(new USpkFuncWordExPosition());

            // parser
            Add(new USpkFuncCreateParser());
            Add(new USpkFuncCreateParserCgt());
            Add(new USpkFuncParse());

            // plugin
            Add(new USpkFuncPluginExists());
            // Any function added after CoreInit, by whatever caller, goes through the same Add and
            // meets the same duplicate check against all of these entries.
            Add(new USpkFuncPluginList());
            Add(new USpkFuncPluginLoad());
            Add(new USpkFuncPluginUnload());

            // process
            Add(new USpkFuncDllImport());
            Add(new USpkFuncDllImportFunc());
            Add(new USpkFuncDllImportFuncExists());
            Add(new USpkFuncDllImportFuncInfo());
            Add(new USpkFuncDllImportList());
            Add(new USpkFuncDllImportUnset());
            Add(new USpkFuncShellExec());

            // memory
            Add(new USpkFuncAlloc());
            Add(new USpkFuncFree());
            Add(new USpkFuncRealloc());
            Add(new USpkFuncStrToPtr());
            Add(new USpkFuncPtrToStr());
            Add(new USpkFuncPtrRead());
            Add(new USpkFuncPtrWrite());

            // dllstruct
            Add(new USpkFuncDllStructCreate());
            Add(new USpkFuncDllStructCreateUnion());
            Add(new USpkFuncDllStructCreateDef());
            Add(new USpkFuncDllStructGetDef());
            Add(new USpkFuncDllStructGetPtr());
            Add(new USpkFuncDllStructGetSize());
            Add(new USpkFuncDllStructGetVars());
            Add(new USpkFuncDllStructGetData());
            Add(new USpkFuncDllStructSetData());
            Add(new USpkFuncDllStructExists());
            Add(new USpkFuncDllStructList());
            Add(new USpkFuncDllStructDel());
            Add(new USpkFuncDllStructDump());

            // time
            Add(new USpkFuncCalculateWeekDay());
            Add(new USpkFuncDate());
            Add(new USpkFuncEpoch());
            Add(new USpkFuncEpochMil());
            Add(new USpkFuncIsLeapYear());
            Add(new USpkFuncSleep());
            Add(new USpkFuncTickCount());
            Add(new USpkFuncMicroTime());
            Add(new USpkFuncTime());
            Add(new USpkFuncTimeCmp());
            Add(new USpkFuncTimeGmtDelta());
            Add(new USpkFuncTimeIsValid());
            Add(new USpkFuncStampToTime());
            Add(new USpkFuncTimeToStamp());
            Add(new USpkFuncTimeToBinary());
            Add(new USpkFuncTimeFromBinary());
            Add(new USpkFuncTimeToBinaryStamp());
            Add(new USpkFuncTimeFromBinaryStamp());
            Add(new USpkFuncTimeToUnix());
            Add(new USpkFuncTimeFromUnix());
            Add(new USpkFuncTimeAddTicks());
            Add(new USpkFuncTimeSubTicks());
            Add(new USpkFuncTimeAddMilliseconds());
            Add(new USpkFuncTimeAddSeconds());
            Add(new USpkFuncTimeAddMinutes());
            Add(new USpkFuncTimeAddHours());
            Add(new USpkFuncTimeAddDays());
            Add(new USpkFuncTimeAddWeeks());
            Add(new USpkFuncTimeAddMonths());
            Add(new USpkFuncTimeAddYears());
            Add(new USpkFuncTimeAddLeapYears());

            // variables

            // array
            Add(new USpkFuncArray());

            Add(new USpkFuncClear());
            Add(new USpkFuncGetSameType());
            Add(new USpkFuncIsArray());
            Add(new USpkFuncIsDictionary());
            Add(new USpkFuncIsDictionaryAny());
            Add(new USpkFuncIsList());
            Add(new USpkFuncIsListAny());
            Add(new USpkFuncIsSameType());
            Add(new USpkFuncInArray());
            Add(new USpkFuncJoin());
            Add(new USpkFuncJoinKv());
            Add(new USpkFuncWalk());
            Add(new USpkFuncPush());
            Add(new USpkFuncPop());
            Add(new USpkFuncUnshift());
            Add(new USpkFuncRange());
            Add(new USpkFuncRev());
            Add(new USpkFuncIsKeySet());
            Add(new USpkFuncIsKeysSet());
            Add(new USpkFuncKeys());
            Add(new USpkFuncValues());
            Add(new USpkFuncKeyPair());
            Add(new USpkFuncKeyCount());
            Add(new USpkFuncShift());
            Add(new USpkFuncSort());
            Add(new USpkFuncOrder());
            Add(new USpkFuncRemoveKey());
            Add(new USpkFuncRemoveValue());


            // variables common
            Add(new USpkFuncIsEmpty());
            Add(new USpkFuncCount());
            Add(new USpkFuncIsFloatInteger());
            Add(new USpkFuncIsFloatCapable());
            Add(new USpkFuncIsFloatOnly());
            Add(new USpkFuncIsIntegerOnly());
            Add(new USpkFuncIsIntegerCapable());
            Add(new USpkFuncIsWholeNumberOnly());
            Add(new USpkFuncIsWholeNumberCapable());


            Add(new USpkFuncIsPowerOfTwo());

            Add(new USpkFuncIsNull());
            Add(new USpkFuncIsInf());
            Add(new USpkFuncIsNaN());
            Add(new USpkFuncIsNegInf());
            Add(new USpkFuncIsPosInf());
            Add(new USpkFuncIsNormal());
            Add(new USpkFuncIsNumericCapable());
            Add(new USpkFuncIsNumericOnly());
            Add(new USpkFuncIsSignedIntegerOnly());
            Add(new USpkFuncIsUnsignedIntegerOnly());
            Add(new USpkFuncIsStringCapable());
            Add(new USpkFuncIsFalse());
            Add(new USpkFuncIsTrue());
            Add(new USpkFuncLBound());
            Add(new USpkFuncSignBit());
            Add(new USpkFuncUBound());
            Add(new USpkFuncUnset());
            Add(new USpkFuncUnsetStatic());
            Add(new USpkFuncVarDump());
            Add(new USpkFuncVarPrint());
            Add(new USpkFuncVarGet());
            Add(new USpkFuncVarSet());
            Add(new USpkFuncVarStaticGet());
            Add(new USpkFuncVarStaticSet());

            // variables enums
            Add(new USpkFuncHasFlag());
            Add(new USpkFuncHasFlagAny());
            Add(new USpkFuncSetFlag());
            Add(new USpkFuncSetFlags());
            Add(new USpkFuncUnsetFlags());

            // variables misc
            Add(new USpkFuncAssign());
            Add(new USpkFuncIsDeclared());

            // variables info
            Add(new USpkFuncVarList());

            // variables type
            Add(new USpkFuncGetVarType());
            Add(new USpkFuncGetVarTypeName());
            Add(new USpkFuncIsVar());
            Add(new USpkFuncIsVarRef());
            Add(new USpkFuncIsVarFunc());
            Add(new USpkFuncIsVarClass());
            Add(new USpkFuncIsVarInheritedClass());
            Add(new USpkFuncIsVarDllStruct());
            Add(new USpkFuncIsVarObj());
            Add(new USpkFuncIsVarFp());
            Add(new USpkFuncIsVarNumber());
            Add(new USpkFuncIsVarNumeric());
            Add(new USpkFuncIsVarInteger());
            Add(new USpkFuncIsVarSigned());
            Add(new USpkFuncIsVarUnsigned());
            Add(new USpkFuncIsVarNbt());
            Add(new USpkFuncIsVarNull());
            Add(new USpkFuncIsVarPointer());
            Add(new USpkFuncIsVarIntPtr());
            Add(new USpkFuncIsVarUIntPtr());
            Add(new USpkFuncIsVarBool());
            Add(new USpkFuncIsVarChar());
            Add(new USpkFuncIsVarFloat());
            Add(new USpkFuncIsVarDouble());
            Add(new USpkFuncIsVarInt64());
            Add(new USpkFuncIsVarUInt64());
            Add(new USpkFuncIsVarString());
            Add(new USpkFuncIsVarStringLen());
            Add(new USpkFuncIsVarBinary());
            Add(new USpkFuncIsVarBinaryLen());
            Add(new USpkFuncIsVarArray());
            Add(new USpkFuncIsVarArrayLen());
            Add(new USpkFuncIsVarArrayOf());
            Add(new USpkFuncIsVarArrayOfLen());
            Add(new USpkFuncIsVarTcpSocket());
            Add(new USpkFuncIsVarByteBuffer());
            Add(new USpkFuncIsVarStringBuilder());
            Add(new USpkFuncIsVarIoRef());
            Add(new USpkFuncIsVarFileRef());
            // This is the last fixed registration. The design-mode scan runs after it so that
            // every class registered above already counts as linked.
            Add(new USpkFuncIsVarDirectoryRef());

            // core design mode
            if (_spk.IsInDesignMode)
            {
                // Captured once for the equality test below. The scan compares interface Type
                // objects, not interface names.
                var interfaceType = typeof(IUFunction);

                // GetExecutingAssembly is the assembly that contains this method, and GetTypes
                // lists all of its types, public or not, including nested ones. ToArray only
                // copies that array before the loop.
                foreach (var type in Assembly.GetExecutingAssembly().GetTypes().ToArray())
                {
                    // Matches on the short type name, without its namespace. This class,
                    // USpkFuncList, passes this prefix test but is filtered out by the next check
                    // because it implements no interfaces.
                    if (type.Name.StartsWith("USpkFunc"))
                    {
                        // GetInterfaces returns every interface the type implements, including
                        // those inherited from base classes or from other interfaces.
                        var ifs = type.GetInterfaces();

                        // Only types whose entire interface set is exactly IUFunction are audited.
                        // A function class that also implements another interface, say
                        // IDisposable, yields two entries here and is skipped without a warning.
                        if (ifs.Length == 1 && ifs[0] == interfaceType)
                        {
                            // Builds a throwaway instance only to read its FunctionName.
                            // Activator.CreateInstance(Type) needs a public parameterless
                            // constructor and throws if there is none or if the type is abstract.
                            // The instance is neither added to the table nor disposed.
                            var obj = (IUFunction)Activator.CreateInstance(type);

                            // The test is by FunctionName, not by class. A class whose
                            // FunctionName is already used by some registered class counts as
                            // linked and gets no warning, even if it has no Add call of its own.
                            if (obj != null && !Exists(obj.FunctionName))
                            {
                                // Reports the class name rather than the function name, with
                                // type.Name filling the '%s' placeholder. The scan only warns and
                                // moves on; nothing is registered automatically.
                                _spk.Console.WriteLine("Warning unlinked function '%s' !!!", type.Name);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// add function
        /// </summary>
        /// <param name="function"></param>
        public void Add(IUFunction function)
        {
            // Duplicate check by exact, case-sensitive FunctionName over the whole list. With
            // 'print' registered, a second 'print' is reported, but 'Print' is accepted as a
            // different name. A null argument fails here when FunctionName is read.
            if (Exists(function.FunctionName))
            {
                // Raised through the owning USpk, so _spk must already be set. If this call
                // throws, control never reaches the append below, and the table keeps the earlier
                // entry under that name.
                _spk.ThrowCoreException("ERROR function '%s' already exists", function.FunctionName);
            }

            // Appends at the end, which fixes this function's position for Find, Remove and All.
            _functions.Add(function);
        }

        /// <summary>
        /// finds function
        /// </summary>
        /// <param name="name">function name</param>
        /// <returns>
        /// USpkFunc if success
        /// null if fail
        /// </returns>
        public IUFunction Find(string name)
        {
            // Linear scan with ordinal == on FunctionName. It returns the earliest match, or null
            // (the default for a reference type) when nothing matches. A null name matches only an
            // entry whose FunctionName is null.
            return _functions.FirstOrDefault(c => c.FunctionName == name);
        }

        /// <summary>
        /// check that function exists or not
        /// </summary>
        /// <param name="name">function name</param>
        /// <returns>
        /// true if exists
        /// false if not exists
        /// </returns>
        public bool Exists(string name)
        {
            // Same full scan as Find, reduced to a bool. Add calls this once per registration, so
            // the total number of comparisons for registering many functions grows with the square
            // of their count.
            return Find(name) != null;
        }

        /// <summary>
        /// remove function
        /// </summary>
        /// <param name="name">function name</param>
        public void Remove(string name)
        {
            // -1 marks "not found" because it can never be a valid list index.
            var index = -1;

            // Stops at the first match, the same entry Find would return. With the list [a, b, c],
            // Remove("b") finds i = 1 and leaves [a, c].
            for (var i = 0; i < _functions.Count; i++)
            {
                var func = _functions[i];

                if (func.FunctionName == name)
                {
                    index = i;
                    break;
                }
            }

            // An unknown name leaves the table unchanged and raises nothing, so this method does
            // not tell callers whether anything was removed. Calling Exists beforehand answers
            // that.
            if (index == -1)
            {
                return;
            }

            // The removed object is not passed to FunctionDispose, unlike in Clear. After this,
            // Find returns null for the name, and Add will accept a new function under it.
            _functions.RemoveAt(index);
        }

        /// <summary>
        /// clears list
        /// </summary>
        public void Clear()
        {
            // Disposes in registration order. If a FunctionDispose call throws, the loop ends
            // there and the Clear below is never reached, so the list keeps every entry, disposed
            // or not.
            foreach (var func in _functions)
            {
                func.FunctionDispose();
            }

            // Emptied only after every object has been disposed. The same objects may still be
            // referenced by arrays that All returned earlier.
            _functions.Clear();
        }

        /// <summary>
        /// clear list without dispose
        /// </summary>
        public void ClearWithoutDispose()
        {
            // Drops the entries without calling FunctionDispose. Whatever cleanup that method does
            // is left to whoever still holds the objects, for example through an array obtained
            // from All.
            _functions.Clear();
        }

        /// <summary>
        /// getter
        /// </summary>
        /// <returns></returns>
        public IUFunction[] All()
        {
            // Returns a new array in registration order, so later Add, Remove or clear calls do
            // not change it. The IUFunction objects in it are the same instances the table holds,
            // and an empty table gives an empty array.
            return _functions.ToArray();
        }
    }
}
