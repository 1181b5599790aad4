// Stand-in for the framework resource ids of Android (Android.Resource, stubs/Android): the values the platform uses; not the real library.
namespace Android
{
	public sealed class Resource
	{
		public sealed class Attribute
		{
			public const int StateFocused = 16842908;
			public const int StateSelected = 16842913;
			public const int StatePressed = 16842919;
			public const int StateActivated = 16843518;
		}

		public sealed class Id
		{
			public const int Content = 16908290;
			public const int Empty = 16908292;
			public const int List = 16908298;
			public const int Message = 16908299;
			public const int Text1 = 16908308;
			public const int Title = 16908310;
			public const int Button1 = 16908313;
			public const int Button2 = 16908314;
			public const int Button3 = 16908315;
			public const int Custom = 16908331;
			public const int Home = 16908332;
		}

		public sealed class Layout
		{
			public const int SimpleListItem1 = 17367043;
		}
	}
}
