/*
 * A templated control that chooses between a full image, a thumbnail or a no-content display
 * through ImageDisplayType, for its template to act on. It follows its two IImageSource objects
 * only while it is visible. For each one it hooks PropertyChanged and calls
 * RegisterForImageSource. It undoes both when it is hidden or when a source property is replaced.
 * Applying the template, any registration change and any ImageSource change all recompute
 * ImageDisplayType, with full taking precedence over thumbnail and thumbnail over none.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ImageDisplayControl : Control
{
    public static readonly DependencyProperty NoContentIconSourceProperty = DependencyProperty.Register(nameof(NoContentIconSource),
        typeof(Uri),
        typeof(ImageDisplayControl),
        new PropertyMetadata(null));

    public static readonly DependencyProperty NoContentIconFillProperty = DependencyProperty.Register(nameof(NoContentIconFill),
        typeof(Brush),
        typeof(ImageDisplayControl),
        new PropertyMetadata(Brushes.Black));

    public static readonly DependencyProperty NoImageContentTemplateProperty = DependencyProperty.Register(nameof(NoImageContentTemplate),
        typeof(DataTemplate),
        typeof(ImageDisplayControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Both image source properties share one change callback, which moves the subscription from
    /// the old value to the new one.
    /// </summary>
    public static readonly DependencyProperty ThumbnailImageSourceProperty = DependencyProperty.Register(nameof(ThumbnailImageSource),
        typeof(IImageSource),
        typeof(ImageDisplayControl),
        new PropertyMetadata(null, OnImageSourceChanged));
        
    public static readonly DependencyProperty FullImageSourceProperty = DependencyProperty.Register(nameof(FullImageSource),
        typeof(IImageSource),
        typeof(ImageDisplayControl),
        new PropertyMetadata(null, OnImageSourceChanged));

    public static readonly DependencyProperty StretchProperty = DependencyProperty.Register(nameof(Stretch),
        typeof(Stretch),
        typeof(ImageDisplayControl),
        new PropertyMetadata(Stretch.Uniform));

    /// <summary>
    /// The control itself writes this from the sources in UpdateDisplayType. A value set from
    /// outside is overwritten at the next update.
    /// </summary>
    public static readonly DependencyProperty ImageDisplayTypeProperty = DependencyProperty.Register(nameof(ImageDisplayType),
        typeof(ImageDisplayType),
        typeof(ImageDisplayControl),
        new PropertyMetadata(ImageDisplayType.None));

    public static readonly DependencyProperty IsImportedProperty = DependencyProperty.Register(nameof(IsImported),
        typeof(bool),
        typeof(ImageDisplayControl),
        new PropertyMetadata(false));
        
    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), 
        typeof(object),
        typeof(ImageDisplayControl), 
        new PropertyMetadata(null));

    public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register(nameof(LabelTemplate), 
        typeof(DataTemplate), 
        typeof(ImageDisplayControl), 
        new PropertyMetadata(null));

    public static readonly DependencyProperty SyncStatusProperty = DependencyProperty.Register(nameof(SyncStatus), 
        typeof(SyncStatus), 
        typeof(ImageDisplayControl), 
        new PropertyMetadata(SyncStatus.Synced));
        
    public Uri? NoContentIconSource
    {
        get => (Uri?) GetValue(NoContentIconSourceProperty);
        set => SetValue(NoContentIconSourceProperty, value);
    }
        
    public Brush? NoContentIconFill
    {
        get => (Brush?) GetValue(NoContentIconFillProperty);
        set => SetValue(NoContentIconFillProperty, value);
    }

    public DataTemplate? NoImageContentTemplate
    {
        get => (DataTemplate?)GetValue(NoImageContentTemplateProperty);
        set => SetValue(NoImageContentTemplateProperty, value);
    }

    public IImageSource? ThumbnailImageSource
    {
        get => (IImageSource?) GetValue(ThumbnailImageSourceProperty);
        set => SetValue(ThumbnailImageSourceProperty, value);
    }
        
    public IImageSource? FullImageSource
    {
        get => (IImageSource?) GetValue(FullImageSourceProperty);
        set => SetValue(FullImageSourceProperty, value);
    }

    public Stretch Stretch
    {
        get => (Stretch) GetValue(StretchProperty);
        set => SetValue(StretchProperty, value);
    }
        
    public ImageDisplayType ImageDisplayType
    {
        get => (ImageDisplayType) GetValue(ImageDisplayTypeProperty);
        set => SetValue(ImageDisplayTypeProperty, value);
    }

    public bool IsImported
    {
        get => (bool) GetValue(IsImportedProperty);
        set => SetValue(IsImportedProperty, value);
    }
        
    public object? Label
    {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public DataTemplate? LabelTemplate
    {
        get => (DataTemplate?) GetValue(LabelTemplateProperty);
        set => SetValue(LabelTemplateProperty, value);
    }

    public SyncStatus SyncStatus
    {
        get => (SyncStatus) GetValue(SyncStatusProperty);
        set => SetValue(SyncStatusProperty, value);
    }

    static ImageDisplayControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageDisplayControl), new FrameworkPropertyMetadata(typeof(ImageDisplayControl)));
    }

    /// <summary>
    /// Registration follows visibility. It is dropped when IsVisible turns false and rebuilt when
    /// it turns true.
    /// </summary>
    public ImageDisplayControl()
    {
        IsVisibleChanged += OnIsVisibleChanged;
    }
        
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Sources set before the template existed are registered here. The display type is then
        // recomputed so the freshly applied template sees a current value.
        UpdateImageSourceRegistration();
        UpdateDisplayType();
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        UpdateImageSourceRegistration();
    }
        
    /// <summary>
    /// Unregistering first means a repeated call while visible does not attach
    /// ImageSourceOnPropertyChanged twice. Removing a handler that is not attached has no effect on
    /// a .NET event.
    /// </summary>
    private void UpdateImageSourceRegistration()
    {
        UnRegisterForImageSources();
        if (IsVisible)
        {
            RegisterForImageSources();
        }
    }

    private void RegisterForImageSources()
    {
        RegisterForImageSource(ThumbnailImageSource);
        RegisterForImageSource(FullImageSource);
    }

    private void UnRegisterForImageSources()
    {
        UnRegisterForImageSource(ThumbnailImageSource);
        UnRegisterForImageSource(FullImageSource);
    }
        
    /// <summary>
    /// UpdateDisplayType also runs for a null source. One full re-registration recomputes it up to
    /// four times, and the last result reflects both current sources.
    /// </summary>
    private void RegisterForImageSource(IImageSource? imageSource)
    {
        if (imageSource != null)
        {
            imageSource.PropertyChanged += ImageSourceOnPropertyChanged;
            imageSource.RegisterForImageSource(this);
        }

        UpdateDisplayType();
    }

    private void UnRegisterForImageSource(IImageSource? imageSource)
    {
        if (imageSource != null)
        {
            imageSource.PropertyChanged -= ImageSourceOnPropertyChanged;
            imageSource.UnRegisterForImageSource(this);
        }

        UpdateDisplayType();
    }

    /// <summary>
    /// Only ImageSource changes matter. Other names, and a null or empty PropertyName, are ignored.
    /// </summary>
    private void ImageSourceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IImageSource.ImageSource))
        {
            UpdateDisplayType();
        }
    }
        
    private static void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ImageDisplayControl imageDisplayControl)
        {
            imageDisplayControl.OnImageSourceChanged((IImageSource?)e.OldValue, (IImageSource?)e.NewValue);
        }
    }

    /// <summary>
    /// While hidden, the new source stays unsubscribed until IsVisibleChanged fires. The property
    /// already holds the new value here, so the display type computed during unregistration
    /// reflects it.
    /// </summary>
    private void OnImageSourceChanged(IImageSource? oldImageSource, IImageSource? newImageSource)
    {
        UnRegisterForImageSource(oldImageSource);
        if (IsVisible)
        {
            RegisterForImageSource(newImageSource);
        }
    }

    /// <summary>
    /// Example: the thumbnail has loaded and the full image's ImageSource is still null, which
    /// gives Thumbnail. When the full source later raises a change for ImageSource, this switches
    /// to Full.
    /// </summary>
    private void UpdateDisplayType()
    {
        if (FullImageSource?.ImageSource is not null)
        {
            ImageDisplayType = ImageDisplayType.Full;
        }
        else if (ThumbnailImageSource?.ImageSource is not null)
        {
            ImageDisplayType = ImageDisplayType.Thumbnail;
        }
        else
        {
            ImageDisplayType = ImageDisplayType.None;
        }
    }
}
