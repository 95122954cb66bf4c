using UnityEngine;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Zenlanix.Reports.Modules.Text
{
	[CreateAssetMenu(
	    fileName = "ParagraphsShotParamModule-",
	    menuName = "Zenlanix/Reports/Modules/ParagraphsShotParamModule")]
	public class ParagraphsShotParamModule : ParagraphsModule
	{
		private enum ShotParameterValue
		{
			Name,
			Unit,
			Value,
			ShotNumber
		}

		[SerializeField]
		private ShotParameterValue shotParameterValue;


		/// <summary>
		/// Mapps the spin parameter chosen in the UnitDisplaySettings to the selected shotParameter 
		/// </summary>
		/// <param name="shotParameter">The spin parameter that should be mapped to the selection in the UnitDisplaySettings.</param>
		/// <returns>Returns the correct spin parameter that should be displayed.</returns>
		private static Zenlanix.UnitDisplay.ShotParameter GetCorrectSpinParameter(UnitDisplay.ShotParameter shotParameter)
		{
			// Read from the service locator at call time, so the current setting always applies.
			Zenlanix.UnitDisplay.SpinDisplay selectedSpin = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay;
			// Only the four spin parameters are remapped; all others pass through unchanged.
			if ((shotParameter == UnitDisplay.ShotParameter.TotalSpin ||
				shotParameter == UnitDisplay.ShotParameter.SpinAxis ||
				shotParameter == UnitDisplay.ShotParameter.BackSpin ||
				shotParameter == UnitDisplay.ShotParameter.SideSpin))
			{
				switch (selectedSpin)
				{
					// In SideBack mode, Total maps to BackSpin and SpinAxis to SideSpin; Back and
					// Side stay.
					case UnitDisplay.SpinDisplay.SideBack:
						if (shotParameter == UnitDisplay.ShotParameter.TotalSpin)
							return UnitDisplay.ShotParameter.BackSpin;
						else if (shotParameter == UnitDisplay.ShotParameter.SpinAxis)
							return UnitDisplay.ShotParameter.SideSpin;
						break;
					// In Total mode, BackSpin maps to TotalSpin and SideSpin to SpinAxis.
					case UnitDisplay.SpinDisplay.Total:
						if (shotParameter == UnitDisplay.ShotParameter.BackSpin)
							return UnitDisplay.ShotParameter.TotalSpin;
						else if (shotParameter == UnitDisplay.ShotParameter.SideSpin)
							return UnitDisplay.ShotParameter.SpinAxis;
						break;
				}
			}

			return shotParameter;
		}
	}
}
