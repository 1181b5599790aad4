using System;
using Android.Runtime;

namespace Com.Android.Volley
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.android.volley']/interface[@name='ResponseDelivery']">
	[global::Android.Runtime.Register ("com/android/volley/ResponseDelivery", "", "Com.Android.Volley.IResponseDeliveryInvoker")]
	public interface IResponseDelivery : IJavaObject, IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='ResponseDelivery']/method[@name='postError' and count(parameter)=2 and parameter[1][@type='com.android.volley.Request'] and parameter[2][@type='com.android.volley.VolleyError']]"
		[Register ("postError", "(Lcom/android/volley/Request;Lcom/android/volley/VolleyError;)V", "GetPostError_Lcom_android_volley_Request_Lcom_android_volley_VolleyError_Handler:Com.Android.Volley.IResponseDeliveryInvoker, Volley.Droid")]
		void PostError (Request p0, VolleyError p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='ResponseDelivery']/method[@name='postResponse' and count(parameter)=2 and parameter[1][@type='com.android.volley.Request'] and parameter[2][@type='com.android.volley.Response']]"
		[Register ("postResponse", "(Lcom/android/volley/Request;Lcom/android/volley/Response;)V", "GetPostResponse_Lcom_android_volley_Request_Lcom_android_volley_Response_Handler:Com.Android.Volley.IResponseDeliveryInvoker, Volley.Droid")]
		void PostResponse (Request p0, Response p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley']/interface[@name='ResponseDelivery']/method[@name='postResponse' and count(parameter)=3 and parameter[1][@type='com.android.volley.Request'] and parameter[2][@type='com.android.volley.Response'] and parameter[3][@type='java.lang.Runnable']]"
		[Register ("postResponse", "(Lcom/android/volley/Request;Lcom/android/volley/Response;Ljava/lang/Runnable;)V", "GetPostResponse_Lcom_android_volley_Request_Lcom_android_volley_Response_Ljava_lang_Runnable_Handler:Com.Android.Volley.IResponseDeliveryInvoker, Volley.Droid")]
		void PostResponse (Request p0, Response p1, Java.Lang.IRunnable p2);

	}
}
