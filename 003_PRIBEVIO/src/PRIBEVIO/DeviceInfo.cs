using System.Collections.Generic;
using System;

namespace PRIBEVIO
{
    /// <summary>
    /// Identity, state and capability data for one connected device.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
		/// Defined Names for any device managed by this system.
		/// The values map to the byte value returned by the device identify
		/// command.  
		/// </summary>
        public enum DeviceTypes : byte
        {
            /// <summary>
            /// These byte values double as row indexes into CapabilityMatrix, so their order must
            /// match the matrix rows.
            /// </summary>
            GC2 = 0,
            GCQuad = 1,
            GCQuadRE = 2,
            GCHawk = 3,
            GC3 = 4,
            LaunchPro = 5,
            Falcon = 6,
            /// <summary>
            /// nDeviceTypes counts the known types and equals the number of matrix rows; Unknown
            /// sits at 0xff, outside the matrix.
            /// </summary>
            nDeviceTypes,
            // named by 005's device list; outside the capability matrix, like Unknown
            QuadMAX = 8,
            GC3S = 9,
            LPi = 10,
            Unknown = 0xff
        }

        public enum SystemStates : ushort
        {
            //The system state is unknown as no messages were received by the device telling
            //the host system about state.
            SystemNa = 0,

            //Doppler device is booting - usually causes just a few second delay before starting to track it's routine tasks
            SystemBooting,

            //Device is running well
            SystemUp,

            /// <summary>
            /// Count of states, not a state the device reports.
            /// </summary>
            SystemNumStates,
        }

        //specifies the rules of a matrix that defines which versions support various features.
        internal enum Capability : byte
        {
            /// <summary>
            /// Each slot's byte value is a column index into CapabilityMatrix; there are ten slots
            /// but the matrix has nine columns, so Slot9 has no column.
            /// </summary>
            Slot0, Slot1, Slot2, Slot3, Slot4, Slot5, Slot6, Slot7, Slot8, Slot9,
        }

        //Defines which products support tour protocol features.
        //Row is product, column is feature.
        internal static readonly bool[,] CapabilityMatrix = new[,]
        {
            /*                           Slot0     Slot1    Slot2     Slot3     Slot4    Slot5    Slot6     Slot7    Slot8 */
            /*GC2*/                     {  false,    false,   false,    false,    false,   false,   true,     false,   false  },
            /*GCQuad*/                  {  false,    false,   false,    false,    false,   false,   true,     false,   false  },
            /*GCQuadRE*/                {  false,    false,   false,    false,    false,   false,   true,     false,   true   },
            /*GCHawk*/                  {  false,    false,   false,    false,    false,   false,   false,    true,    false  },
            /*GC3*/                     {  true,     true,    true,     true,     true,    true,    true,     false,   false  },
            /*LaunchPro*/               {  true,     true,    true,     true,     true,    true,    true,     false,   false  },
            /*Falcon*/                  {  false,    true,    true,     true,     false,   false,   false,    false,   false  },
        };

        //One of the DoppleDevice.SystemStates
        public SystemStates SystemState { get; internal set; } = SystemStates.SystemNa;

        //User given name for the device if the firmware supports setting a name.  Defaults to serial number.
        public string Name { get; internal set; } = Localization.StringTable.GetString198();

        //The serial number of the device
        public string Serial { get; internal set; } = Localization.StringTable.GetString199();

        //The actual device model
        public string Model { get; internal set; } = Localization.StringTable.GetString200();

        //Where applicable this defines an extended version of the device
        //when versions differ in protocol support.
        public string ModelVariant { get; internal set; } = Localization.StringTable.GetString57();

        //Converts the Model and ModelVariant string data reported by the
        //device identify command into a known enumeration.
        internal DeviceTypes GetDeviceType()
        {
            // Derived from the current Model and ModelVariant strings, independent of the
            // DeviceType property.
            return ParseDeviceType(Model, ModelVariant);
        }

        //Private implementation that converts the ack data from
        //Connected Device provider strings into a "known" device type.
        internal static DeviceTypes ParseDeviceType(string model, string modelVariant)
        {
            // Model alone selects the type, except that one model string is split into LaunchPro
            // or GC3 by its variant; any unmatched model gives Unknown.
            if (model == Localization.StringTable.GetString184()) return DeviceTypes.GC2;
            else if (model == Localization.StringTable.GetString185()) return DeviceTypes.GCQuad;
            else if (model == Localization.StringTable.GetString186()) return DeviceTypes.GCQuadRE;
            else if (model == Localization.StringTable.GetString187()) return DeviceTypes.GCHawk;
            else if (model == Localization.StringTable.GetString188()) return modelVariant == Localization.StringTable.GetString190() ? DeviceTypes.LaunchPro : DeviceTypes.GC3; /* allow contextual version check to refine between gc3 and launchpro */
            else if (model == Localization.StringTable.GetString189()) return DeviceTypes.Falcon;
            return DeviceTypes.Unknown;
        }

        //The type of device.
        public DeviceTypes DeviceType { get; internal set; } = DeviceTypes.Unknown;


