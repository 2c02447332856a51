namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons
{
    public interface ICobaltMapIconDefinition : IMapIconDefinition
    {
        string IconName { get; }
    }
}
