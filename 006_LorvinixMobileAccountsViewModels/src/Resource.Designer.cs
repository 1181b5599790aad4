#pragma warning disable 1591

namespace Lorvinix.Mobile.Accounts.ViewModels {
    
    
    /// <summary>
    ///  Resource container for Android Xamarin
    ///</summary>
    public partial class Resource {
        
        /// <summary>Attributes that are set on Android views in AXML files</summary>
        public partial class Styleable {

            private Styleable() {
            }
        }
        
        public partial class Xml {
            
            // aapt resource value: 0x7f110000
            public static int Empty = 2131689472;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