        //The date at which the device was programmed.
        public string Date { get; internal set; } = Localization.StringTable.GetString201();

        //The firmware version of the device.
        //This value maps to the primary device functions and NOT the BLE version
        //This value maps to the firmware version typically found on the log screen
        public string Firmware { get; internal set; } = Localization.StringTable.GetString202();

        //where available, the firmware version embedded in the device has full
        //release candidate allowing a more precise determination for possible
        //inclusion or exclusion of features and services
        public string FirmwareLong { get; internal set; } = Localization.StringTable.GetString202();

        //The hardware version of the device.
        public string Hardware { get; internal set; } = Localization.StringTable.GetString203();

        //locale where the device was programmed.
        public string Locale { get; internal set; } = Localization.StringTable.GetString204();

        //the connection mode
        public ConnectionType ConnectionType { get; set; } = ConnectionType.ConnectionUndefined;

        //Additional data specific to some device types. For context, consult the
        //DeviceType byte as noted in the application notes.
        //For devices returning this data you may expect this value to be set after
        //a call to all communication build-in device.Connect or device.CreateConnection
        //After a call to these methods, developers may monitor the Instrument Singleton
        //for changed events.
        public object Aux1 { get; internal set; } = new object();
        /// <summary>
        /// Aux2 is printed by ToString only when it holds a List&lt;int&gt;; any other object is
        /// ignored.
        /// </summary>
        public object Aux2 { get; internal set; } = new object();
        public object Aux3 { get; internal set; } = new object();

        //Internal support methods.
        //Forward determine whether a device supports a TourProtocol Feature.
        internal bool HasCapability(Capability capability) => HasCapability(DeviceType, capability);

        //Internal Implementation that looks up supported TourProtocol features.
        /// <summary>The device type as its byte value.</summary>
        internal byte Type => (byte)DeviceType;

        /// <summary>The capability slots that say whether a device reports its tracking mode and its subscription.</summary>
        internal enum DeviceInformation : byte
        {
            ModeDeviceInfo = Capability.Slot2,
            SubscriptionDeviceInfo = Capability.Slot3
        }

        internal static bool HasCapability(DeviceTypes deviceType, Capability capability) => (byte)deviceType < CapabilityMatrix.GetLength(0) && CapabilityMatrix[(byte)deviceType, (byte)capability];

        //Equality override.
        public override bool Equals(object obj)
        {
            // Null and non-DeviceInfo objects never compare equal.
            if (obj == null || !(obj is DeviceInfo))
                return false;

            DeviceInfo item = obj as DeviceInfo;
            // Equality uses only Serial, Model and ConnectionType; Name, firmware and state
            // changes do not affect it, and Serial or Model being null throws here.
            return
                Serial.Equals(item.Serial) &&
                Model.Equals(item.Model) &&
                ConnectionType.Equals(item.ConnectionType)
                ;
        }

        //Hash Code override for equality comparision.
        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares, so equal instances give equal hashes;
            // the arithmetic may wrap without raising an error.
            return
                ((unchecked(883418244 * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Serial)) * -1521134295 +
                EqualityComparer<string>.Default.GetHashCode(Model)) * -1521134295 +
                ConnectionType.GetHashCode();
        }

        //Format the device information for output to the UI target.
        public string ToString(bool details = false)
        {
            string deviceTypeString = string.Empty;
            // An unknown type is labelled with the device name instead of the enum text.
            if (DeviceType == DeviceTypes.Unknown)
                deviceTypeString = Localization.StringTable.GetString191() + Name;
            else
                deviceTypeString = DeviceType.ToString();

            string str = string.Format(
                "{0} ({1})  Link: {2}"
                , deviceTypeString, Serial, ConnectionType);

            // Counts characters appended after the link text so the line can be padded to a fixed
            // width.
            int addedChars = 0;

            // Aux1 is appended only when it is a non-empty string.
            if (Aux1 is string && (Aux1 as string).Length > 0)
            {
                string add = Localization.StringTable.GetString119() + (Aux1 as string);
                str += add;
                addedChars += add.Length;
            }

            if (Aux2 is List<int>)
            {
                foreach (int v in (Aux2 as List<int>))
                {
                    string add = string.Format(" Channel {0}", v);
                    str += add;
                    addedChars += add.Length;
                }
            }

            // Pads the optional part to at least 21 characters; for example 9 added characters get
            // 12 spaces, and 21 or more get none.
            if (addedChars < 21)
            {
                string add = new string(' ', 21 - addedChars);
                str += add;
            }

            // The booting notice comes after the padding so it lines up across devices.
            if (SystemState == SystemStates.SystemBooting)
                str += Localization.StringTable.GetString194();

            // Details append only the non-empty fields among Date, Hardware and FirmwareLong.
            if (details == true)
            {
                str += string.Format("\t\tModel {0}", Model);
                if (Date.Length > 0)
                    str += Localization.StringTable.GetString119() + Date;
                if (Hardware.Length > 0)
                    str += Localization.StringTable.GetString196() + Hardware;
                if (FirmwareLong.Length > 0)
                    str += Localization.StringTable.GetString197() + FirmwareLong;
            }
            return str;
        }
    }
}
