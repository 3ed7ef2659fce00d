/*
 * Hosts the options screen: a portrait activity whose only content is an
 * OptionsPreferenceFragment, under a custom action bar with a back button. OnCreate lets the base
 * activity set up its layout, then binds this activity's attributed handlers with
 * Geneticist.Splice, then installs the fragment. OnDestroy releases the binding with
 * Geneticist.Sever, so Splice and Sever run as a pair over the activity's lifetime.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using JetBrains.Annotations;
using Renlavel.Android.Constants;
using Renlavel.Android.Fragments;
using Renlavel.Android.Helpers;
using Renlavel.Android.Logic;
using Renlavel.Android.Model.Dialog;
using Unity;
using Genetics;
using Genetics.Attributes;
using Cydanor.Media.ViewModels;
using Fluid.Localization;
using Fluid.Common;
using Android.Preferences;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class OptionsActivity : PreferenceActivity
    {

        /// <summary>
        /// The action bar is built from the layout that holds the back button that
        /// BackButtonOnClick handles.
        /// </summary>
        protected override View OnCreateCustomActionBarView()
        {
            return LayoutInflater.Inflate(Resource.Layout.TitleActionBarWithBackButtonLayout, null);
        }

        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Runs after base.OnCreate, so the base layout is already in place when the attributed
            // members are bound.
            Geneticist.Splice(this);
            SetPreferencesFragment(new OptionsPreferenceFragment());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Geneticist.Sever(this);
        }

        /// <summary>
        /// Wired to the back button through the SpliceClick attribute, not by any direct call in
        /// this class.
        /// </summary>
        [UsedImplicitly]
        [SpliceClick(Resource.Id.BackButton)]
        private void BackButtonOnClick(object sender, EventArgs eventArgs)
        {
            Finish();
        }
    }

}
