/*
 * Holds a styled ISpanned title for a list section header.
 */
using Android.Text;

namespace Renlavel.Android.Model
{
    public struct SectionHeader
    {
        public ISpanned Title { get; set; }
    }
}
