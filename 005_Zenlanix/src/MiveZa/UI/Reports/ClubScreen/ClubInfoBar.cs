/*
 * Fills seven label/value text pairs for one club report with figures from a single shot, and
 * clears them again. SetValuesForShot checks the shot and its ball and club data, then calls one
 * private setter per metric. Each setter writes the label from LanguageProcessor.GetString,
 * converts the raw value to display units and formats it. ResetValuesForShot blanks only the value
 * texts, so the labels keep whatever was last written.
 */
using System;
using FSXMath;
using TMPro;
using UnityEngine;

namespace MiveZa.UI.Reports.ClubScreen
{



    /// <summary>
    /// Set of text areas that show details about a particular club
    /// </summary>
    public class ClubInfoBar : MonoBehaviour
    {
        /// <summary>
        /// Each header groups a label text with its value text, assigned in the Inspector; every
        /// setter and reset below dereferences them, so an unassigned field makes it throw.
        /// </summary>
        [Header("Ball Speed")]
        public TMP_Text m_BallSpeedLabel;

        public TMP_Text m_BallSpeedValue;

        [Header("Club Head")]
        public TMP_Text m_ClubHeadLabel;

        public TMP_Text m_ClubHeadValue;

        [Header("Efficiency")]
        public TMP_Text m_EfficiencyLabel;

        public TMP_Text m_EfficiencyValue;

        [Header("Carry")]
        public TMP_Text m_CarryLabel;

        public TMP_Text m_CarryValue;

        [Header("Total")]
        public TMP_Text m_TotalLabel;

        public TMP_Text m_TotalValue;

        [Header("Offline")]
        public TMP_Text m_OfflineLabel;

        public TMP_Text m_OfflineValue;

        [Header("Closure Rate")]
        public TMP_Text m_ClosureRateLabel;

        public TMP_Text m_ClosureRateValue;

        /// <summary>
        /// These keys are passed to LanguageProcessor.GetString to fetch the label text, not shown
        /// as is.
        /// </summary>
        private const string BallSpeedKey = "BALL SPEED";

        private const string ClubHeadKey = "CLUB HEAD";

        private const string EfficiencyKey = "EFFICIENCY";

        private const string CarryKey = "CARRY";

        private const string TotalKey = "TOTAL";

        private const string OfflineKey = "OFFLINE";

        private const string ClosureRateKey = "CLOSURE RATE";

        private const string EmptyValueText = "";

        public void SetValuesForShot(PerformanceShot xShotData, bool bIsPlayerLeftHanded, Zenlanix.DataStructures.Club.Club.ClubTypes eClubType)
        {
            // All three checks run before any text is touched, so bad input throws without leaving
            // the bar half updated.
            if(xShotData == null)
            {
                throw new ArgumentNullException("xShotData was null!");
            }
            else if(xShotData.BallData == null)
            {
                throw new ArgumentNullException("BallData was null!");
            }
            else if(xShotData.ClubData == null)
            {
                throw new ArgumentNullException("ClubData was null!");
            }

            //Center
            {
                // The ball-side metrics come from BallData and the club-side ones from ClubData;
                // the blocks only group the calls by where they sit on screen.
                SetBallSpeedMps(xShotData.BallData.BallSpeed_MS);
                SetCarryM(xShotData.BallData.FlightCarryDistance_M);
                SetTotalDistanceM(xShotData.BallData.FlightTotalDistance_M);
                SetOfflineM(xShotData.BallData.FlightTotalOfflineDistance_M);
            }

            //Right
            {
                SetClubHeadSpeedMps(xShotData.ClubData.ClubSpeedAtImpact_MS);
                SetEfficiency(xShotData.ClubData.Efficiency);
                SetClosureRateDegsPerSec(xShotData.ClubData.ClosureRate_DEGS);
            }
        }

