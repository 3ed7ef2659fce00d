/*
 * Loads node view models from an XML data file. DeserializeData reads the text, turns it into Data
 * through DataSerializationHelper, and keeps only the top-level nodes whose semantic the factory
 * can map. It gives each kept node empty lists in place of null ones, and then a new ModelBuilder
 * builds the result. Both public methods wrap any failure, including a missing file, in
 * ModelException with the original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Fluid.FileSystem;
using Fluid.FileSystem.Extensions;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
    public class ModelLoader : IModelLoader
    {
        public readonly INodeViewModelFactory NodeViewModelFactory;

        public ModelLoader(INodeViewModelFactory nodeViewModelFactory)
        {
            this.NodeViewModelFactory = nodeViewModelFactory;
        }

        public async Task<IEnumerable<NodeViewModel>> LoadClientListAsync(FileInfo dataFile)
        {
            try
            {
                var data = await DeserializeData(dataFile);
                var builder = new ModelBuilder(this.NodeViewModelFactory);

                return builder.BuildClientList(data.Nodes);
            }

            catch (Exception e)
            {
                throw new ModelException("Couldn't load client list from file " + dataFile.Directory, e);
            }
        }

        /// <summary>
        /// requiredModules, null by default, goes to BuildClient unchanged together with the file's
        /// RootId.
        /// </summary>
        public async Task<NodeViewModel> LoadClientAsync(FileInfo dataFile, List<Guid> requiredModules = null)
        {
            try
            {
                var data = await DeserializeData(dataFile);
                var builder = new ModelBuilder(this.NodeViewModelFactory);

                return builder.BuildClient(data.RootId, data.Nodes, requiredModules);
            }

            catch (Exception e)
            {
                throw new ModelException("Couldn't load client from file " + dataFile.Directory, e);
            }
        }

        private async Task<Data> DeserializeData(FileInfo file)
        {
            var dataFileContent = await file.ReadAllTextAsync();
            var data = DataSerializationHelper.Deserialize<Data>(dataFileContent);
            // DataContractSerializer leaves a member null when its element is missing, so a file
            // without a node list yields null here.
            if (data.Nodes == null)
            {
                data.Nodes = new List<NodeData>();
            }
            // Filtering and the null-list replacement below touch only these top-level nodes, not
            // their Children.
            data.Nodes = FilterNonRecognizedNodes(data.Nodes);
            foreach (var node in data.Nodes)
            {
                node.Texts = node.Texts ?? new List<TextData>();
                node.Medias = node.Medias ?? new List<MediaData>();
                node.Relations = node.Relations ?? new List<RelationData>();
                node.Settings = node.Settings ?? new List<SettingData>();
                node.Children = node.Children ?? new List<NodeData>();
            }
            return data;
        }

        private List<NodeData> FilterNonRecognizedNodes(List<NodeData> nodes)
        {
            var result = new List<NodeData>();
            
            nodes.ForEach(node =>
            {
                if (NodeViewModelFactory.TryGetType(node))
                {
                    result.Add(node);
                }
            });

            return result;
        }
    }
}
