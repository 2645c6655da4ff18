// Stand-in for WPF's PresentationCore under Mono, which has no WPF: when PresentationCore cannot be
// loaded, this builds at run time an assembly of that name holding the two types the widgets use,
// MouseButtonState and Keyboard (IsKeyDown). It is compiled into the SputnikGame library (a
// <Compile Link> line in SputnikGame.csproj) rather than built on its own, because the library
// must register it before compiling any method that names those types, and its Keyboard answers
// from the library's UKeyManager.
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Windows.Input;
using SputnikWin.LInput;

namespace SputnikWin.LApplication
{
    /// <summary>
    /// The widgets read mouse buttons as WPF's MouseButtonState and ask WPF's Keyboard whether a
    /// key is held. Both live in PresentationCore, which Mono does not have: a method that names
    /// either of them cannot even be compiled there. When PresentationCore cannot be found, this
    /// hands the runtime a small stand-in assembly of that name holding just those two types, the
    /// enum with WPF's values and a Keyboard whose IsKeyDown answers from UKeyManager. Where WPF
    /// exists (Windows) the real assembly loads and this is never asked.
    /// </summary>
    /// <remarks>
    /// Registration has to happen before the first method naming those types is compiled. Every
    /// such method either takes a UMouseState or belongs to a window whose construction has used
    /// USpriteFont, so the static constructors of those two call <see cref="Register"/>.
    /// </remarks>
    public static class UWpfFallback
    {
        private const string PresentationCoreName = "PresentationCore";

        private static readonly object _lock = new object();
        private static bool            _registered;
        private static Assembly        _standIn;

        /// <summary>
        /// Hooks assembly resolution once per application domain.
        /// </summary>
        internal static void Register()
        {
            lock (_lock)
            {
                if (_registered)
                { return; }

                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                _registered = true;
            }
        }

        /// <summary>
        /// What the stand-in Keyboard.IsKeyDown calls: whether the key is held according to the
        /// key messages UKeyManager has seen. It must be public, since the stand-in is another
        /// assembly.
        /// </summary>
        public static bool IsKeyDown(Key key)
        {
            Keys keys = ToKeys(key);
            return keys != Keys.None && UKeyManager.IsKeyDown(keys);
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (!string.Equals(new AssemblyName(args.Name).Name, PresentationCoreName, StringComparison.OrdinalIgnoreCase))
            { return null; }

            lock (_lock)
            { return _standIn ??= BuildStandIn(); }
        }

        private static Assembly BuildStandIn()
        {
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName(PresentationCoreName), AssemblyBuilderAccess.Run);
            ModuleBuilder module = assembly.DefineDynamicModule(PresentationCoreName);

            // public enum MouseButtonState { Released = 0, Pressed = 1 }
            EnumBuilder buttonState = module.DefineEnum("System.Windows.Input.MouseButtonState", TypeAttributes.Public, typeof(int));
            buttonState.DefineLiteral("Released", 0);
            buttonState.DefineLiteral("Pressed", 1);
            buttonState.CreateType();

            // public static class Keyboard { public static bool IsKeyDown(Key key) => UWpfFallback.IsKeyDown(key); }
            TypeBuilder keyboard = module.DefineType("System.Windows.Input.Keyboard",
                TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed | TypeAttributes.Class);
            MethodBuilder isKeyDown = keyboard.DefineMethod("IsKeyDown",
                MethodAttributes.Public | MethodAttributes.Static, typeof(bool), new[] { typeof(Key) });
            ILGenerator il = isKeyDown.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(UWpfFallback).GetMethod(nameof(IsKeyDown), new[] { typeof(Key) }));
            il.Emit(OpCodes.Ret);
            keyboard.CreateType();

            return assembly;
        }

        /// <summary>
        /// WPF key to WinForms key, for the number keys 1 to 9 that the inventory window asks
        /// about; any other key is Keys.None. WPF's own KeyInterop is not implemented on Mono.
        /// </summary>
        private static Keys ToKeys(Key key)
        {
            if (key >= Key.D1 && key <= Key.D9)
            { return Keys.D1 + (key - Key.D1); }

            return Keys.None;
        }
    }
}
