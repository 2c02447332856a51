using System.Collections.Specialized;
using System.ComponentModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Signature;

public interface IBindableSignatureValue : INotifyCollectionChanged, INotifyPropertyChanged
{
    event EventHandler? Updated;

    bool HasValue { get; }

    double AvailableWidth { get; }

    double AvailableHeight { get; }

    int[][][] Strokes { get; }

    void Update(int[][][] strokes, double availableWidth, double availableHeight, double boundsWidth, double boundsHeight);

    void Clear();
}
