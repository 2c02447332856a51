/*
 * Holds a signature as a WPF stroke collection that views can bind to, filled from or read back as
 * nested integer arrays through SignatureConverter. Update sets the bounds, then rebuilds and
 * scales the strokes, then raises Updated. HasValue follows the stroke count through the
 * StrokesChanged subscription. The Strokes property converts the current strokes again on every
 * read.
 */
using Pelravel.Responder.Infrastructure.Views.Converters;

using Pelravel.Responder.Infrastructure.ViewModels.Signature;

using System.Windows;
using System.Windows.Ink;
using System.Runtime.CompilerServices;
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Signature;

public class BindableSignatureValue : StrokeCollection, IBindableSignatureValue
{
    /// <summary>
    /// _bounds holds the bounds size given to Update and is what AvailableWidth and AvailableHeight
    /// report; it starts as 0 by 0.
    /// </summary>
    private Size    _bounds;
    private bool    _hasValue;

    public event EventHandler? Updated;

    public BindableSignatureValue()
    {
        _bounds = new Size();

        // Subscribing here keeps HasValue in step however strokes change, whether through Update
        // or through any direct Add or Remove.
        StrokesChanged += OnStrokesChanged;
    }

    public bool HasValue
    {
        get { return _hasValue; }

        set
        {
            if (_hasValue != value)
            {
                _hasValue = value;
                // Raised only on a real change; CallerMemberName fills in HasValue as the property
                // name.
                RaisePropertyChanged();
            }
        }
    }

    //*************************************************************************************
    // Method updates HasValue, which is based upon stroke collection count.
    //*************************************************************************************
    private void OnStrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
    {
        // During Update, Clear first drops this to false and the first Add sets it back to true,
        // so bindings can briefly see false while one signature replaces another.
        HasValue = Count > 0;
    }

    public double AvailableWidth
    {
        // Returns the bounds width passed to Update, not its availableWidth argument.
        get { return _bounds.Width; }
    }

    public double AvailableHeight
    {
        get { return _bounds.Height; }
    }

    //*********************************************************************************
    // Method returns the collection of strokes in the required data source format
    //   for ascertaining the signature value.
    //
    // Property is based upon the stroke collection itself and as such is readonly.
    //*********************************************************************************
    public int[][][]? Strokes
    {
        // Computed from the current strokes and bounds on each read, so repeated reads repeat the
        // conversion; it has no setter and changes only when strokes or bounds do.
        get { return SignatureConverter.StrokeCollectionToSignatureValueStrokes(this, AvailableWidth, AvailableHeight); }
    }

    public void Update(int[][][] strokes, double availableWidth, double availableHeight, double boundsWidth, double boundsHeight)
    {
        // Bounds must be set first, because UpdateStrokes scales against _bounds.
        UpdateBounds(boundsWidth, boundsHeight);
        UpdateStrokes(strokes, availableWidth, availableHeight);

        RaiseUpdate();
    }

    //*************************************************************************************
    // Method updates the internal bounds object to reflect boundsWidth / boundsHeight.
    //*************************************************************************************
    private void UpdateBounds(double boundsWidth, double boundsHeight)
    {
        _bounds = new Size(boundsWidth, boundsHeight);
        RaisePropertyChanged(nameof(AvailableWidth));
        RaisePropertyChanged(nameof(AvailableHeight));
    }

    //*************************************************************************************
    // Method scales strokes to available width / height.
    //*************************************************************************************
    private void UpdateStrokes(int[][][] strokes, double availableWidth, double availableHeight)
    {
        Clear();
        // Strokes are rebuilt from the array form before scaling, so the scaling step sees only
        // the new signature.
        foreach (var stroke in SignatureConverter.SignatureValueToStrokes(strokes))
        {
            Add(stroke);
        }

        // Scale up to available bounds
        var available = new Size(availableWidth, availableHeight);
        SignatureConverter.ScaleToAvailableBounds(this, _bounds, available, true);
    }

    //*************************************************************************************
    // Method assumes handling on UI thread
    //*************************************************************************************
    private void RaiseUpdate()
    {
        // Raised after both bounds and strokes are in place, so handlers see the complete new
        // signature.
        Updated?.Invoke(this, EventArgs.Empty);
    }

    protected void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
    {
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
