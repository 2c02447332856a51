namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Specifies the direction to animate.
    /// </summary>
    public enum AnimationDirection
    {
        /// <summary>
        /// Animate the up direction.
        /// </summary>
        Up,

        /// <summary>
        /// Animate the down direction.
        /// </summary>
        Down,

        /// <summary>
        /// Animate the left direction.
        /// </summary>
        Left,

        /// <summary>
        /// Animate the right direction.
        /// </summary>
        Right,
    }
}
