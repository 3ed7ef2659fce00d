/*
 * Gives list rows a node's title, as a spanned string and as HTML, and a thumbnail task, plus an
 * IsCurrent flag that its user sets. The constructor injects the dependency properties, so
 * Localization, which Title reads, is set before use.
 */
using Android.Content;
using Android.Text;
using Fluid.Android;
using Renlavel.Android.Constants;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;
using System;
using System.Text;
using System.Threading.Tasks;
using Fluid.Android.Helpers;
using Fluid.Common;
using Fluid.Localization;
using Cydanor.Media.Loading;
using Unity;
using Custom.Media.Common;

namespace Renlavel.Android.ViewModels
{
    public class ListableNodeViewModel : RenlavelNodeViewModel, IListable
    {
        [Localizable]
        public virtual ISpanned Title
        {
            get
            {
                string title = Node.GetString(TextSemantic.Title, Localization.CurrentLanguage);
                return string.IsNullOrEmpty(title) ? null : title.FromHtmlCompat();
            }
        }

        [Localizable]
        public virtual string TitleHtml
        {
            get
            {
                // Unlike Title, this reads the title without passing Localization.CurrentLanguage.
                string title = Node.GetString(TextSemantic.Title);

                title = title?.TrimEnd('\r', '\n');

                if (!string.IsNullOrEmpty(title))
                {
                    return "<div style='margin:9px 0 0 0;padding:0px;font-size:18px;font-weight: bold;text-align:center;'>" + title + "</div>";
                }
                else
                {
                    return "<p></p>";
                }
            }
        }

        [Localizable]
        public virtual Task<Uri> ListViewThumbnail
        {
            get {
                    // An ExternalImage takes precedence over the node's default media; either one
                    // is fetched in the TableViewThumbnail format.
                    if (Node.GetMedia(CustomMediaSemantic.ExternalImage) != null)
                    {
                        return this.GetFileAsync(CustomMediaSemantic.ExternalImage, CustomMediaFormat.TableViewThumbnail); 
                    }

                    return this.GetFileAsync(Node.DefaultMediaSemantic, CustomMediaFormat.TableViewThumbnail);
            }
        }

        public bool IsCurrent { get; set; }

        public ListableNodeViewModel(NodeData node) : base(node)
        {
            // Fills the [Dependency] properties such as Localization; without this call, Title
            // would find Localization null.
            GlobalContainer.InjectProperties(this);
        }
    }
}
