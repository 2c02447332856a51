namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    /// <summary>
    /// Extends the ICommandSource interface to indicate whether a control is actively being pressed.
    /// </summary>
    public interface ICommandSourceControl : System.Windows.Input.ICommandSource, System.Windows.IInputElement
    {
        public bool IsPressed { get; set; }
    }
}
