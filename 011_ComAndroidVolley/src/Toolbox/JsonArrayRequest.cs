/*
 * Wraps the Java class com/android/volley/toolbox/JsonArrayRequest so managed code can use it
 * through JNI. The constructor creates the Java object and binds its handle to this wrapper.
 * ParseNetworkResponse forwards to the Java method, and the static callback pair below lets Java
 * call the managed method in the other direction. The class reference and JNI method IDs are
 * looked up on first use and cached in static fields that every instance shares.
 */
using Android.Runtime;
using System;
using Java.Lang;
using Java.Interop;

namespace Com.Android.Volley.Toolbox
{
	[global::Android.Runtime.Register ("com/android/volley/toolbox/JsonArrayRequest", DoNotGenerateAcw=true)]
	public class JsonArrayRequest : global::Com.Android.Volley.Toolbox.JsonRequest {
		/// <summary>
		/// Filled by FindClass on the first read of class_ref and reused afterwards.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/android/volley/toolbox/JsonArrayRequest", ref java_class_handle);
			}
		}

		/// <summary>
		/// ParseNetworkResponse compares against ThresholdType and ThresholdClass to tell whether
		/// it runs on this exact type or on a subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (JsonArrayRequest); }
		}

		/// <summary>
		/// Wraps a Java reference that already exists; transfer decides whether this wrapper takes
		/// over that reference.
		/// </summary>
		protected JsonArrayRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_;
		[global::Android.Runtime.RegisterAttribute (".ctor", "(Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", "")]
		public unsafe JsonArrayRequest (string p0, global::Com.Android.Volley.Response.IListener p1, global::Com.Android.Volley.Response.IErrorListener p2)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java object exists, so no second instance is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// This Java string is a local reference that is released once the constructor call has
			// finished, in either branch.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// A managed subclass must create an instance of its own Java type, looked up by
			// signature, so that its overrides can be reached from Java.
			if (GetType () != typeof (JsonArrayRequest)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", new JValue (native_p0), new JValue (p1), new JValue (p2)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", new JValue (native_p0), new JValue (p1), new JValue (p2));
				JNIEnv.DeleteLocalRef (native_p0);
				return;
			}

			// The constructor ID is cached on the first construction of this exact type.
			if (id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_, new JValue (native_p0), new JValue (p1), new JValue (p2)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_, new JValue (native_p0), new JValue (p1), new JValue (p2));
			JNIEnv.DeleteLocalRef (native_p0);
			// Keeps both listeners reachable until the Java constructor has returned, so they
			// cannot be collected while their handles are still in use.
			GC.KeepAlive (p1);
			GC.KeepAlive (p2);
		}

		static Delegate cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the callback delegate registered for parseNetworkResponse on first request and
		/// returns the cached one after that.
		/// </summary>
		static Delegate GetParseNetworkResponse_Lcom_android_volley_NetworkResponse_Handler ()
		{
			if (cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ == null)
				cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ParseNetworkResponse_Lcom_android_volley_NetworkResponse_);
			return cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		}

		/// <summary>
		/// Called from Java. It gets the wrappers for both handles without taking ownership, runs
		/// the managed (possibly overridden) method, and returns the result as a new local
		/// reference.
		/// </summary>
		static IntPtr n_ParseNetworkResponse_Lcom_android_volley_NetworkResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			JsonArrayRequest __this = global::Java.Lang.Object.GetObject<JsonArrayRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Android.Volley.NetworkResponse p0 = global::Java.Lang.Object.GetObject<global::Com.Android.Volley.NetworkResponse> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ParseNetworkResponse (p0));
		}
#pragma warning restore 0169

		static IntPtr id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		[global::Android.Runtime.Register ("parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;", "GetParseNetworkResponse_Lcom_android_volley_NetworkResponse_Handler")]
		protected override unsafe global::Com.Android.Volley.Response ParseNetworkResponse (global::Com.Android.Volley.NetworkResponse p0)
		{
			if (id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ == IntPtr.Zero)
				id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ = JNIEnv.GetMethodID (class_ref, "parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;");
			global::Com.Android.Volley.Response __ret;
			// On the exact type a virtual call is fine. A subclass calling base needs the
			// nonvirtual call, because a virtual one would send Java back into the managed
			// override and recurse.
			if (GetType () == ThresholdType)
				__ret= global::Java.Lang.Object.GetObject<global::Com.Android.Volley.Response> (JNIEnv.CallObjectMethod  (Handle, id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			else
				__ret= global::Java.Lang.Object.GetObject<global::Com.Android.Volley.Response> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			// Keeps the argument's wrapper alive until the Java call has completed.
			GC.KeepAlive (p0);
			return __ret;
		}

		/// <summary>
		/// Casts to Request and calls that overload. Any non-null argument that is not a Request
		/// throws InvalidCastException.
		/// </summary>
		public override int CompareTo (global::Java.Lang.Object another)
		{
			return CompareTo ((global::Com.Android.Volley.Request) another);
		}

	}
}
