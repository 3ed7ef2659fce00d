using System;
using System.Collections.Generic;
using System.Linq;
using Custom.Media.Common;
using Cydanor.Media.Models;
using Fluid.Localization;
using Xunit;

namespace Cydanor.Media.Tests
{
    public class CustomTests
    {
        [Fact]
        public void CustomKindsTextsSettingsAndLanguagesAreRegistered()
        {
            // Assert.Same checks that each lookup returns the registered instance itself, whether
            // found by id or by name, not merely an equal one.
            Assert.Same(CustomNodeSemantic.Tour, NodeSemantic.FromId(32));
            Assert.Same(CustomNodeSemantic.GalleryItem, NodeSemantic.TryFromId(35));
            Assert.Same(NodeSemantic.Client, NodeSemantic.FromName("Client"));
            // An id with no registered kind gives null from TryFromId.
            Assert.Null(NodeSemantic.TryFromId(63));
            Assert.Same(CustomFeature.Welcome, Feature.FromId(62));
            Assert.Same(CustomTextSemantic.BeaconMinor, TextSemantic.FromName("BeaconMinor"));
            Assert.Same(CustomSettingSemantic.LoopTour, SettingSemantic.FromId(34));
            Assert.Same(CustomSettingChoice.ShowMap, SettingChoice.FromId(33));
            // Setting defaults are strings, so the boolean default is compared as the text
            // "false".
            Assert.Equal("false", CustomSettingSemantic.LoopTour.DefaultValue);
            // The choices are compared in order, so their order is part of what is checked.
            Assert.Equal(new[] { "media", "map" }, CustomSettingSemantic.MainMediaMode.Choices.Select(c => c.Value));

            Assert.Equal(TextFormat.Html, TextSemantic.Description.Format);
            Assert.True(TextSemantic.Description.IsVoiceOverGenerationEnabled && TextSemantic.Description.IsLong && TextSemantic.Description.AllowHyperlinks);
            Assert.Equal(TextFormat.Plain, TextSemantic.Title.Format);
            Assert.Equal(175, CustomTextSemantic.GalleryItemDescription.MaxLength);

            // The order of the languages is checked too: English is listed first and is the
            // default.
            Assert.Equal(new[] { "en", "fr", "de" }, Env.Localization.Languages.Select(l => l.TwoLetterIsoName));
            Assert.Same(CustomLanguage.French, Language.FromTwoLetterIsoName("fr"));
            Assert.Same(CustomLanguage.English, Env.Localization.DefaultLanguage);
        }

