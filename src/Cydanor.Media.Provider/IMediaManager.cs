/*
 * Contract for media storage keyed by id, revision and format id. It covers existence checks,
 * revision and format listings, sizes, and lookup of a format's file. It also covers importing
 * through an IImportSource, deleting medias or revisions, cloning a revision under another id, and
 * renaming a format file across all medias.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Cydanor.Media.Models;

namespace Cydanor.Media.Provider
{
    public interface IMediaManager
    {
        Task<IEnumerable<Guid>> GetAllMediaIdsAsync();
        bool MediaExists(Guid id);
        bool RevisionExists(Guid id, int revision);
        bool MediaFormatExists(Guid id, int? revision, MediaFormat mediaFormat);
        bool MediaFormatExists(Guid id, int? revision, int mediaFormatId);
        List<int> GetRevisions(Guid id);
        int GetLatestRevision(Guid id);
        List<int> GetMediaFormatIds(Guid id, int revision);
        long GetMediaFormatSize(Guid id, int? revision, int mediaFormatId);
        long GetMediaTotalSize(Guid id, int? revision);
        FileInfo GetFile(Guid id, int mediaFormatId);
        FileInfo Import(Guid id, int revision, int mediaFormatId, IImportSource importSource);
        Task<FileInfo> ImportAsync(Guid id, int revision, int mediaFormatId, IImportSource importSource);
        Task<bool> DeleteMediaAsync(Guid id);
        Task<bool> DeleteRevisionAsync(Guid id, int revision);
        Task CloneMediaAsync(Guid id, int revision, Guid newId, int newRevision);
        Task ClearAsync();
        Task<int> RenameFormatAsync(string previousName, string newName);
    }
}
