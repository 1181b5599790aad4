using System;
using System.Threading.Tasks;
using Android.App;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace Lorvinix.Mobile.ViewModels.UserInteraction
{
	/// <summary>
	/// Shows alerts and confirmations as Android dialogs on the activity that is on top when the
	/// dialog is shown. Calls may come from any thread; the dialog is shown on the UI thread.
	/// </summary>
	public sealed class UserInteraction : IUserInteraction
	{
		public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
		{
			ShowOnTopActivity(activity => new AlertDialog.Builder(activity)
				.SetTitle(title)
				.SetMessage(message)
				.SetPositiveButton(okButton, (sender, e) => done?.Invoke())
				.Show());
		}

		public Task AlertAsync(string message, string title = "", string okButton = "OK")
		{
			var completionSource = new TaskCompletionSource<bool>();
			Alert(message, () => completionSource.TrySetResult(true), title, okButton);
			return completionSource.Task;
		}

		public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel")
		{
			ShowOnTopActivity(activity => new AlertDialog.Builder(activity)
				.SetTitle(title)
				.SetMessage(message)
				.SetPositiveButton(okButton, (sender, e) => okClicked?.Invoke())
				.SetNegativeButton(cancelButton, (sender, e) => { })
				.Show());
		}

		/// <summary>
		/// Nothing is shown when no activity is on top.
		/// </summary>
		private static void ShowOnTopActivity(Action<Activity> show)
		{
			Application.SynchronizationContext.Post(ignored =>
			{
				var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
				if (activity != null)
					show(activity);
			}, null);
		}
	}
}
