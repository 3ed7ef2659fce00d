using Renlavel.Android.ViewModels;
using Renlavel.Android.ViewModels.Question;
using Renlavel.Android.ViewModels.Block;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Custom.Media.Common;

namespace Renlavel.Android.Loading
{
    /// <summary>
    /// Each node semantic maps to one view model type. The custom semantic values are cast into
    /// NodeSemantic, so their numbers must not clash with the built-in ones such as Client.
    /// </summary>
    public class CustomNodeViewModelFactory : NodeViewModelFactory
    {
        public CustomNodeViewModelFactory()
        {
            this.Map<ClientViewModel>(NodeSemantic.Client);
            this.Map<TourGroupViewModel>((NodeSemantic)CustomNodeSemantic.TourGroup);
            this.Map<TourViewModel>((NodeSemantic)CustomNodeSemantic.Tour);
            this.Map<ItemViewModel>((NodeSemantic)CustomNodeSemantic.Details);
            this.Map<DestinationViewModel>((NodeSemantic)CustomNodeSemantic.Destination);
            this.Map<QuestionViewModel>((NodeSemantic)CustomNodeSemantic.Question);
            this.Map<QuestionAnswersViewModel>((NodeSemantic)CustomNodeSemantic.QuestionAnswers);
            this.Map<QuestionBadAnswerViewModel> ((NodeSemantic)CustomNodeSemantic.QuestionBadAnswer);
            this.Map<QuestionGoodAnswerViewModel>((NodeSemantic)CustomNodeSemantic.QuestionGoodAnswer);
            this.Map<GalleryBlockViewModel>((NodeSemantic)CustomNodeSemantic.GalleryBlock);
            this.Map<TextBlockViewModel>((NodeSemantic)CustomNodeSemantic.TextBlock);
            this.Map<MediaBlockViewModel>((NodeSemantic)CustomNodeSemantic.MediaBlock);
            this.Map<GalleryItemViewModel>((NodeSemantic)CustomNodeSemantic.GalleryItem);
        }
    }
}
