/*
 * Exposes a text block's description as an HTML string.
 */
namespace Renlavel.Android.ViewModels
{
    public interface ITextBlockNodeViewModel
    {
        string DescriptionHtml { get; }
    }
}
