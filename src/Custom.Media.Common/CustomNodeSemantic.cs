/*
 * Declares the node kinds of the media model and, in Initialize, wires what each kind may contain:
 * its child kinds, text fields, media slots, settings and features. Client sits at the top with
 * Tour and TourGroup under it. Tours hold Details, Destination and Question nodes, which in turn
 * hold text, media and gallery blocks. Question also registers QuestionOnPostCreate, which fills
 * default answer messages and adds an Answers node under each new question. The static fields are
 * built by their initializers before Initialize can run, so every semantic it configures already
 * exists.
 */
using Cydanor.Media.Models;

namespace Custom.Media.Common
{
    public class CustomNodeSemantic : NodeSemantic
    {
        /// <summary>
        /// Protected, so the only instances are the static fields below or ones built by
        /// subclasses; all four values go straight to NodeSemantic.
        /// </summary>
        protected CustomNodeSemantic(int id, string name, string displayName, string iconImageName)
            : base(id, name, displayName, iconImageName)
        {
        }

        /// <summary>
        /// The twelve ids cover 32 to 43 with none repeated, but they are not in declaration order,
        /// so the next free id cannot be read from the last field.
        /// </summary>
        public static readonly NodeSemantic Tour = new CustomNodeSemantic(32, "Tour", "Tour", "node-tour");
        public static readonly NodeSemantic TourGroup = new CustomNodeSemantic(37, "TourGroup", "Tour Group", "node-folder");
        public static readonly NodeSemantic Details = new CustomNodeSemantic(34, "Details", "Details", "node-item");
        public static readonly NodeSemantic Destination = new CustomNodeSemantic(36, "Destination", "Destination", "node-destination");

        public static readonly NodeSemantic Question = new CustomNodeSemantic(40, "Question", "Question", "node-question");
        /// <summary>
        /// This is the only kind marked not deletable. It is not in Question's child list and is
        /// instead added by QuestionOnPostCreate, so the container each new question gets is
        /// protected from deletion.
        /// </summary>
        public static readonly NodeSemantic QuestionAnswers = new CustomNodeSemantic(41, "QuestionAnswers", "Answers", "node-generic") { IsDeletable = false };
        public static readonly NodeSemantic QuestionGoodAnswer = new CustomNodeSemantic(42, "QuestionGoodAnswer", "Good Answer", "node-good-answer");
        public static readonly NodeSemantic QuestionBadAnswer = new CustomNodeSemantic(43, "QuestionBadAnswer", "Bad Answer", "node-bad-answer");

        public static readonly NodeSemantic TextBlock = new CustomNodeSemantic(33, "TextBlock", "Text Block", "node-textblock");
        public static readonly NodeSemantic MediaBlock = new CustomNodeSemantic(38, "MediaBlock", "Media Block", "node-mediablock");
        public static readonly NodeSemantic GalleryBlock = new CustomNodeSemantic(39, "GalleryBlock", "Gallery Block", "node-galleryblock");
        public static readonly NodeSemantic GalleryItem = new CustomNodeSemantic(35, "GalleryItem", "Gallery Item", "node-galleryitem");

