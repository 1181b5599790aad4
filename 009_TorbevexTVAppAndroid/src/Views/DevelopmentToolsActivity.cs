/*
 * Builds the development tools screen in code as a vertical list with one row per tool, showing
 * the tool's title above a value text that is refreshed whenever the tool raises PropertyChanged.
 * Tapping a row hands the tool to SelectToolCommand. When the view model raises ChoiceRequested, a
 * dialog lists that tool's items, and the pick is written back as SelectedItemIndex.
 */
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Lorvinix.Mobile.ViewModels.DevelopmentTools;
using MvvmCross.Base;
using MvvmCross.Droid.Support.V4;

namespace Torbevex.TVApp.Android.Views
{
	/// <summary>
	/// Lists the development tools, each with its current value; tapping a tool selects it, and a
	/// choice tool offers its items in a dialog.
	/// </summary>
	[Activity(Theme = "@style/Theme.Dark")]
	public class DevelopmentToolsActivity : MvxFragmentActivity<DevelopmentToolsViewModel>
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var list = new LinearLayout(this) { Orientation = Orientation.Vertical };
			foreach (var tool in ViewModel.Tools)
			{
				var row = new LinearLayout(this) { Orientation = Orientation.Vertical };
				var value = new TextView(this);
				row.AddView(new TextView(this) { Id = global::Android.Resource.Id.Text1, Text = tool.Title });
				row.AddView(value);
				row.Click += (sender, e) => ViewModel.SelectToolCommand.Execute(tool);
				// Any property change refreshes the value, not only a change of the selected item
				// or value.
				tool.PropertyChanged += (sender, e) => ShowValue(tool, value);
				ShowValue(tool, value);
				list.AddView(row);
			}
			SetContentView(list);

			ViewModel.ChoiceRequested += OnChoiceRequested;
		}

		protected override void OnDestroy()
		{
			ViewModel.ChoiceRequested -= OnChoiceRequested;
			base.OnDestroy();
		}

		private static void ShowValue(DevelopmentToolViewModel tool, TextView value)
		{
			// A choice tool shows its selected item and a label tool its value; any other tool
			// leaves the text null.
			value.Text = (tool as ChoiceDevelopmentToolViewModel)?.SelectedItem ?? (tool as LabelDevelopmentToolViewModel)?.Value;
		}

		private void OnChoiceRequested(object sender, MvxValueEventArgs<ChoiceDevelopmentToolViewModel> e)
		{
			var choice = e.Value;
			// args.Which is the tapped position in the array, which keeps the order of Items, so
			// it maps straight to SelectedItemIndex.
			new AlertDialog.Builder(this)
				.SetTitle(choice.Title)
				.SetItems(choice.Items.ToArray(), (s, args) => choice.SelectedItemIndex = args.Which)
				.Show();
		}
	}
}