        /// <summary>
        /// Labels are left alone here; only the numbers are blanked until the next
        /// SetValuesForShot.
        /// </summary>
        public void ResetValuesForShot()
        {
            ResetBallSpeedMps();
            ResetCarryM();
            ResetTotalDistanceM();
            ResetOfflineM();
            ResetClubHeadSpeedMps();
            ResetEfficiency();
            ResetClosureRateDegsPerSec();
        }

        private void SetBallSpeedMps(float fSpeedMps)
        {
            m_BallSpeedLabel.text = LanguageProcessor.GetString(BallSpeedKey);
            float fSpeedMph = UnitConversion.MPS2MPH(fSpeedMps);
            // F1 keeps one decimal, so 156.58 shows as "156.6"; the TMP size tag draws the unit
            // suffix smaller than the number.
            m_BallSpeedValue.text = fSpeedMph.ToString("F1") + "<size=21> MPH</size>";
        }

        private void SetClubHeadSpeedMps(float fSpeedMps)
        {
            m_ClubHeadLabel.text = LanguageProcessor.GetString(ClubHeadKey);
            float fSpeedMph = UnitConversion.MPS2MPH(fSpeedMps);
            m_ClubHeadValue.text = fSpeedMph.ToString("F1") + "<size=21> MPH</size>";
        }

        private void SetEfficiency(float fEfficiency)
        {
            m_EfficiencyLabel.text = LanguageProcessor.GetString(EfficiencyKey);
            // Efficiency is shown without conversion or unit, to two decimals, so 1.456 shows as
            // "1.46".
            m_EfficiencyValue.text = fEfficiency.ToString("F2");
        }

        private void SetCarryM(float fDistanceM)
        {
            m_CarryLabel.text = LanguageProcessor.GetString(CarryKey);
            float fDistanceYds = UnitConversion.M2YDS(fDistanceM);
            // F0 rounds to whole yards, so 201.6 shows as "202".
            m_CarryValue.text = fDistanceYds.ToString("F0") + "<size=21> YDS</size>";
        }

        private void SetTotalDistanceM(float fDistanceM)
        {
            m_TotalLabel.text = LanguageProcessor.GetString(TotalKey);
            float fDistanceYds = UnitConversion.M2YDS(fDistanceM);
            m_TotalValue.text = fDistanceYds.ToString("F0") + "<size=21> YDS</size>";
        }

        private void SetOfflineM(float fDistanceM)
        {
            m_OfflineLabel.text = LanguageProcessor.GetString(OfflineKey);
            float fDistanceYds = UnitConversion.M2YDS(fDistanceM);
            // Unlike carry and total, offline keeps one decimal, and a negative input keeps its
            // minus sign, so -3.25 shows as "-3.3" under standard rounding.
            m_OfflineValue.text = fDistanceYds.ToString("F1") + "<size=21> YDS</size>";
        
        }

        private void SetClosureRateDegsPerSec(float fDPS)
        {
            m_ClosureRateLabel.text = LanguageProcessor.GetString(ClosureRateKey);
            // The closure rate is shown as given, with no unit conversion, rounded to whole
            // degrees per second.
            m_ClosureRateValue.text = fDPS.ToString("F0") + "<size=21> DPS</size>";
        }

        //**********************************************//
        //                   Reset
        //**********************************************//
        private void ResetBallSpeedMps()
        {
            // Clearing writes EmptyValueText, so the field shows nothing rather than a zero.
            m_BallSpeedValue.text = EmptyValueText;
        }

        private void ResetClubHeadSpeedMps()
        {
            m_ClubHeadValue.text = EmptyValueText;
        }

        private void ResetEfficiency()
        {
            m_EfficiencyValue.text = EmptyValueText;
        }

        private void ResetCarryM()
        {
            m_CarryValue.text = EmptyValueText;
        }

        private void ResetTotalDistanceM()
        {
            m_TotalValue.text = EmptyValueText;
        }

        private void ResetOfflineM()
        {
            m_OfflineValue.text = EmptyValueText;
        }

        private void ResetClosureRateDegsPerSec()
        {
            m_ClosureRateValue.text = EmptyValueText;
        }
    }

}
