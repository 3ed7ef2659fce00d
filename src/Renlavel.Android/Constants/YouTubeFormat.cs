/*
 * Thumbnail sizes for YouTube URLs; list child rows request Small.
 */
namespace Renlavel.Android.Constants
{
    public enum YouTubeFormat
    {
        Large,
        Small
    }
}
