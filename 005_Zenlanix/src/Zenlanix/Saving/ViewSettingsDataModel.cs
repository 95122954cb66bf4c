/*
 * Saves on/off flags for the isometric, flight, club and table views as ViewSettings JSON. Every
 * field starts false.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "ViewSettingsDataModel-", menuName = "Zenlanix/Saving/ViewSettingsDataModel")]
    public class ViewSettingsDataModel : SaveDataModel
    {
        const string FileName = "ViewSettings";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        //isometric
        [Header("Isometric")]
        public bool tracers;
        public bool dispersion;
        public bool apexGrid;
        public bool distance;
        public bool offline;
        public bool curve;

        //flight
        [Header("Flight")]
        public bool flightTitle;

        //club
        [Header("Club")]
        public bool clubTitle;

        //table 
        [Header("Table")]
        public bool tableTitle;

        /// <summary>
        /// The as cast yields null if the serializer returns another type, and SaveLibrary treats
        /// that like a missing file.
        /// </summary>
        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(ViewSettingsDataModel)) as ViewSettingsDataModel;
        }
    }
}