        /// <summary>
        /// Configures the shared semantic objects in place, so each setting applies to every node
        /// of that kind; Client is configured first, then each kind down the tree.
        /// </summary>
        static void Initialize()
        {
            Client.Visibility = Visibility.Private;
            // Tours can sit directly under Client or inside a TourGroup, since Tour is TourGroup's
            // only child kind.
            Client.SetChildSemantics(new IChildSemantic[] { Tour, TourGroup });
            Client.AddTextSemantics(new[] { TextSemantic.Title, TextSemantic.Description, CustomTextSemantic.HeaderTitle, CustomTextSemantic.StartButtonTitle, CustomTextSemantic.PlanYourVisitDetails, CustomTextSemantic.IosAppId, CustomTextSemantic.AndroidPackageName, CustomTextSemantic.BeaconMajor, CustomTextSemantic.BeaconMinor });
            Client.SetMediaSemantics(new[] { MediaSemantic.Logo, CustomMediaSemantic.ExternalImage, CustomMediaSemantic.Background, CustomMediaSemantic.ListBackground });
            Client.DefaultMediaSemantic = MediaSemantic.Logo;
            Client.SetFeatures(Feature.Children, Feature.Texts, Feature.Geolocation, Feature.QRCode, Feature.Medias, CustomFeature.AboutUs, CustomFeature.Welcome, CustomFeature.FullList, CustomFeature.FullGroupedList);

            Tour.SetChildSemantics(new IChildSemantic[] { Details, Destination, Question });
            // Tour, Details and Question list the same five media slots with MainMedia as default;
            // Destination swaps MainMedia for DestinationImage.
            Tour.SetMediaSemantics(MediaSemantic.AutomaticVoiceOver, MediaSemantic.CustomVoiceOver, CustomMediaSemantic.MainMedia, CustomMediaSemantic.ExternalImage, CustomMediaSemantic.Background);
            Tour.DefaultMediaSemantic = CustomMediaSemantic.MainMedia;
            Tour.SetTextSemantics(new[] { TextSemantic.Title, TextSemantic.Description, CustomTextSemantic.HeaderTitle, CustomTextSemantic.NextButtonTitle, CustomTextSemantic.MainMediaCaption, CustomTextSemantic.BeaconMinor });
            // These three settings bring their own choices and defaults from
            // CustomSettingSemantic, and Tour is the only kind here given Feature.Settings.
            Tour.AddSettingSemantics(new[] { CustomSettingSemantic.MainMediaMode, CustomSettingSemantic.ShowStartTourButton, CustomSettingSemantic.LoopTour });
            Tour.SetFeatures(Feature.Children, Feature.Texts, Feature.Settings, Feature.VoiceOverGeneration, Feature.Medias, Feature.QRCode, Feature.Geolocation, CustomFeature.SmallDescription, CustomFeature.LargeList);

            TourGroup.SetChildSemantics(new IChildSemantic[] { Tour });
            TourGroup.SetMediaSemantics(CustomMediaSemantic.TourGroupRowImage);
            TourGroup.DefaultMediaSemantic = CustomMediaSemantic.TourGroupRowImage;
            TourGroup.SetTextSemantics(new[] { TextSemantic.Title, TextSemantic.Description });
            TourGroup.SetFeatures(Feature.Children, Feature.Texts, Feature.Medias);

            // Details, Destination and Question all accept the same three block kinds as children,
            // in the same order.
            Details.SetChildSemantics(new[] { TextBlock, GalleryBlock, MediaBlock });
            Details.SetMediaSemantics(MediaSemantic.AutomaticVoiceOver, MediaSemantic.CustomVoiceOver, CustomMediaSemantic.MainMedia, CustomMediaSemantic.ExternalImage, CustomMediaSemantic.Background);
            Details.DefaultMediaSemantic = CustomMediaSemantic.MainMedia;
            Details.SetTextSemantics(new[] { TextSemantic.Title, TextSemantic.Description, CustomTextSemantic.YouTubeVideoUrl, CustomTextSemantic.NextButtonTitle, CustomTextSemantic.MainMediaCaption, CustomTextSemantic.BeaconMinor });
            Details.SetFeatures(Feature.Children, Feature.Texts, Feature.VoiceOverGeneration, Feature.Medias, Feature.Geolocation, Feature.QRCode, CustomFeature.SmallDescription);

            Destination.SetChildSemantics(new[] { TextBlock, GalleryBlock, MediaBlock });
            Destination.SetFeatures(Feature.Children, Feature.Texts, Feature.Medias, Feature.VoiceOverGeneration, Feature.Geolocation, Feature.QRCode);
            Destination.SetMediaSemantics(MediaSemantic.AutomaticVoiceOver, MediaSemantic.CustomVoiceOver, CustomMediaSemantic.DestinationImage, CustomMediaSemantic.ExternalImage, CustomMediaSemantic.Background);
            Destination.DefaultMediaSemantic = CustomMediaSemantic.DestinationImage;
            Destination.SetTextSemantics(new[] { TextSemantic.Title, TextSemantic.Description, CustomTextSemantic.DestinationName, CustomTextSemantic.NextButtonTitle });

            Question.SetChildSemantics(new[] { TextBlock, GalleryBlock, MediaBlock });
            Question.DefaultMediaSemantic = CustomMediaSemantic.MainMedia;
            Question.SetFeatures(Feature.Children, Feature.Texts, Feature.VoiceOverGeneration, Feature.Medias, Feature.Geolocation, Feature.QRCode, CustomFeature.LargeMedia, CustomFeature.SmallDescription, CustomFeature.LargeGallery);
            Question.SetMediaSemantics(MediaSemantic.AutomaticVoiceOver, MediaSemantic.CustomVoiceOver, CustomMediaSemantic.MainMedia, CustomMediaSemantic.ExternalImage, CustomMediaSemantic.Background);
            Question.SetTextSemantics(new[] { TextSemantic.Title, TextSemantic.Description, CustomTextSemantic.MainMediaCaption, CustomTextSemantic.BadAnswerMessage, CustomTextSemantic.GoodAnswerMessage });
            // QuestionOnPostCreate is what adds the Answers container, since QuestionAnswers is
            // not in the child list above.
            Question.AddPostCreateAction(QuestionOnPostCreate);

            // The answers container only holds children, each a good or a bad answer that carries
            // nothing but a Title.
            QuestionAnswers.SetFeatures(Feature.Children);
            QuestionAnswers.SetChildSemantics(new IChildSemantic[] { QuestionGoodAnswer, QuestionBadAnswer });

            QuestionGoodAnswer.SetFeatures(Feature.Texts);
            QuestionGoodAnswer.SetTextSemantics(new[] { TextSemantic.Title });

            QuestionBadAnswer.SetFeatures(Feature.Texts);
            QuestionBadAnswer.SetTextSemantics(new[] { TextSemantic.Title });

            TextBlock.SetFeatures(Feature.Texts);
            TextBlock.SetTextSemantics(TextSemantic.Description);

            MediaBlock.SetFeatures(Feature.Medias, Feature.Texts);
            MediaBlock.SetMediaSemantics(CustomMediaSemantic.MainMedia);
            MediaBlock.DefaultMediaSemantic = CustomMediaSemantic.MainMedia;
            MediaBlock.SetTextSemantics(CustomTextSemantic.MainMediaCaption);

            // A gallery block has no texts or media of its own; its content lives in GalleryItem
            // children, each with one media slot plus a description and a video URL text.
            GalleryBlock.SetChildSemantics(new IChildSemantic[] { GalleryItem });
            GalleryBlock.SetFeatures(Feature.Children);

            GalleryItem.SetMediaSemantics(CustomMediaSemantic.GalleryItemMedia);
            GalleryItem.DefaultMediaSemantic = CustomMediaSemantic.GalleryItemMedia;
            GalleryItem.SetTextSemantics(new[] { CustomTextSemantic.GalleryItemDescription, CustomTextSemantic.YouTubeVideoUrl });
            GalleryItem.SetFeatures(Feature.Texts, Feature.Medias);
        }

        /// <summary>
        /// Gives each new question default feedback messages in English and French, then adds its
        /// Answers child; the messages are set on the node before that child is created.
        /// </summary>
        static void QuestionOnPostCreate(INodeInitializationContext context, Node node)
        {
            node.SetString(CustomTextSemantic.BadAnswerMessage, CustomLanguage.English, @"Wrong answer, try again.");
            node.SetString(CustomTextSemantic.BadAnswerMessage, CustomLanguage.French, @"Mauvaise réponse, essayez encore.");
            node.SetString(CustomTextSemantic.GoodAnswerMessage, CustomLanguage.English, @"Good answer!");
            node.SetString(CustomTextSemantic.GoodAnswerMessage, CustomLanguage.French, @"Bonne réponse!");

            // Passes the question node, the name Answers and the QuestionAnswers kind to the
            // repository; the new node can then hold good and bad answers as children.
            context.Repository.CreateNode(node, "Answers", QuestionAnswers);
        }
    }
}
