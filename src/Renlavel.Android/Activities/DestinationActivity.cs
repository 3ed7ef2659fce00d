/*
 * Destination page: the generic item layout plus a text block showing the destination's name.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Genetics;
using Renlavel.Android.Activities.Base;
using Renlavel.Android.ViewModels;
using Renlavel.Android.Views;

namespace Renlavel.Android.Activities
{
    /// <summary>
    /// Fixed to portrait; the title comes from the action bar rather than the activity label.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DestinationActivity : ItemActivity<DestinationViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Called after base.OnCreate, so the base setup has run first.
            Geneticist.Splice(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Paired with the Splice in OnCreate and called after base teardown.
            Geneticist.Sever(this);
        }

        /// <summary>
        /// The destination's name follows the title and description.
        /// </summary>
        protected override List<Block> MakeImplicitBlocks()
        {
            // Builds on the base list, so the base blocks keep their order and the name block is
            // appended last.
            var blocks = base.MakeImplicitBlocks();

            // The text size is read from an integer resource rather than a literal.
            var nameBlock = new TextBlock(this, Resources.GetInteger(Resource.Integer.text_block_text_size));
            nameBlock.SetContent(ViewModel.DestinationNameHtml);
            blocks.Add(nameBlock);

            return blocks;
        }
    }
}
