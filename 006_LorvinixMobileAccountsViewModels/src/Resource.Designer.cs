#pragma warning disable 1591

namespace Lorvinix.Mobile.Accounts.ViewModels {
    
    
    /// <summary>
    ///  Resource container for Android Xamarin
    ///</summary>
    public partial class Resource {
        
        public partial class Id {
            
            // aapt resource value: 0x7f0a0400
            public static int sign_in_description = 2131362816;
            
            // aapt resource value: 0x7f0a0401
            public static int sign_in_name = 2131362817;
            
            // aapt resource value: 0x7f0a0402
            public static int sign_in_email = 2131362818;
            
            // aapt resource value: 0x7f0a0403
            public static int sign_in_password = 2131362819;
            
            // aapt resource value: 0x7f0a0404
            public static int sign_in_terms = 2131362820;
            
            // aapt resource value: 0x7f0a0405
            public static int sign_in_forgot_password = 2131362821;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f0d001c
            public static int AuthenticationDialogView = 2131558428;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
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
