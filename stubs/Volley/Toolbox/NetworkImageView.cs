// Stand-in of the Volley library (stubs/Volley): an image view shown from a URL; it keeps the URL it was given (nothing is drawn here); not the real library.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.Android.Volley.Toolbox
{
	public class NetworkImageView : ImageView
	{
		public NetworkImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		/// <summary>The URL of the image this view shows.</summary>
		public string ImageUrl { get; private set; }

		public virtual void SetImageUrl(string url, ImageLoader imageLoader)
		{
			ImageUrl = url;
		}
	}
}
