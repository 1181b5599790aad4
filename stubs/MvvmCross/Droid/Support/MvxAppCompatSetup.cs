// Stand-in of MvvmCross (stubs/MvvmCross): the AppCompat setup and presenter; not the real library.
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	public abstract class MvxAppCompatSetup : MvxAndroidSetup
	{
		protected override IMvxAndroidViewPresenter CreateViewPresenter()
		{
			return new MvxAppCompatViewPresenter(AndroidViewAssemblies);
		}
	}

	/// <summary>The presenter of AppCompat apps; the Android presenter already works with support fragments.</summary>
	public class MvxAppCompatViewPresenter : MvxAndroidViewPresenter
	{
		public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
			: base(androidViewAssemblies)
		{
		}
	}
}
