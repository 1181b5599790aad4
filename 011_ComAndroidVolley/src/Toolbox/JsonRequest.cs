/*
 * Wraps the abstract Java JsonRequest class, whose constructors take the request body as a string
 * rather than as a JSON object. Its two public constructors convert the URL and the body to Java
 * strings and create the Java object in two phases, through either a subclass signature or a
 * cached constructor ID. Both strings are released afterwards. DeliverResponse calls Java's
 * deliverResponse, and the connector with its n_ callback routes Java calls of that method to a
 * managed override. The class handle and the method IDs are cached lazily in static fields.
 */
using System;

using Android.Runtime;

using Java.Interop;

using Java.Lang;
using Java.Nio.Charset;

using Org.Json;

namespace Com.Android.Volley.Toolbox
{
	[Register("com/android/volley/toolbox/JsonRequest", DoNotGenerateAcw = true)]
	public abstract class JsonRequest : Request
	{
		/// <summary>
		/// Filled on the first class_ref lookup and reused after that.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Cached constructor IDs, zero until first resolved, each matching one Register signature
		/// below.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_;
		static IntPtr id_ctor_ILjava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_;

		/// <summary>
		/// Every cached method ID lookup in this class goes through this reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/android/volley/toolbox/JsonRequest", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the runtime that this binding's own Java implementation lives in JsonRequest,
		/// which DeliverResponse uses to choose between a virtual and a nonvirtual call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (JsonRequest); }
		}

		/// <summary>
		/// Wraps an existing Java object. The public constructors call it with IntPtr.Zero and then
		/// attach a handle themselves.
		/// </summary>
		protected JsonRequest (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		[Register(".ctor", "(Ljava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", "")]
		public JsonRequest (string url, string requestBody, Response.IListener listener, Response.IErrorListener errorListener)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a handle is already attached, so no second Java instance is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// Both strings are Java local references, and each path below deletes them once the
			// constructor has run.
			var native_url = JNIEnv.NewString(url);
			var native_requestBody = JNIEnv.NewString(requestBody);

			// Managed subclasses are created from the signature string for their own Java type, so
			// that Java can dispatch overridden methods back into them.
			if (GetType () != typeof(JsonRequest)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener)),
						JniHandleOwnership.TransferLocalRef);
				// The object is allocated first and attached by SetHandle, and this second phase
				// then runs the Java constructor on that handle.
				JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener));
				JNIEnv.DeleteLocalRef (native_url);
				JNIEnv.DeleteLocalRef (native_requestBody);
				return;
			}

			// Resolves the JsonRequest constructor ID once and reuses it on later calls.
			if (id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener));
			JNIEnv.DeleteLocalRef (native_url);
			JNIEnv.DeleteLocalRef (native_requestBody);
		}

		/// <summary>
		/// Works like the constructor above, with a leading method argument passed as a Java int.
		/// </summary>
		[Register(".ctor", "(ILjava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", "")]
		public JsonRequest (int method, string url, string requestBody, Response.IListener listener, Response.IErrorListener errorListener)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var native_url = JNIEnv.NewString(url);
			var native_requestBody = JNIEnv.NewString(requestBody);

			if (GetType () != typeof(JsonRequest)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(ILjava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (method), new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(ILjava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V", 
							new JValue (method), new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener));
				JNIEnv.DeleteLocalRef (native_url);
				JNIEnv.DeleteLocalRef (native_requestBody);
				return;
			}

			if (id_ctor_ILjava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ == IntPtr.Zero)
				id_ctor_ILjava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(ILjava/lang/String;Ljava/lang/String;Lcom/android/volley/Response$Listener;Lcom/android/volley/Response$ErrorListener;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_ILjava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (method), new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_ILjava_lang_String_Ljava_lang_String_Lcom_android_volley_Response_Listener_Lcom_android_volley_Response_ErrorListener_,
						new JValue (method), new JValue (native_url), new JValue (native_requestBody), new JValue (listener), new JValue (errorListener));
			JNIEnv.DeleteLocalRef (native_url);
			JNIEnv.DeleteLocalRef (native_requestBody);
		}

		#region Runtime.Register semi-sample overrides

		/// <summary>
		/// The delegate stays in a static field, so it is built once and remains referenced while
		/// Java can call it.
		/// </summary>
		private static Delegate cb_deliverResponse_Ljava_lang_Object_;
		private static IntPtr id_deliverResponse_Ljava_lang_Object_;

		private static Delegate GetDeliverResponse_Ljava_lang_Object_Handler ()
		{
			if (cb_deliverResponse_Ljava_lang_Object_ == null)
				cb_deliverResponse_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DeliverResponse_Ljava_lang_Object_);
			return cb_deliverResponse_Ljava_lang_Object_;
		}

		/// <summary>
		/// Called from Java when deliverResponse runs on an object whose managed type overrides it.
		/// The handles are wrapped without taking ownership, because they belong to the JNI call.
		/// </summary>
		private static void n_DeliverResponse_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			JsonRequest __this = Java.Lang.Object.GetObject<JsonRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Java.Lang.Object p0 = Java.Lang.Object.GetObject<Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DeliverResponse (p0);
		}

		[Register ("deliverResponse", "(Ljava/lang/Object;)V", "GetDeliverResponse_Ljava_lang_Object_Handler")]
		protected override void DeliverResponse (Java.Lang.Object p0)
		{
			if (id_deliverResponse_Ljava_lang_Object_ == IntPtr.Zero)
				id_deliverResponse_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "deliverResponse", "(Ljava/lang/Object;)V");
			// Converts the managed argument to a new local reference, which must be deleted after
			// the call.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// For the exact binding type a virtual call is correct. A managed subclass instead
			// calls the Java implementation nonvirtually, because a virtual call would come back
			// into the managed override and loop. That nonvirtual method ID is looked up on each
			// call rather than cached.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_deliverResponse_Ljava_lang_Object_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deliverResponse", "(Ljava/lang/Object;)V"), new JValue (native_p0));
			// Releases the reference created above on both call paths.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		#endregion
	}
}
