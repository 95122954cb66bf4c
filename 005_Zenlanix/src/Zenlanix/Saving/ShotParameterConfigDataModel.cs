/*
 * Shared contract for models that keep an ordered list of shot parameters for each container id,
 * implemented by the table and data tile models. ParameterConfig is the saved entry each GetConfig
 * returns.
 */
using System;
using System.Collections.Generic;
using Zenlanix.UnitDisplay;
using UnityEngine;

namespace Zenlanix.Saving
{
    public abstract class ShotParameterConfigDataModel : SaveDataModel
    {
        public abstract ParameterConfig GetConfig(string id = "");
    }

    [Serializable]
    public class ParameterConfig
    {
        public string ContainerId;

        [Header("Parameters")]
        public List<ShotParameter> parameters;
    }
}
