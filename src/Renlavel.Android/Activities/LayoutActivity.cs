/*
 * Base activity whose subclass constructor picks a layout resource, which is set as content right
 * after the base OnCreate; performInjection passes straight to ActivityBase.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Genetics.Framework;
using Renlavel.Android.Views;

namespace Renlavel.Android.Activities
{
	public class LayoutActivity : ActivityBase
	{
		private readonly int _layoutId;

		public LayoutActivity(int layoutId, bool performInjection = true) : base(performInjection)
		{
			_layoutId = layoutId;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(_layoutId);
		}
	}
}
