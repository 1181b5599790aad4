// Stand-in of the Volley library (stubs/Volley): the request base that the binding's requests derive from; not the real library.
using System;
using System.Threading;
using Android.Runtime;

namespace Com.Android.Volley
{
	/// <summary>Requests are ordered by the order in which they were made (first made, first served).</summary>
	public abstract class Request : Java.Lang.Object, Java.Lang.IComparable
	{
		static int s_lastSequence;
		readonly int m_sequence;

		protected Request(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			m_sequence = Interlocked.Increment(ref s_lastSequence);
		}

		protected abstract void DeliverResponse(Java.Lang.Object response);

		protected abstract Response ParseNetworkResponse(NetworkResponse response);

		public virtual int CompareTo(Java.Lang.Object another)
		{
			return CompareTo((Request) another);
		}

		public int CompareTo(Request another)
		{
			return m_sequence.CompareTo(another.m_sequence);
		}
	}
}
