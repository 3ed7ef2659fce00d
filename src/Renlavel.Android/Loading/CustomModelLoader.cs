/*
 * Hands the base loader a CustomNodeViewModelFactory, which picks the view model type for each
 * node.
 */
using Cydanor.Media.Loading;
using Cydanor.Media.Models;

namespace Renlavel.Android.Loading
{
    public class CustomModelLoader : ModelLoader
    {
        public CustomModelLoader() : base(new CustomNodeViewModelFactory())
        {
        }
    }      
}
