namespace Pelravel.Responder.Infrastructure.Views.Controls {
    /// <summary>
    /// What to do when there is not enough space to fit all items.
    /// </summary>
    public enum ResponsiveMode {
        /// <summary>
        /// If there is not enough space to fit all elements, some will be removed.
        /// </summary>
        Remove,

        /// <summary>
        /// If there is not enough space to fit all elements, first items will be resized and, if not enough, some will be removed.
        /// </summary>
        CascadeResize,

        /// <summary>
        /// If there is not enough space to fit all elements, evenly distribute size (opposed to first elements being smaller than subsequent ones).
        /// </summary>
        UniformResize
    }
}
