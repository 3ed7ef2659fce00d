/*
 * Checks the node model: NodeData written to DataContract XML and read back, what a Node offers
 * from its semantic, how texts and medias fall back across languages, and how tags are kept as
 * relations. Data is built with the Env helpers and relies on the enum registrations and
 * Localization that Env sets up when the module loads. The language test switches the shared
 * current language and restores it before it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Custom.Media.Common;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Xunit;

namespace Cydanor.Media.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void NodeDataRoundTripsThroughDataContractXml()
        {
            var client = Env.Node(NodeSemantic.Client, title: "Venue");
            var tour = Env.Node(CustomNodeSemantic.Tour, client, 1.5f, Visibility.Discoverable);
            // The angle brackets and the ampersand must come back unchanged after escaping; only
            // the control character is expected to go.
            tour.Texts.Add(Env.Text(TextSemantic.Description, "<p>A & B\u0001</p>", CustomLanguage.French));
            tour.Medias.Add(Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, null, MediaFormat.Original, CustomMediaFormat.TopContentImageCompact));
            tour.Settings.Add(new SettingData { SettingSemanticId = CustomSettingSemantic.LoopTour.Id, Value = "true" });
            tour.Relations.Add(new RelationData { RelationSemanticId = RelationSemantic.Tag.Id, RelatedNodeId = client.Id });
            tour.FeaturesMask = Feature.MaskFromValues(new[] { Feature.Children, CustomFeature.Welcome });

            var xml = DataSerializationHelper.Serialize(Env.Venue(new List<NodeData> { client, tour }));
            // DataContractSerializer names the root after the type and puts it in the default
            // namespace built from the CLR namespace Cydanor.Media.Models, so moving or renaming
            // Data changes this XML.
            Assert.Contains("<Data xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://schemas.datacontract.org/2004/07/Cydanor.Media.Models\">", xml);
            var data = DataSerializationHelper.Deserialize<Data>(xml);

            Assert.Equal(client.Id, data.RootId);
            var back = data.Nodes[1];
            // One tuple compares id, parent and order at once; ParentId and Order are nullable and
            // must still be set after the round trip.
            Assert.Equal((tour.Id, client.Id, 1.5f), (back.Id, back.ParentId.Value, back.Order.Value));
            // Assert.Same: the semantic read back from its id must be the registered instance, not
            // a new object.
            Assert.Same(CustomNodeSemantic.Tour, back.Semantic);
            Assert.Same(Visibility.Discoverable, back.Visibility);
            Assert.False(back.IsVisible);
            // Empty lists are left out of the XML and read back as null (ModelLoader fills them in).
            Assert.Null(data.Nodes[0].Medias);
            Assert.Equal("Venue", data.Nodes[0].Texts.Single().Value);
            // Characters XML cannot hold are dropped on writing.
            Assert.Equal("<p>A & B</p>", back.GetString(TextSemantic.Description, CustomLanguage.French, false));
            // AvailableFormats is rebuilt from the mask that Env.Media built from the two formats.
            Assert.Equal(new MediaFormat[] { MediaFormat.Original, CustomMediaFormat.TopContentImageCompact }, back.Medias.Single().AvailableFormats);
            Assert.Same(CustomMediaSemantic.MainMedia, back.Medias.Single().MediaSemantic);
            Assert.Equal(("true", CustomSettingSemantic.LoopTour), (back.Settings.Single().Value, back.Settings.Single().SettingSemantic));
            Assert.Equal(client.Id, back.TagRelations.Single().RelatedNodeId);
            Assert.Equal(new Feature[] { Feature.Children, CustomFeature.Welcome }, back.Features);
        }

        [Fact]
        public void NodeOffersWhatItsSemanticAllows()
        {
            // The constructor takes the parent id, an implicit title, an explicit title and the
            // semantic, as the DisplayTitle checks below show.
            var client = new Node(null, "Venue", null, NodeSemantic.Client);
            var tour = new Node(client.Id, null, null, CustomNodeSemantic.Tour) { Parent = client };

            // Unlike Env.Node, which defaults to Public, a Node built directly is expected to
            // start Private and so not visible.
            Assert.Same(Visibility.Private, client.Visibility);
            Assert.False(client.IsVisible);
            Assert.Equal(new IChildSemantic[] { CustomNodeSemantic.Tour, CustomNodeSemantic.TourGroup }, client.ChildSemantics);
            Assert.Equal(new IChildSemantic[] { CustomNodeSemantic.Details, CustomNodeSemantic.Destination, CustomNodeSemantic.Question }, tour.ChildSemantics);
            Assert.Contains(CustomTextSemantic.NextButtonTitle, tour.TextSemantics);
            Assert.DoesNotContain(CustomTextSemantic.IosAppId, tour.TextSemantics);
            Assert.Equal(new[] { MediaSemantic.AutomaticVoiceOver, MediaSemantic.CustomVoiceOver, CustomMediaSemantic.MainMedia, CustomMediaSemantic.ExternalImage, CustomMediaSemantic.Background }, tour.MediaSemantics);
            Assert.Equal(new[] { CustomSettingSemantic.MainMediaMode, CustomSettingSemantic.ShowStartTourButton, CustomSettingSemantic.LoopTour }, tour.SettingSemantics);
            Assert.Empty(client.SettingSemantics);
            Assert.Equal(CustomMediaSemantic.MainMedia.Id, tour.DefaultMediaSemanticId);
            Assert.Equal(TextSemantic.Title.Id, tour.DefaultTitleSemanticId);

            // Removing a feature goes through RemovedFeatures, and both Features and FeaturesMask
            // reflect it.
            Assert.Contains(Feature.QRCode, tour.Features);
            tour.RemovedFeatures.Add(Feature.QRCode);
            Assert.DoesNotContain(Feature.QRCode, tour.Features);
            // ValuesFromMask yields features by id, so the expected list is sorted with OrderBy
            // before comparing.
            Assert.Equal(new[] { Feature.Children, Feature.Texts, Feature.Settings, Feature.VoiceOverGeneration, Feature.Medias, Feature.Geolocation, CustomFeature.SmallDescription, CustomFeature.LargeList }.OrderBy(f => f.Id),
                Feature.ValuesFromMask(tour.FeaturesMask));

            Assert.True(tour.IsDeletable);
            Assert.False(new Node(tour.Id, "Answers", null, CustomNodeSemantic.QuestionAnswers).IsDeletable);
            Assert.True(tour.IsManageable);

            Assert.Equal("Untitled Tour", tour.DisplayTitle);
            var named = new Node(null, "implicit", null, CustomNodeSemantic.Tour);
            named.SetString(TextSemantic.Title, CustomLanguage.English, "Old");
            // Setting the same semantic and language again replaces the text, so Texts stays at
            // one entry.
            named.SetString(TextSemantic.Title, CustomLanguage.English, "Main tour");
            Assert.Single(named.Texts);
            // A Title text wins over the implicit title passed to the constructor, and an explicit
            // constructor title wins over the implicit one.
            Assert.Equal("Main tour", named.DisplayTitle);
            Assert.Equal("explicit", new Node(null, "implicit", "explicit", CustomNodeSemantic.Tour).DisplayTitle);
        }

        [Fact]
        public void TextsAndMediasFallBackThroughLanguages()
        {
            var node = Env.Node(CustomNodeSemantic.Details);
            node.Texts.Add(Env.Text(TextSemantic.Title, "Hello", CustomLanguage.English));
            node.Texts.Add(Env.Text(TextSemantic.Title, "  ", CustomLanguage.French));
            node.Texts.Add(Env.Text(TextSemantic.Title, "Hallo", CustomLanguage.Deutsch));
            node.Texts.Add(Env.Text(TextSemantic.Description, "Neutral"));
            node.Texts.Add(Env.Text(TextSemantic.Description, "Beschreibung", CustomLanguage.Deutsch));
            var voice = Env.Media(MediaSemantic.AutomaticVoiceOver, MediaType.Audio, CustomLanguage.English);
            node.Medias.Add(voice);

            // No language given means the current language, still the default here.
            Assert.Equal("Hello", node.GetString(TextSemantic.Title));
            // A blank text counts as missing: French falls back to any language with a value.
            Assert.Equal("Hello", node.GetString(TextSemantic.Title, CustomLanguage.French));
            // Passing false turns off fallback, so the blank French title gives null.
            Assert.Null(node.GetString(TextSemantic.Title, CustomLanguage.French, false));
            // With no French description, the neutral one is expected rather than the German one.
            Assert.Equal("Neutral", node.GetString(TextSemantic.Description, CustomLanguage.French));
            Assert.Equal("Beschreibung", node.GetString(TextSemantic.Description, CustomLanguage.Deutsch));
            Assert.Null(node.GetString(TextSemantic.Subtitle));
            Assert.Null(node.GetMedia(MediaSemantic.AutomaticVoiceOver, CustomLanguage.French, false));
            // Medias follow the same fallback: the English voice-over answers a French request.
            Assert.Same(voice, node.GetMedia(MediaSemantic.AutomaticVoiceOver, CustomLanguage.French));
            Assert.Null(node.GetMedia(MediaSemantic.CustomVoiceOver));
            try
            {
                // The current language is static; the finally block restores it so later tests see
                // the default.
                Env.Localization.SwitchToLanguage(CustomLanguage.Deutsch);
                Assert.Equal("Hallo", node.GetString(TextSemantic.Title));
            }
            finally
            {
                Env.Localization.SwitchToDefaultLanguage();
            }
        }

        [Fact]
        public void TagsAndRelations()
        {
            var node = new Node(null, "N", null, NodeSemantic.Generic);
            var tag = new Node(null, "T", null, NodeSemantic.Tag);
            // Adding the same tag by node and then by id keeps a single relation.
            node.AddTag(tag);
            node.AddTag(tag.Id);
            Assert.Equal(new[] { tag.Id }, node.TagRelations.Select(r => r.RelatedNodeId.Value));

            var other = Guid.NewGuid();
            // SetTags replaces the old tags and drops the duplicate id.
            node.SetTags(new List<Guid> { other, other });
            Assert.Equal(new[] { other }, node.TagRelations.Select(r => r.RelatedNodeId.Value));

            node.InternalRelations.Add(new RelationMetadata(node) { RelationSemantic = RelationSemantic.Tag });
            Assert.Single(node.Relations);
            Assert.Single(node.GetRelations(MetadataSemantic.Relation));
            Assert.Contains(node.Metadatas, m => m is RelationMetadata);

            node.RemoveTag(other);
            Assert.Empty(node.TagRelations);
            // Removing a tag that is no longer there throws rather than doing nothing.
            Assert.Throws<InvalidOperationException>(() => node.RemoveTag(other));
        }
    }
}
