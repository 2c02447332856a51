/*
 * A user's details as plain values: the stored form of the signed-in user, built empty, from
 * another IUser, or by a subclass from the claims of a sign-in.
 */
namespace Pelravel.Responder.Infrastructure.Identity.User;

public class User : IUser
{
    public User()
    {
    }

    public User(IUser user)
    {
        Id = user.Id;
        Username = user.Username;
        Role = user.Role;
        Agency = user.Agency;
        LastName = user.LastName;
        FirstName = user.FirstName;
        Email = user.Email;
        Customer = user.Customer;
        MiddleName = user.MiddleName;
        Title = user.Title;
        Suffix = user.Suffix;
    }

    public string Id { get; set; } = null!;
    public string Username { get; set; } = null!;
    public string Role { get; set; } = null!;
    public string Agency { get; set; } = null!;
    public string LastName { get; set; } = null!;
    public string FirstName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string Customer { get; set; } = null!;
    public string MiddleName { get; set; } = null!;
    public string Title { get; set; } = null!;
    public string Suffix { get; set; } = null!;
}
