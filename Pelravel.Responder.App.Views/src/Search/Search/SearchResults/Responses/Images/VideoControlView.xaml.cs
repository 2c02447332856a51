/*
 * Construction loads the control's XAML markup; the class adds nothing beyond that.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses.Images;

public partial class VideoControlView : UserControl
{
    public VideoControlView() => InitializeComponent();
}
