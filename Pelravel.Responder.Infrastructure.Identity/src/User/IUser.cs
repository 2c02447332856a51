/*
 * A read-only user profile of string fields: id, username, role, agency, customer, email, and name
 * parts from title to suffix.
 */
namespace Pelravel.Responder.Infrastructure.Identity.User;

public interface IUser
{
    string Id { get; }
    string Username { get; }
    string Role { get; }
    string Agency { get; }
    string LastName { get; }
    string FirstName { get; }
    string Email { get; }
    string Customer { get; }
    string MiddleName { get; }
    string Title { get; }
    string Suffix { get; }
}
