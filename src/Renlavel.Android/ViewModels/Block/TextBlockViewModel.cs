/*
 * Gives a text block node's description, turned from stored HTML into WebView markup by
 * HtmlHelper.StringHtmlToWebViewHtml.
 */
using Fluid.Android;
using Fluid.Localization;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Block
{
	public class TextBlockViewModel : RenlavelNodeViewModel, ITextBlockNodeViewModel
	{
		[Localizable]
		public virtual string DescriptionHtml => HtmlHelper.StringHtmlToWebViewHtml(Node.GetString(TextSemantic.Description));

		public TextBlockViewModel(NodeData node)
			: base(node)
		{
		}
	}
}
