/*
 * Shows an authorization code in a Leanback guided step and lets the user cancel, or continue once
 * authorization succeeds. The guidance starts with an empty title. UpdateAuthCode writes the code
 * into that title view. ShowSuccess clears the title and description, puts success text in the
 * breadcrumb, and replaces Cancel with a single Continue action. Clicks and resume are only
 * reported through events, so the host decides what each one means.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V17.Leanback.Widget;
using Android.Widget;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using MvvmCross.Droid.Support.V17.Leanback.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Libronix.Utility;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[MvxFragmentPresentation(FragmentContentId = Resource.Id.content_frame, ActivityHostViewModelType = typeof(IntroViewModel), ViewModelType = typeof(IntroViewModel))]
	public class AuthCodeGuidedStepFragment : MvxGuidedStepSupportFragment
	{
		/// <summary>
		/// Action ids that OnGuidedActionClicked maps back to the CancelSelected and
		/// ContinueSelected events.
		/// </summary>
		private const long c_actionCancel = 0;
		private const long c_actionContinue = 1;

		public event EventHandler Ready;
		public event EventHandler CancelSelected;
		public event EventHandler ContinueSelected;

		public void UpdateAuthCode(string authCode)
		{
			// Before the guidance view exists, the stylist or its title view can be null, and then
			// the update is skipped.
			TextView titleView = GuidanceStylist?.TitleView;
			if (titleView != null)
				titleView.Text = authCode;
		}

		public void ShowSuccess()
		{
			GuidanceStylist guidanceStylist = GuidanceStylist;
			TextView titleView = guidanceStylist?.TitleView;
			TextView breadcrumbView = guidanceStylist?.BreadcrumbView;
			TextView descriptionView = guidanceStylist?.DescriptionView;
			if (titleView != null)
				titleView.Text = null;
			if (descriptionView != null)
				descriptionView.Text = null;
			if (breadcrumbView != null)
				breadcrumbView.Text = OurResources.AuthCodeStepSuccessText;
			var actions = new List<GuidedAction>();
			var builder = new GuidedAction.Builder();
			// The builder methods return the base builder type, so each result is cast back to
			// GuidedAction.Builder.
			builder = builder.Id(c_actionContinue) as GuidedAction.Builder;
			builder = builder.Title(OurResources.ContinueCaption) as GuidedAction.Builder;
			actions.Add(builder.Build());
			// Assigning Actions replaces the whole list, so the Cancel action from OnCreateActions
			// disappears.
			Actions = actions;
		}

		/// <summary>
		/// The title is null here, so the code only appears once UpdateAuthCode sets it.
		/// </summary>
		public override GuidanceStylist.Guidance OnCreateGuidance(Bundle savedInstanceState) => new(
			null,
			OurResources.AuthCodeStepDescriptionText,
			OurResources.AuthCodeStepLinkText,
			ContextCompat.GetDrawable(Context!, Resource.Drawable.icon)
		);

		public override void OnCreateActions(IList<GuidedAction> actions, Bundle savedInstanceState)
		{
			var builder = new GuidedAction.Builder();
			builder = builder.Id(c_actionCancel) as GuidedAction.Builder;
			builder = builder.Title(OurResources.CancelCaption) as GuidedAction.Builder;
			actions.Add(builder.Build());
		}

		public override void OnGuidedActionClicked(GuidedAction action)
		{
			if (action.Id == c_actionCancel)
				CancelSelected.Raise(this);
			else if (action.Id == c_actionContinue)
				ContinueSelected.Raise(this);
		}

		public override void OnResume()
		{
			base.OnResume();
			// This is raised on every resume, so listeners may receive Ready more than once.
			Ready.Raise(this);
		}
	}
}
