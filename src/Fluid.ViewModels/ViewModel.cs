/*
 * Re-raises property change notifications when the localization service reports a language change.
 * Each instance subscribes to that event. It then either takes an explicit list of property names
 * or reads properties marked Localizable by reflection, once per concrete type, caching them in a
 * shared table. On each change it notifies every stored name.
 */
using Fluid.Common;
using Fluid.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fluid.ViewModels
{
    /// <summary>
    /// This is the base for all view models that are part of the MVVM pattern.
    /// </summary>
    public abstract class ViewModel : NotifyPropertyChangedBase, IViewModel
    {
        /// <summary>
        /// Uses the reflection path with no explicit names.
        /// </summary>
        protected ViewModel() : this(true)
        {
        }
        private static readonly Dictionary<Type, List<string>> s_localizableProperties = new Dictionary<Type, List<string>>();
        private static readonly object s_lock = new object();
        private readonly List<string> _propertiesToInvalidateOnCultureChange = new List<string>();

        protected ViewModel(bool loadPropertiesToInvalidateByReflection, params string[] propertiesToLoad)
        {
            SetupLanguageChangeHandler();

            if (loadPropertiesToInvalidateByReflection)
            {
                // The lock guards the shared table. The first instance of a type adds its entry
                // and fills it. Later instances only copy the cached list.
                lock (s_lock)
                {
                    var type = GetType();
                    if (!s_localizableProperties.ContainsKey(type))
                    {
                        s_localizableProperties.Add(type, new List<string>());
                        PopulateLocalizableProperties();
                    }
                    _propertiesToInvalidateOnCultureChange = s_localizableProperties[type].ToList();
                }
            }
            else
            {
                // Names are kept as given, so a duplicate is notified twice.
                _propertiesToInvalidateOnCultureChange.AddRange(propertiesToLoad);
            }
        }

        private void SetupLanguageChangeHandler()
        {
            // If resolving the service or subscribing throws, the exception is swallowed and this
            // instance never gets language notifications.
            try
            {
                ILocalization service = GlobalContainer.GetInstance<ILocalization>();
                this.SetWeakHandler<ViewModel>(delegate(EventHandler h)
                {
                    service.CurrentLanguageChanged += h;
                }, delegate(EventHandler h)
                {
                    service.CurrentLanguageChanged -= h;
                }, delegate(ViewModel s, EventArgs e)
                {
                    s.OnCurrentLanguageChanged();
                });
            }
            catch (Exception)
            {
            }
        }

        private void PopulateLocalizableProperties()
        {
            var type = GetType();
            foreach (var info in type.GetRuntimeProperties())
            {
                // Only properties carrying LocalizableAttribute are recorded, by name.
                if (info.HasAttribute<LocalizableAttribute>())
                {
                    s_localizableProperties[type].Add(info.Name);
                }
            }
        }

        private void OnCurrentLanguageChanged()
        {
            foreach (var item in _propertiesToInvalidateOnCultureChange)
            {
                OnPropertyChanged(item);
            }
        }
    }
}
