/*
 * Implements IErrorReporter by passing both overloads straight to RaygunUtility, which builds and
 * sends the report.
 */
using System;
using JetBrains.Annotations;

namespace Lorvinix.Mobile.Android.Raygun
{
	public class RaygunErrorReporter : IErrorReporter
	{
		public void LogError(string messageFormat, params object[] args)
		{
			RaygunUtility.LogError(messageFormat, args);
		}

		public void LogError([CanBeNull] Exception ex, string messageFormat, params object[] args)
		{
			RaygunUtility.LogError(ex, messageFormat, args);
		}
	}
}
