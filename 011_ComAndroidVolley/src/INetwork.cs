using System;
using Android.Runtime;

namespace Com.Android.Volley
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.android.volley']/interface[@name='Network']">
	[global::Android.Runtime.Register ("com/android/volley/Network", "", "Com.Android.Volley.INetworkInvoker")]
	public interface INetwork : IJavaObject, IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='Network']/method[@name='performRequest' and count(parameter)=1 and parameter[1][@type='com.android.volley.Request']]"
		[Register ("performRequest", "(Lcom/android/volley/Request;)Lcom/android/volley/NetworkResponse;", "GetPerformRequest_Lcom_android_volley_Request_Handler:Com.Android.Volley.INetworkInvoker, Volley.Droid")]
		NetworkResponse PerformRequest (Request p0);

	}
}
