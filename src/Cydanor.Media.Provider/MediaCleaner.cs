/*
 * Compares the ids a caller expects with the media ids the manager finds on disk.
 * GetCleanUpInfoAsync only reports the differences as a CleanUpInfo. CleanUpAsync acts on them: it
 * deletes medias that aren't expected and cuts each expected media down to its highest revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydanor.Media.Provider
{
    public class MediaCleaner : IMediaCleaner
    {
        private readonly IMediaManager _mediaManager;

        public MediaCleaner(IMediaManager mediaManager)
        {
            _mediaManager = mediaManager;
        }

        public async Task<CleanUpInfo> GetCleanUpInfoAsync(List<Guid> expectedIds)
        {
            var currentMediaIds = (await _mediaManager.GetAllMediaIdsAsync()).ToList();
            // Sums revision folders across every stored media, including medias that aren't
            // expected.
            var currentRevisionCount = currentMediaIds.Select(id => _mediaManager.GetRevisions(id)).Sum(r => r.Count);
            var validMedias = expectedIds.Intersect(currentMediaIds).Count();
            var missingMedias = expectedIds.Count - validMedias;
            var danglingMedias = currentMediaIds.Count - validMedias;
            // Example: expected {A,B,C} and stored {B,C,D}, where B has 2 revisions and C and D
            // have one each. That gives 4 revisions, 2 valid, 1 missing, 1 dangling and 4 - 2 = 2
            // obsolete. Intersect drops duplicate ids, but ExpectedMedias and MissingMedias still
            // count them.
            var obsoleteRevisions = currentRevisionCount - validMedias;

            return new CleanUpInfo
            {
                ExpectedMedias = expectedIds.Count,
                ValidMedias = validMedias,
                MissingMedias = missingMedias,
                DanglingMedias = danglingMedias,
                ObsoleteRevisions = obsoleteRevisions
            };
        }

        public async Task CleanUpAsync(List<Guid> expectedIds, bool isForced = false)
        {
            // Delete all medias not expected
            var mediaIds = (await _mediaManager.GetAllMediaIdsAsync()).ToList();
            var danglingIds = mediaIds.Except(expectedIds);
            foreach (var danglingId in danglingIds)
                await _mediaManager.DeleteMediaAsync(danglingId);

            // Keep only latest media revisions
            var expectedMediaIds = mediaIds.Intersect(expectedIds);
            foreach (var mediaId in expectedMediaIds)
            {
                var revisions = _mediaManager.GetRevisions(mediaId);
                if (revisions.Any())
                {
                    // GetRevisions sorts ascending, so leaving out the last element keeps the
                    // highest revision. For example, revisions [1, 3, 4] lead to deleting 1 and 3.
                    revisions = revisions.Take(revisions.Count - 1).ToList();
                    foreach (var revision in revisions)
                        await _mediaManager.DeleteRevisionAsync(mediaId, revision);
                }
            }
        }
    }
}
