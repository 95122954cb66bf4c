/*
 * Saves one selected shot parameter and an ordered list of parameters as JSON under the persistent
 * data path. The last selection written or loaded is kept in the static SelectionData.
 * LoadParameterSelection has to run first: it creates the file with defaults when it is missing.
 * The single and multiple save methods take the other half of the selection from SelectionData,
 * and they write only when the file already exists.
 */
using Zenlanix.UnitDisplay;
using Zenlanix.Tools;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Parameters are stored as ints and cast back, so saved files map to the same members only while
/// the enum's numbering stays fixed.
/// </summary>
[System.Serializable]
public class ParameterSelectionData {
    public int SingleParameter;
    public int[] MultiParameters;

    /// <summary>
    /// Keeps the list's order, for example [BallSpeed, Carry] becomes two ints in that order.
    /// </summary>
    public ParameterSelectionData(ShotParameter parameter, List<ShotParameter> parameters) {
        MultiParameters = new int[parameters.Count];

        SingleParameter = (int)parameter;
        for (int i = 0; i < MultiParameters.Length; i++) {
            MultiParameters[i] = (int)parameters[i];
        }
    }

    public ShotParameter GetSingleParameter() {
        return (ShotParameter)SingleParameter;
    }

    public List<ShotParameter> GetMultipleParameters() {
        List<ShotParameter> data = new List<ShotParameter>();
        for (int i = 0; i < MultiParameters.Length; i++) {
            data.Add((ShotParameter)MultiParameters[i]);
        }
        return data;
    }

    public override string ToString() {
        string paramsString = "";
        foreach (int param in MultiParameters) {
            paramsString += ((ShotParameter)param).ToString() + " ";
        }
        return $"single: {(ShotParameter)SingleParameter}... multiple: {paramsString}";
    }
}

public static class SaveParameterSelectionSystem {
    /// <summary>
    /// Static fields are built once, on first use of the class.
    /// </summary>
    private static string directory = SavePaths.persistentDataPath + "/Parameters";
    private static string path = directory + "/parameterselect.json";

    /// <summary>
    /// Volatile makes readers see the latest reference assigned by the save and load methods.
    /// </summary>
    public static volatile ParameterSelectionData SelectionData;

    /// <summary>
    /// Writes a default selection: the single parameter is enum value 1, and the list holds seven
    /// parameters. The directory is created first because StreamWriter does not create missing
    /// directories.
    /// </summary>
    public static void InitializeOnEmpty() {
        int defaultSingle = 1;
        var defaultMulti = new List<ShotParameter>()
        {
            ShotParameter.BallSpeed,
            ShotParameter.ClubSpeed,
            ShotParameter.Efficiency,
            ShotParameter.LaunchAngle,
            ShotParameter.TotalSpin,
            ShotParameter.SpinAxis,
            ShotParameter.Carry
        };
        if (!Directory.Exists(directory)) {
            Directory.CreateDirectory(directory);
        }
        SaveParameterState((ShotParameter)defaultSingle, defaultMulti);
    }

    public static void SaveParameterState(ShotParameter parameter, List<ShotParameter> parameters) {
        // Overwrites the whole file. SelectionData is updated before the JSON is written.
        using (StreamWriter writer = new StreamWriter(path)) {
            ParameterSelectionData selection = new ParameterSelectionData(parameter, parameters);
            SelectionData = selection;
            string json = JsonUtility.ToJson(selection);
            writer.Write(json);
        }
    }

    /// <summary>
    /// Keeps the current list and replaces only the single parameter. SelectionData has to be set
    /// already, and when the file is missing the call only logs a message.
    /// </summary>
    public static void SaveSingleParameter(ShotParameter parameter) {
        if (File.Exists(path)) {
            List<ShotParameter> currentMulti = SelectionData.GetMultipleParameters();
            SaveParameterState(parameter, currentMulti);
        }
        else {
            Zenlanix.Tools.Logger.Log($"{path} does not exist; in single save");
        }
    }

    public static void SaveMultipleParameters(List<ShotParameter> parameters) {
        if (File.Exists(path)) {
            ShotParameter currentSingle = SelectionData.GetSingleParameter();
            SaveParameterState(currentSingle, parameters);
        }
        else {
            Zenlanix.Tools.Logger.Log($"{path} does not exist; in multi save");
        }
    }

    /// <summary>
    /// Reads the whole file into SelectionData. A missing file is created with defaults, and those
    /// defaults are returned.
    /// </summary>
    public static ParameterSelectionData LoadParameterSelection() {
        if (File.Exists(path)) {
            using (StreamReader reader = new StreamReader(path)) {
                string json = reader.ReadToEnd();
                SelectionData = JsonUtility.FromJson<ParameterSelectionData>(json);
            }
            return SelectionData;
        }
        else {
            Zenlanix.Tools.Logger.Log($"{path} does not exist; initializing");
            InitializeOnEmpty();
            Zenlanix.Tools.Logger.Log(1, $"parameters: {SelectionData}");
            return SelectionData;
        }
    }
}
