/*
 * Converts speeds stored in metres per second into the units selected for this template's
 * parameter. The class reads no shot data of its own, so GetShotValue comes from the base
 * template.
 */
using Zenlanix.Repositories;
using FSXMath;

namespace Zenlanix.UnitDisplay
{
    public class SpeedParameterTemplate : ParameterTemplate
    {
        public SpeedParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
        }

        public SpeedParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) : base(displayInfo, normalizationSessionDataSource)
        {
        }

        public override float ConvertValue(float parameterValue)
        {
            var convertedValue = parameterValue;

            SpeedUnits selectedSpeedUnits = (SpeedUnits) ServiceLocator.Instance.UnitDisplaySettings.GetSelectedParameterUnits(_parameter);

            // MPH and KPH are converted, and any other selection returns the input unchanged.
            // Example: 10 m/s becomes about 22.37 mph or 36 kph.
            switch (selectedSpeedUnits)
            {
                case SpeedUnits.MPH:
                    convertedValue = UnitConversion.MPS2MPH(convertedValue);
                    break;
                case SpeedUnits.KPH:
                    convertedValue = UnitConversion.MPS2KPH(convertedValue);
                    break;
            }

            return convertedValue;
        }
    }
}
