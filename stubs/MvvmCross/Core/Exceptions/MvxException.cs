// Stand-in of MvvmCross (stubs/MvvmCross): the framework's exception types; not the real library.
using System;

namespace MvvmCross.Exceptions
{
	public class MvxException : Exception
	{
		public MvxException(string message)
			: base(message)
		{
		}

		public MvxException(Exception innerException, string message)
			: base(message, innerException)
		{
		}
	}

	public class MvxIoCResolveException : MvxException
	{
		public MvxIoCResolveException(string message)
			: base(message)
		{
		}
	}
}
