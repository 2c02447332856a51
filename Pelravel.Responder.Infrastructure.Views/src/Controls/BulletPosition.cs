namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes what side the bullet is on of the side navigation item.
    /// </summary>
    public enum BulletPosition
    {
        /// <summary>
        /// The position is on the left hand side.
        /// </summary>
        Left,

        /// <summary>
        /// The position is on the right hand side.
        /// </summary>
        Right,
    }
}
