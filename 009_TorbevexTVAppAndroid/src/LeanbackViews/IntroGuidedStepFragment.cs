/*
 * Shows the intro screen as a Leanback guided step: a guidance panel with a title, text and splash
 * image, plus two actions, skip and sign in. A click on either action raises SkipSelected or
 * SignInSelected, which IntroActivity subscribes to and acts on.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.V17.Leanback.Widget;
using Android.Support.V4.Content;
using Android.Views;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using MvvmCross.Droid.Support.V17.Leanback.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[MvxFragmentPresentation(ActivityHostViewModelType = typeof(IntroViewModel), FragmentContentId = Resource.Id.content_frame, ViewModelType = typeof(IntroViewModel))]
	public class IntroGuidedStepFragment : MvxGuidedStepSupportFragment
	{
		public override GuidanceStylist.Guidance OnCreateGuidance(Bundle savedInstanceState)
		{
			return new GuidanceStylist.Guidance(OurResources.IntroMessageGrowTitle, OurResources.IntroMessageGrowContent, null, ContextCompat.GetDrawable(Context, Resource.Drawable.LorvinixSplash));
		}

		/// <summary>
		/// Skip is added first and sign in second, so skip is listed above sign in. The ids set
		/// here are the ones OnGuidedActionClicked matches.
		/// </summary>
		public override void OnCreateActions(IList<GuidedAction> actions, Bundle savedInstanceState)
		{
			var skipAction = new GuidedAction.Builder();
			skipAction.Id(c_actionSkip);
			skipAction.Title(OurResources.SkipSignInCaption);
			actions.Add(skipAction.Build());

			var signInAction = new GuidedAction.Builder();
			signInAction.Id(c_actionSignIn);
			signInAction.Title(OurResources.SignInCaption);
			// Marks sign in as leading to a further step.
			signInAction.HasNext(true);
			actions.Add(signInAction.Build());
		}

		public override void OnGuidedActionClicked(GuidedAction action)
		{
			// A click on an action with any other id raises no event.
			if (action.Id == c_actionSkip)
				EventHandlerUtility.Raise(SkipSelected, this);
			else if (action.Id == c_actionSignIn)
				EventHandlerUtility.Raise(SignInSelected, this);
		}

		public event EventHandler SkipSelected;
		public event EventHandler SignInSelected;

		/// <summary>
		/// These ids must stay distinct and match the ids given in OnCreateActions.
		/// </summary>
		private const long c_actionSkip = 0;
		private const long c_actionSignIn = 1;
	}
}
