namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for a setting data.
    /// </summary>
    public interface ISettingData
    {
        /// <summary>
        /// Gets a local version of the value if exist, otherwise the value of the parent of its parent will return.
        /// </summary>
        string Value { get; }
        /// <summary>
        /// Gets Semantic Id.
        /// </summary>
        int SettingSemanticId { get; }
        /// <summary>
        /// Gets Semantic Name.
        /// </summary>
        string SettingSemanticName { get; }
    }
}
