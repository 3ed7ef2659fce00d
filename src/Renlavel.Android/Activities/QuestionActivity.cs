/*
 * Shows a question node as an item page with its answers as radio buttons, and lets the user move
 * on only through a correct answer. For question-answer nodes an answers block is built and its
 * click event wired here. A bad answer shows a dialog and the page stays; a good answer's dialog
 * moves to the next sibling when OK is pressed. ClearActivityContent unhooks the click handlers
 * before the base class clears the blocks.
 */
using Renlavel.Android.Activities.Base;
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Genetics;
using Renlavel.Android.Fragments;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.ViewModels.Question;
using Renlavel.Android.Views;
using Cydanor.Media.ViewModels;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class QuestionActivity : ItemActivity<QuestionViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Splice();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The next button is hidden and disabled each time the activity starts, so the only
            // way forward is a correct answer.
            NextButton.Clickable = false;
            NextButton.Visibility = global::Android.Views.ViewStates.Invisible;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.Sever();
        }

        private void RadioButton_Click(object sender, EventArgs e)
        {
            var radioButton = (global::Android.Widget.RadioButton)sender;

            // The button's Id is used as an index into ViewModel.Answers, so each button's id must
            // equal its answer's position.
            if (ViewModel.Answers[radioButton.Id] is QuestionBadAnswerViewModel)
            {
                new AlertDialogFragment(new AlertDialogItem(
                    string.Empty,
                    ViewModel.BadAnswerMessage,
                    GetString(Resource.String.AlertDialogCloseButton)))
                    .Show(FragmentManager, "Mauvaise réponse");
            }
            else
            {
                new AlertDialogFragment(new AlertDialogItem(
                    string.Empty,
                    ViewModel.GoodAnswerMessage,
                    GetString(Resource.String.AlertDialogCloseButton))
                {
                    OkAction = () =>
                    {
                        // Moves to the sibling one position further on, for example from index 2
                        // to index 3, using the fast fade-from-left animations.
                        NavigateToSibling(
                            alterIndex: i =>
                            {
                                return i + 1;
                            }, Resource.Animation.animation_fast_fade_in_from_left, Resource.Animation.animation_fast_fade_out_from_left);
                        
                    }
                }).Show(FragmentManager, "Bonne réponse");
            }
        }

        /// <summary>
        /// Only QuestionAnswersViewModel nodes yield a block; any other unknown node returns null.
        /// </summary>
        protected override Block MakeBlocksForUnknownNode(NodeViewModel node) 
        {
            var answersBlock = new AnswersBlock(this);
            var answerVM = node as QuestionAnswersViewModel;

            if(answerVM != null) 
            {
                answersBlock.SetContent(answerVM.Answers);
                answersBlock.RadioButtonClick += RadioButton_Click;
                return answersBlock;
            }
            return null;
        }

        protected override void ClearActivityContent()
        {
            // Handlers are removed before the base class clears the stack, while the blocks can
            // still be reached.
            BlocksStack.ForEach(block =>
            {
                var answerBlock = block as AnswersBlock;
                if(answerBlock != null) 
                {
                    answerBlock.RadioButtonClick -= RadioButton_Click;
                }
            });

            base.ClearActivityContent();
        }
    }
}
