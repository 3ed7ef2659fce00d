/*
 * Checks that a ViewModel raises PropertyChanged for its localizable properties when the
 * Localization that GlobalContainer resolves switches language. Each view model records the
 * notified property names in its Log, and the asserts compare those logs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Fluid.Common;
using Fluid.Localization;
using Fluid.ViewModels;
using Xunit;

namespace Fluid.Tests
{
    public class TitleViewModel : ViewModel
    {
        public readonly List<string> Log = new List<string>();
        /// <summary>
        /// Built through the parameterless base constructor; the first test shows that a language
        /// switch then notifies only Title, the [Localizable] property, and never Other.
        /// </summary>
        public TitleViewModel() => PropertyChanged += (s, e) => Log.Add(e.PropertyName);
        /// <summary>
        /// Hands the base an explicit list of names, so ListedViewModel gets A and B notified
        /// instead of Title.
        /// </summary>
        protected TitleViewModel(params string[] names) : base(false, names) => PropertyChanged += (s, e) => Log.Add(e.PropertyName);
        [Localizable] public string Title => "title";
        public string Other => "other";
    }

    public class ListedViewModel : TitleViewModel
    {
        public ListedViewModel() : base("A", "B") { }
    }

    public class ViewModelTests
    {
        private static Localization.Localization Register()
        {
            var localization = new Localization.Localization();
            GlobalContainer.Initialize(t => t == typeof(ILocalization) ? localization : throw new InvalidOperationException(), null, null, null);
            return localization;
        }

        [Fact]
        public void Localizable_properties_notify_on_a_language_change()
        {
            var localization = Register();
            var reflected = new TitleViewModel();
            var listed = new ListedViewModel();
            var again = new TitleViewModel();
            localization.SwitchToLanguage(TestLanguage.De);
            Assert.Equal(new[] { "Title" }, reflected.Log);
            Assert.Equal(new[] { "A", "B" }, listed.Log);
            // A second TitleViewModel, built after the listed one, still gets just Title, so the
            // names ListedViewModel passes stay with ListedViewModel.
            Assert.Equal(new[] { "Title" }, again.Log);
        }

        [Fact]
        public void Without_a_localization_the_view_model_is_built_but_never_notified()
        {
            GlobalContainer.Initialize(t => throw new InvalidOperationException(), null, null, null);
            Assert.Empty(new TitleViewModel().Log);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference Abandoned() => new WeakReference(new TitleViewModel());

        [Fact]
        public void Localization_does_not_keep_view_models_alive()
        {
            var localization = Register();
            var weak = Abandoned();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(weak.IsAlive);
            // The switch runs after the collection, so the test also fails if switching throws
            // once the view model is gone.
            localization.SwitchToNextLanguage();
        }
    }
}