        [Fact]
        public void CustomMediaFormatsAndSemantics()
        {
            Assert.Same(CustomMediaFormat.LogoRegular, MediaFormat.FromId(49));
            // A deprecated id still resolves. It gives a DeprecatedMediaFormat that names its
            // replacement and the device class it was for.
            var deprecated = Assert.IsType<DeprecatedMediaFormat>(MediaFormat.FromId(39));
            Assert.Same(CustomMediaFormat.ZoomableFullscreenImageRegular, deprecated.NewFormat);
            Assert.Same(DeviceType.Regular, deprecated.DeviceType);

            // Worked example: Original, Video1080pHq and TourGroupRowImage set bits 0, 38 and 52.
            // Bit 52 has to fit, so the mask cannot be 32 bits wide. IdsFromMask gives the ids in
            // ascending order.
            var mask = MediaFormat.MaskFromValues(new MediaFormat[] { MediaFormat.Original, CustomMediaFormat.Video1080pHq, CustomMediaFormat.TourGroupRowImage });
            Assert.Equal(new[] { 0, 38, 52 }, MediaFormat.IdsFromMask(mask));
            Assert.True(CustomMediaFormat.TourGroupRowImage.GetBitFromMask(mask));
            Assert.False(CustomMediaFormat.LogoCompact.GetBitFromMask(mask));

            var video = CustomMediaFormat.Video720pHq;
            Assert.Equal((ContentType.VideoMp4, 720, ResizeDirection.Input), (video.TargetContentType, video.Resolution.Height, video.ResizeDirection));
            Assert.Equal(new[] { MediaType.Video }, video.MediaTypes);
            Assert.Equal((1080, 675, ResizeMode.OutBox), (CustomMediaFormat.TopContentImageCompact.Width, CustomMediaFormat.TopContentImageCompact.Height, CustomMediaFormat.TopContentImageCompact.ResizeMode));

            Assert.Equal(new[] { MediaFormat.Original }, MediaSemantic.CustomVoiceOver.Formats);
            Assert.Equal(new[] { MediaType.Audio }, MediaSemantic.CustomVoiceOver.AllowedMediaTypes);
            // Format lists are compared in order, so reordering a semantic's formats breaks these
            // asserts.
            Assert.Equal(new MediaFormat[] { MediaFormat.Original, MediaFormat.Thumb32x32, CustomMediaFormat.LogoCompact, CustomMediaFormat.LogoRegular, CustomMediaFormat.TableViewThumbnail }, MediaSemantic.Logo.Formats);
            // The destination image drops the 32x32 thumbnail of the base formats.
            Assert.Equal(new MediaFormat[] { MediaFormat.Original, CustomMediaFormat.TopContentImageCompact, CustomMediaFormat.TopContentImageRegular, CustomMediaFormat.ZoomableFullscreenImageCompact, CustomMediaFormat.ZoomableFullscreenImageRegular },
                CustomMediaSemantic.DestinationImage.Formats);
            Assert.True(CustomMediaSemantic.Background.AdminOnly);
            // Each device class finds one background format of its own.
            foreach (var (device, format) in new[] { (DeviceType.Compact, CustomMediaFormat.BackgroundCompact), (DeviceType.Regular, CustomMediaFormat.BackgroundRegular) })
                Assert.Equal(new MediaFormat[] { format }, CustomMediaSemantic.Background.Formats.Where(f => f.DeviceType.Equals(device)));
        }

        [Fact]
        public void NewQuestionGetsFeedbackTextsAndOneAnswersNode()
        {
            // Records every node that the post-create actions create, so the test can find the
            // Answers node.
            var repository = new Repository();
            var question = new Node(null, "Q", null, CustomNodeSemantic.Question);
            // The node is built with new rather than through a repository, so the question's
            // post-create actions are run here by hand.
            foreach (var action in CustomNodeSemantic.Question.PostCreateActions)
                action(new NodeInitializationContext(repository), question);

            Assert.Equal("Mauvaise réponse, essayez encore.", question.GetString(CustomTextSemantic.BadAnswerMessage, CustomLanguage.French, false));
            Assert.Equal("Good answer!", question.GetString(CustomTextSemantic.GoodAnswerMessage, CustomLanguage.English, false));
            // German has no default feedback text. With fallback off (false) it gives null, not
            // another language's text.
            Assert.Null(question.GetString(CustomTextSemantic.GoodAnswerMessage, CustomLanguage.Deutsch, false));
            var answers = repository.Created.Single();
            Assert.Equal(("Answers", question.Id), (answers.Name, answers.ParentId.Value));
            Assert.Equal(new IChildSemantic[] { CustomNodeSemantic.QuestionGoodAnswer, CustomNodeSemantic.QuestionBadAnswer }, answers.ChildSemantics);
        }

        /// <summary>
        /// Only the NodeSemantic overload is used by the question's actions. The other overload
        /// throws, and preCreate and postCreate are ignored.
        /// </summary>
        private class Repository : IPortableRepository
        {
            public readonly List<Node> Created = new List<Node>();

            public Node CreateNode(Node parent, string implicitName, NodeSemantic nodeSemantic, Guid? nodeId = null,
                Action<INodeInitializationContext, Node> preCreate = null, Action<INodeInitializationContext, Node> postCreate = null)
            {
                // parent.Id is read without a check, so a null parent throws. Only the child's
                // Parent link is set.
                var node = new Node(parent.Id, implicitName, null, nodeSemantic, null, nodeId) { Parent = parent };
                Created.Add(node);
                return node;
            }

            public Node CreateNode(Node parent, string implicitName, DomainSemantic domainSemantic, Guid? nodeId = null,
                Action<INodeInitializationContext, Node> preCreate = null, Action<INodeInitializationContext, Node> postCreate = null)
                => throw new NotSupportedException();
        }
    }
}
