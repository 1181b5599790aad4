/*
 * Ties a view model's Suspend and Resume to an Android activity's stop and start events. The
 * extension method is called once per activity and view model, and both handlers share the
 * captured flag.
 */
namespace Lorvinix.Mobile.ViewModels.Android
{
	using System;

	
	using global::MvvmCross.Platforms.Android.Views;
	using global::MvvmCross.Platforms.Android.Views.Base;
	using global::MvvmCross.Presenters;
	using global::MvvmCross.Presenters.Attributes;
	using global::MvvmCross.ViewModels;
	using global::MvvmCross.Views;

	public static class ActivityUtility
	{
		public static void AttachLifecycleEvents(this IMvxEventSourceActivity activity, ViewModelBase viewModel)
		{
			if (activity == null)
				throw new ArgumentNullException(nameof(activity));

			if (viewModel == null)
				throw new ArgumentNullException(nameof(viewModel));

			// Starts false, so the first start after attaching does not call Resume. Once a stop
			// sets it, it stays true, so every later start resumes.
			bool isSuspended = false;
			
			activity.StartCalled += (sender, e) =>
			{
				if (isSuspended)
					viewModel.Resume();
			};
			
			activity.StopCalled += (sender, e) =>
			{
				viewModel.Suspend();
				isSuspended = true;
			};
		}
	}
}
