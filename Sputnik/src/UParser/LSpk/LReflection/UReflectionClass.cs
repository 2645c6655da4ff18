/*
 * Exposes a .NET type T as a script class. Construction registers the shared class functions, then
 * InitCore adds one script function per public instance method of T. Each script instance keeps
 * its T object in the local variable "@data". __Construct fills that variable, GetVar replaces a
 * missing or disposed object with a new default T, and UReflectionMethod.Call converts the script
 * arguments and invokes the method on the stored object.
 */
namespace Sputnik.UParser.LSpk.LReflection;

using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;

public class UReflectionClass<T> : USpkClass
{
	private readonly Type _t;

	public UReflectionClass(string name) : base(new(name))
	{
		_t = typeof(T);

		USpkClassUtils.AddFuncs(this);
		InitCore();
	}

	public void InitCore()
	{
		// This also returns public instance methods inherited from base types, including those
		// declared on object.
		var methods = _t.GetMethods(BindingFlags.Instance | BindingFlags.Public);
		foreach(var method in methods)
		{
			if(method.IsPrivate || method.IsDefined(typeof(CompilerGeneratedAttribute), false) || method.IsStatic || method.IsSpkIgnored())
			{
				continue;
			}

			var rm = new UReflectionMethod<T>(method);
			
			// Names are lowercased, so overloads share one key and the last one enumerated wins.
			// An entry with the same name, such as one added by AddFuncs, is deleted and replaced.
			if(FuncList.KeyExists(rm.Name))
			{
				FuncList.Delete(rm.Name, true);
			}

			var func = USpkFuncUtils.GenerateClassFunction<T>(rm);
			FuncList.Set(rm.Name, new(new UOv(func)));
		}
	}

	public bool IsBaseClass(USpkClassInstance cls)
	{
		return cls.GetClassName() == Id.GetValue();
	}

	public USv GetVar(USpkClassInstance cls)
	{
		var vv = cls.GetLocalVar("@data");
		// Only an instance whose class name equals this class's id has a non-T value replaced.
		// Instances of other class names still pass through the null and disposed check below.
		if(IsBaseClass(cls))
		{
			if(!vv.ObjectIs<T>())
			{
				vv.SetValueObject(new(Activator.CreateInstance<T>()));
			}
		}

		var obj = vv.GetObject<T>();
		// A disposed IUDisposable is swapped for a new default T, so later calls act on the new
		// object.
		if(obj == null || (obj is IUDisposable dis && dis.IsDisposed))
		{
			vv.SetValueObject(new(Activator.CreateInstance<T>()));
		}
		
		return vv;
	}

	public T GetObject(USpkClassInstance cls)
	{
		return GetVar(cls).GetObject<T>();
	}

	public void SetObject(USpkClassInstance cls, T x)
	{
		cls.SetLocalVar("@data", new(new UOv(x)));
	}

	/// <summary>
	/// Construct the reflection class.
	/// </summary>
	public USv __Construct(USpkClassInstance cls, params USv[] args)
	{		
		// The first constructor whose parameter count equals args.Length and whose every parameter
		// type is accepted by IsObject is used. For example, two script arguments skip every
		// one-parameter constructor.
		var constructors = typeof(T).GetConstructors();
		foreach(var constructor in constructors)
		{
			ParameterInfo[] constructorParameters = constructor.GetParameters();
			if(constructorParameters.Length != args.Length)
			{
				continue;
			}

			object[] constructorArgs = new object[constructorParameters.Length];
			bool failed = false;
			for(int i = 0; i < constructorParameters.Length && i < args.Length; i++)
			{
				var cparam = constructorParameters[i];
				if(!args[i].IsObject(cparam.ParameterType))
				{
					failed = true;
					break;
				}

				// An argument that passes the type check but then fails conversion is passed as
				// null.
				constructorArgs[i] = args[i].ToObject(cparam.ParameterType, out bool convertFailed);
				if(convertFailed)
				{
					/* DEFAULT -- in reflection class */
					constructorArgs[i] = null;
				}
			}
			
			if(!failed)
			{
				SetObject(cls, (T)Activator.CreateInstance(typeof(T), constructorArgs)); 
				return new();
			}
		}
		
		// If no constructor matches, the parameterless constructor is used.
		SetObject(cls, Activator.CreateInstance<T>()); 
		return new();
	}

	/// <summary>
	/// Destruct the reflection class.
	/// </summary>
	public USv __Destruct(USpkClassInstance cls, params USv[] args)
	{
		// GetObject goes through GetVar, so an already disposed object is first replaced by a new
		// T, and that new object is the one disposed here.
		var obj = GetObject(cls);
		if(obj is IUDisposable dis && !dis.IsDisposed)
		{
			dis.Dispose();
		}

		var vv = GetVar(cls);
		vv.SetValueNull();
		vv.Dispose();

		return new();
	}

	/// <summary>
	/// Check if the class is disposed.
	/// </summary>
	public USv IsDisposed(USpkClassInstance cls, params USv[] args)
	{
		// The slot is read directly rather than through GetVar, so no replacement object is
		// created while checking.
		var obj = cls.GetLocalVar("@data").GetObject<T>();
		if(obj is IUDisposable dis && dis.IsDisposed)
		{
			return new(true);
		}

		return new(false);
	}

	/// <summary>
	/// Convert the class to a string.
	/// </summary>
	public USv __ToString(USpkClassInstance cls, params USv[] args)
	{
		return new("Reflection " + typeof(T).Name);
	}
}

/// <summary>
/// A reflection function wrapper
/// </summary>
public class UReflectionMethod<T>
{
	public string Name;
	public MethodInfo Method;
	public ParameterInfo[] MethodParameters;

	public UReflectionMethod(MethodInfo method)
	{
		// This lowercased name is the script lookup key; for example, "GetValue" becomes
		// "getvalue".
		Name = method.Name.ToLower();
		Method = method;
		MethodParameters = Method.GetParameters();
	}

	/// <summary>
	/// Call the method.
	/// </summary>
	public USv Call(USpkClassInstance cls, params USv[] args)
	{
		// An instance whose template is not a UReflectionClass of this same T gets an empty value,
		// and no call is made.
		if(cls.Template is not UReflectionClass<T> uCls)
		{
			return new();
		}

		var obj = uCls.GetObject(cls);
		object[] oargs = new object[MethodParameters.Length];

		// Arguments left out by the script, or that fail conversion, take the declared default
		// when there is one and are null otherwise.
		for(int i = 0; i < MethodParameters.Length; i++)
		{
			var cparam = MethodParameters[i];
			if(i >= args.Length)
			{
				oargs[i] = cparam.HasDefaultValue ? Type.Missing : null;
				continue;
			}
			oargs[i] = args[i].ToObject(cparam.ParameterType, out bool failed);
			if(failed)
			{
				/* DEFAULT -- in reflection class */
				oargs[i] = cparam.HasDefaultValue ? Type.Missing : null;
			}
		}

		// For void methods, Method.Invoke returns null, which is wrapped as the result.
		return new(Method.Invoke(obj, oargs));
	}
}
