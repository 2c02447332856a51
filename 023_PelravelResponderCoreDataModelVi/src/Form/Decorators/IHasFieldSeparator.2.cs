namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators
{
    public interface IHasFieldSeparator
    {
        bool IsSeparatorVisible { get; }
    }
}
