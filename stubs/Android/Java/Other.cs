// Stand-in for Java.IO, Java.Util, Java.Interop, Java.Net and Java.Nio.Charset of Mono.Android (stubs/Android): plain .NET code; not the real library.
using System;
using System.Security.Cryptography;
using Android.Runtime;

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException()
		{
		}

		public IOException(string message)
			: base(message)
		{
		}
	}

	public abstract class OutputStream : Java.Lang.Object
	{
		protected OutputStream()
		{
		}

		protected OutputStream(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
	}

	public class ByteArrayOutputStream : OutputStream
	{
		public ByteArrayOutputStream()
		{
		}

		protected ByteArrayOutputStream(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
	}
}

namespace Java.Util
{
	public sealed class Objects : Java.Lang.Object
	{
		public static bool Equals(Java.Lang.Object a, Java.Lang.Object b) => a == null ? b == null : a.Equals(b);
	}

	/// <summary>A UUID as Java writes it (lower-case, hyphenated).</summary>
	public sealed class UUID : Java.Lang.Object
	{
		private readonly string m_text;

		private UUID(string text)
		{
			m_text = text;
		}

		public static UUID FromString(string uuid)
		{
			if (uuid == null || !Guid.TryParseExact(uuid, "D", out var guid))
				throw new ArgumentException("Invalid UUID string: " + uuid);
			return new UUID(guid.ToString("D"));
		}

		public static UUID RandomUUID() => new UUID(Guid.NewGuid().ToString("D"));

		/// <summary>A type 3 (name based, MD5) UUID.</summary>
		public static UUID NameUUIDFromBytes(byte[] name)
		{
			var bytes = MD5.HashData(name);
			bytes[6] = (byte)((bytes[6] & 0x0f) | 0x30);
			bytes[8] = (byte)((bytes[8] & 0x3f) | 0x80);
			var hex = Convert.ToHexString(bytes).ToLowerInvariant();
			return new UUID($"{hex.Substring(0, 8)}-{hex.Substring(8, 4)}-{hex.Substring(12, 4)}-{hex.Substring(16, 4)}-{hex.Substring(20)}");
		}

		public override string ToString() => m_text;

		public override bool Equals(object obj) => obj is UUID other && other.m_text == m_text;

		public override int GetHashCode() => m_text.GetHashCode();
	}
}

namespace Java.Interop
{
	public interface IJavaPeerable : IDisposable
	{
	}

	public static class JavaObjectExtensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null)
				return null;
			return instance as TResult ?? throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType()}' to type '{typeof(TResult)}'.");
		}
	}

	/// <summary>Java-to-.NET type mappings of binding assemblies (kept, though nothing on this side asks for them).</summary>
	public static class TypeManager
	{
		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
		}

		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			foreach (var mapping in mappings)
			{
				if (mapping.StartsWith(javaType + ":", StringComparison.Ordinal))
					return mapping.Substring(javaType.Length + 1);
			}
			return null;
		}
	}
}

namespace Java.Net
{
	/// <summary>Placeholder: the namespace is imported but none of its types is used.</summary>
	public sealed class URL : Java.Lang.Object
	{
	}
}

namespace Java.Nio.Charset
{
	/// <summary>Placeholder: the namespace is imported but none of its types is used.</summary>
	public abstract class Charset : Java.Lang.Object
	{
	}
}
