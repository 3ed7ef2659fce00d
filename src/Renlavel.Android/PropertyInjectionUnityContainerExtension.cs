/*
 * Adds the property-injection strategy to the container's Initialization build stage, giving it
 * this container to resolve properties from.
 */
using Unity;
using Unity.Builder;
using Unity.Extension;

namespace Renlavel.Android
{
	public class PropertyInjectionUnityContainerExtension : UnityContainerExtension
	{
		protected override void Initialize()
		{
			Context.Strategies.Add(new PropertyInjectionBuilderStrategy(Container), UnityBuildStage.Initialization);
		}
	}
}
