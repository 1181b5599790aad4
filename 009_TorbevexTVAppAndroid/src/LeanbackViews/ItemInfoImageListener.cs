/*
 * Volley image listener that puts a loaded bitmap into one ImageView and only logs load failures.
 */
using Com.Android.Volley;
using Com.Android.Volley.Toolbox;
using Libronix.Utility.Logging;
using Android.Widget;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class ItemInfoImageListener : Java.Lang.Object, ImageLoader.IImageListener, Response.IErrorListener
	{
		public ItemInfoImageListener(ImageView imageView)
		{
			m_imageView = imageView;
		}

		public void OnErrorResponse(VolleyError error)
		{
			Log.Warn("Image response error not handled {0}", error);
		}

		public void OnResponse(ImageLoader.ImageContainer response, bool isImmediate)
		{
			// Volley can call back immediately with a null bitmap when the image isn't cached yet,
			// so the view keeps its current image until a bitmap arrives.
			if (response.Bitmap != null)
				m_imageView.SetImageBitmap(response.Bitmap);
		}

		readonly ImageView m_imageView;
		static readonly Logger Log = LogManager.GetLogger("ItemInfoImageListener");
	}
}
