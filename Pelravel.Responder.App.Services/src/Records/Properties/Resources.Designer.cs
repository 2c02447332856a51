/*
 * The records services' strings: the labels of the submission and recall forms.
 */
namespace Pelravel.Responder.App.Services.Records.Properties {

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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelravel.Responder.App.Services.Records.Properties.Resources", typeof(Resources).Assembly);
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

        public static string Records_Comment {
            get {
                return ResourceManager.GetString("Records_Comment", resourceCulture);
            }
        }

        public static string Records_ReasonForRecall {
            get {
                return ResourceManager.GetString("Records_ReasonForRecall", resourceCulture);
            }
        }

        public static string Records_Recall {
            get {
                return ResourceManager.GetString("Records_Recall", resourceCulture);
            }
        }

        public static string Records_Recipients {
            get {
                return ResourceManager.GetString("Records_Recipients", resourceCulture);
            }
        }

        public static string Records_Submit {
            get {
                return ResourceManager.GetString("Records_Submit", resourceCulture);
            }
        }

        public static string Records_WorkflowPath {
            get {
                return ResourceManager.GetString("Records_WorkflowPath", resourceCulture);
            }
        }
    }
}
