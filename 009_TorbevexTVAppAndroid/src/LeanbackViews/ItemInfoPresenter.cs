/*
 * Presents large row cards. It inflates the card and builds an ItemInfoViewHolder. On bind, it
 * sizes the card to the cover's aspect ratio and requests the cover through the shared Volley
 * ImageLoader. On unbind, it cancels that request and clears the image. The holder tracks the
 * pending request, so a recycled card stops loading the previous item's cover.
 */
using Android.Support.V17.Leanback.Widget;
using Android.Views;
using Android.Widget;
using Com.Android.Volley.Toolbox;
using Torbevex.TVApp.Core;
using Lorvinix.Mobile.Android;
using MvvmCross;
using System;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class ItemInfoPresenter : Presenter
	{
		public ItemInfoPresenter(LayoutInflater layoutInflater)
		{
			m_layoutInflater = layoutInflater;
			m_imageLoader = Mvx.IoCProvider.Resolve<ImageLoader>();
		}

		public override Presenter.ViewHolder OnCreateViewHolder(ViewGroup parent)
		{
			var view = m_layoutInflater.Inflate(Resource.Layout.tv1_large_row_card, parent, false);
			var imageView = view.FindViewById<ImageView>(Resource.Id.large_row_imageview);
			var badge = view.FindViewById<ImageView>(Resource.Id.badge);
			var price = view.FindViewById<TextView>(Resource.Id.price);
			var layout = view.FindViewById<FrameLayout>(Resource.Id.container_layout);
			// The inner container, not the card root, is made focusable, so focus lands on it.
			layout.Focusable = true;
			layout.FocusableInTouchMode = true;
			return new ItemInfoViewHolder(view, imageView, badge, price, layout);
		}

		public override void OnBindViewHolder(Presenter.ViewHolder viewHolder, Java.Lang.Object item)
		{
			var holder = (ItemInfoViewHolder) viewHolder;
			var model = ((DotNetJavaObject<ItemInfoViewModel>) item).DotNetObject;

			var imageView = holder.CoverImageView;
			var badgeView = holder.BadgeImageView;
			var priceText = holder.PriceText;
			var layout = holder.Layout;

			imageView.SetScaleType(ImageView.ScaleType.CenterCrop);

			// Items without an Id or cover URL keep their current width and image and only hide
			// the badge and price.
			if (model?.Id != null && model.CoverUrl != null)
			{
				// Width follows the model's aspect ratio at the fixed layout height: height 300
				// with a 16x9 model gives 300 * 1.777… = 533.
				layout.LayoutParameters.Width = (int) (layout.LayoutParameters.Height * ((double) model.Width / (double) model.Height));
				// Cancels any earlier request before starting a new one; the property setter would
				// also cancel it on assignment.
				holder.CoverImageContainer?.CancelRequest();
				// If m_imageLoader is null, the container stays null and no image is requested.
				var imageContainer = m_imageLoader?.Get(model.CoverUrl, new ItemInfoImageListener(imageView));
				holder.CoverImageContainer = imageContainer;
				badgeView.Visibility = model.BadgeVisible ? ViewStates.Visible : ViewStates.Invisible;
				priceText.Visibility = model.PriceVisible ? ViewStates.Visible : ViewStates.Invisible;
				priceText.Text = model.PriceText;
			}
			else
			{
				holder.BadgeImageView.Visibility = ViewStates.Invisible;
				holder.PriceText.Visibility = ViewStates.Invisible;
			}
		}

		/// <inheritdoc />
		public override void OnUnbindViewHolder(Presenter.ViewHolder viewHolder)
		{
			var holder = (ItemInfoViewHolder) viewHolder;

			if (holder.CoverImageContainer != null)
			{
				holder.CoverImageContainer.CancelRequest();
				holder.CoverImageContainer = null;
			}

			// Clearing the bitmap keeps a recycled card from showing the previous cover.
			holder.CoverImageView.SetImageBitmap(null);
		}

		readonly LayoutInflater m_layoutInflater;
		readonly ImageLoader m_imageLoader;
	}
}
