/*
 * References events and properties of TextView, VideoView and CheckBox from code. Each Include
 * method only attaches handlers or reassigns a property, and its handlers are empty or set a
 * single value.
 */
using Android.Widget;

namespace Torbevex.TVApp.Android
{
	public class LinkerPleaseInclude
	{
		public void Include (TextView text)
		{
			text.AfterTextChanged += (sender, args) => {
				text.Text = text.Text ?? "";
			};
			text.Hint = text.Hint ?? "";
			text.Click += (s, e) => {
				text.Text = text.Text ?? "";
			};
		}

		public void Include (VideoView video)
		{
			video.Prepared += (sender, args) => {
			};
			video.Completion += (sender, args) => {
			};
			video.Error += (sender, args) => {
			};
		}

		public void Include (CheckBox checkBox)
		{
			checkBox.CheckedChange += (sender, args) => {
				checkBox.Checked = !checkBox.Checked;
			};
		}
	}
}
