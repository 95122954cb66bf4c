/*
 * Shows a shot's spin axis and total spin, or its side spin and back spin when the spin display
 * setting is side/back, as text plus a rotated red line, arc and direction arrow. Start subscribes
 * to active-shot changes, active shot cleared, session end and polarity changes. These lead into
 * HandleShotAnalysis or ClearData. HandleShotAnalysis reads values through ViewDataFactory and
 * passes them to SetValuesForShot. The setters cache what they show in the m_fCurr fields, which
 * SetLeftHanded and VReapplyAllValues replay, so those fields must be updated before any redraw.
 * SetDetailsView fills the same widgets with averages over a shot group instead of one shot.
 */
using System;
using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using SelmeDex.Models;
using Zenlanix;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UnitDisplay;
using MiveZa.UI.Reports;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI.Reports.ClubScreen
{
	public class BallSpinView : ClubPanelBase
	{
		[Header("Ball Spin Axis")]
		public RectTransform m_SpinAxisRedLine;

		public Image m_SpinAxisSolidArc;

		public Image m_SpinAxisLineArc;

		public TMP_Text m_SpinAxisLabel;

		/// <summary>
		/// Passed to ArcSolidAndLine.HelperSetArcAndLine together with the axis angle each time the
		/// arc is redrawn.
		/// </summary>
		public float m_SpinAxisArcExtraDegs = 8f;

		[Header("Ball Direction Arrow")]
		public Image m_BallDirectionArrow;

		[Header("Total Spin")]
		public TMP_Text m_TotalSpinLabel;

		public float m_OffsetToHookSliceLabelAsMultipleOfArrowHeight = 2.1f;

		[SerializeField]
		private TMP_Text textSpinAxisHeader;

		[SerializeField]
		private TMP_Text textSpinAxisAmount;

		[SerializeField]
		private TMP_Text textTotalSpinHeader;

		[SerializeField]
		private TMP_Text textTotalSpinAmount;

		[Header("Options")]
		[SerializeField]
		private bool usedAsSecondScreenInfo;

		/// <summary>
		/// Last values shown; SetLeftHanded redraws from these, so they are the source of truth for
		/// every redraw.
		/// </summary>
		private float m_fCurrSpinAxisAngle;

		private float m_fCurrTotalSpin;

		/// <summary>
		/// Written only in side/back mode by SetSpinAxisAngle, or zeroed when a shot has no
		/// BallData.
		/// </summary>
		private float m_fCurrSideSpin;

		private float m_fCurrBackSpin;

		private const float k_fTwoPi = 6.2831855f;

		private const string SpinAxisKey = "Spin Axis";

		private const string SideSpinKey = "side spin";

		private const string TotalSpinKey = "total spin";

		private const string BackSpinKey = "Back Spin";

		private const string LeftKey = "L";

		private const string RightKey = "R";

		private const string UnitsKey = "RPM";

		private ShotViewModel _shotViewModel;

		private IDisposable _disposable;

		protected override void Start()
		{
			base.Start();
			// AddTo(this) ends each subscription when this component is destroyed.
			_sessionDataSource.OnShotSetAsActiveObservable.Subscribe(OnShotSetAsActive).AddTo(this);
			_sessionDataSource.OnSetActiveShotAsNullObservable.Subscribe(delegate (Unit _)
			{
				ClearData();
			}).AddTo(this);
			// Wraps the session-ended simpleEvent as an observable and moves its callbacks to the
			// main thread before they touch UI objects.
			Observable.FromEvent((Action handler) => handler, delegate(Action h)
			{
				EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += h;
			}, delegate(Action h)
			{
				EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= h;
			}).ObserveOnMainThread().Subscribe(delegate (Unit _)
			{
				ClearData();
			}).AddTo(this);
			// Polarity decides between L/R text and signed text, so a change re-renders the
			// current shot.
			ServiceLocator.Instance.UnitDisplaySettings.OnPolarityChangeObservable.ObserveOnMainThread().Subscribe(OnPolaritySystemChange).AddTo(this);
		}

		private void OnPolaritySystemChange(Polarity pole)
		{
			HandleShotAnalysis();
		}

		/// <summary>
		/// A null subject clears the panel. Otherwise the first block drops the previous subject's
		/// subscription, so only the newest shot drives the view. The second block redraws once
		/// ClubData arrives.
		/// </summary>
		private void OnShotSetAsActive(BehaviorSubject<ShotViewModel> subject)
		{
			if (subject == null)
			{
				ClearData();
				return;
			}
			Observable.Create(delegate(IObserver<Unit> observer)
			{
				_disposable?.Dispose();
				_disposable = subject.Subscribe(delegate(ShotViewModel model)
				{
					_shotViewModel = subject.Value;
					HandleShotAnalysis();
					observer.OnCompleted();
				});
				return Disposable.Empty;
			}).Subscribe();
			Observable.Create(delegate(IObserver<Unit> observer)
			{
				// ObserveEveryValueChanged polls ClubData each frame. TakeWhile completes on the
				// first non-null value, and that completion triggers the redraw.
				subject.Value.Value.ObserveEveryValueChanged((PerformanceShot shot) => shot.ClubData).TakeWhile((ClubData clubData) => clubData == null).Subscribe(delegate
				{
				}, () =>
				{
					HandleShotAnalysis();
					observer.OnCompleted();
				});
				return Disposable.Empty;
			}).Subscribe();
		}

		/// <summary>
		/// Updates are skipped while the object is inactive, so enabling it catches up with the
		/// current shot.
		/// </summary>
		private void OnEnable()
		{
			HandleShotAnalysis();
		}

		private void HandleShotAnalysis()
		{
			// No drawing while inactive or during the signature fit state.
			if (!base.gameObject.activeSelf || ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
			{
				return;
			}
			if (_shotViewModel?.Value == null)
			{
				return;
			}
			PerformanceShot value = _shotViewModel.Value;
			ShotGroup shotGroup = _shotViewModel.Value.ShotGroup;
			if (shotGroup != null)
			{
				Club.ClubTypes clubType = (Club.ClubTypes)shotGroup.Club.ClubType;
				string clubName = shotGroup.ClubName;
				bool bIsPlayerLeftHanded = !ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded();
				if (value != null)
				{
					// Reset first hides the graphics and zeroes the angle, then SetValuesForShot
					// turns them back on and fills in the shot.
					ResetValuesForShot(bIsPlayerLeftHanded);
					SetValuesForShot(value, bIsPlayerLeftHanded, clubType, clubName);
				}
				else if (usedAsSecondScreenInfo)
				{
					ResetValuesForShot(bIsPlayerLeftHanded);
				}
			}
			else
			{
				ClearData();
			}
		}

		public void SetValuesForShot(PerformanceShot xShotData, bool bIsPlayerLeftHanded, Club.ClubTypes eClubType, string clubName)
		{
			// In side/back mode the axis slot shows side spin and the total slot shows back spin.
			bool isSideBackSpin = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.SideBack;
			SetObjectsToActive(true);
			if (xShotData.BallData != null)
			{
				float fAngDegs = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(xShotData, ShotParameter.SpinAxis).GetValue();
				float backSpinRpm = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(xShotData, ShotParameter.BackSpin).GetValue();
				float sideSpinRpm = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(xShotData, ShotParameter.SideSpin).GetValue();
				float fSpinRPM = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(xShotData, ShotParameter.TotalSpin).GetValue();
				SetSpinAxisAngle(fAngDegs, isSideBackSpin, sideSpinRpm);
				if (!isSideBackSpin)
				{
					SetTotalSpinRPM(fSpinRPM, isSideBackSpin, 0f);
				}
				else
				{
					SetTotalSpinRPM(0f, isSideBackSpin, backSpinRpm);
				}
			}
			else
			{
				// Without BallData only the cache is zeroed; SetLeftHanded below then redraws
				// everything from these zeros.
				m_fCurrSpinAxisAngle = 0f;
				m_fCurrTotalSpin = 0f;
				m_fCurrSideSpin = 0f;
				m_fCurrBackSpin = 0f;
			}
			SetLeftHanded(bIsPlayerLeftHanded, isSideBackSpin);
		}

		public void ResetValuesForShot(bool isPlayerLeftHanded)
		{
			// Redraws from the cache in axis/total mode, forces the angle to 0, then hides the six
			// graphic objects; the header and amount texts stay active.
			SetLeftHanded(isPlayerLeftHanded, isSideBackSpin: false);
			SetSpinAxisAngle(0f, isBackSideSpin: false, 0f);
			SetObjectsToActive(active: false);
		}

		private void SetObjectsToActive(bool active)
		{
			m_SpinAxisSolidArc.gameObject.SetActive(active);
			m_SpinAxisLineArc.gameObject.SetActive(active);
			m_SpinAxisRedLine.gameObject.SetActive(active);
			m_BallDirectionArrow.gameObject.SetActive(active);
			m_SpinAxisLabel.gameObject.SetActive(active);
			m_TotalSpinLabel.gameObject.SetActive(active);
		}

		/// <summary>
		/// Redraws using the handedness already stored, not a freshly read setting.
		/// </summary>
		protected override void VReapplyAllValues()
		{
			bool isSideBackSpin = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.SideBack;
			SetLeftHanded(m_bLeftHanded, isSideBackSpin);
		}

		public void SetSpinAxisAngle(float fAngDegs, bool isBackSideSpin, float sideSpinRPM)
		{
			m_fCurrSpinAxisAngle = fAngDegs;
			float absAngDegs = Mathf.Abs(fAngDegs);
			// The cast truncates toward zero, so any angle with magnitude under 0.1 counts as
			// zero: 0.07 gives 0.7, cast to 0, and the text shows "0°".
			int angleTenths = (int)(fAngDegs * 10f);
			// The rotation is negated so the line turns the opposite way from Unity's
			// counterclockwise-positive z rotation.
			m_SpinAxisRedLine.eulerAngles = new Vector3(0f, 0f, 0f - fAngDegs);
			ArcSolidAndLine.HelperSetArcAndLine(m_SpinAxisSolidArc, m_SpinAxisLineArc, fAngDegs, m_SpinAxisArcExtraDegs, false, false);
			bool isLeftRightPolarity = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Zenlanix.UnitDisplay.Polarity.LR;

			if (!isBackSideSpin)
			{
				textSpinAxisHeader.text = LanguageProcessor.GetString(SpinAxisKey);
				if (angleTenths == 0)
				{
					textSpinAxisAmount.text = "0°";
				}
				else if (isLeftRightPolarity)
				{
					// Example: -3.4 gives "3.4° L" in L/R polarity. In signed polarity it gives
					// "-3.4", and 3.4 gives "+3.4"; the signed branch adds no degree sign.
					string direction = (fAngDegs < 0f ? LanguageProcessor.GetString("L") : LanguageProcessor.GetString("R"));
					textSpinAxisAmount.text = absAngDegs.ToString("F1") + "° " + direction;
				}
				else
				{
					string sign = "";
					if (fAngDegs > 0f)
					{
						sign = "+";
					}
					textSpinAxisAmount.text = sign + fAngDegs.ToString("F1");
				}
				
			}
			else
			{
				m_fCurrSideSpin = sideSpinRPM;
				// Side spin is truncated, not rounded: -250.7 becomes 250 with L in L/R polarity,
				// or "-250" signed, and anything under 1 RPM shows "0".
				int sideSpin = (int)sideSpinRPM;
				int absSideSpin = (int)Mathf.Abs(sideSpinRPM);
				string unitsSuffix = "<uppercase><size=13><color=#22A4F5>" + LanguageProcessor.GetString(UnitsKey) + "</uppercase></color></size>";
				string header = LanguageProcessor.GetString(SideSpinKey) + " " + unitsSuffix;
				textSpinAxisHeader.text = header;
				if (absSideSpin == 0)
				{
					textSpinAxisAmount.text = "0";
				}
				else if (isLeftRightPolarity)
				{
					string direction = (sideSpinRPM < 0.0 ? LanguageProcessor.GetString("L") : LanguageProcessor.GetString("R"));
					textSpinAxisAmount.text = absSideSpin.ToString("F0") + " " + direction;
				}
				else
				{
					string sign = "";
					if (sideSpin > 0)
					{
						sign = "+";
					}
					textSpinAxisAmount.text = sign + sideSpin.ToString("F0");
				}
			}
			// The arrow follows the axis angle in both display modes.
			m_BallDirectionArrow.rectTransform.eulerAngles = new Vector3(0f, 0f, 0f - fAngDegs);
		}

		public void SetTotalSpinRPM(float fSpinRPM, bool isSideSpinBackSpin, float backSpinRpm)
		{
			string unitsSuffix = "<uppercase><size=13><color=#22A4F5>" + LanguageProcessor.GetString(UnitsKey) + "</uppercase></color></size>";
			m_fCurrBackSpin = backSpinRpm;
			// Back spin under 0.1 RPM shows "0"; otherwise it keeps one decimal, e.g. 2500.46
			// shows "2500.5".
			int backSpinTenths = (int)(backSpinRpm * 10f);
			if (!isSideSpinBackSpin)
			{
				// Total spin is cached already rounded, e.g. 2499.6 is stored and shown as 2500.
				m_fCurrTotalSpin = Mathf.RoundToInt(fSpinRPM);
				int roundedSpin = Mathf.RoundToInt(fSpinRPM);
				string header = LanguageProcessor.GetString(TotalSpinKey) + " " + unitsSuffix;
				textTotalSpinHeader.text = header;
				textTotalSpinAmount.text = roundedSpin.ToString();
				return;
			}
			textTotalSpinHeader.text = LanguageProcessor.GetString(BackSpinKey) + " " + unitsSuffix;
			if (backSpinTenths == 0)
			{
				textTotalSpinAmount.text = "0";
			}
			else
			{
				textTotalSpinAmount.text = backSpinRpm.ToString("F1");
			}
		}

		/// <summary>
		/// Sets the handedness fields, then replays the cached angle and spins. The total slot gets
		/// cached total spin in axis/total mode and cached back spin in side/back mode.
		/// </summary>
		public void SetLeftHanded(bool bLefty, bool isSideBackSpin)
		{
			m_bLeftHanded = bLefty;
			m_fLeftHandScalar = (bLefty ? (-1f) : 1f);
			SetSpinAxisAngle(m_fCurrSpinAxisAngle, isSideBackSpin, m_fCurrSideSpin);
			if (!isSideBackSpin)
			{
				SetTotalSpinRPM(m_fCurrTotalSpin, isSideBackSpin, 0f);
			}
			else
			{
				SetTotalSpinRPM(0f, isSideBackSpin, m_fCurrBackSpin);
			}
		}

		/// <summary>
		/// Only the header and amount texts change through SetTextAlpha; the line, arc and arrow
		/// are not touched.
		/// </summary>
		public void HandleToggleSettings(bool isAxisVisible, bool isSpinVisible)
		{
			HandleAxisVisibility(isAxisVisible);
			HandleSpinVisibility(isSpinVisible);
		}

		public void HandleAxisVisibility(bool isAxisVisible)
		{
			SetTextAlpha(textSpinAxisHeader, textSpinAxisAmount, isAxisVisible);
		}

		public void HandleSpinVisibility(bool isSpinVisible)
		{
			SetTextAlpha(textTotalSpinHeader, textTotalSpinAmount, isSpinVisible);
		}

		public override void ClearData()
		{
			// Nothing is reset when there is no active player.
			if (_dataSystemFacade?.ActiveManager?.ActivePlayer != null)
			{
				m_fCurrSpinAxisAngle = 0f;
				m_fCurrTotalSpin = 0f;
				m_fCurrBackSpin = 0f;
				ResetValuesForShot(!ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded());
			}
		}

		public void SetDetailsView(ShotGroup shotGroup)
		{
			bool isSideBackSpin = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.SideBack;
			// Group averages replace single-shot values here.
			PerformanceShot averageShotForClubView = ClubReportScreen.GetAverageShotForClubView(shotGroup.Shots);
			// Replaces BallData with an object where only side and total spin are averaged; any
			// other ball fields keep their defaults. Shots without BallData are skipped.
			averageShotForClubView.BallData = new BallData
			{
				SideSpin_RPM = shotGroup.Shots.Where((PerformanceShot x) => x.BallData != null).Select((PerformanceShot x) => x.BallData.SideSpin_RPM).DefaultIfEmpty().Average(),
				TotalSpin_RPM = shotGroup.Shots.Where((PerformanceShot x) => x.BallData != null).Select((PerformanceShot x) => x.BallData.TotalSpin_RPM).DefaultIfEmpty().Average()
			};
			ViewDataFactory viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
			// Side spin and axis angle come from the factory's group averages, not from the
			// rebuilt BallData.
			float sideSpinRPM = viewDataFactory.GetDataInfoFromGroup(shotGroup, ShotParameter.SideSpin, CalculationType.Average).GetValue();
			float fAngDegs = viewDataFactory.GetDataInfoFromGroup(shotGroup, ShotParameter.SpinAxis, CalculationType.Average).GetValue();
			SetSpinAxisAngle(fAngDegs, isSideBackSpin, sideSpinRPM);
			// Total spin always comes from this averaged BallData and back spin is the group
			// average.
			float backSpinRPM = viewDataFactory.GetDataInfoFromGroup(shotGroup, ShotParameter.BackSpin, CalculationType.Average).GetValue();
			// Example: shots with total spin 2000 and 3000 plus one without BallData give 2500; a
			// group with no BallData at all gives 0 through DefaultIfEmpty.
			SetTotalSpinRPM(averageShotForClubView.BallData.TotalSpin_RPM, isSideBackSpin, backSpinRPM);
		}
	}
}
