/*
 * Small cards for sub-item view models with a live progress bar. OnBindViewHolder sizes the cover
 * and card to the model's aspect ratio, hands the cover URL to NetworkImageView, sets the episode
 * title and progress, and weakly subscribes to the model's Progress so the bar follows later
 * changes. The holder owns that subscription: assigning its Disposable disposes the previous one,
 * so rebinding or unbinding drops the old model's updates.
 */
using Android.Support.V17.Leanback.Widget;
using Android.Views;
using Android.Widget;
using Com.Android.Volley.Toolbox;
using Torbevex.TVApp.Core.ViewModels;
using Lorvinix.Mobile.Android;
using MvvmCross;
using MvvmCross.WeakSubscription;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class SubItemViewHolder : Presenter.ViewHolder
	{
		public SubItemViewHolder(View itemView, NetworkImageView coverImageView, TextView titleView, ProgressBar progressBar)
			: base(itemView)
		{
			CoverImageView = coverImageView;
			TitleView = titleView;
			ProgressBar = progressBar;
		}

		public NetworkImageView CoverImageView;

		public TextView TitleView;

		public ProgressBar ProgressBar;

		// for subscribing to progress
		public System.IDisposable Disposable
		{
			get { return m_disposable; }

			// Any assignment, including null, disposes the current subscription first, so a holder
			// keeps at most one.
			set
			{
				if (m_disposable != null)
					m_disposable.Dispose();

				m_disposable = value;
			}
		}

		System.IDisposable m_disposable;
	}

	public class SubItemPresenter : Presenter
	{
		public SubItemPresenter(LayoutInflater layoutInflater)
		{
			m_layoutInflater = layoutInflater;
			m_imageLoader = Mvx.IoCProvider.Resolve<ImageLoader>();
		}

		public override Presenter.ViewHolder OnCreateViewHolder(ViewGroup parent)
		{
			var view = m_layoutInflater.Inflate(Resource.Layout.tv1_home_small_row_card, parent, false);
			view.Focusable = true;
			view.FocusableInTouchMode = true;
			var imageView = view.FindViewById<NetworkImageView>(Resource.Id.cover_image_view);
			var titleView = view.FindViewById<TextView>(Resource.Id.small_row_title);
			var progressBar = view.FindViewById<ProgressBar>(Resource.Id.container_progress_bar);
			return new SubItemViewHolder(view, imageView, titleView, progressBar);
		}

		public override void OnBindViewHolder(Presenter.ViewHolder viewHolder, Java.Lang.Object item)
		{
			var holder = (SubItemViewHolder) viewHolder;
			var model = ((DotNetJavaObject<SubItemViewModel>) item).DotNetObject;

			var imageView = holder.CoverImageView;
			var progressBar = holder.ProgressBar;

			// Same aspect-ratio sizing as the title cards: a 200-pixel-high 16x9 cover gives 355.
			var width = (int) (imageView.LayoutParameters.Height * ((double) model.Width / (double) model.Height));
			imageView.LayoutParameters.Width = width;
			imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
			imageView.SetImageUrl(model.CoverUrl, m_imageLoader);

			holder.TitleView.Text = model.EpisodeTitle;
			holder.View.LayoutParameters.Width = width;

			// Progress is multiplied by 100 and truncated, so 0.427 becomes 42.
			progressBar.Progress = (int) (model.Progress*100f);

			// update progress when it changes
			holder.Disposable = model.WeakSubscribe(() => model.Progress, (sender, e) =>
			{
				// The handler captures this bind's progressBar and model, and it runs until the
				// holder's next assignment disposes the subscription.
				progressBar.Progress = (int) (model.Progress*100f);
			});
		}

		/// <inheritdoc />
		public override void OnUnbindViewHolder(Presenter.ViewHolder viewHolder)
		{
			var holder = (SubItemViewHolder) viewHolder;

			// Assigning null disposes the progress subscription, so an unbound card stops
			// receiving updates.
			holder.Disposable = null;
		}

		readonly LayoutInflater m_layoutInflater;
		readonly ImageLoader m_imageLoader;
	}
}
