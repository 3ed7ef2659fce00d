using Fluid.Localization;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// A metadata that belongs to one language (Neutral for all).
    /// </summary>
    public interface ILocalizedMetadata : IMetadata
    {
        Language Language { get; }
    }
}
