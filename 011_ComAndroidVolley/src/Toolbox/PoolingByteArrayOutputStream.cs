/*
 * Exposes the Java class com.android.volley.toolbox.PoolingByteArrayOutputStream to .NET as a
 * subclass of the Java ByteArrayOutputStream binding. Each public constructor creates the matching
 * Java object through JNI and binds its handle to this wrapper. The protected constructor instead
 * wraps a Java object that already exists. The Java class handle and each constructor's method ID
 * are looked up on first use and cached in static fields, so later constructions skip those
 * lookups.
 */
using System;
using Android.Runtime;

namespace Com.Android.Volley.Toolbox
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.android.volley.toolbox']/class[@name='PoolingByteArrayOutputStream']"
    [global::Android.Runtime.Register("com/android/volley/toolbox/PoolingByteArrayOutputStream", DoNotGenerateAcw = true)]
    public class PoolingByteArrayOutputStream : global::Java.IO.ByteArrayOutputStream
    {

        /// <summary>
        /// Cached JNI class reference, filled in by FindClass on the first read of class_ref and
        /// zero until then.
        /// </summary>
        internal new static IntPtr java_class_handle;
        /// <summary>
        /// Hides the base class's class_ref so that lookups here resolve this Java class rather
        /// than ByteArrayOutputStream.
        /// </summary>
        internal new static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/android/volley/toolbox/PoolingByteArrayOutputStream", ref java_class_handle);
            }
        }

        /// <summary>
        /// Gives the base binding this class's Java handle and managed type, so it can tell this
        /// exact type apart from managed subclasses.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (PoolingByteArrayOutputStream); }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer says whether this wrapper takes ownership of
        /// that reference.
        /// </summary>
        protected PoolingByteArrayOutputStream (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        static IntPtr id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_;
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.android.volley.toolbox']/class[@name='PoolingByteArrayOutputStream']/constructor[@name='PoolingByteArrayOutputStream' and count(parameter)=1 and parameter[1][@type='com.android.volley.toolbox.ByteArrayPool']]"
        [Register (".ctor", "(Lcom/android/volley/toolbox/ByteArrayPool;)V", "")]
        public PoolingByteArrayOutputStream (global::Com.Android.Volley.Toolbox.ByteArrayPool p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java object is already attached, so no new one is created.
            if (Handle != IntPtr.Zero)
                return;

            // A managed subclass has its own Java type, so the object is created from that type
            // with the same constructor signature instead of through this class's cached method
            // ID.
            if (GetType () != typeof (PoolingByteArrayOutputStream)) {
                SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "(Lcom/android/volley/toolbox/ByteArrayPool;)V", new JValue (p0)),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "(Lcom/android/volley/toolbox/ByteArrayPool;)V", new JValue (p0));
                return;
            }

            // The method ID is resolved once and then reused; zero marks it as not yet looked up.
            if (id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_ == IntPtr.Zero)
                id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/android/volley/toolbox/ByteArrayPool;)V");
            // StartCreateInstance allocates the Java object and FinishCreateInstance runs its
            // constructor; TransferLocalRef hands the returned local reference to this wrapper.
            SetHandle (
                    JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_, new JValue (p0)),
                    JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_, new JValue (p0));
            // Keeps the pool wrapper from being collected until the JNI calls that used its handle
            // have finished.
            GC.KeepAlive (p0);
        }

        static IntPtr id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_I;
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.android.volley.toolbox']/class[@name='PoolingByteArrayOutputStream']/constructor[@name='PoolingByteArrayOutputStream' and count(parameter)=2 and parameter[1][@type='com.android.volley.toolbox.ByteArrayPool'] and parameter[2][@type='int']]"
        [Register (".ctor", "(Lcom/android/volley/toolbox/ByteArrayPool;I)V", "")]
        public PoolingByteArrayOutputStream (global::Com.Android.Volley.Toolbox.ByteArrayPool p0, int p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            if (GetType () != typeof (PoolingByteArrayOutputStream)) {
                SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "(Lcom/android/volley/toolbox/ByteArrayPool;I)V", new JValue (p0), new JValue (p1)),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "(Lcom/android/volley/toolbox/ByteArrayPool;I)V", new JValue (p0), new JValue (p1));
                return;
            }

            if (id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_I == IntPtr.Zero)
                id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_I = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/android/volley/toolbox/ByteArrayPool;I)V");
            SetHandle (
                    JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_I, new JValue (p0), new JValue (p1)),
                    JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_android_volley_toolbox_ByteArrayPool_I, new JValue (p0), new JValue (p1));
            GC.KeepAlive (p0);
        }

    }
}
