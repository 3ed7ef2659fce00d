/*
 * Declares loading a list of client nodes, or one client given a list of required module ids, from
 * a data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
    public interface IModelLoader
    {
        Task<IEnumerable<NodeViewModel>> LoadClientListAsync(FileInfo dataFile);

        Task<NodeViewModel> LoadClientAsync(FileInfo dataFile, List<Guid> requiredModules);
    }
}
