// Stand-in of MvvmCross (stubs/MvvmCross): the static entry point to the IoC container; not the real library.
using MvvmCross.IoC;

namespace MvvmCross
{
	public static class Mvx
	{
		/// <summary>The container; set by the setup (MvxSetup.InitializePrimary).</summary>
		public static IMvxIoCProvider IoCProvider { get; internal set; }
	}
}
