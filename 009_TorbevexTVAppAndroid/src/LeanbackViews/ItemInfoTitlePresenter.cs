/*
 * Small title cards for item view models. The holder keeps the NetworkImageView and the title. The
 * presenter sizes both the image and the card root to the cover's aspect ratio, then lets
 * NetworkImageView fetch the cover through the shared ImageLoader, so the presenter holds no
 * request state of its own.
 */
using Android.Support.V17.Leanback.Widget;
using Android.Widget;
using Android.Views;
using Com.Android.Volley.Toolbox;
using Torbevex.TVApp.Core;
using Lorvinix.Mobile.Android;
using MvvmCross;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class ItemInfoTitleViewHolder : Presenter.ViewHolder
	{

		public ItemInfoTitleViewHolder(View itemView, NetworkImageView coverImageView, TextView titleView)
			: base(itemView)
		{
			CoverImageView = coverImageView;
			TitleView = titleView;
		}

		public NetworkImageView CoverImageView;

		public TextView TitleView;

		

	}

	public class ItemInfoTitlePresenter : Presenter
	{
		
		public ItemInfoTitlePresenter(LayoutInflater layoutInflater)
		{
			m_layoutInflater = layoutInflater;
			m_imageLoader = Mvx.IoCProvider.Resolve<ImageLoader>();
		}

		public override Presenter.ViewHolder OnCreateViewHolder(ViewGroup parent)
		{
			var view = m_layoutInflater.Inflate(Resource.Layout.tv1_home_small_row_card, parent, false);

			// The card root itself takes focus here, unlike the large card, which focuses an inner
			// container.
			view.Focusable = true;
			view.FocusableInTouchMode = true;
			var imageView = view.FindViewById<NetworkImageView>(Resource.Id.cover_image_view);
			var titleView = view.FindViewById<TextView>(Resource.Id.small_row_title);
			
			return new ItemInfoTitleViewHolder(view, imageView, titleView);
		}

		public override void OnBindViewHolder(Presenter.ViewHolder viewHolder, Java.Lang.Object item)
		{
			var holder = (ItemInfoTitleViewHolder) viewHolder;
			var model = ((DotNetJavaObject<ItemInfoViewModel>) item).DotNetObject;

			var imageView = holder.CoverImageView;

			// Width comes from the image's layout height and the model's aspect ratio; a
			// 200-pixel-high 2x3 cover gives 133.
			var width = (int) (imageView.LayoutParameters.Height * ((double) model.Width / (double) model.Height));
			imageView.LayoutParameters.Width = width;
			imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
			// Loading is handed to NetworkImageView with the shared loader, so nothing needs
			// cancelling here on unbind.
			imageView.SetImageUrl(model.CoverUrl, m_imageLoader);

			holder.TitleView.Text = model.Title;
			// The card root takes the same width, so the title spans exactly the cover.
			holder.View.LayoutParameters.Width = width;
		}

		/// <inheritdoc />
		public override void OnUnbindViewHolder(Presenter.ViewHolder viewHolder)
		{
		}

		readonly LayoutInflater m_layoutInflater;
		readonly ImageLoader m_imageLoader;
	}
}
