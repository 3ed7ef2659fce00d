/*
 * Wires up the app at startup: it creates the Unity container and exposes it through
 * GlobalContainer's delegates. It then swaps each media enum's values for the app's custom ones
 * and registers the services, and finally logs the version. The order matters: the enums must be
 * set before any registered service reads them. The registrations must be in place before the
 * first Resolve.
 */
using System;
using System.IO;
using Android.App;
using Custom.Media.Common;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Cydanor.Media.Provider;
using Fluid.Android;
using Fluid.Android.Helpers;
using Fluid.Common;
using Fluid.Localization;
using Fluid.Logging;
using Renlavel.Android.Loading;
using Renlavel.Android.Logic;
using Renlavel.Android.Logic.Loggers;
using Unity;
using Unity.Lifetime;
using Settings = Renlavel.Android.Constants.Settings;

namespace Renlavel.Android
{
    /// <summary>
    /// Builds the app's container, points GlobalContainer at it, registers the custom values of
    /// the media model and the services the app resolves.
    /// </summary>
    public class Bootstrapper
    {
        public IUnityContainer Start(string versionName)
        {
            // One container serves the whole app; the lambdas below all capture it.
            var container = new UnityContainer();
            // The extension is added before any registration, so it applies to every type the
            // container builds.
            container.AddExtension(new PropertyInjectionUnityContainerExtension());

            // The four delegates resolve one type, resolve all registrations, resolve with a
            // single dependency overridden, and build up an existing instance.
            GlobalContainer.Initialize(
                type => container.Resolve(type),
                type => container.ResolveAll(type),
                (type, dependencyType, dependency) => container.Resolve(type, new Unity.Resolution.DependencyOverride(dependencyType, dependency)),
                (type, instance) => container.BuildUp(type, instance));

            // Must run before anything reads All or TryFromId of these types, Localization included.
            ObjectEnum<Language>.Initialize<CustomLanguage>();
            // Each call swaps in a custom subclass for the corresponding value set; all of them
            // complete before Register runs.
            ObjectEnum<MediaFormat>.Initialize<CustomMediaFormat>();
            ObjectEnum<SettingChoice>.Initialize<CustomSettingChoice>();
            ObjectEnum<SettingSemantic>.Initialize<CustomSettingSemantic>();
            ObjectEnum<TextSemantic>.Initialize<CustomTextSemantic>();
            ObjectEnum<MediaSemantic>.Initialize<CustomMediaSemantic>();
            ObjectEnum<Feature>.Initialize<CustomFeature>();
            ObjectEnum<NodeSemantic>.Initialize<CustomNodeSemantic>();
            ObjectEnum<DomainSemantic>.Initialize<CustomDomainSemantic>();

            // Registration comes after the enums and before the first Resolve below.
            Register(container);

            // This first Resolve also creates the logger singleton, so later resolves get this
            // same instance.
            container.Resolve<ILogger>().InfoFormat("Starting version {0}", versionName);
            return container;
        }

        private static void Register(IUnityContainer container)
        {
            // The application context is used rather than an activity, so the singletons built
            // from it do not hold on to an activity.
            var context = Application.Context;
            var filesDir = context.FilesDir.AbsolutePath;
            // Built from the constants in Settings: server URL, API version and credentials.
            var serverInfo = new ServerInfo
            {
                ApiUrl = new Uri(Settings.ServerUrl),
                ApiVersion = Settings.ApiVersion,
                ApiUsername = Settings.ApiUsername,
                ApiPassword = Settings.ApiPassword
            };

            // ContainerControlledLifetimeManager makes each of these one instance per container,
            // created on first resolve.
            container.RegisterType<ILogger, AndroidLogger>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocalization, AndroidLocalization>(new ContainerControlledLifetimeManager());
            container.RegisterType<AppLogic>(new ContainerControlledLifetimeManager());
            container.RegisterType<IActivityMapper, ActivityMapper>(new ContainerControlledLifetimeManager());
            // A factory is used because BleScanManager needs the context passed in.
            container.RegisterFactory<BleScanManager>(c => new BleScanManager(context), new ContainerControlledLifetimeManager());

            container.RegisterType<IModelLoader, CustomModelLoader>(new ContainerControlledLifetimeManager());
            container.RegisterType<INodeViewModelFactory, CustomNodeViewModelFactory>(new ContainerControlledLifetimeManager());
            // The instance is registered as is, so every resolve returns this same object.
            container.RegisterInstance<IServerInfoProvider>(new ServerInfoProvider(true, serverInfo, null));
            // Resolves its two dependencies from the container and keeps its data in a Data folder
            // under the app's private files directory.
            container.RegisterFactory<Updater>(c => new Updater(c.Resolve<IServerInfoProvider>(), c.Resolve<IModelLoader>(),
                new DirectoryInfo(Path.Combine(filesDir, "Data"))), new ContainerControlledLifetimeManager());

            container.RegisterType<IMediaImporter, MediaImporter>(new ContainerControlledLifetimeManager());
            // Media files go to a Medias folder beside Data.
            container.RegisterInstance<IClientMediaManagerProvider>(new ClientMediaManagerProvider(new DirectoryInfo(Path.Combine(filesDir, "Medias"))));
            container.RegisterType<IFileDownloader, FileDownloader>(new ContainerControlledLifetimeManager());
            container.RegisterType<IHttpClientFactory, CookieHttpClientFactory>(new ContainerControlledLifetimeManager());
            // With no lifetime manager, each resolve runs this factory again, so the device type
            // is re-evaluated and a new BatchDownloader is built every time.
            container.RegisterFactory<BatchDownloader>(c => new BatchDownloader(CompatibilityHelper.IsRegular(context) ? DeviceType.Regular : DeviceType.Compact));
        }
    }
}
