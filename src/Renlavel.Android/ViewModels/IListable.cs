/*
 * What a list row shows: an asynchronously resolved thumbnail and a styled title.
 */
using System.Threading.Tasks;
using Android.Text;

namespace Renlavel.Android.ViewModels
{
    public interface IListable
    {
        Task<System.Uri> ListViewThumbnail{ get; }
        ISpanned Title { get; }
    }
}
