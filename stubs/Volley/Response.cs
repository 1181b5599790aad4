// Stand-in of the Volley library (stubs/Volley): a parsed response and the listeners that hear one; not the real library.
using Android.Runtime;

namespace Com.Android.Volley
{
	public class Response : Java.Lang.Object
	{
		public interface IListener : IJavaObject
		{
			void OnResponse(Java.Lang.Object response);
		}

		public interface IErrorListener : IJavaObject
		{
			void OnErrorResponse(VolleyError error);
		}
	}
}
