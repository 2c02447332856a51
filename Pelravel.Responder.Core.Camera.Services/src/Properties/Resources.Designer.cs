namespace Pelravel.Responder.Core.Camera.Services.Properties {
    using System.Globalization;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelravel.Responder.Core.Camera.Services.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string Camera_PositionBody {
            get {
                return ResourceManager.GetString("Camera_PositionBody", resourceCulture);
            }
        }
        
        public static string Camera_PositionCabin {
            get {
                return ResourceManager.GetString("Camera_PositionCabin", resourceCulture);
            }
        }
        
        public static string Camera_PositionCameraOne {
            get {
                return ResourceManager.GetString("Camera_PositionCameraOne", resourceCulture);
            }
        }
        
        public static string Camera_PositionCameraTwo {
            get {
                return ResourceManager.GetString("Camera_PositionCameraTwo", resourceCulture);
            }
        }
        
        public static string Camera_PositionFront {
            get {
                return ResourceManager.GetString("Camera_PositionFront", resourceCulture);
            }
        }
        
        public static string Camera_PositionFrontWide {
            get {
                return ResourceManager.GetString("Camera_PositionFrontWide", resourceCulture);
            }
        }
        
        public static string Camera_PositionIPFour {
            get {
                return ResourceManager.GetString("Camera_PositionIPFour", resourceCulture);
            }
        }
        
        public static string Camera_PositionIPOne {
            get {
                return ResourceManager.GetString("Camera_PositionIPOne", resourceCulture);
            }
        }
        
        public static string Camera_PositionIPThree {
            get {
                return ResourceManager.GetString("Camera_PositionIPThree", resourceCulture);
            }
        }
        
        public static string Camera_PositionIPTwo {
            get {
                return ResourceManager.GetString("Camera_PositionIPTwo", resourceCulture);
            }
        }
        
        public static string Camera_PositionLeft {
            get {
                return ResourceManager.GetString("Camera_PositionLeft", resourceCulture);
            }
        }
        
        public static string Camera_PositionRear {
            get {
                return ResourceManager.GetString("Camera_PositionRear", resourceCulture);
            }
        }
        
        public static string Camera_PositionRight {
            get {
                return ResourceManager.GetString("Camera_PositionRight", resourceCulture);
            }
        }
        
        public static string Camera_PositionUnknown {
            get {
                return ResourceManager.GetString("Camera_PositionUnknown", resourceCulture);
            }
        }
    }
}
