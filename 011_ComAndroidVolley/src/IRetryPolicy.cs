using System;
using Android.Runtime;

namespace Com.Android.Volley
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.android.volley']/interface[@name='RetryPolicy']">
	[global::Android.Runtime.Register ("com/android/volley/RetryPolicy", "", "Com.Android.Volley.IRetryPolicyInvoker")]
	public interface IRetryPolicy : IJavaObject, IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='RetryPolicy']/method[@name='getCurrentRetryCount' and count(parameter)=0]"
		int CurrentRetryCount {
			// Read-only binding to the Java getCurrentRetryCount method; the "()I" signature means
			// it returns a Java int, so the value maps directly to a 32-bit C# int with no
			// conversion.
			[Register ("getCurrentRetryCount", "()I", "GetGetCurrentRetryCountHandler:Com.Android.Volley.IRetryPolicyInvoker, Volley.Droid")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='RetryPolicy']/method[@name='getCurrentTimeout' and count(parameter)=0]"
		int CurrentTimeout {
			// Binds getCurrentTimeout with the same "()I" signature; the handler string names the
			// invoker type and assembly, so renaming either breaks the Java-to-managed lookup.
			[Register ("getCurrentTimeout", "()I", "GetGetCurrentTimeoutHandler:Com.Android.Volley.IRetryPolicyInvoker, Volley.Droid")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='RetryPolicy']/method[@name='retry' and count(parameter)=1 and parameter[1][@type='com.android.volley.VolleyError']]"
		[Register ("retry", "(Lcom/android/volley/VolleyError;)V", "GetRetry_Lcom_android_volley_VolleyError_Handler:Com.Android.Volley.IRetryPolicyInvoker, Volley.Droid")]
		void Retry (VolleyError p0);

	}
}
