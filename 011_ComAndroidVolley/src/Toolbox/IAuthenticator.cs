/*
 * Exposes the Java Authenticator interface from com/android/volley/toolbox to C#, with Register
 * attributes tying each member to its Java method name, its JNI signature and a handler on
 * IAuthenticatorInvoker in the Volley.Droid assembly; AuthToken reads the token and
 * InvalidateAuthToken passes a string back to Java.
 */
using System;
using Android.Runtime;

namespace Com.Android.Volley.Toolbox
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.android.volley.toolbox']/interface[@name='Authenticator']">
	[global::Android.Runtime.Register ("com/android/volley/toolbox/Authenticator", "", "Com.Android.Volley.Toolbox.IAuthenticatorInvoker")]
	public interface IAuthenticator : IJavaObject, IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley.toolbox']/interface[@name='Authenticator']/method[@name='getAuthToken' and count(parameter)=0]"
		string AuthToken {
			// The attribute sits on the getter because getAuthToken is the Java method;
			// "()Ljava/lang/String;" means no arguments and a Java String result, surfaced here as
			// a C# string.
			[Register ("getAuthToken", "()Ljava/lang/String;", "GetGetAuthTokenHandler:Com.Android.Volley.Toolbox.IAuthenticatorInvoker, Volley.Droid")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.android.volley.toolbox']/interface[@name='Authenticator']/method[@name='invalidateAuthToken' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("invalidateAuthToken", "(Ljava/lang/String;)V", "GetInvalidateAuthToken_Ljava_lang_String_Handler:Com.Android.Volley.Toolbox.IAuthenticatorInvoker, Volley.Droid")]
		void InvalidateAuthToken (string p0);

	}
}
