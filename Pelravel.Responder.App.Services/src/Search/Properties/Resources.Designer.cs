/*
 * The search services' strings: the error summaries of a search response and the labels of the
 * state link sign-in form.
 */
namespace Pelravel.Responder.App.Services.Search.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelravel.Responder.App.Services.Search.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Search_ErrorIndicator {
            get {
                return ResourceManager.GetString("Search_ErrorIndicator", resourceCulture);
            }
        }

        public static string Search_StateAuthenticationRequired {
            get {
                return ResourceManager.GetString("Search_StateAuthenticationRequired", resourceCulture);
            }
        }

        public static string StateLinkAuthenticationForm_OperatorPinLabel {
            get {
                return ResourceManager.GetString("StateLinkAuthenticationForm_OperatorPinLabel", resourceCulture);
            }
        }

        public static string StateLinkAuthenticationForm_PasswordLabel {
            get {
                return ResourceManager.GetString("StateLinkAuthenticationForm_PasswordLabel", resourceCulture);
            }
        }

        public static string StateLinkAuthenticationForm_TokenLabel {
            get {
                return ResourceManager.GetString("StateLinkAuthenticationForm_TokenLabel", resourceCulture);
            }
        }
    }
}
