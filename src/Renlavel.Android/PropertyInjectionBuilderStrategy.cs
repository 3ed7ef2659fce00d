/*
 * Before Unity builds an object, fills each public property marked with DependencyAttribute by
 * resolving that property's type from the container, skipping types whose full name starts with
 * "Unity".
 */
using System.Reflection;
using Unity;
using Unity.Builder;
using Unity.Strategies;

namespace Renlavel.Android
{
	public class PropertyInjectionBuilderStrategy : BuilderStrategy
	{
		private readonly IUnityContainer _unityContainer;

		public PropertyInjectionBuilderStrategy(IUnityContainer unityContainer)
		{
			_unityContainer = unityContainer;
		}

		public override void PreBuildUp(ref BuilderContext builderContext)
		{
			if (builderContext.Type.FullName.StartsWith("Unity"))
				return;

			foreach (var p in builderContext.Type.GetProperties())
			{
				// Properties whose type the container has not registered are left unchanged rather
				// than resolved.
				if (p.GetCustomAttribute<DependencyAttribute>() != null && _unityContainer.IsRegistered(p.PropertyType))
				{
					p.SetValue(builderContext.Existing, _unityContainer.Resolve(p.PropertyType), null);
				}
			}
		}
	}
}
