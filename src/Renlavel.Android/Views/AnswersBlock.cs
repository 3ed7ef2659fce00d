/*
 * Shows a list of answers as radio buttons built at run time inside a spliced RadioGroup, and
 * re-raises each button's click as RadioButtonClick with the button as sender. SetContent rebuilds
 * the buttons. ClearContent unhooks them, unbinds the spliced fields and drops the inflated view.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Renlavel.Android.ViewModels.Question;
using Fluid.Android;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;

namespace Renlavel.Android.Views
{
    public class AnswersBlock : Block
    {
        [UsedImplicitly, Splice(Resource.Id.radiobuttonGroup)]
        private RadioGroup _radioButtonGroup;

        private List<Answer> _answers;

        public AnswersBlock(Context context) : base(context)
        {
            Initialize(context, Resource.Layout.AnswersBlock);
        }

        public AnswersBlock(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, Resource.Layout.AnswersBlock);
        }

        public AnswersBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, Resource.Layout.AnswersBlock);
        }

        protected void Initialize(Context context, int resLayout)
        {
            base.Initialize(context, resLayout);

            // Splice needs the inflated layout, so it must run after base.Initialize.
            Geneticist.Splice(this);
        }

        public void SetContent(List<Answer> answers)
        {
            this._answers = answers;
            FillRadioButton();            
        }

        public override void ClearContent()
        {
            EmptyRadioButton();
            Geneticist.Sever(this);
            base.ClearContent();
        }

        private void FillRadioButton()
        {
            // Clears the buttons from a previous SetContent so that repeated calls do not stack
            // duplicates.
            this._radioButtonGroup.RemoveAllViews();

            foreach (Answer answer in _answers)
            {
                var radioButton = new RadioButton(this.Context) { Text = answer.Title };
                radioButton.SetTextColor(Color.Black);
                // The Id is the index IndexOf finds in _answers, so a RadioButtonClick listener
                // can map the sender back to its answer; e.g. the third answer gets Id 2.
                radioButton.Id = this._answers.IndexOf(answer);
                radioButton.Visibility = ViewStates.Visible;
                radioButton.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, GravityFlags.CenterVertical);
                radioButton.Click += RadioButton_Click;

                this._radioButtonGroup.AddView(radioButton);
            }
        }

        private void EmptyRadioButton()
        {
            // Unhooks the handler from every child before removing them, so the removed buttons
            // hold no delegate back to this block.
            foreach (var view in this._radioButtonGroup.GetChildViews())
            {
                view.Click -= RadioButton_Click;
            }

            this._radioButtonGroup.RemoveAllViews();
        }

        private void RadioButton_Click(object sender, EventArgs e)
        {
            InvokeRadioButtonClick(sender);
        }

        public event EventHandler RadioButtonClick;

        private void InvokeRadioButtonClick(object sender)
        {
            // The sender is the clicked RadioButton, not this block.
            RadioButtonClick?.Invoke(sender, EventArgs.Empty);
        }
    }
}
