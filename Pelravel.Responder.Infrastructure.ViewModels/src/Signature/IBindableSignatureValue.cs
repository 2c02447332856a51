/*
 * Bindable signature whose strokes are stored as jagged int arrays, with an Updated event
 * alongside collection and property notifications. Update takes both available and bounds sizes,
 * but only the available width and height are exposed afterwards. Clear empties the value.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Signature;

public interface IBindableSignatureValue : INotifyCollectionChanged, INotifyPropertyChanged
{
    event EventHandler? Updated;
    bool HasValue { get; }
    double AvailableWidth { get; }
    double AvailableHeight { get; }

    /// <summary>
    /// -signature<-stroke<-points (x then y)
    /// </summary>
    int[][][] Strokes { get; }
    void Update(int[][][] strokes, double availableWidth, double availableHeight, double boundsWidth, double boundsHeight);
    void Clear();
}
