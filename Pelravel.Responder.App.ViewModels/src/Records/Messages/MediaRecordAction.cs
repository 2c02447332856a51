/*
 * Start and stop commands for media recording messages; Stop is the zero default.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Messages;

public enum MediaRecordAction
{
    Stop,
    Start,
}
