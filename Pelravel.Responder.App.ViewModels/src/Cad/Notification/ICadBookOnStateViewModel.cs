namespace Pelravel.Responder.App.ViewModels.Cad.Notification
{
}
