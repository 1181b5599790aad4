/*
 * Wraps the Java JsonObjectRequest class so that managed code can create and use it through JNI.
 * Each public constructor turns the URL into a Java string, builds the Java object in two phases
 * (start, then finish) and attaches the resulting handle. Managed subclasses are built from a
 * signature string, while the exact type uses a cached constructor ID. ParseNetworkResponse calls
 * into Java, and the static connector with its n_ callback lets Java calls to parseNetworkResponse
 * reach a managed override. The class handle and the method IDs are looked up lazily and kept in
 * static fields shared by all instances.
 */
using System;

using Android.Runtime;

using Java.Interop;

using Java.Lang;
using Java.Nio.Charset;

using Org.Json;

namespace Com.Android.Volley.Toolbox
{
	[Register("com/android/volley/toolbox/JsonObjectRequest", DoNotGenerateAcw = true)]
	public class JsonObjectRequest : JsonRequest
	{
		/// <summary>
		/// Casts the argument to Request and forwards it to the Request overload. An argument that
		/// is not a Request makes the cast throw InvalidCastException, while null passes through to
		/// the overload.
		/// </summary>
		public override int CompareTo (Java.Lang.Object another)
		{
			return CompareTo ((Com.Android.Volley.Request) another);
		}

		#region Hand-written constructors

		/// <summary>
		/// The Register signature must match the JNI descriptor of the Java constructor, because
		/// the same string is used to find that constructor.
		/// </summary>
		[Register(".ctor", "(ILjava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", "")]
		public JsonObjectRequest (int method, string url, JSONObject requestBody, Response.IListener listener, Response.IErrorListener errorListener)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle may already be attached, for example when the object was activated from the
			// Java side, and in that case no second Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// The URL becomes a Java local reference, which must be released on both paths below.
			var native_url = JNIEnv.NewString (url);

			// Managed subclasses take this path. The instance is created for the subclass's own
			// Java type from the signature string, so that its Java peer can dispatch to managed
			// overrides.
			if (GetType () != typeof (JsonObjectRequest)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(ILjava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (method), new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener)),
						JniHandleOwnership.TransferLocalRef);
				// This second phase runs the Java constructor on the allocated object, so
				// SetHandle must already have attached the handle it uses.
				JNIEnv.FinishCreateInstance (Handle, "(ILjava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (method), new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener));
				// Only the URL string was created here; the other arguments are existing objects
				// and are not released.
				JNIEnv.DeleteLocalRef (native_url);
				return;
			}

			// The constructor ID is looked up once and cached in a static field, where zero means
			// it is not yet resolved.
			if (id_ctor_ILjava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ == IntPtr.Zero)
				id_ctor_ILjava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(ILjava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_ILjava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (method), new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_ILjava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (method), new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener));
			JNIEnv.DeleteLocalRef (native_url);
			// Keeps the managed wrappers reachable until the JNI calls that used their handles
			// have finished, so they are not collected mid-call.
			GC.KeepAlive (requestBody);
			GC.KeepAlive (listener);
			GC.KeepAlive (errorListener);
		}

		/// <summary>
		/// Follows the same flow as the constructor above, without the method argument.
		/// </summary>
		[Register(".ctor", "(Ljava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", "")]
		public JsonObjectRequest (string url, JSONObject requestBody, Response.IListener listener, Response.IErrorListener errorListener)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var native_url = JNIEnv.NewString (url);

			if (GetType () != typeof (JsonObjectRequest)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener));
				JNIEnv.DeleteLocalRef (native_url);
				return;
			}

			if (id_ctor_Ljava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Lorg/json/JSONObject;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (native_url), new JValue (requestBody), new JValue (listener), new JValue (errorListener));
			JNIEnv.DeleteLocalRef (native_url);
			GC.KeepAlive (requestBody);
			GC.KeepAlive (listener);
			GC.KeepAlive (errorListener);
		}

		#endregion

		#region Runtime.Register semi-sample overrides

		/// <summary>
		/// The third Register argument names the static connector that supplies the native callback
		/// for this method.
		/// </summary>
		[Register ("parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;", "GetParseNetworkResponse_Lcom_android_volley_NetworkResponse_Handler")]
		protected override Response ParseNetworkResponse (NetworkResponse p0)
		{
			if (id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ == IntPtr.Zero)
				id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ = JNIEnv.GetMethodID (class_ref, "parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;");
			Response __ret;
			// When the runtime type is exactly JsonObjectRequest, a normal virtual call is made. A
			// managed subclass instead calls the Java implementation nonvirtually, because a
			// virtual call would be routed back into the subclass override and recurse. In both
			// cases the returned local reference is handed to GetObject to own.
			if (GetType () == ThresholdType)
				__ret = Java.Lang.Object.GetObject<Response>(JNIEnv.CallObjectMethod  (Handle, id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			else
				__ret = Java.Lang.Object.GetObject<Response> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (p0);
			return __ret;
		}

		/// <summary>
		/// Holding the delegate in a static field means it is created once and stays referenced
		/// while native code may call it.
		/// </summary>
		private static Delegate cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		private static IntPtr id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;

		private static Delegate GetParseNetworkResponse_Lcom_android_volley_NetworkResponse_Handler ()
		{
			if (cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ == null)
				cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ParseNetworkResponse_Lcom_android_volley_NetworkResponse_);
			return cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		}

		/// <summary>
		/// Entry point from Java. It wraps the incoming handles without taking ownership, runs the
		/// managed ParseNetworkResponse and returns a new local reference for the result.
		/// </summary>
		private static IntPtr n_ParseNetworkResponse_Lcom_android_volley_NetworkResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			JsonObjectRequest __this = Java.Lang.Object.GetObject<JsonObjectRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			NetworkResponse p0 = Java.Lang.Object.GetObject<NetworkResponse> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ParseNetworkResponse (p0));
		}

		#endregion


		/// <summary>
		/// Passes java_class_handle by reference so that the class lookup is stored there and
		/// reused across calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/android/volley/toolbox/JsonObjectRequest", ref java_class_handle);
			}
		}
		
		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding's Java implementation sits, and
		/// ParseNetworkResponse compares against them to choose between a virtual and a nonvirtual
		/// call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		protected override Type ThresholdType {
			get { return typeof (JsonObjectRequest); }
		}
				
		static IntPtr id_ctor_ILjava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_;
		static IntPtr id_ctor_Ljava_lang_String_Lorg_json_JSONObject_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_;

		internal static IntPtr java_class_handle;

		/// <summary>
		/// Wraps an existing Java object. The public constructors pass IntPtr.Zero here so that
		/// they can create and attach their own handle afterwards.
		/// </summary>
		protected JsonObjectRequest (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}
	}
}
