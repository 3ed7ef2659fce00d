/*
 * Reports on, and removes, stored medias and revisions that don't match a list of expected ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydanor.Media.Provider
{
    public interface IMediaCleaner
    {
        Task<CleanUpInfo> GetCleanUpInfoAsync(List<Guid> expectedIds);
        Task CleanUpAsync(List<Guid> expectedIds, bool isForced = false);
    }
}
