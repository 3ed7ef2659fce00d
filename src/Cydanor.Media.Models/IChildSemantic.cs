namespace Cydanor.Media.Models
{
    /// <summary>
    /// A node or domain semantic that may be created below a node.
    /// </summary>
    public interface IChildSemantic
    {
    }
}
