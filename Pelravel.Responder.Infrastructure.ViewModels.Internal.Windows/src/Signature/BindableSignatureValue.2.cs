/*
 * Holds a drawn signature as a WPF stroke collection that view models can bind to and exchange as
 * nested integer arrays. HasValue follows the stroke count through StrokesChanged. Update replaces
 * the strokes from arrays, scales them and then raises Updated.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Ink;
using System.Windows;
using Pelravel.Responder.Infrastructure.Views.Converters;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Signature;


public class BindableSignatureValue : StrokeCollection, IBindableSignatureValue
{
    /// <summary>
    /// These are the bounds the strokes were last scaled from; AvailableWidth and AvailableHeight
    /// report these values, not the available size passed to Update.
    /// </summary>
    private Size _bounds;
    private bool _hasValue = false;


    public BindableSignatureValue() : base()
    {
        _bounds = new Size(0, 0);
        StrokesChanged += OnStrokesChanged;
    }


    public event EventHandler Updated;


    public bool HasValue
    {
        get => _hasValue;

        set
        {
            if (_hasValue != value)
            {
                _hasValue = value;
                RaisePropertyChanged(nameof(HasValue));
            }
        }
    }


    private void OnStrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
    {
        // Runs on every stroke change, so Clear and each Add in UpdateStrokes can raise HasValue
        // change notifications in turn.
        HasValue = Count > 0;
    }


    public double AvailableWidth => _bounds.Width;


    public double AvailableHeight => _bounds.Height;


    /// <summary>
    /// Computed anew on each read from the current strokes and bounds.
    /// </summary>
    public int[][][] Strokes => SignatureConverter.StrokeCollectionToSignatureValueStrokes(this, AvailableWidth, AvailableHeight);


    public void Update(int[][][] strokes, double availableWidth, double availableHeight, double boundsWidth, double boundsHeight)
    {
        // The bounds must be set before the strokes, because UpdateStrokes scales against _bounds.
        UpdateBounds(boundsWidth, boundsHeight);
        UpdateStrokes(strokes, availableWidth, availableHeight);
        RaiseUpdate();
    }


    private void UpdateBounds(double boundsWidth, double boundsHeight)
    {
        _bounds = new Size(boundsWidth, boundsHeight);
        RaisePropertyChanged(nameof(AvailableWidth));
        RaisePropertyChanged(nameof(AvailableHeight));
    }


    private void UpdateStrokes(int[][][] strokes, double availableWidth,
        double availableHeight)
    {
        Clear();

        var inputStrokes = SignatureConverter.SignatureValueToStrokes(strokes);
        foreach (var stroke in inputStrokes)
        {
            Add(stroke);
        }

        var availableBounds = new Size(availableWidth, availableHeight);
        // Scales from the stored bounds to the available size given to Update.
        SignatureConverter.ScaleToAvailableBounds(this, _bounds, availableBounds, true);
    }


    private void RaiseUpdate()
    {
        Updated?.Invoke(this, EventArgs.Empty);
    }


    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
