// Stand-in of MvvmCross (stubs/MvvmCross): event arguments carrying a value, and raising them; not the real library.
using System;

namespace MvvmCross.Base
{
	public class MvxValueEventArgs<T> : EventArgs
	{
		public MvxValueEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}

	public static class MvxDelegateExtensions
	{
		public static void Raise<T>(this EventHandler<MvxValueEventArgs<T>> eventHandler, object sender, T value)
		{
			eventHandler?.Invoke(sender, new MvxValueEventArgs<T>(value));
		}
	}

	public interface IMvxTextSerializer
	{
		T DeserializeObject<T>(string inputText);

		string SerializeObject(object toSerialise);
	}
}
