// Stand-in for the JNI plumbing of Mono.Android (stubs/Android): there is no Java VM, so every call answers with nothing; not the real library.
using System;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public struct JValue
	{
		/// <summary>
		/// Each constructor drops its argument, unlike Mono.Android's JValue, which carries the
		/// value into the JNI call.
		/// </summary>
		public JValue(IJavaObject value)
		{
		}

		public JValue(IntPtr value)
		{
		}

		public JValue(int value)
		{
		}

		public JValue(long value)
		{
		}

		public JValue(bool value)
		{
		}

		public JValue(float value)
		{
		}

		public JValue(double value)
		{
		}
	}

	/// <summary>JNI calls of generated binding code: no VM here, so handles are zero and calls do nothing.</summary>
	public static class JNIEnv
	{
		public static IntPtr FindClass(string classname) => IntPtr.Zero;

		public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle) => cachedJniClassHandle;

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => IntPtr.Zero;

		public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string sig) => IntPtr.Zero;

		public static IntPtr GetObjectClass(IntPtr jobject) => IntPtr.Zero;

		public static string GetClassNameFromInstance(IntPtr jobject) => null;

		/// <summary>
		/// Says yes for any object and class, where the real JNIEnv asks the VM and can answer
		/// false.
		/// </summary>
		public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => true;

		/// <summary>
		/// Returns the same handle instead of creating a new global reference as the real call
		/// does.
		/// </summary>
		public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

		public static void DeleteGlobalRef(IntPtr jobject)
		{
		}

		public static void DeleteLocalRef(IntPtr jobject)
		{
		}

		public static IntPtr NewString(string text) => IntPtr.Zero;

		public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;

		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters) => IntPtr.Zero;

		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) => IntPtr.Zero;

		public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
		{
		}

		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
		}

		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => IntPtr.Zero;

		public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) => IntPtr.Zero;

		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) => IntPtr.Zero;

		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
		}

		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
		{
		}
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate unchanged, while the real wrapper adds exception marshalling around
		/// it.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg) => dlg;
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public RegisterAttribute(string name, string signature, string connector)
		{
			Name = name;
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }

		public string Signature { get; }

		public string Connector { get; }

		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;

		public bool Conditional;
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	/// <summary>Library Resource classes call this to take the app's ids; here every assembly keeps its own.</summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
