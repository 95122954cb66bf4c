/*
 * Holds the isometric camera prefab, its parent, a serialized reports texture and four
 * report-generation anchor transforms, all read-only from outside. At Awake it builds two runtime
 * render textures, one for the main view and one for the second display. It releases and destroys
 * them at OnDestroy, so they exist only while this component lives. OnValidate runs the
 * serialize-field null check in the editor.
 */
namespace Zenlanix.CameraManagment.Data
{
    using Zenlanix.Extensions;
    using UnityEngine;
    using UnityEngine.Experimental.Rendering;

    public class IsometricCameraData : MonoBehaviour
    {
        #region Properties

        [SerializeField]
        private GameObject _cameraPrefab;
        public GameObject CameraPrefab
        {
            get => _cameraPrefab;
            private set
            {
                _cameraPrefab = value;
            }
        }

        /// <summary>
        /// _reportsRenderTexture is read through ReportsRenderTexture further down. The
        /// IsometricRenderTexture property declared right after it returns the runtime texture
        /// built in Awake, not this field.
        /// </summary>
        [SerializeField]
        private RenderTexture _reportsRenderTexture;
        /// <summary>
        /// Null until Awake has run.
        /// </summary>
        public RenderTexture IsometricRenderTexture
        {
            get => _isometricRenderTexture;
            private set
            {
                _isometricRenderTexture = value;
            }
        }

        public RenderTexture IsometricSecondDisplayRenderTexture
        {
            get => _isometricSecondDisplayRenderTexture;
            private set
            {
                _isometricSecondDisplayRenderTexture = value;
            }
        }

        public RenderTexture ReportsRenderTexture
        {
            get => _reportsRenderTexture;
            private set
            {
                _reportsRenderTexture = value;
            }
        }

        [SerializeField]
        private Transform _cameraParent;
        public Transform CameraParent
        {
            get => _cameraParent;
            private set
            {
                _cameraParent = value;
            }
        }

        /// <summary>
        /// The four anchor transforms follow the same pattern: a serialized field, a public getter
        /// and a private setter.
        /// </summary>
        [SerializeField]
        private Transform _isometricCamReportGenerationAnchorBig;
        public Transform IsometricCamReportGenerationAnchorBig
        {
            get => _isometricCamReportGenerationAnchorBig; 
            private set 
            { 
                _isometricCamReportGenerationAnchorBig = value;
            }
        }

        [SerializeField]
        private Transform _isometricCamReportGenerationAnchorMedium;
        public Transform IsometricCamReportGenerationAnchorMedium
        {
            get => _isometricCamReportGenerationAnchorMedium; 
            private set 
            { 
                _isometricCamReportGenerationAnchorMedium = value;
            }
        }

        [SerializeField]
        private Transform _isometricCamReportGenerationAnchorSmall;
        public Transform IsometricCamReportGenerationAnchorSmall
        {
            get => _isometricCamReportGenerationAnchorSmall; 
            private set 
            { 
                _isometricCamReportGenerationAnchorSmall = value;
            }
        }

        [SerializeField]
        private Transform _isometricCamReportGenerationAnchorSuperSmall;
        public Transform IsometricCamReportGenerationAnchorSuperSmall
        {
            get => _isometricCamReportGenerationAnchorSuperSmall; 
            private set 
            { 
                _isometricCamReportGenerationAnchorSuperSmall = value;
            }
        }
        #endregion

        #region Serialize Enforcer

        /// <summary>
        /// Runs in the editor whenever the component loads or an inspector value changes.
        /// </summary>
        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }
        #endregion

        #region Helper constants

        /// <summary>
        /// At 3840x2160 with four bytes per pixel, each colour buffer takes 33,177,600 bytes (about
        /// 31.6 MiB) plus a 24-bit depth buffer, and each instance creates two such textures.
        /// </summary>
        private const int RenderTextureWidth = 3840;
        private const int RenderTextureHeight = 2160;
        private const int RenderTextureDepth = 24;
        private const string RenderTextureName = "IsometricRenderTexture-Standalone";
        private const string SecondDisplayRenderTextureName = "IsometricSecondDisplayRenderTexture-Standalone";
        #endregion

        #region RenderTexture

        private struct RenderTextureModel
        {
            public int width;
            public int height;
            public int depth;
            public GraphicsFormat graphicsFormat;
        }

        /// <summary>
        /// Runtime-only fields, not serialized, filled in Awake.
        /// </summary>
        private RenderTexture _isometricRenderTexture;
        private RenderTexture _isometricSecondDisplayRenderTexture;

        /// <summary>
        /// Each instance creates two new textures here. They are released and destroyed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            _isometricRenderTexture = CreateRenderTexture(RenderTextureName);
            _isometricSecondDisplayRenderTexture = CreateRenderTexture(SecondDisplayRenderTextureName);
        }

        /// <summary>
        /// Release frees the GPU memory but leaves the RenderTexture object alive, and Destroy then
        /// removes the object. This relies on Awake having created both textures.
        /// </summary>
        private void OnDestroy()
        {
            _isometricRenderTexture.Release();
            Destroy(_isometricRenderTexture);
            _isometricSecondDisplayRenderTexture.Release();
            Destroy(_isometricSecondDisplayRenderTexture);
        }

        // Hack: For the love of god.
        // RenderTextures cannot be serialized, they cannot be instantiated to a prefab, EVER.
        // Also for the love of god, look at read/write texture definition in Unity.
        private RenderTexture CreateRenderTexture(string renderTextureName)
        {
            // The graphicsFormat set in the initializer replaces the format picked by the
            // constructor arguments, so the texture uses R8G8B8A8_UNorm. The GPU resource itself
            // is created on first use or on Create.
            return new RenderTexture(RenderTextureWidth, RenderTextureHeight, RenderTextureDepth, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB)
            {
                graphicsFormat = GraphicsFormat.R8G8B8A8_UNorm,
                // For the love of god, name the textures so when reproducing script reference bugs they show clearly in the inspector.
                name = renderTextureName,
            };
        }
        #endregion
    }
}
