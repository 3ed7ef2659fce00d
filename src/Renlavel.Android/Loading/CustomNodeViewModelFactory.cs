using Renlavel.Android.ViewModels;
using Renlavel.Android.ViewModels.Question;
using Renlavel.Android.ViewModels.Block;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Custom.Media.Common;

namespace Renlavel.Android.Loading
{
    /// <summary>
    /// Each node semantic maps to one view model type. The custom semantic values are NodeSemantic
    /// values too, so their numbers must not clash with the built-in ones such as Client.
    /// </summary>
    public class CustomNodeViewModelFactory : NodeViewModelFactory
    {
        public CustomNodeViewModelFactory()
        {
            this.Map<ClientViewModel>(NodeSemantic.Client);
            this.Map<TourGroupViewModel>(CustomNodeSemantic.TourGroup);
            this.Map<TourViewModel>(CustomNodeSemantic.Tour);
            this.Map<ItemViewModel>(CustomNodeSemantic.Details);
            this.Map<DestinationViewModel>(CustomNodeSemantic.Destination);
            this.Map<QuestionViewModel>(CustomNodeSemantic.Question);
            this.Map<QuestionAnswersViewModel>(CustomNodeSemantic.QuestionAnswers);
            this.Map<QuestionBadAnswerViewModel> (CustomNodeSemantic.QuestionBadAnswer);
            this.Map<QuestionGoodAnswerViewModel>(CustomNodeSemantic.QuestionGoodAnswer);
            this.Map<GalleryBlockViewModel>(CustomNodeSemantic.GalleryBlock);
            this.Map<TextBlockViewModel>(CustomNodeSemantic.TextBlock);
            this.Map<MediaBlockViewModel>(CustomNodeSemantic.MediaBlock);
            this.Map<GalleryItemViewModel>(CustomNodeSemantic.GalleryItem);
        }
    }
}
