namespace Lorvinix.Mobile.ViewModels
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Shows simple messages and questions to the user.
	/// </summary>
	public interface IUserInteraction
	{
		/// <summary>
		/// Shows the message; done is called when the user dismisses it.
		/// </summary>
		void Alert(string message, Action done = null, string title = "", string okButton = "OK");

		/// <summary>
		/// Shows the message; the task completes when the user dismisses it.
		/// </summary>
		Task AlertAsync(string message, string title = "", string okButton = "OK");

		/// <summary>
		/// Asks the user; okClicked is called only when the user chooses the OK button.
		/// </summary>
		void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel");
	}
}
