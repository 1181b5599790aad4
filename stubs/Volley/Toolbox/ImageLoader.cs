// Stand-in of the Volley library (stubs/Volley): image loading is drawing, which this host does not do, so it fetches nothing and answers with what the cache holds; not the real library.
using Android.Graphics;
using Android.Runtime;

namespace Com.Android.Volley.Toolbox
{
	public class ImageLoader : Java.Lang.Object
	{
		readonly IImageCache m_imageCache;

		/// <summary>The queue is not used: no request is made.</summary>
		public ImageLoader(RequestQueue queue, IImageCache imageCache)
		{
			m_imageCache = imageCache;
		}

		/// <summary>Answers the listener at once (isImmediate) with the cached bitmap, or null when the cache has none,
		/// as Volley does before a load; no load follows.</summary>
		public virtual ImageContainer Get(string requestUrl, IImageListener listener)
		{
			var container = new ImageContainer(m_imageCache.GetBitmap(requestUrl), requestUrl);
			listener.OnResponse(container, true);
			return container;
		}

		public interface IImageCache : IJavaObject
		{
			Bitmap GetBitmap(string url);

			void PutBitmap(string url, Bitmap bitmap);
		}

		public interface IImageListener : Response.IErrorListener
		{
			void OnResponse(ImageContainer response, bool isImmediate);
		}

		public class ImageContainer : Java.Lang.Object
		{
			internal ImageContainer(Bitmap bitmap, string requestUrl)
			{
				Bitmap = bitmap;
				RequestUrl = requestUrl;
			}

			public virtual Bitmap Bitmap { get; }

			public virtual string RequestUrl { get; }

			/// <summary>Nothing is in flight: the listener was answered when the container was made.</summary>
			public virtual void CancelRequest()
			{
			}
		}
	}
}
