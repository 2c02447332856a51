namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes the behaviour of an item in an overflow.
    /// </summary>
    public enum OverflowBehaviour
    {
        /// <summary>
        /// The item should be placed in the primary grouping of controls.
        /// </summary>
        Primary,

        /// <summary>
        /// The item should be placed in the secondary grouping of controls (the context menu).
        /// </summary>
        Secondary,

        /// <summary>
        /// The item should always be shown. This will override any
        /// parent containers regardless of the ContainerBehaviour.
        /// </summary>
        Always,

        /// <summary>
        /// The item should never be shown. This will override any
        /// parent containers regardless of the ContainerBehaviour.
        /// </summary>
        Never,
    }
}
