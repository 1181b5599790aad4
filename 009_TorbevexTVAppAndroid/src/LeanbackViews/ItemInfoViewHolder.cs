using Android.Support.V17.Leanback.Widget;
using Android.Widget;
using Com.Android.Volley.Toolbox;
using Libronix.Utility;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class ItemInfoViewHolder : Presenter.ViewHolder
	{
		public ItemInfoViewHolder(global::Android.Views.View itemView, ImageView coverImageView, ImageView badgeImageView,
			TextView priceText, FrameLayout layout)
			: base(itemView)
		{
			CoverImageView = coverImageView;
			BadgeImageView = badgeImageView;
			Layout = layout;
			PriceText = priceText;
		}

		// We have to release the network image we got, or we will leak bitmaps as we scroll around in the carousel.
		public ImageLoader.ImageContainer CoverImageContainer
		{
			get { return m_coverImageContainer; }
			set
			{
				if (m_coverImageContainer != null)
				{
					m_coverImageContainer.CancelRequest();
					m_coverImageContainer = null;
				}

				m_coverImageContainer = value;
			}
		}

		public ImageView CoverImageView;
		public ImageView BadgeImageView;

		public TextView PriceText;

		public FrameLayout Layout;

		ImageLoader.ImageContainer m_coverImageContainer;
	}
}
