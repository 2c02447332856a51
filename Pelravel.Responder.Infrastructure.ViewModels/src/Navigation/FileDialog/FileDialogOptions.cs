/*
 * Settings for a file dialog: title, starting folder, directory restore, multi-select and a filter
 * string, plus a helper that formats one filter entry.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

public class FileDialogOptions
{
    private const string FilterSeparator = "|";
    private const string FilterAll = "*";
    
    public FileDialogOptions(string title)
    {
        Title = title;
    }

    public string Title { get; }
    public string InitialDirectory { get; set;}
    public bool RestoreDirectory { get; set; }
    
    public bool MultiSelect { get; set; }

    /// <summary>
    /// Filter is a free-form string. BuildFilterItem produces a single entry, so ("Text", ".txt")
    /// gives "Text|*.txt".
    /// </summary>
    public string Filter { get; set; }
    
    /// <summary>
    /// 创建一个文件对话框的筛选器项.
    /// </summary>
    /// <param name="filterName">将文件类型作为下拉中的文本传递进来</param>
    /// <param name="extension">将要查找的文件扩展名</param>
    /// <returns>文件类型和扩展名的组合，根据文件对话框指南进行格式化</returns>
    public static string BuildFilterItem(string filterName, string extension)
    {
        // Follows filter rules of '*.file|*.file'
        return filterName + FilterSeparator + FilterAll + extension;
    }
}
