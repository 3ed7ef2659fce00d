/*
 * Shows one item as a vertical stack of content blocks, with buttons to step to the previous or
 * next sibling item, open a map or a QR scanner, and play voice-over. OnStart sets which buttons
 * and toolbars show and reads the looping flag from the parent tour. SetActivityContent builds the
 * block stack and the background image. ClearActivityContent detaches the click handlers that the
 * Make* methods attached and then empties the layout, so it relies on BlocksStack from an earlier
 * SetActivityContent. Sibling moves start a new activity through RebuildHistoryAndStartActivity,
 * followed by a transition animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fluid.Common;
using Genetics.Attributes;
using JetBrains.Annotations;
using Renlavel.Android.Constants;
using Renlavel.Android.Fragments;
using Renlavel.Android.Parcels;
using Renlavel.Android.ViewModels;
using Renlavel.Android.ViewModels.Block;
using Renlavel.Android.Views;
using Cydanor.Media.ViewModels;
using Custom.Media.Common;
using ViewStates = Android.Views.ViewStates;

namespace Renlavel.Android.Activities.Base
{
	/// <summary>
	/// Item Activity
	/// </summary>
	/// <seealso cref="RenlavelActivity{TViewModel}" />
	public class ItemActivity<TViewModel> : RenlavelActivity<TViewModel>
		where TViewModel : ItemViewModel
	{
		/// <summary>
		/// Cached in OnStart so that OnStop knows whether a voice-over toolbar fragment was created
		/// and needs stopping.
		/// </summary>
		protected bool HasVoiceOver;
		[Splice(Resource.Id.itemActivity_voiceOverToolbarContainer)]
		[UsedImplicitly]
		protected FrameLayout VoiceOverToolbarContainer;
		/// <summary>
		/// Created in OnStart only when the item has voice-over; otherwise its container is set to
		/// Gone and this stays unset.
		/// </summary>
		protected VoiceOverToolbarFragment VoiceOverToolbarFragment;
		[Splice(Resource.Id.activity_item_map_circle_button)]
		[UsedImplicitly]
		protected ImageButton MapImageButton;
		[Splice(Resource.Id.activity_item_background_image)]
		[UsedImplicitly]
		protected CustomImageView BackgroundImage;
		[Splice(Resource.Id.itemActivity_previousItemButton)]
		[UsedImplicitly]
		protected ImageButton PreviousItemImageButton;
		[Splice(Resource.Id.itemActivity_nextItemButton)]
		[UsedImplicitly]
		protected Button NextButton;
        [Splice(Resource.Id.backButton)]
        [UsedImplicitly]
        protected ImageButton BackButton;
		/// <summary>
		/// Filled by SetActivityContent and walked again by ClearActivityContent to detach block
		/// handlers and clear each block's content.
		/// </summary>
		protected List<Block> BlocksStack;
        [Splice(Resource.Id.activity_item_scanner_circle_button)]
        [UsedImplicitly]
        protected ImageButton ScannerImageButton;
		[Splice(Resource.Id.activity_item_block_stack_linear_layout)]
		[UsedImplicitly]
		protected LinearLayout BlockStackLinearLayout;
		[Splice(Resource.Id.activity_item_block_stack_scroll_view)]
		[UsedImplicitly]
		protected ScrollView BlockStackScrollView;
		/// <summary>
		/// Read in OnStart from the parent tour's LoopTour. When true, Previous on the first item
		/// jumps to the last and Next on the last jumps to the first. When false, Next on the last
		/// item finishes the activity.
		/// </summary>
		private bool _loop;

		public ItemActivity() : base(Resource.Layout.activity_item) { }

		#region Activity life cycle

		protected override View OnCreateCustomActionBarView()
		{
			return LayoutInflater.Inflate(Resource.Layout.activity_item_actionbar, null);
		}

		protected override void OnStart()
		{
			base.OnStart();

			// The scanner button is made both unclickable and Invisible, so it keeps its layout
			// space but cannot be tapped.
			if (!Settings.ShowQRCode)
			{
				ScannerImageButton.Clickable = false;
				ScannerImageButton.Visibility = ViewStates.Invisible;
			}

			if (ViewModel != null)
			{
				if (ViewModel.Parent is TourViewModel parentTourViewModel)
				{
					// Any value other than "true" or "false", ignoring case, including null or
					// empty, leaves looping off.
					bool.TryParse(parentTourViewModel.LoopTour, out _loop);
				}

				// The map button shows when at least one sibling has a geolocation, with
				// DestinationViewModel siblings left out of that test.
				MapImageButton.Visibility = ViewModel.Siblings.Cast<ListableNodeViewModel>().Any(vm => vm.Geolocation != null && !(vm is DestinationViewModel))
					? ViewStates.Visible
					: ViewStates.Invisible;

				HasVoiceOver = ViewModel.HasVoiceOver;
				if (!HasVoiceOver)
				{
					VoiceOverToolbarContainer.Visibility = ViewStates.Gone;
				}
				else
				{
					VoiceOverToolbarFragment = new VoiceOverToolbarFragment { VoiceOver = ViewModel.VoiceOver };
					SetFragment(VoiceOverToolbarContainer, VoiceOverToolbarFragment);
				}

				// With 3 siblings both arrows show. With a single sibling both are Invisible,
				// since there is nowhere to move.
				var multipleItems = ViewModel.Siblings.Count() > 1;
				PreviousItemImageButton.Visibility = multipleItems ? ViewStates.Visible : ViewStates.Invisible;
				NextButton.Visibility = multipleItems ? ViewStates.Visible : ViewStates.Invisible;

				// Without looping, Previous is hidden on the first item. Next stays visible there,
				// because on the last item it finishes the activity instead.
				if (!_loop)
				{
					PreviousItemImageButton.Visibility = GetIndexOf(ViewModel) == 0 ? ViewStates.Invisible : ViewStates.Visible;
				}
			}
		}

		/// <summary>
		/// Stops the voice-over toolbar when the screen leaves view. The null-conditional covers
		/// the case where no fragment was made.
		/// </summary>
		protected override void OnStop()
		{
			base.OnStop();

			if (HasVoiceOver)
			{
				VoiceOverToolbarFragment?.Stop();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GC.Collect();
		}

		#endregion

		#region Listener

		/// <summary>
		/// Opens the gallery with the clicked gallery item's payload.
		/// </summary>
		private void GalleryBlock_GalleryItemClicked(object sender, IParcelable e)
		{
			var payload = e as GalleryActivityPayload;

			StartActivity<GalleryActivity, GalleryActivityPayload>(payload);
		}

		/// <summary>
		/// Only GalleryActivityPayload payloads open the gallery; any other click payload is
		/// ignored.
		/// </summary>
		private void MainMediaBlock_MediaClicked(object sender, IParcelable e)
		{
			var payload = e as GalleryActivityPayload;

			if (payload != null)
			{
				StartActivity<GalleryActivity, GalleryActivityPayload>(payload);
			}
		}

		[UsedImplicitly]
		[SpliceClick(Resource.Id.itemActivity_previousItemButton)]
		protected void PreviousItemImageButtonOnClick(object sender, EventArgs eventArgs)
		{
			if (IsFirstItem(ViewModel) && _loop)
			{
				// Moves backward from the first item to the last, with the right-side animation
				// used for backward moves.
				NavigateToLast(Resource.Animation.animation_fast_fade_in_from_right, Resource.Animation.animation_fast_fade_out_from_right);
			}
			else
			{
				NavigateToSibling(i => i - 1, Resource.Animation.animation_fast_fade_in_from_right,
					Resource.Animation.animation_fast_fade_out_from_right);
			}
		}

		[UsedImplicitly]
		[SpliceClick(Resource.Id.itemActivity_nextItemButton)]
		protected void NextItemImageButtonOnClick(object sender, EventArgs eventArgs)
		{
			if (IsLastItem(ViewModel))
			{
				if (_loop)
					NavigateToFirst(Resource.Animation.animation_fast_fade_in_from_left, Resource.Animation.animation_fast_fade_out_from_left);
				else
					Finish();
			}
			else
			{
				NavigateToSibling(i => i + 1, Resource.Animation.animation_fast_fade_in_from_left,
					Resource.Animation.animation_fast_fade_out_from_left);
			}
		}

        [UsedImplicitly]
		[SpliceClick(Resource.Id.activity_item_scanner_circle_button)]
		protected void ScannerImageButtonOnClick(object sender, EventArgs e)
		{
			ShowQrScanner();
		}

        [UsedImplicitly]
		[SpliceClick(Resource.Id.activity_item_map_circle_button)]
		protected void MapImageButtonOnClick(object sender, EventArgs eventArgs)
		{
			ShowMap();
		}

		[UsedImplicitly]
		[SpliceClick(Resource.Id.backButton)]
		protected void BackButtonOnClick(object sender, EventArgs eventArgs)
		{
			// Closes this item screen.
			Finish();
		}

		#endregion

		#region Overrides of RenlavelActivity

		/// <summary>
		/// Blocks are added to the linear layout in MakeBlockStack order. The background is set and
		/// the base content step runs only after the blocks are in place. The background step runs
		/// even when ViewModel is null.
		/// </summary>
		protected override void SetActivityContent()
		{
			if (ViewModel != null)
			{
				BlocksStack = MakeBlockStack();
				BlocksStack.ForEach(block =>
				{
					BlockStackLinearLayout.AddView(block);
					block.Visibility = ViewStates.Visible;
				});

				// Two spaces are appended to the title, so a title of "Next" becomes "Next  ".
				NextButton.Text = $"{ViewModel.NextButtonTitle}" + "  ";
			}
			SetBackgroundImage();
			base.SetActivityContent();
		}

		/// <summary>
		/// Detaches the handlers attached in MakeImplicitBlocks, MakeMediaBlock and
		/// MakeGalleryBlock so blocks stop calling back into this activity, then empties the layout
		/// and releases the background image.
		/// </summary>
		protected override void ClearActivityContent()
		{
			BlocksStack.ForEach(block =>
				{
					if (block is GalleryBlock)
					{
						block.BlockClicked -= GalleryBlock_GalleryItemClicked;
					}

					if (block is MediaBlock)
					{
						block.BlockClicked -= MainMediaBlock_MediaClicked;
					}

					block.ClearContent();
				}
			);

			BlockStackLinearLayout.RemoveAllViews();

			// The bitmap is cleared before the view is disposed.
			BackgroundImage?.SetImageBitmap(null);
			BackgroundImage?.Dispose();

			base.ClearActivityContent();
		}

		#endregion

		/// <summary>
		/// Sets the background image.
		/// </summary>
		protected void SetBackgroundImage()
		{
			// The fallback order is: the item's own Background, then the ancestor tour's
			// Background, then the ancestor client's ListBackground, then the client's Background.
			// If there is no tour ancestor, the search stops without trying the client. If no
			// image is found, the view is left unchanged.
			if (ViewModel != null && BackgroundImage != null)
			{
				if (ViewModel.Background != null)
				{
					BackgroundImage.SetImage(ViewModel.Background);
				}
				else
				{
					var tourVm = ViewModel.GetAncestor<TourViewModel>();

					if (tourVm == null)
						return;

					if (tourVm.Background != null)
						BackgroundImage.SetImage(tourVm.Background);
					else
					{
						var clientVm = ViewModel.GetAncestor<ClientViewModel>();
						if (clientVm == null)
							return;

						if (clientVm.ListBackground != null)
							BackgroundImage.SetImage(clientVm.ListBackground);
						else if (clientVm.Background != null)
							BackgroundImage.SetImage(clientVm.Background);
					}
				}
			}
		}

		/// <summary>
		/// Makes the block stack.
		/// </summary>
		protected List<Block> MakeBlockStack()
		{
			// The implicit blocks come first, then one per child node. For example, a video item
			// with a text child and a child of unknown type gives [VideoMediaBlock, title,
			// description, text], with the null for the unknown child dropped.
			var blocks = MakeImplicitBlocks();
			var blocksForNode = MakeBlocksForNode();
			blocks.AddRange(blocksForNode.Where(block => block != null));
			return blocks;
		}

		/// <summary>
		/// Makes the implicit blocks.
		/// </summary>
		protected virtual List<Block> MakeImplicitBlocks()
		{
			// Virtual, so subclasses can change the header blocks. The order is main media, then
			// title, then description.
			var blocks = new List<Block>();

			// Media
			if (ViewModel.IsMainMediaVideo)
			{
				var mediaBlock = new VideoMediaBlock(this);
				mediaBlock.BlockClicked += MainMediaBlock_MediaClicked;
				mediaBlock.SetContent(ViewModel);
				blocks.Add(mediaBlock);
			}
			else
			{
				var singleMediaBlock = new MediaBlock(this);
				singleMediaBlock.SetContent(ViewModel);
				singleMediaBlock.BlockClicked += MainMediaBlock_MediaClicked;
				blocks.Add(singleMediaBlock);
			}

			// Title
			var titleBlock = new TextBlock(this, Resources.GetInteger(Resource.Integer.text_block_text_size));
			titleBlock.SetContent(ViewModel.TitleHtml);

			// Description
			var descriptionBlock = new TextBlock(this, Resources.GetInteger(Resource.Integer.text_block_text_size));
			descriptionBlock.SetContent(ViewModel.DescriptionHtml);

			blocks.Add(titleBlock);
			blocks.Add(descriptionBlock);

			return blocks;
		}

		/// <summary>
		/// Makes the blocks for node.
		/// </summary>
		protected List<Block> MakeBlocksForNode()
		{
			var blocks = new List<Block>();

			// Adds one entry per child, in child order, matched on the node's Semantic. Entries
			// may be null: a media child that is not a MediaBlockViewModel, or an unknown type
			// under the default MakeBlocksForUnknownNode, gives null.
			foreach (var child in ViewModel.Children)
			{
				if (Equals(child.Node.Semantic, CustomNodeSemantic.TextBlock))
				{
					blocks.Add(MakeTextBlock(child));
				}
				else if (Equals(child.Node.Semantic, CustomNodeSemantic.MediaBlock))
				{
					blocks.Add(MakeMediaBlock(child));
				}
				else if (Equals(child.Node.Semantic, CustomNodeSemantic.GalleryBlock))
				{
					blocks.Add(MakeGalleryBlock(child));
				}
				else
				{
					// The base override returns null for unknown node types; MakeBlockStack
					// leaves such null entries out of the stack.
					blocks.Add(MakeBlocksForUnknownNode(child));
				}
			}

			return blocks;
		}


		/// <summary>
		/// Makes the media block.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		protected Block MakeMediaBlock(NodeViewModel viewModel)
		{
			// A view model of the wrong type yields null, which MakeBlockStack then drops. Child
			// media blocks get media_block_text_size, unlike the implicit media block.
			if (!(viewModel is MediaBlockViewModel mediaViewModel))
				return null;

			if (mediaViewModel.IsMainMediaVideo)
			{
				var mediaBlock = new VideoMediaBlock(this, Resources.GetInteger(Resource.Integer.media_block_text_size));
				mediaBlock.BlockClicked += MainMediaBlock_MediaClicked;
				mediaBlock.SetContent(mediaViewModel);
				return mediaBlock;
			}

			var singleMediaBlock = new MediaBlock(this, Resources.GetInteger(Resource.Integer.media_block_text_size));
			singleMediaBlock.SetContent(mediaViewModel);
			singleMediaBlock.BlockClicked += MainMediaBlock_MediaClicked;
			return singleMediaBlock;
		}

		/// <summary>
		/// Makes the text block.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		protected Block MakeTextBlock(NodeViewModel viewModel)
		{
			// A child that is not a TextBlockViewModel still produces an empty TextBlock rather
			// than null.
			var textBlockViewModel = viewModel as TextBlockViewModel;
			var textBlock = new TextBlock(this, Resources.GetInteger(Resource.Integer.text_block_text_size));

			if (textBlockViewModel != null)
			{
				textBlock.SetContent(textBlockViewModel.DescriptionHtml);
			}

			return textBlock;
		}

		/// <summary>
		/// Makes the gallery block.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		protected Block MakeGalleryBlock(NodeViewModel viewModel)
		{
			// As with text blocks, a mismatched view model still yields a GalleryBlock, with no
			// content but with the click handler wired.
			var galleryViewModel = viewModel as GalleryBlockViewModel;

			var galleryBlock = new GalleryBlock(this);

			if (galleryViewModel != null)
			{
				galleryBlock.SetContent(galleryViewModel.GalleryItems);
			}

			galleryBlock.BlockClicked += GalleryBlock_GalleryItemClicked;

			return galleryBlock;
		}

		[UsedImplicitly]
		protected virtual Block MakeBlocksForUnknownNode(NodeViewModel node) => null;

		/// <summary>
		/// Navigates to first.
		/// </summary>
		protected void NavigateToFirst(int enterAnim, int exitAnim)
		{
			// Does nothing with fewer than two siblings. OverridePendingTransition is called right
			// after starting the next activity, where Android expects it.
			var siblings = ViewModel.Siblings.ToList();

			if (siblings.Count <= 1)
				return;

			var target = siblings[0];

			RebuildHistoryAndStartActivity(target);
			OverridePendingTransition(enterAnim, exitAnim);
		}

		/// <summary>
		/// Navigates to last.
		/// </summary>
		protected void NavigateToLast(int enterAnim, int exitAnim)
		{
			var siblings = ViewModel.Siblings.ToList();

			if (siblings.Count <= 1)
				return;

			// The last index is the count minus one; with 4 siblings the target is index 3.
			var target = siblings[ViewModel.Siblings.Count() - 1];

			RebuildHistoryAndStartActivity(target);
			OverridePendingTransition(enterAnim, exitAnim);
		}

		/// <summary>
		/// Navigates to sibling.
		/// </summary>
		/// <param name="alterIndex">Maps the current index to the index of the sibling to open.</param>
		protected void NavigateToSibling(Func<int, int> alterIndex, int enterAnim, int exitAnim)
		{
			var siblings = ViewModel.Siblings.ToList();

			if (siblings.Count <= 1)
				return;

			var currentIndex = GetIndexOf(ViewModel);

			// alterIndex is i - 1 or i + 1 from the click handlers. The result goes through
			// WrapExclusively with the range 0 to siblings.Count before it is used as a list
			// index.
			var newIndex = alterIndex(currentIndex).WrapExclusively(0, siblings.Count);

			var target = siblings[newIndex];

			RebuildHistoryAndStartActivity(target);
			OverridePendingTransition(enterAnim, exitAnim);
		}

		/// <summary>
		/// Gets the index of the specified vm within its siblings.
		/// </summary>
		/// <param name="vm">The vm.</param>
		public int GetIndexOf(ItemViewModel vm)
		{
			// List.IndexOf returns -1 when vm is not among its own siblings.
			return vm.Siblings.ToList().IndexOf(vm);
		}

		/// <summary>
		/// Determines whether [is last item] [the specified vm].
		/// </summary>
		/// <param name="vm">The vm.</param>
		/// <returns>
		///   <c>true</c> if [is last item] [the specified vm]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsLastItem(ItemViewModel vm)
		{
			var siblings = vm.Siblings.ToList();
			// With 5 siblings and vm at index 4, 5 == 4 + 1 gives true. A vm not in the list gives
			// IndexOf -1, so this is true only for an empty list.
			return siblings.Count == siblings.IndexOf(vm) + 1;
		}

		/// <summary>
		/// Determines whether [is first item] [the specified vm].
		/// </summary>
		/// <param name="vm">The vm.</param>
		/// <returns>
		///   <c>true</c> if [is first item] [the specified vm]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsFirstItem(ItemViewModel vm)
		{
			var siblings = vm.Siblings.ToList();
			// This is false when vm is missing from the list, because IndexOf then returns -1.
			return siblings.IndexOf(vm) == 0;
		}

		private void ShowMap()
		{
			// Passes the current item view model to the map screen.
			StartActivity<MapActivity>(ViewModel);
		}
	}
}
