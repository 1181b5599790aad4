namespace Lorvinix.Mobile
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int slide_in_left = 2130771968;
			public const int slide_in_right = 2130771969;
			public const int slide_out_left = 2130771970;
			public const int slide_out_right = 2130771971;
		}

		public partial class Id
		{
			public const int FragmentContainer = 2131361792;
		}

		public partial class Layout
		{
			public const int FragmentFlipperView = 2131558454;
		}
	}
}
