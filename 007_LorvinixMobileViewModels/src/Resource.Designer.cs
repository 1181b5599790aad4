#pragma warning disable 1591

namespace Lorvinix.Mobile.ViewModels {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		
		public partial class Styleable
		{
			
			private Styleable ()
			{
			}
		}
		
		public partial class Xml
		{
			
			// aapt resource value: 0x7F0F0000
			public static int Empty = 2131689472;
			
			static Xml ()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
			}
			
			private Xml ()
			{
			}
		}
	}
}
#pragma warning restore 1591
