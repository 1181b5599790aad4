// Stand-in of MvvmCross (stubs/MvvmCross): Leanback namespaces the app imports without using a type of them; not the real library.
namespace MvvmCross.Droid.Support.V17.Leanback
{
	/// <summary>Keeps the namespace (imported by the app's Leanback views); nothing uses it.</summary>
	internal static class NamespaceKeeper
	{
	}
}

namespace MvvmCross.Droid.Support.V17.Leanback.Presenter
{
	/// <summary>Keeps the namespace (imported by the app's Leanback views); nothing uses it.</summary>
	internal static class NamespaceKeeper
	{
	}
}

namespace MvvmCross.Droid.Support.V17.Leanback.ViewModels
{
	/// <summary>Keeps the namespace (imported by the app's Leanback views); nothing uses it.</summary>
	internal static class NamespaceKeeper
	{
	}
}
