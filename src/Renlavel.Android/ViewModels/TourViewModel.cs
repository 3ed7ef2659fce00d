/*
 * Adds to an item a list title taken from the header title, and three setting values read from the
 * node's settings.
 */
using Android.Text;
using Fluid.Android;
using Fluid.Localization;
using Custom.Media.Common;
using Cydanor.Media.Models;
using System.Linq;

namespace Renlavel.Android.ViewModels
{
	public class TourViewModel : ItemViewModel
	{
		[Localizable]
		public virtual string ListTitle => Node.GetString(CustomTextSemantic.HeaderTitle);

		/// <summary>
		/// Each setting uses First, which throws InvalidOperationException when the node has no
		/// such setting. The values stay as unparsed strings.
		/// </summary>
		public string MainMediaMode => Node.Settings.First(s => s.SettingSemanticId == CustomSettingSemantic.MainMediaMode.Id).Value;
		public string ShowStartTourButton => Node.Settings.First(s => s.SettingSemanticId == CustomSettingSemantic.ShowStartTourButton.Id).Value;
		public string LoopTour => Node.Settings.First(s => s.SettingSemanticId == CustomSettingSemantic.LoopTour.Id).Value;
		public TourViewModel(NodeData node)
			: base(node)
		{
		}
	}
}
