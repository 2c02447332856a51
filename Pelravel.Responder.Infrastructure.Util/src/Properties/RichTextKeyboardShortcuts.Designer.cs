namespace Pelravel.Responder.Infrastructure.Util.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the rich text editor's shortcuts: for each toolbar
    ///   action, NAME_Label is its label and NAME_Shortcut its key combination, where it has one.
    /// </summary>
    public class RichTextKeyboardShortcuts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Pelravel.Responder.Infrastructure.Util.Properties.RichTextKeyboardShortcuts", typeof(RichTextKeyboardShortcuts).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
