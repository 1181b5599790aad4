/*
 * Fills a Leanback details description panel from an ItemDetailsViewModel and keeps its rating,
 * purchase-loading and progress widgets in step with a second view model. Binding reads the item,
 * which must be a DotNetJavaObject wrapping an ItemDetailsViewModel, fills the title, duration and
 * description labels, hides the empty ones and sets line spacing and top margins from the holder's
 * configured values. Attaching a view to the window stores that holder's rating bar, rating label,
 * progress bar and loading indicator in fields, then weakly subscribes to the constructor's view
 * model. Its Rating, IsPurchasing and Progress changes then drive those widgets. The change
 * handlers use the stored fields, so they depend on OnViewAttachedToWindow having run first. A
 * pre-draw listener is added on attach and removed on detach.
 */
using System;
using System.ComponentModel;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content.Res;
using Android.Support.V17.Leanback.Widget;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core.ViewModels;
using Java.Lang;
using Lorvinix.Mobile.Android;
using Libronix.Utility;
using StringUtility = Libronix.Utility.StringUtility;
using MvvmCross.WeakSubscription;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class DetailsDescriptionPresenter : Presenter
	{
		/// <summary>
		/// The view model passed here is the one watched for rating, purchase and progress changes.
		/// Labels are filled from the item given to OnBindViewHolder, which may be a different
		/// object.
		/// </summary>
		public DetailsDescriptionPresenter(ItemDetailsViewModel viewModel, Resources resources)
		{
			m_viewModel = viewModel;
			m_resources = resources;
		}

		public override ViewHolder OnCreateViewHolder(ViewGroup parent)
		{
			var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.details_description, parent, false);
			return new DetailsDescriptionViewHolder(view);
		}

		public override void OnBindViewHolder(ViewHolder viewHolder, Java.Lang.Object item)
		{
			var detailsDescriptionViewHolder = (DetailsDescriptionViewHolder) viewHolder;
			// An item of any other type makes this cast throw InvalidCastException.
			var viewModel = ((DotNetJavaObject<ItemDetailsViewModel>) item).DotNetObject;

			// update labels
			detailsDescriptionViewHolder.TitleTextView.Text = viewModel.Title;
			detailsDescriptionViewHolder.SubtitleTextView.Text = viewModel.FormattedDuration;
			detailsDescriptionViewHolder.BodyTextView.Text = viewModel.Description;

			// determine whether we have a title
			bool hasTitle = true;
			// The test reads the text back from the view, so a null or whitespace-only title
			// counts as missing. The hasTitle result later decides the subtitle's top margin.
			if (StringUtility.IsNullOrWhiteSpace(detailsDescriptionViewHolder.TitleTextView.Text))
			{
				detailsDescriptionViewHolder.TitleTextView.Visibility = ViewStates.Gone;
				hasTitle = false;
			}
			else
			{
				// The extra spacing is the target baseline gap minus the current line height plus
				// the extra spacing already in that height. With a multiplier of 1,
				// TitleLineSpacing 50, LineHeight 40 and LineSpacingExtra 2 give 50 - 40 + 2 = 12,
				// so a 38-pixel base line grows to 50.
				detailsDescriptionViewHolder.TitleTextView.Visibility = ViewStates.Visible;

				// adjust the title's line spacing so that consecutive baselines are the configured title line spacing apart
				// http://stackoverflow.com/a/18236640
				detailsDescriptionViewHolder.TitleTextView.SetLineSpacing(detailsDescriptionViewHolder.TitleLineSpacing - detailsDescriptionViewHolder.TitleTextView.LineHeight + detailsDescriptionViewHolder.TitleTextView.LineSpacingExtra,
					detailsDescriptionViewHolder.TitleTextView.LineSpacingMultiplier);
				detailsDescriptionViewHolder.TitleTextView.SetMaxLines(detailsDescriptionViewHolder.TitleMaxLines);
			}
			// The title margin is applied even when the title is hidden.
			SetTopMargin(detailsDescriptionViewHolder.TitleTextView, detailsDescriptionViewHolder.TitleMargin);

			// determine whether we have a subtitle
			if (StringUtility.IsNullOrWhiteSpace(detailsDescriptionViewHolder.SubtitleTextView.Text))
			{
				detailsDescriptionViewHolder.SubtitleTextView.Visibility = ViewStates.Gone;
			}
			else
			{
				// Font ascent is negative, so the margin shrinks by the subtitle's ascent and by
				// the title's descent. For example, a gap of 40, a subtitle ascent of -20 and a
				// title descent of 8 give a margin of 40 - 20 - 8 = 12.
				detailsDescriptionViewHolder.SubtitleTextView.Visibility = ViewStates.Visible;

				// adjust the subtitle's margin so that its baseline is the configured distance below the title's baseline, or zero if there is no title
				// http://stackoverflow.com/a/15540725
				if (hasTitle)
					SetTopMargin(detailsDescriptionViewHolder.SubtitleTextView, detailsDescriptionViewHolder.UnderTitleBaselineMargin + detailsDescriptionViewHolder.SubtitleFontMetricsInt.Ascent - detailsDescriptionViewHolder.TitleFontMetricsInt.Descent);
				else
					SetTopMargin(detailsDescriptionViewHolder.SubtitleTextView, 0);
			}

			// determine whether we have a body
			if (StringUtility.IsNullOrWhiteSpace(detailsDescriptionViewHolder.BodyTextView.Text))
			{
				detailsDescriptionViewHolder.BodyTextView.Visibility = ViewStates.Gone;
			}
			else
			{
				// The body uses the same spacing formula as the title, with BodyLineSpacing as the
				// target.
				detailsDescriptionViewHolder.BodyTextView.Visibility = ViewStates.Visible;

				// adjust the description's line spacing so that consecutive baselines are the configured body line spacing apart
				// http://stackoverflow.com/a/18236640
				detailsDescriptionViewHolder.BodyTextView.SetLineSpacing(detailsDescriptionViewHolder.BodyLineSpacing - detailsDescriptionViewHolder.BodyTextView.LineHeight + detailsDescriptionViewHolder.BodyTextView.LineSpacingExtra,
					detailsDescriptionViewHolder.BodyTextView.LineSpacingMultiplier);

				// pull the description up by ten pixels
				// http://stackoverflow.com/a/15540725
				SetTopMargin(detailsDescriptionViewHolder.BodyTextView, -10);
			}
		}

		public override void OnUnbindViewHolder(ViewHolder viewHolder)
		{
		}

		/// <summary>
		/// The fields always point at the widgets of the most recently attached holder.
		/// </summary>
		public override void OnViewAttachedToWindow(ViewHolder holder)
		{
			var detailsDescriptionViewHolder = (DetailsDescriptionViewHolder) holder;
			m_ratingBar = detailsDescriptionViewHolder.RatingBar;
			m_ratingTextView = detailsDescriptionViewHolder.RatingTextView;
			m_progressBar = detailsDescriptionViewHolder.ProgressBar;
			m_loadingIndicator = detailsDescriptionViewHolder.LoadingIndicator;
			// The progress bar is shown only for an item with no SubItemIds and a positive
			// Duration. OnProgressChanged updates it only while it is visible.
			if (m_viewModel.SubItemIds == null && m_viewModel.Duration > 0)
				m_progressBar.Visibility = ViewStates.Visible;
			m_viewModel.WeakSubscribe(() => m_viewModel.Rating, OnRatingChanged);
			m_viewModel.WeakSubscribe(() => m_viewModel.IsPurchasing, OnIsPurchasingChanged);
			m_viewModel.WeakSubscribe(() => m_viewModel.Progress, OnProgressChanged);
			// Pairs with RemovePreDrawListener in OnViewDetachedFromWindow.
			detailsDescriptionViewHolder.AddPreDrawListener();

			base.OnViewAttachedToWindow(holder);
		}

		public override void OnViewDetachedFromWindow(ViewHolder holder)
		{
			((DetailsDescriptionViewHolder) holder).RemovePreDrawListener();
			base.OnViewDetachedFromWindow(holder);
		}

		/// <summary>
		/// This assumes the view's layout parameters are MarginLayoutParams; any other kind makes
		/// the cast throw. Assigning the parameters back makes the view request a new layout so the
		/// margin takes effect.
		/// </summary>
		void SetTopMargin(TextView textView, int topMargin)
		{
			var layoutParameters = (ViewGroup.MarginLayoutParams) textView.LayoutParameters;
			layoutParameters.TopMargin = topMargin;
			textView.LayoutParameters = layoutParameters;
		}

		/// <summary>
		/// A user rating takes precedence over the general rating colour. When there is no user
		/// rating and Rating is zero or below, no filter is created and any earlier tint stays on
		/// the drawable.
		/// </summary>
		void OnRatingChanged(object sender, EventArgs e)
		{
			m_ratingBar.Rating = m_viewModel.Rating;
			var progressDrawable = m_ratingBar.ProgressDrawable;
			ColorFilter colorFilter = null;
			var userRatingColor = new Color(ResourcesCompat.GetColor(m_resources, Resource.Color.details_rating_user, null));
			var ratingColor = new Color(ResourcesCompat.GetColor(m_resources, Resource.Color.details_rating, null));
			if (progressDrawable is LayerDrawable)
			{
				var layerDrawable = (LayerDrawable) progressDrawable;
				// For a layered drawable only the topmost layer is tinted, using SrcAtop. A single
				// drawable is tinted as a whole with SrcIn.
				progressDrawable = layerDrawable.GetDrawable(layerDrawable.NumberOfLayers - 1);
				if (m_viewModel.HasUserRating)
					colorFilter = new PorterDuffColorFilter(userRatingColor, PorterDuff.Mode.SrcAtop);
				else if (m_viewModel.Rating > 0)
					colorFilter = new PorterDuffColorFilter(ratingColor, PorterDuff.Mode.SrcAtop);
			}
			else
			{
				if (m_viewModel.HasUserRating)
					colorFilter = new PorterDuffColorFilter(userRatingColor, PorterDuff.Mode.SrcIn);
				else if (m_viewModel.Rating > 0)
					colorFilter = new PorterDuffColorFilter(ratingColor, PorterDuff.Mode.SrcIn);
			}
			if (colorFilter is object)
				progressDrawable.SetColorFilter(colorFilter);
			UpdateRatingVisibility();
		}

		void OnIsPurchasingChanged(object sender, EventArgs e)
		{
			if (m_viewModel.IsPurchasing)
				m_loadingIndicator.Visibility = ViewStates.Visible;
			else
				m_loadingIndicator.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// The rating label is shown only when Rating is negative. Invisible keeps its space in the
		/// layout, so the layout does not shift when it toggles.
		/// </summary>
		void UpdateRatingVisibility()
		{
			m_ratingTextView.Visibility = m_viewModel.Rating < 0 ? ViewStates.Visible : ViewStates.Invisible;
		}

		/// <summary>
		/// The fractional progress is multiplied by 100 and truncated by the cast, so 0.375 becomes
		/// 37.
		/// </summary>
		void OnProgressChanged(object sender, PropertyChangedEventArgs e)
		{
			if (m_progressBar.Visibility == ViewStates.Visible)
				m_progressBar.Progress = (int) (m_viewModel.Progress * 100);
		}

		/// <summary>
		/// These fields stay null until the first OnViewAttachedToWindow call.
		/// </summary>
		RatingBar m_ratingBar;
		TextView m_ratingTextView;
		ProgressBar m_progressBar;
		ProgressBar m_loadingIndicator;
		readonly ItemDetailsViewModel m_viewModel;
		readonly Resources m_resources;
	}
}
