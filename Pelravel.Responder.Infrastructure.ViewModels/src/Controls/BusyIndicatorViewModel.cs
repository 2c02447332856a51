/*
 * Bindable busy state with an upper and a lower content slot. SetIsBusy and ResetIsBusy set all
 * three values together.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Controls;

public class BusyIndicatorViewModel : BaseViewModel
{
    private bool _isBusy;
    private object _busyContentUpper;
    private object _busyContentLower;

    public bool IsBusy
    {
        get => _isBusy;
        set => SetProperty(ref _isBusy, value);
    }
        
    public object BusyContentUpper
    {
        get => _busyContentUpper;
        set => SetProperty(ref _busyContentUpper, value);
    }
        
    public object BusyContentLower
    {
        get => _busyContentLower;
        set => SetProperty(ref _busyContentLower, value);
    }

    /// <summary>
    /// Content is assigned before IsBusy turns true, so the content is in place by the time IsBusy
    /// changes. Omitted arguments clear any earlier content.
    /// </summary>
    public void SetIsBusy(object busyContentUpper = null, object busyContentLower= null)
    {
        BusyContentUpper = busyContentUpper;
        BusyContentLower = busyContentLower;
        IsBusy = true;
    }

    public void ResetIsBusy()
    {
        BusyContentUpper = null;
        BusyContentLower = null;
        IsBusy = false;
    }
}
