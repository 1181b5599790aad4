/*
 * Wraps the Java Volley ImageRequest class so that managed code can build image requests and
 * override how decoded bitmaps are delivered and how network responses are parsed. The constructor
 * creates the Java object through JNI and binds its handle to this wrapper. Calls from Java into
 * deliverResponse or parseNetworkResponse enter through the static n_ methods, which find the
 * managed wrapper and call its virtual method. Each method caches its JNI method ID in a static
 * field on first use, and all lookups resolve against the Java class found through class_ref.
 */
using System;
using Android.Runtime;

namespace Com.Android.Volley.Toolbox
{
	[Register ("com/android/volley/toolbox/ImageRequest", DoNotGenerateAcw=true)]
	public class ImageRequest : Request
	{
		/// <summary>
		/// Zero until the first class_ref read; FindClass stores the resolved class here by ref so
		/// later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/android/volley/toolbox/ImageRequest", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (ImageRequest); }
		}

		protected ImageRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor method ID; it stays zero until the first construction of an exact
		/// ImageRequest looks it up, and is reused afterwards.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_IILandroid_graphics_Bitmap_Config_Lcom_android_volley_Response_ErrorListener_;

		[Register (".ctor", "(Ljava/lang/String;Lcom/android/volley/Response$Listener;IILandroid/graphics/Bitmap$Config;Lcom/android/volley/Response$ErrorListener;)V", "")]
		public ImageRequest (string p0, Response.IListener p1, int p2, int p3, global::Android.Graphics.Bitmap.Config p4, Response.IErrorListener p5) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already bound to this instance, so no
			// second one is created.
			if (Handle != IntPtr.Zero)
				return;

			const string signature = "(Ljava/lang/String;Lcom/android/volley/Response$Listener;IILandroid/graphics/Bitmap$Config;Lcom/android/volley/Response$ErrorListener;)V";
			// The string becomes a JNI local reference, which both construction paths below delete
			// once the Java constructor has run.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue[] args = new JValue[] {
				new JValue (native_p0),
				new JValue (p1),
				new JValue (p2),
				new JValue (p3),
				new JValue (p4),
				new JValue (p5),
			};

			// For a managed subclass, the Java object is created from the subclass's own type so
			// that the Java side matches it; the cached constructor ID applies only to exact
			// ImageRequest.
			if (GetType () != typeof (ImageRequest)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), signature, args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, signature, args);
				JNIEnv.DeleteLocalRef (native_p0);
				return;
			}

			if (id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_IILandroid_graphics_Bitmap_Config_Lcom_android_volley_Response_ErrorListener_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_IILandroid_graphics_Bitmap_Config_Lcom_android_volley_Response_ErrorListener_ = JNIEnv.GetMethodID (class_ref, "<init>", signature);
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_IILandroid_graphics_Bitmap_Config_Lcom_android_volley_Response_ErrorListener_, args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Lcom_android_volley_Response_Listener_IILandroid_graphics_Bitmap_Config_Lcom_android_volley_Response_ErrorListener_, args);
			JNIEnv.DeleteLocalRef (native_p0);
			// The JValue array holds only handles, so these arguments are kept reachable until the
			// Java constructor has returned.
			GC.KeepAlive (p1);
			GC.KeepAlive (p4);
			GC.KeepAlive (p5);
		}

		static Delegate cb_deliverResponse_Landroid_graphics_Bitmap_;
		/// <summary>
		/// Builds the JNI delegate once and caches it; the Register attribute on DeliverResponse
		/// names this method as the source of the handler.
		/// </summary>
		static Delegate GetDeliverResponse_Landroid_graphics_Bitmap_Handler ()
		{
			if (cb_deliverResponse_Landroid_graphics_Bitmap_ == null)
				cb_deliverResponse_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DeliverResponse_Landroid_graphics_Bitmap_);
			return cb_deliverResponse_Landroid_graphics_Bitmap_;
		}

		/// <summary>
		/// Entry point when Java calls deliverResponse: it gets the wrapper for the receiver and
		/// the bitmap without taking ownership of either handle, then makes a virtual call so
		/// managed overrides run.
		/// </summary>
		static void n_DeliverResponse_Landroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ImageRequest __this = Java.Lang.Object.GetObject<ImageRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Bitmap p0 = Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DeliverResponse (p0);
		}

		static IntPtr id_deliverResponse_Landroid_graphics_Bitmap_;
		[Register ("deliverResponse", "(Landroid/graphics/Bitmap;)V", "GetDeliverResponse_Landroid_graphics_Bitmap_Handler")]
		protected virtual void DeliverResponse (global::Android.Graphics.Bitmap p0)
		{
			if (id_deliverResponse_Landroid_graphics_Bitmap_ == IntPtr.Zero)
				id_deliverResponse_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID (class_ref, "deliverResponse", "(Landroid/graphics/Bitmap;)V");

			// An exact ImageRequest uses a normal virtual Java call. A subclass calls the Java
			// implementation non-virtually instead, because a virtual call would reach the managed
			// override again and loop.
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_deliverResponse_Landroid_graphics_Bitmap_, new JValue[] { new JValue (p0) });
			} else {
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deliverResponse", "(Landroid/graphics/Bitmap;)V"), new JValue[] { new JValue (p0) });
				GC.KeepAlive (p0);
			}
		}

		static Delegate cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		static Delegate GetParseNetworkResponse_Lcom_android_volley_NetworkResponse_Handler ()
		{
			if (cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ == null)
				cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ParseNetworkResponse_Lcom_android_volley_NetworkResponse_);
			return cb_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		}

		/// <summary>
		/// Same path as deliverResponse, except that the managed result is returned to Java as a
		/// new local JNI handle.
		/// </summary>
		static IntPtr n_ParseNetworkResponse_Lcom_android_volley_NetworkResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ImageRequest __this = Java.Lang.Object.GetObject<ImageRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			NetworkResponse p0 = Java.Lang.Object.GetObject<NetworkResponse> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ParseNetworkResponse (p0));
		}

		static IntPtr id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_;
		[Register ("parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;", "GetParseNetworkResponse_Lcom_android_volley_NetworkResponse_Handler")]
		protected override Response ParseNetworkResponse (NetworkResponse p0)
		{
			if (id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ == IntPtr.Zero)
				id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_ = JNIEnv.GetMethodID (class_ref, "parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;");

			Response result;
			// The returned Java Response comes back as a local reference, which the wrapper takes
			// over through TransferLocalRef.
			if (GetType () == ThresholdType)
				result = Java.Lang.Object.GetObject<Response> (JNIEnv.CallObjectMethod (Handle, id_parseNetworkResponse_Lcom_android_volley_NetworkResponse_, new JValue[] { new JValue (p0) }), JniHandleOwnership.TransferLocalRef);
			else
				result = Java.Lang.Object.GetObject<Response> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parseNetworkResponse", "(Lcom/android/volley/NetworkResponse;)Lcom/android/volley/Response;"), new JValue[] { new JValue (p0) }), JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (p0);
			return result;
		}

		/// <summary>
		/// Passes the base class's Object-typed callback to the Bitmap overload; a non-null
		/// argument that is not a Bitmap makes the cast throw InvalidCastException.
		/// </summary>
		protected override void DeliverResponse (Java.Lang.Object response)
		{
			DeliverResponse ((global::Android.Graphics.Bitmap)response);
		}
		/// <summary>
		/// Sends the Object-typed comparison to the Request-typed CompareTo overload through a
		/// cast.
		/// </summary>
		public override int CompareTo (Java.Lang.Object another)
		{
			return CompareTo ((Request)another);
		}
	}
}
