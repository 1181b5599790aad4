/*
 * Resolves an endpoint name and relative path through ServiceEndpointUtility's configuration
 * lookup.
 */
namespace Lorvinix.Mobile
{
	using System;
	using Libronix.Utility;

	public sealed class ServiceEndpointProvider : IServiceEndpointProvider
	{
		#region IServiceEndpointProvider Members

		public Uri GetUri(string endpointName, string relativePath)
		{
			return ServiceEndpointUtility.GetConfigurationUri(endpointName, relativePath);
		}

		#endregion
	}
}
