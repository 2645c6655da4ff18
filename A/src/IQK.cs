/*
 * Builds delegates at run time from metadata tokens. Y resolves a delegate type and a constructor
 * in the executing assembly's first module. It then fills every static non-public field of that
 * delegate type with a dynamic method that forwards its arguments to the constructor. The module
 * handle is captured once in the static constructor, so all token resolution goes through that one
 * module.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace A
{
    internal sealed class IQK
    {
        private static readonly ModuleHandle moduleHandle;

        static IQK()
        {
            moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
        }

        public static void Y(int a, int b, int c)
        {
            Type delegateType = Type.GetTypeFromHandle(moduleHandle.ResolveTypeHandle(a));

            ConstructorInfo constructorInfo;

            // The value 16777215 means no type context. Any other c is resolved as a type token,
            // and the constructor is bound to that declaring type.
            if (c == 16777215)
                constructorInfo = (ConstructorInfo)MethodBase.GetMethodFromHandle(moduleHandle.ResolveMethodHandle(b));
            else
                constructorInfo = (ConstructorInfo)MethodBase.GetMethodFromHandle(moduleHandle.ResolveMethodHandle(b), moduleHandle.ResolveTypeHandle(c));

            FieldInfo[] fields = delegateType.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);

            foreach (FieldInfo fieldInfo in fields)
            {
                try
                {
                    ParameterInfo[] parameters = constructorInfo.GetParameters();

                    int length = (parameters.Length + 1);
                    Type[] parameterTypes = new Type[length];

                    // Slot 0 is a by-reference to the declaring type. A two-parameter constructor
                    // therefore yields three parameters (ref T, p1, p2), and the call initializes
                    // the instance that the reference points to.
                    parameterTypes[0] = constructorInfo.DeclaringType.MakeByRefType();

                    for (int i = 1; i < length; i++)
                        parameterTypes[i] = parameters[i - 1].ParameterType;

                    // A null return type makes the method void. Owner delegateType with
                    // skipVisibility true lets the body call the constructor without access
                    // checks.
                    DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, null, parameterTypes, delegateType, true);

                    ILGenerator iLGenerator = dynamicMethod.GetILGenerator();

                    // Arguments are pushed in order, and the first four use the short opcodes. For
                    // length 6 this emits Ldarg_0 to Ldarg_3, then Ldarg_S 4 and Ldarg_S 5.
                    if (length > 0)
                        iLGenerator.Emit(OpCodes.Ldarg_0);

                    if (length > 1)
                        iLGenerator.Emit(OpCodes.Ldarg_1);

                    if (length > 2)
                        iLGenerator.Emit(OpCodes.Ldarg_2);

                    if (length > 3)
                        iLGenerator.Emit(OpCodes.Ldarg_3);

                    if (length > 4)
                    {
                        for (int i = 4; i < length; i++)
                            iLGenerator.Emit(OpCodes.Ldarg_S, (byte)i);
                    }

                    iLGenerator.Emit(OpCodes.Call, constructorInfo);

                    iLGenerator.Emit(OpCodes.Ret);

                    Delegate value = dynamicMethod.CreateDelegate(delegateType);

                    // If building or assigning throws, that field keeps its old value and the loop
                    // moves on to the next field.
                    fieldInfo.SetValue(null, value);
                }
                catch
                {
                }
            }
        }
    }
}
