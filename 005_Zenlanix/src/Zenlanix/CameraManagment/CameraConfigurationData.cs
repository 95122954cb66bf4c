/*
 * Holds one camera's settings as plain public fields: type, view and display numbers, render
 * texture, position and layer list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.CameraManagment
{
    public class CameraConfigurationData
    {
        public CameraTypes cameraType;

        public int viewType;
        public int displayIndex;
        
        public RenderTexture texture;
        public Vector3 position;

        public List<int> CameraLayers { get; set;  }
    }
}
