/*
 * Holds the counts GetCleanUpInfoAsync reports after comparing the expected media ids with those
 * stored on disk.
 */
namespace Cydanor.Media.Provider
{
    public class CleanUpInfo
    {
        public int ExpectedMedias { get; set; }
        public int ValidMedias { get; set; }
        public int MissingMedias { get; set; }
        public int DanglingMedias { get; set; }
        public int ObsoleteRevisions { get; set; }
    }
}
