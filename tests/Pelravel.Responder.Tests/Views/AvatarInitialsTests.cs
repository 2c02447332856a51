using Pelravel.Responder.Infrastructure.Views.Controls;
using Xunit;

namespace Pelravel.Responder.Tests.Views;

/// <summary>
/// The avatar initials rule of the infrastructure views; it loads no WPF type when it runs.
/// </summary>
public class AvatarInitialsTests
{
    [Fact]
    public void AvatarInitials_TrimTheLastNameLikeTheFirst()
    {
        Assert.Equal("AL", AvatarExtensions.GenerateInitials(" ana", " lee", 32));
    }
}
