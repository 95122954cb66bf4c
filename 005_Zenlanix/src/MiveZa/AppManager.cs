/*
 * Holds the two report screens and hides both on Awake, publishing the instance through the static
 * g_Inst. It exposes handlers to show or close the club screen and to cycle the camera. Zenject
 * supplies the CamerasController through the injected method.
 */
using DG.Tweening;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using MiveZa.UI;
using MiveZa.UI.Reports.ClubScreen;
using MiveZa.UI.Reports.TableScreen;
using UnityEngine;
using Zenject;

namespace MiveZa
{
    public class AppManager : MonoBehaviour
    {
        public static AppManager g_Inst;

        // Screens
        public ClubReportScreen m_ClubScreen;
        public TableView m_TableScreen;

        private CamerasController _camerasController;

        [Inject]
        private void Constructor(CamerasController camerasController)
        {
            _camerasController = camerasController;
        }

        void Awake()
        {
            g_Inst = this;
            
            HideAll();
        }

        public void HideAll()
        {
            m_ClubScreen.gameObject.SetActive(false);
            m_TableScreen.gameObject.SetActive(false);
        }

        public void DisplayClubScreenForShot(PerformanceShot xShotData)
        {
            // int.Parse throws on a non-numeric ClubTypeID. Values outside 1 to 5 fall back to 1,
            // so 7 becomes 1 while 3 stays 3.
            int clubTypeId = int.Parse(xShotData.ClubTypeID);
            if (clubTypeId < 1 || clubTypeId > 5)
            {
                clubTypeId = 1;
            }

            m_ClubScreen.gameObject.SetActive(true);
        }

        public void OnCloseClubScreen()
        {
            m_ClubScreen.Close();
        }

        public void OnChangeCamera()
        {
            _camerasController.SelectNextCameraType<IsometricViewCameraItem>();
        }
    }
}
