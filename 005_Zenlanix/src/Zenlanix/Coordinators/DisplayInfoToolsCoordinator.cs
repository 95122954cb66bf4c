/*
 * Formats a shot parameter value as display text, using the rounding and polarity from the
 * DataInfo and the global unit display settings. In LR polarity the minus sign is stripped and a
 * direction suffix chosen per ShotParameter is appended instead. In the other mode, positive polar
 * values get a leading plus. Non-polar values, and values that format to exactly "0", are returned
 * as formatted.
 */
using Zenlanix.UnitDisplay;
using UnityEngine;

namespace Zenlanix.Coordinators
{
    public static class DisplayInfoToolsCoordinator
    {
        #region Constants

        /// <summary>
        /// Suffix pairs for negative and positive values; each starts with a space so it sits after
        /// the number.
        /// </summary>
        private static readonly string NegativeInOut = " O-I";
        private static readonly string PositiveInOut = " I-O";
        private static readonly string NegativeOpenClose = " CL";
        private static readonly string PositiveOpenClose = " OP";
        private static readonly string NegativeUpDown = " DN";
        private static readonly string PositiveUpDown = " UP";
        private static readonly string NegativeLowHigh = " LOW";
        private static readonly string PositiveLowHigh = " HIGH";
        private static readonly string NegativeToeHeel = " TOE";
        private static readonly string PositiveToeHeel = " HEEL";
        private static readonly string Negative = " L";
        private static readonly string Positive = " R";

        #endregion

        public static string GetDisplayInfoForParameter(DataInfo info)
        {
            var displayInfo = info.GetDisplayInfo();
            var parameter = info.GetParameter();
            var value = info.GetValue();

            // Rounding is passed as the ToString format, so it fixes the decimals before any
            // suffix or sign is added.
            var displayString = value.ToString(displayInfo.Rounding);

            // Only the exact text "0" returns early, since a zero needs no direction.
            if(displayString == "0")
            {
                return displayString;
            }

            if (displayInfo.Polar)
            {
                if(ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR)
                {
                    string neg = string.Empty;
                    string pos = string.Empty;

                    var isPlayerRightHand = ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded();
                    // Each case picks the negative and positive suffixes for one parameter;
                    // parameters not listed fall back to L and R.
                    switch (parameter)
                    {
                        case ShotParameter.ClubPath:
                            neg = NegativeInOut;
                            pos = PositiveInOut;

                            break;
                        case ShotParameter.FaceToPath:
                            neg = NegativeOpenClose;
                            pos = PositiveOpenClose;
                            break;

                        case ShotParameter.FaceToTarget:
                            neg = NegativeOpenClose;
                            pos = PositiveOpenClose;
                            break;

                        case ShotParameter.ClubLie:
                            neg = NegativeUpDown;
                            pos = PositiveUpDown;
                            break;
                        case ShotParameter.ImpactVert:
                            neg = NegativeLowHigh;
                            pos = PositiveLowHigh;
                            break;
                        case ShotParameter.ImpactLat:
                            pos = NegativeToeHeel;
                            neg = PositiveToeHeel;
                            break;
                        case ShotParameter.ClubLoft:
                            neg = NegativeToeHeel;
                            pos = PositiveToeHeel;
                            break;
                        case ShotParameter.Azimuth:
                            neg = Negative;
                            pos = Positive;
                            break;
                        case ShotParameter.LaunchAngle:
                            neg = Negative;
                            pos = Positive;
                            break;
                        case ShotParameter.AttackAngle:
                            neg = NegativeUpDown;
                            pos = PositiveUpDown;
                            break;
                        default:
                            pos = Positive;
                            neg = Negative;
                            break;
                    }

                    // Removes the minus sign so that direction is shown by the suffix alone.
                    displayString = displayString.Replace("-", "");

                    // For example, -3.2 on ClubPath becomes "3.2 O-I" and 3.2 becomes "3.2 I-O".
                    displayString = value < 0 ? displayString + neg : displayString + pos;
                }

                // Show Polar towards Centered
                else if (value > 0)
                {
                    // For example, 2.5 becomes "+2.5", while negative values keep their own minus
                    // sign.
                    displayString = displayString.Insert(0, "+");
                }
            }

            return displayString;
        }
    }
}
