/*
 * Defines an Exception subclass whose three constructors pass their message and inner exception
 * straight to Exception.
 */
using System;

namespace Lorvinix.Mobile.Accounts
{
	public class AccountStoreException : Exception
	{
		public AccountStoreException()
		{
		}

		public AccountStoreException(string message)
			: base(message)
		{
		}

		public AccountStoreException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
