// Stand-in of MvvmCross (stubs/MvvmCross): the WebBrowser plugin's interface (the Android task is in Platforms/); not the real library.
namespace MvvmCross.Plugin.WebBrowser
{
	public interface IMvxWebBrowserTask
	{
		void ShowWebPage(string url);
	}
}
