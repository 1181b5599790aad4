/*
 * Binds the Java class com/android/volley/toolbox/Volley to .NET through JNI. The class handle and
 * method IDs are looked up on first use, cached in static fields and reused by later calls. The
 * two static NewRequestQueue overloads call the Java factory and wrap the returned reference as a
 * RequestQueue. The constructor creates the Java object, taking a separate path when a subclass is
 * being built.
 */
using System;
using Android.Runtime;

namespace Com.Android.Volley.Toolbox
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.android.volley.toolbox']/class[@name='Volley']"
	[global::Android.Runtime.Register ("com/android/volley/toolbox/Volley", DoNotGenerateAcw=true)]
	public class Volley : global::Java.Lang.Object {

		/// <summary>
		/// Starts as zero; FindClass fills it through the ref argument on first access, so later
		/// reads of class_ref reuse the cached handle.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/android/volley/toolbox/Volley", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (Volley); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes ownership
		/// of that reference.
		/// </summary>
		protected Volley (IntPtr javaReference, JniHandleOwnership transfer) 
			: base (javaReference, transfer)
			{}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.android.volley.toolbox']/class[@name='Volley']/constructor[@name='Volley' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public Volley () 
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java instance is already attached, so creating another
			// would replace it.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass is created from its own type's Java class, so the cached Volley
			// constructor ID is not used here.
			if (GetType () != typeof (Volley)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			// Looked up once and then reused from id_ctor on later constructions.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		[global::Android.Runtime.Register ("newRequestQueue", "(Landroid/content/Context;)Lcom/android/volley/RequestQueue;", "")]
		public static Com.Android.Volley.RequestQueue NewRequestQueue (global::Android.Content.Context p0)
		{
				if (id_newRequestQueue_Landroid_content_Context_ == IntPtr.Zero)
					id_newRequestQueue_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "newRequestQueue", "(Landroid/content/Context;)Lcom/android/volley/RequestQueue;");
			try {
				// The call returns a local reference; TransferLocalRef hands it to the wrapper.
				return Java.Lang.Object.GetObject<Com.Android.Volley.RequestQueue> (JNIEnv.CallStaticObjectMethod  (class_ref, id_newRequestQueue_Landroid_content_Context_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the argument reachable until the native call has returned.
				GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("newRequestQueue", "(Landroid/content/Context;Lcom/android/volley/toolbox/HttpStack;)Lcom/android/volley/RequestQueue;", "")]
		public static Com.Android.Volley.RequestQueue NewRequestQueue (global::Android.Content.Context p0, global::Com.Android.Volley.Toolbox.IHttpStack p1)
		{
				if (id_newRequestQueue_Landroid_content_Context_Lcom_android_volley_toolbox_HttpStack_ == IntPtr.Zero)
					id_newRequestQueue_Landroid_content_Context_Lcom_android_volley_toolbox_HttpStack_ = JNIEnv.GetStaticMethodID (class_ref, "newRequestQueue", "(Landroid/content/Context;Lcom/android/volley/toolbox/HttpStack;)Lcom/android/volley/RequestQueue;");
			try {
				return Java.Lang.Object.GetObject<Com.Android.Volley.RequestQueue> (JNIEnv.CallStaticObjectMethod  (class_ref, id_newRequestQueue_Landroid_content_Context_Lcom_android_volley_toolbox_HttpStack_, new JValue (p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Each of these is zero until its first lookup.
		/// </summary>
		static IntPtr id_ctor;
		static IntPtr id_newRequestQueue_Landroid_content_Context_;
		static IntPtr id_newRequestQueue_Landroid_content_Context_Lcom_android_volley_toolbox_HttpStack_;
	}
}
