/*
 * Subclasses DomainSemantic; its protected constructor forwards id, names and parent, passing null
 * as the last base argument.
 */
namespace Custom.Media.Common
{
	using Cydanor.Media.Models;
		using Fluid.Common;

	public class CustomDomainSemantic : DomainSemantic
	{		
		static void Initialize()
		{
		}

		protected CustomDomainSemantic(int id, string name, string displayName, NodeSemantic derivedFrom) : base(id, name, displayName, derivedFrom, null)
		{
		}
	}
}
