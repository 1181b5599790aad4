// Stand-in for Java.Lang of Mono.Android (stubs/Android): plain .NET objects with no Java peer; not the real library.
using System;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>Base of every Java peer. Here there is no Java side: Handle stays zero; a value wrapped by the
	/// int/string conversions is kept so it can be read back.</summary>
	[Register("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
	{
		private IntPtr m_handle;
		private readonly object m_value;

		public Object()
		{
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			m_handle = handle;
		}

		internal Object(object value)
		{
			m_value = value;
		}

		public IntPtr Handle => m_handle;

		internal object Value => m_value;

		protected virtual IntPtr ThresholdClass => IntPtr.Zero;

		protected virtual Type ThresholdType => GetType();

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			m_handle = value;
		}

		/// <summary>
		/// Always null here, unlike Mono.Android, which wraps the handle in a managed peer.
		/// </summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Two objects wrapping equal values are equal, so (Object)5 equals another (Object)5.
		/// Objects wrapping no value compare by reference, whereas the real class defers to Java's
		/// equals.
		/// </summary>
		public override bool Equals(object obj) => m_value != null && obj is Object other ? m_value.Equals(other.m_value) : base.Equals(obj);

		public override int GetHashCode() => m_value?.GetHashCode() ?? base.GetHashCode();

		public override string ToString() => m_value?.ToString() ?? GetType().FullName + "@" + base.GetHashCode().ToString("x");

		public static implicit operator Object(int value) => new Object(value);

		public static implicit operator Object(string value) => value == null ? null : new String(value);

		public static explicit operator int(Object value) => value.m_value is IConvertible number ? Convert.ToInt32(number) : throw new InvalidCastException("Not a number: " + value);
	}

	public interface ICharSequence : IJavaObject
	{
		int Length();

		char CharAt(int index);
	}

	public interface IRunnable : IJavaObject
	{
		void Run();
	}

	public interface IComparable : IJavaObject
	{
		int CompareTo(Object another);
	}

	public sealed class String : Object, ICharSequence
	{
		public String(string value)
			: base((object)value)
		{
		}

		public int Length() => ToString().Length;

		public char CharAt(int index) => ToString()[index];
	}

	public abstract class Enum : Object
	{
		private readonly string m_name;

		protected Enum(string name)
		{
			m_name = name;
		}

		public string Name() => m_name;

		public override string ToString() => m_name;
	}

	/// <summary>The Java class of a .NET type: wraps the Type.</summary>
	public sealed class Class : Object
	{
		private Class(Type type)
		{
			Type = type;
		}

		internal Type Type { get; }

		public static Class FromType(Type type) => new Class(type);

		/// <summary>
		/// Gives the .NET full name of the type, not the Java class name that the real property
		/// returns.
		/// </summary>
		public string Name => Type.FullName;

		public override bool Equals(object obj) => obj is Class other && other.Type == Type;

		public override int GetHashCode() => Type.GetHashCode();
	}

	public class Throwable : System.Exception, IJavaObject
	{
		public Throwable()
		{
		}

		public Throwable(string message)
			: base(message)
		{
		}

		public Throwable(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}

		public Throwable(IntPtr handle, JniHandleOwnership transfer)
		{
		}

		public IntPtr Handle => IntPtr.Zero;

		public void Dispose()
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception()
		{
		}

		public Exception(string message)
			: base(message)
		{
		}

		public Exception(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}

		public Exception(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
	}

	public class Error : Throwable
	{
		public Error()
		{
		}

		public Error(string message)
			: base(message)
		{
		}
	}

	public class RuntimeException : Exception
	{
		public RuntimeException()
		{
		}

		public RuntimeException(string message)
			: base(message)
		{
		}
	}

	public class SecurityException : RuntimeException
	{
		public SecurityException(string message)
			: base(message)
		{
		}
	}

	public class AssertionError : Error
	{
		public AssertionError(string detailMessage)
			: base(detailMessage)
		{
		}
	}

	public sealed class JavaSystem : Object
	{
		public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		/// <summary>Ends the process, as on the device.</summary>
		public static void Exit(int status) => Android.Runtime.DeviceHost.ExitProcess(status);
	}
}
