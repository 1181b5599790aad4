/*
 * Wraps a Java object implementing com.android.volley.Network so managed code can call its
 * performRequest through JNI, and gives Java a native callback that forwards performRequest to a
 * managed INetwork. The constructor checks the handle's class, keeps a global reference to the
 * object's runtime class, and Dispose releases it. PerformRequest looks up the method ID on that
 * class on first use and invokes it.
 */
using System;
using Android.Runtime;
namespace Com.Android.Volley
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.android.volley']/interface[@name='Network']"
	[global::Android.Runtime.RegisterAttribute ("com/android/volley/Network", DoNotGenerateAcw=true)]
	internal class INetworkInvoker : global::Java.Lang.Object, global::Com.Android.Volley.INetwork {
		IntPtr class_ref;
		/// <summary>
		/// Looked up once for the type; Validate compares every incoming handle against it.
		/// </summary>
		static IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass ("com/android/volley/Network");
		public static global::Com.Android.Volley.INetwork GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Android.Volley.INetwork> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// A handle whose object is not a Network fails here with InvalidCastException instead
			// of at a later method call.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.android.volley.Network"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing keeps a second Dispose from deleting the same global reference twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public INetworkInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			// Promoting to a global reference lets class_ref outlive the current JNI frame; the
			// local one is then deleted so it does not pile up.
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (INetworkInvoker); }
		}

		static Delegate cb_performRequest_Lcom_android_volley_Request_;
#pragma warning disable 0169
		static Delegate GetPerformRequest_Lcom_android_volley_Request_Handler ()
		{
			// Created on first request and cached in the static field for every later call.
			if (cb_performRequest_Lcom_android_volley_Request_ == null)
				cb_performRequest_Lcom_android_volley_Request_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_PerformRequest_Lcom_android_volley_Request_);
			return cb_performRequest_Lcom_android_volley_Request_;
		}

		static IntPtr n_PerformRequest_Lcom_android_volley_Request_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Android.Volley.INetwork __this = global::Java.Lang.Object.GetObject<global::Com.Android.Volley.INetwork> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Android.Volley.Request p0 = global::Java.Lang.Object.GetObject<global::Com.Android.Volley.Request> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Incoming handles stay owned by Java (DoNotTransfer); the result goes back as a new
			// local handle.
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.PerformRequest (p0));
		}
#pragma warning restore 0169

		IntPtr id_performRequest_Lcom_android_volley_Request_;
		public global::Com.Android.Volley.NetworkResponse PerformRequest (global::Com.Android.Volley.Request p0)
		{
			// The method ID is cached per instance after the first lookup on the object's own
			// class.
			if (id_performRequest_Lcom_android_volley_Request_ == IntPtr.Zero)
				id_performRequest_Lcom_android_volley_Request_ = JNIEnv.GetMethodID (class_ref, "performRequest", "(Lcom/android/volley/Request;)Lcom/android/volley/NetworkResponse;");
			// TransferLocalRef passes ownership of the returned local reference to the managed
			// wrapper.
			return global::Java.Lang.Object.GetObject<global::Com.Android.Volley.NetworkResponse> (JNIEnv.CallObjectMethod  (Handle, id_performRequest_Lcom_android_volley_Request_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}

	}
}
