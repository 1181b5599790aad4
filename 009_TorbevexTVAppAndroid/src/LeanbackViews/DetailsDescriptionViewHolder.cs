/*
 * Holds the views of a details description card and trims its text so the title, subtitle and body
 * fit the card's height. The constructor looks up the child views, reads spacing and line-limit
 * resources and font metrics once, and registers a layout listener on the title. Each title layout
 * adds a pre-draw listener. That listener cancels frames while it lowers the title's or body's
 * maximum line count, and removes itself once both settle, so a later title layout starts a fresh
 * pass.
 */
using Android.Graphics;
using Android.Support.V17.Leanback.Widget;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core;
using System;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public class DetailsDescriptionViewHolder : Presenter.ViewHolder
	{
		public DetailsDescriptionViewHolder(View view) : base(view)
		{
			// find views
			TitleTextView = (TextView)view.FindViewById(Resource.Id.detail_title);
			SubtitleTextView = (TextView)view.FindViewById(Resource.Id.detail_subtitle);
			BodyTextView = (TextView)view.FindViewById(Resource.Id.detail_body);
			RatingTextView = (TextView)view.FindViewById(Resource.Id.detail_rating_text_view);
			RatingBar = (RatingBar) view.FindViewById(Resource.Id.ratingbar);
			ProgressBar = (ProgressBar) view.FindViewById(Resource.Id.container_progress_bar);
			LoadingIndicator = (ProgressBar) view.FindViewById(Resource.Id.loading_indicator);
			RatingTextView.Text = OurResources.NotEnoughRatingsCaption;

			// compute title margin, make up for slop
			var titleFontMetricsInt = GetFontMetricsInt(TitleTextView);
			var titleTopPadding = view.Resources.GetDimensionPixelSize(Resource.Dimension.detail_title_container_top_padding);
			// FontMetricsInt.Ascent is negative (it lies above the baseline), so this subtracts
			// the font's ascent height from the container padding; for example, padding 40 and
			// ascent -30 give 10.
			TitleMargin = titleTopPadding + titleFontMetricsInt.Ascent;

			// load cached values
			UnderTitleBaselineMargin = view.Resources.GetDimensionPixelSize(Resource.Dimension.under_title_baseline_margin);
			UnderSubtitleBaselineMargin = view.Resources.GetDimensionPixelSize(Resource.Dimension.under_subtitle_baseline_margin);
			TitleLineSpacing = view.Resources.GetDimensionPixelSize(Resource.Dimension.title_line_spacing);
			BodyLineSpacing = view.Resources.GetDimensionPixelSize(Resource.Dimension.body_line_spacing);
			// Both body limits are stored one lower than their integer resources, so a resource of
			// 5 gives 4. The pre-draw pass applies them as the body's max lines.
			m_bodyMaxLines = view.Resources.GetInteger(Resource.Integer.details_fragment_body_max_lines) - 1;
			m_bodyMaxLinesOnMultilineTitle = view.Resources.GetInteger(Resource.Integer.details_fragment_body_max_lines_on_multiline_title) - 1;

			// Captures the title's max lines from the inflated layout before any pre-draw pass
			// lowers it.
			TitleMaxLines = TitleTextView.MaxLines;
			TitleFontMetricsInt = GetFontMetricsInt(TitleTextView);
			SubtitleFontMetricsInt = GetFontMetricsInt(SubtitleTextView);
			BodyFontMetricsInt = GetFontMetricsInt(BodyTextView);

			// Every title layout change schedules the trimming pass below. Setting max lines
			// during that pass causes a new layout, which finds the listener already registered.
			TitleTextView.AddOnLayoutChangeListener(new LayoutChangeListener(this));
		}

		class LayoutChangeListener : Java.Lang.Object, View.IOnLayoutChangeListener
		{
			public LayoutChangeListener(DetailsDescriptionViewHolder viewHolder) => m_viewHolder = viewHolder;

			/// <inheritdoc />
			public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
			{
				// Repeated calls are harmless because AddPreDrawListener keeps at most one
				// listener per holder.
				m_viewHolder.AddPreDrawListener();
			}

			readonly DetailsDescriptionViewHolder m_viewHolder;
		}

		class PreDrawListener : Java.Lang.Object, ViewTreeObserver.IOnPreDrawListener
		{
			public PreDrawListener(DetailsDescriptionViewHolder viewHolder) => m_viewHolder = viewHolder;

			/// <summary>
			/// Runs before each frame until it is removed. Returning false cancels the current
			/// frame so the changed max-lines setting is laid out before anything shows; returning
			/// true lets the frame draw.
			/// </summary>
			public bool OnPreDraw()
			{
				var titleLineCount = m_viewHolder.TitleTextView.LineCount;

				// When the subtitle is pushed below the card's bottom edge while the title wraps,
				// drop one title line per pass. For example, a 3-line title becomes 2, the frame
				// is cancelled, and the next pass checks again with 2.
				if (m_viewHolder.SubtitleTextView.Visibility == ViewStates.Visible &&
					m_viewHolder.SubtitleTextView.Top > m_viewHolder.View.Height &&
					titleLineCount > 1)
				{
					// body can be shortened with a 1-line title
					m_viewHolder.TitleTextView.SetMaxLines(titleLineCount - 1);
					return false;
				}
				
				// Picks the body limit from the title's current line count, so after title
				// trimming the choice reflects the final title height.
				var bodyMaxLines = titleLineCount > 1 ? m_viewHolder.m_bodyMaxLinesOnMultilineTitle : m_viewHolder.m_bodyMaxLines;
			
				// The limit is set only when it differs, so once the target is reached the pass
				// stops cancelling frames.
				if (m_viewHolder.BodyTextView.MaxLines != bodyMaxLines)
				{
					m_viewHolder.BodyTextView.SetMaxLines(bodyMaxLines);
					return false;
				}

				// Both limits have settled, so checking stops and later frames draw without this
				// work.
				m_viewHolder.RemovePreDrawListener();

				return true;
			}

			readonly DetailsDescriptionViewHolder m_viewHolder;
		}

		public void AddPreDrawListener()
		{
			if (m_preDrawListener != null)
				return;

			m_preDrawListener = new PreDrawListener(this);
			View.ViewTreeObserver.AddOnPreDrawListener(m_preDrawListener);
		}

		public void RemovePreDrawListener()
		{
			if (m_preDrawListener != null)
			{
				View.ViewTreeObserver.RemoveOnPreDrawListener(m_preDrawListener);
				m_preDrawListener = null;
			}
		}

		/// <summary>
		/// Builds a fresh anti-aliased Paint that carries only the view's text size and typeface,
		/// so the metrics reflect those two settings alone.
		/// </summary>
		Paint.FontMetricsInt GetFontMetricsInt(TextView textView)
		{
			var paint = new Paint(PaintFlags.AntiAlias) { TextSize = textView.TextSize };
			paint.SetTypeface(textView.Typeface);
			return paint.GetFontMetricsInt();
		}

		/// <summary>
		/// These values are all filled once in the constructor from resources and the inflated
		/// views; nothing in this class updates them afterwards.
		/// </summary>
		public int TitleMargin;	// text view top to title baseline
		public int TitleLineSpacing;
		public int TitleMaxLines;
		public int UnderTitleBaselineMargin; // extra space between title and next block
		public int UnderSubtitleBaselineMargin; // extra space between subtitle and next block
		public int BodyLineSpacing;

		public Paint.FontMetricsInt TitleFontMetricsInt;
		public Paint.FontMetricsInt SubtitleFontMetricsInt;
		public Paint.FontMetricsInt BodyFontMetricsInt;
		public TextView TitleTextView;
		public TextView SubtitleTextView;
		public TextView BodyTextView;
		public TextView RatingTextView;
		public ProgressBar ProgressBar;
		public ProgressBar LoadingIndicator;
		public RatingBar RatingBar;

		int m_bodyMaxLines;
		int m_bodyMaxLinesOnMultilineTitle;
		PreDrawListener m_preDrawListener;
	}
}
