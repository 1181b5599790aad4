// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;

namespace Libronix.Utility
{
	/// <summary>
	/// Gives the address of a named service endpoint.
	/// </summary>
	public interface IServiceEndpointProvider
	{
		Uri GetUri(string endpointName, string relativePath);
	}
}
