/*
 * Tests the node view-model tree: walks with and without hidden nodes, ancestor lookups, text
 * inheritance, media gathering, multilingual detection and reading time spans from texts. The
 * constructor builds a four-node tree with a private folder. Since xUnit makes a new instance per
 * test, each test starts from that tree unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Custom.Media.Common;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;
using Xunit;

namespace Cydanor.Media.Tests
{
    public class ViewModelsTests
    {
        // root (folder) -> a, b (private folder); a -> a1 (tag); b -> b1
        private readonly FolderViewModel _root = new FolderViewModel(Env.Node(NodeSemantic.Folder));
        private readonly NodeViewModel _a, _a1, _b, _b1;

        public ViewModelsTests()
        {
            _a = Add(_root, new NodeViewModel(Env.Node(NodeSemantic.Generic)));
            _b = Add(_root, new FolderViewModel(Env.Node(NodeSemantic.Folder, visibility: Visibility.Private)));
            _a1 = Add(_a, new TagViewModel(Env.Node(NodeSemantic.Tag)));
            _b1 = Add(_b, new NodeViewModel(Env.Node(NodeSemantic.Generic)));
        }

        /// <summary>
        /// Links the child at both levels, the view model and its node, and adds it to AllChildren,
        /// which unlike Children includes hidden nodes.
        /// </summary>
        private static NodeViewModel Add(NodeViewModel parent, NodeViewModel child)
        {
            child.Parent = parent;
            child.Node.Parent = parent.Node;
            parent.AllChildren.Add(child);
            return child;
        }

        [Fact]
        public void TreeWalksWithVisibilityFilter()
        {
            // Children leaves out the private folder _b, while AllChildren keeps it.
            Assert.Equal(new[] { _a }, _root.Children);
            Assert.Equal(new[] { _a, _b }, _root.AllChildren);
            // Siblings are filtered too, so _b sees only _a; the root has no parent and so no
            // siblings.
            Assert.Equal(new[] { _a }, _b.Siblings);
            Assert.Empty(_root.Siblings);

            // Descendants come level by level: both children first, then the grandchildren.
            Assert.Equal(new[] { _a, _b, _a1, _b1 }, _root.AllDescendants);
            // A hidden node is left out, but what lies below it is still searched.
            Assert.Equal(new[] { _a, _a1, _b1 }, _root.GetDescendants(excludeInvisible: true));
            Assert.Equal(new[] { _a1 }, _root.GetDescendants<TagViewModel>());
            // The predicate keeps the root itself out of the folder list.
            Assert.Equal(new[] { _b }, _root.GetDescendants<FolderViewModel>(predicate: f => f != _root));
            Assert.Same(_b1, _root.GetDescendant(_b1.Node.Id));
            // Lookups only search below the node they start from.
            Assert.Null(_a.GetDescendant(_b1.Node.Id));
            Assert.Same(_root, _root.GetDescendantIncludingSelf(_root.Node.Id));
            Assert.Null(_a.GetDescendantIncludingSelf(_b1.Node.Id));
            Assert.Same(_root, _root.GetDescendantsIncludingSelf().Last());

            Assert.Same(_b, _b1.GetAncestor<FolderViewModel>());
            Assert.Null(_a1.GetAncestor<TagViewModel>());
            // GetAncestorsUpTo lists from the top down and stops at the first ancestor of the
            // type, including it; with no such ancestor, as for TagViewModel, it runs up to the
            // root.
            Assert.Equal(new[] { _b }, _b1.GetAncestorsUpTo<FolderViewModel>());
            Assert.Equal(new NodeViewModel[] { _root, _a }, _a1.GetAncestorsUpTo<FolderViewModel>());
            Assert.Equal(new NodeViewModel[] { _root, _a }, _a1.GetAncestorsUpTo<TagViewModel>());
        }

        [Fact]
        public void TextsInheritFromTheParentOnlyWhenTheirSemanticSaysSo()
        {
            _a.Node.Texts.Add(Env.Text(CustomTextSemantic.HeaderTitle, "Header"));
            _a.Node.Texts.Add(Env.Text(TextSemantic.Description, "Description"));
            // IsInheritable is static and shared, so the finally block resets it for the other
            // tests.
            CustomTextSemantic.HeaderTitle.IsInheritable = true;
            try
            {
                Assert.Equal("Header", _a1.GetLocalizedTextWithInheritanceIfApplicable(CustomTextSemantic.HeaderTitle));
                // Description is not inheritable, so _a1 gets null instead of its parent's value.
                Assert.Null(_a1.GetLocalizedTextWithInheritanceIfApplicable(TextSemantic.Description));
                Assert.Equal("Header", _a.GetLocalizedTextWithInheritanceIfApplicable(CustomTextSemantic.HeaderTitle));
            }
            finally
            {
                CustomTextSemantic.HeaderTitle.IsInheritable = false;
            }
        }

        [Fact]
        public void MediasOfDescendantsByTypeAndLanguage()
        {
            var english = Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, CustomLanguage.English);
            var neutral = Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image);
            _a.Node.Medias.Add(english);
            _a.Node.Medias.Add(Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, CustomLanguage.French));
            _a.Node.Medias.Add(Env.Media(MediaSemantic.CustomVoiceOver, MediaType.Audio));
            _b1.Node.Medias.Add(neutral);
            _root.Node.Medias.Add(Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image));

            // Only descendants count, so the root's own image is left out; _a gives one image, the
            // English over the French, its audio media is skipped by type, and _b1 under the
            // private folder still gives its neutral image.
            Assert.Equal(new[] { english, neutral }, _root.GetAllMedias<NodeViewModel>(MediaType.Image));
            // With fallback off, only _a's English image is expected.
            Assert.Equal(new[] { english }, new[] { _a }.GetMedias(MediaType.Image, fallback: false));
        }

        [Fact]
        public void MultilingualWhenTextsOrMediasHaveTwoLanguages()
        {
            var node = _a.Node;
            node.Texts.Add(Env.Text(TextSemantic.Title, "Neutral"));
            node.Texts.Add(Env.Text(TextSemantic.Title, "Hello", CustomLanguage.English));
            node.Texts.Add(Env.Text(TextSemantic.Title, null, CustomLanguage.French));
            // The neutral text and the null French text are not expected to count as languages,
            // leaving just English.
            Assert.False(_a.IsMultilingual);

            node.Medias.Add(Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, CustomLanguage.French));
            node.Medias.Add(Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, CustomLanguage.Deutsch));
            // The French and German images add two more languages.
            Assert.True(_a.IsMultilingual);
        }

        [Fact]
        public void TimeSpansReadSecondsOrHoursMinutesAndSeconds()
        {
            _a.Node.Texts.Add(Env.Text(TextSemantic.Subtitle, " 90.5 "));
            // Lines are read one by one and blank ones skipped: 1:30:15 is 3600 + 1800 + 15 = 5415
            // seconds.
            _a.Node.Texts.Add(Env.Text(TextSemantic.Description, "10\n\n1:30:15\r\n"));
            _b.Node.Texts.Add(Env.Text(TextSemantic.Subtitle, "soon"));
            _b.Node.Texts.Add(Env.Text(TextSemantic.Description, "1,5"));

            // Surrounding spaces are trimmed before reading 90.5 seconds.
            Assert.Equal(TimeSpan.FromSeconds(90.5), _a.GetTimeSpan(TextSemantic.Subtitle));
            Assert.Equal(new List<TimeSpan> { TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5415) }, _a.GetTimeSpans(TextSemantic.Description));
            Assert.Null(_a.GetOptionalTimeSpan(TextSemantic.Title));
            Assert.Null(_a.GetTimeSpans(TextSemantic.Title));
            // Assert.Throws needs the exact type, so a missing text must throw a plain Exception,
            // while GetOptionalTimeSpan and GetTimeSpans return null.
            Assert.Throws<Exception>(() => _a.GetTimeSpan(TextSemantic.Title));
            Assert.Throws<FormatException>(() => _b.GetTimeSpan(TextSemantic.Subtitle));
            // A decimal comma is no thousands separator: "1,5" is not 15 seconds.
            Assert.Throws<FormatException>(() => _b.GetTimeSpans(TextSemantic.Description));
        }
    }
}
