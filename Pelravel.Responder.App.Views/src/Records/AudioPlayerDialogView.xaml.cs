/*
 * Code-behind that loads its XAML and, in one click handler, closes the AudioFlyout element
 * declared in that markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for AudioPlayerDialogView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class AudioPlayerDialogView : UserControl
{
    public AudioPlayerDialogView()
    {
        InitializeComponent();
    }

    private void NavigateToParentBtn_OnClick(object sender, RoutedEventArgs e)
    {
        // The null-conditional skips Close when AudioFlyout is null.
        this.AudioFlyout?.Close();
    }
}
