/*
 * Browser view model whose Prepare asks the base class to load the URI from its parameters and
 * sets whether controls show, defaulting to shown.
 */
namespace Lorvinix.Mobile.ViewModels.Browser
{
	using System;
	using System.Linq.Expressions;
	using System.Reflection;
	using Libronix.Utility.Logging;
	using MvvmCross.ViewModels;

	public class BrowserViewModel : WebViewModelBase<BrowserViewModelParameters>
	{
		private static readonly Logger Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType.Name);

		private bool m_showControls;

		public override void Prepare(BrowserViewModelParameters parameters)
		{
			var uri = parameters?.Uri;
			// Null parameters and a null flag both give true.
			bool showControls = parameters?.ShowControls ?? true;

			Log.Info("Initialized with uri {0}", uri);
			// A null or empty URI skips the request, while a non-empty malformed string makes the
			// Uri constructor throw.
			if (!string.IsNullOrEmpty(uri))
			{
				RequestUri(new System.Uri(uri));
			}

			ShowControls = showControls;
		}

		public bool ShowControls
		{
			get { return m_showControls; }
			// The setter is private, so only code in this class, here Prepare, changes it.
			private set { SetPropertyField(() => ShowControls, value, ref m_showControls); }
		}
	}

	public sealed class BrowserViewModelParameters
	{
		public Boolean? ShowControls { get; set; }
		public string Uri { get; set; }
	}
}
