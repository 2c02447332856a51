/*
 * An agency with an Id, a Name and an account-active flag.
 */
namespace Pelravel.Responder.Infrastructure.Identity.User;

public interface IAgency
{
    string Id { get; }
    string Name { get; }
    bool IsAccountActive { get; }
}
