/*
 * Returns numbered strings kept in one shared block of encoded data, with a static getter for each
 * entry from 1060 to 1147. Each getter reads the CachedStrings slot that has its own number and
 * returns it if it holds a string. Only when that slot is null does the getter call
 * DecodeAndCache, passing the same number, the entry's start offset and its length. The entries
 * sit back to back: every offset is the previous entry's offset plus that entry's length. So entry
 * 1060 covers positions 37400 to 37486, and entry 1147 ends just before 41396. The getters share
 * only the CachedStrings array and DecodeAndCache, and none of them relies on another having run
 * first.
 */
namespace Localization // the tail of Localization.StringTable
{
    internal partial class StringTable
    {
		/// <summary>
		/// Getter for entry 1060, the first entry in this part. Its offset, 37400, is where this
		/// run of entries begins in the shared data.
		/// </summary>
		public static string GetString1060()
		{
			// The null-coalescing operator returns the slot as soon as it is non-null, so
			// DecodeAndCache runs only while slot 1060 is null. The arguments are index 1060,
			// start 37400 and length 87, so the next entry begins at 37400 + 87 = 37487.
			return StringTable.CachedStrings[1060] ?? StringTable.DecodeAndCache(1060, 37400, 87);
		}
		public static string GetString1061()
		{
			// Start 37487 is where entry 1060 ends. A length of 80 puts the next start at 37567,
			// which is the value GetString1062 passes. If one length changes, every later offset
			// in this list must move by the same amount.
			return StringTable.CachedStrings[1061] ?? StringTable.DecodeAndCache(1061, 37487, 80);
		}
		public static string GetString1062()
		{
			// Entry 1062 runs from 37567 for 64 positions, up to 37631, where GetString1063
			// begins.
			return StringTable.CachedStrings[1062] ?? StringTable.DecodeAndCache(1062, 37567, 64);
		}
		public static string GetString1063()
		{
			return StringTable.CachedStrings[1063] ?? StringTable.DecodeAndCache(1063, 37631, 76);
		}
		public static string GetString1064()
		{
			// The number 1064 appears twice: once as the array index on the left and once as
			// DecodeAndCache's first argument. The two must stay equal to each other and to the
			// method's number, or the lookup and the decode would refer to different entries.
			return StringTable.CachedStrings[1064] ?? StringTable.DecodeAndCache(1064, 37707, 44);
		}
		public static string GetString1065()
		{
			return StringTable.CachedStrings[1065] ?? StringTable.DecodeAndCache(1065, 37751, 38);
		}
		public static string GetString1066()
		{
			return StringTable.CachedStrings[1066] ?? StringTable.DecodeAndCache(1066, 37789, 61);
		}
		public static string GetString1067()
		{
			return StringTable.CachedStrings[1067] ?? StringTable.DecodeAndCache(1067, 37850, 55);
		}
		public static string GetString1068()
		{
			// Entry 1068 starts at 37905 with length 72, and 37905 + 72 = 37977 is the start used
			// by GetString1069.
			return StringTable.CachedStrings[1068] ?? StringTable.DecodeAndCache(1068, 37905, 72);
		}
		public static string GetString1069()
		{
			return StringTable.CachedStrings[1069] ?? StringTable.DecodeAndCache(1069, 37977, 48);
		}
		public static string GetString1070()
		{
			return StringTable.CachedStrings[1070] ?? StringTable.DecodeAndCache(1070, 38025, 58);
		}
		public static string GetString1071()
		{
			return StringTable.CachedStrings[1071] ?? StringTable.DecodeAndCache(1071, 38083, 66);
		}
		public static string GetString1072()
		{
			return StringTable.CachedStrings[1072] ?? StringTable.DecodeAndCache(1072, 38149, 64);
		}
		public static string GetString1073()
		{
			return StringTable.CachedStrings[1073] ?? StringTable.DecodeAndCache(1073, 38213, 42);
		}
		public static string GetString1074()
		{
			return StringTable.CachedStrings[1074] ?? StringTable.DecodeAndCache(1074, 38255, 78);
		}
		public static string GetString1075()
		{
			return StringTable.CachedStrings[1075] ?? StringTable.DecodeAndCache(1075, 38333, 68);
		}
		public static string GetString1076()
		{
			return StringTable.CachedStrings[1076] ?? StringTable.DecodeAndCache(1076, 38401, 65);
		}
		public static string GetString1077()
		{
			return StringTable.CachedStrings[1077] ?? StringTable.DecodeAndCache(1077, 38466, 38);
		}
		public static string GetString1078()
		{
			return StringTable.CachedStrings[1078] ?? StringTable.DecodeAndCache(1078, 38504, 58);
		}
		public static string GetString1079()
		{
			return StringTable.CachedStrings[1079] ?? StringTable.DecodeAndCache(1079, 38562, 59);
		}
		public static string GetString1080()
		{
			return StringTable.CachedStrings[1080] ?? StringTable.DecodeAndCache(1080, 38621, 55);
		}
		public static string GetString1081()
		{
			return StringTable.CachedStrings[1081] ?? StringTable.DecodeAndCache(1081, 38676, 59);
		}
		public static string GetString1082()
		{
			return StringTable.CachedStrings[1082] ?? StringTable.DecodeAndCache(1082, 38735, 56);
		}
		public static string GetString1083()
		{
			// Entry 1083 spans 55 positions from 38791, so GetString1084 starts at 38846.
			return StringTable.CachedStrings[1083] ?? StringTable.DecodeAndCache(1083, 38791, 55);
		}
		public static string GetString1084()
		{
			return StringTable.CachedStrings[1084] ?? StringTable.DecodeAndCache(1084, 38846, 72);
		}
		public static string GetString1085()
		{
			return StringTable.CachedStrings[1085] ?? StringTable.DecodeAndCache(1085, 38918, 41);
		}
		public static string GetString1086()
		{
			return StringTable.CachedStrings[1086] ?? StringTable.DecodeAndCache(1086, 38959, 43);
		}
		public static string GetString1087()
		{
			return StringTable.CachedStrings[1087] ?? StringTable.DecodeAndCache(1087, 39002, 41);
		}
		public static string GetString1088()
		{
			return StringTable.CachedStrings[1088] ?? StringTable.DecodeAndCache(1088, 39043, 51);
		}
		public static string GetString1089()
		{
			return StringTable.CachedStrings[1089] ?? StringTable.DecodeAndCache(1089, 39094, 56);
		}
		public static string GetString1090()
		{
			// Entry 1090 has length 35 from 39150, ending at 39185, which is where GetString1091
			// begins.
			return StringTable.CachedStrings[1090] ?? StringTable.DecodeAndCache(1090, 39150, 35);
		}
		public static string GetString1091()
		{
			return StringTable.CachedStrings[1091] ?? StringTable.DecodeAndCache(1091, 39185, 50);
		}
		public static string GetString1092()
		{
			return StringTable.CachedStrings[1092] ?? StringTable.DecodeAndCache(1092, 39235, 27);
		}
		public static string GetString1093()
		{
			return StringTable.CachedStrings[1093] ?? StringTable.DecodeAndCache(1093, 39262, 33);
		}
		public static string GetString1094()
		{
			return StringTable.CachedStrings[1094] ?? StringTable.DecodeAndCache(1094, 39295, 68);
		}
		public static string GetString1095()
		{
			return StringTable.CachedStrings[1095] ?? StringTable.DecodeAndCache(1095, 39363, 49);
		}
		public static string GetString1096()
		{
			return StringTable.CachedStrings[1096] ?? StringTable.DecodeAndCache(1096, 39412, 62);
		}
		public static string GetString1097()
		{
			return StringTable.CachedStrings[1097] ?? StringTable.DecodeAndCache(1097, 39474, 60);
		}
		public static string GetString1098()
		{
			// Entry 1098 is one of the shorter entries at 17 positions, and 39534 + 17 = 39551
			// matches GetString1099's start.
			return StringTable.CachedStrings[1098] ?? StringTable.DecodeAndCache(1098, 39534, 17);
		}
		public static string GetString1099()
		{
			return StringTable.CachedStrings[1099] ?? StringTable.DecodeAndCache(1099, 39551, 32);
		}
		public static string GetString1100()
		{
			// If DecodeAndCache leaves slot 1100 null, the slot test fails again on the next call.
			// Each call then repeats the work with start 39583 and length 50.
			return StringTable.CachedStrings[1100] ?? StringTable.DecodeAndCache(1100, 39583, 50);
		}
		public static string GetString1101()
		{
			return StringTable.CachedStrings[1101] ?? StringTable.DecodeAndCache(1101, 39633, 31);
		}
		public static string GetString1102()
		{
			return StringTable.CachedStrings[1102] ?? StringTable.DecodeAndCache(1102, 39664, 54);
		}
		public static string GetString1103()
		{
			return StringTable.CachedStrings[1103] ?? StringTable.DecodeAndCache(1103, 39718, 41);
		}
		public static string GetString1104()
		{
			return StringTable.CachedStrings[1104] ?? StringTable.DecodeAndCache(1104, 39759, 39);
		}
		public static string GetString1105()
		{
			return StringTable.CachedStrings[1105] ?? StringTable.DecodeAndCache(1105, 39798, 29);
		}
		public static string GetString1106()
		{
			// Entry 1106 is 15 long from 39827, so GetString1107 starts at 39842.
			return StringTable.CachedStrings[1106] ?? StringTable.DecodeAndCache(1106, 39827, 15);
		}
		public static string GetString1107()
		{
			return StringTable.CachedStrings[1107] ?? StringTable.DecodeAndCache(1107, 39842, 30);
		}
		public static string GetString1108()
		{
			return StringTable.CachedStrings[1108] ?? StringTable.DecodeAndCache(1108, 39872, 68);
		}
		public static string GetString1109()
		{
			return StringTable.CachedStrings[1109] ?? StringTable.DecodeAndCache(1109, 39940, 62);
		}
		public static string GetString1110()
		{
			return StringTable.CachedStrings[1110] ?? StringTable.DecodeAndCache(1110, 40002, 48);
		}
		public static string GetString1111()
		{
			return StringTable.CachedStrings[1111] ?? StringTable.DecodeAndCache(1111, 40050, 55);
		}
		public static string GetString1112()
		{
			// The getter itself takes no lock. Two threads that both find slot 1112 null will both
			// call DecodeAndCache with 40105 and 22.
			return StringTable.CachedStrings[1112] ?? StringTable.DecodeAndCache(1112, 40105, 22);
		}
		public static string GetString1113()
		{
			return StringTable.CachedStrings[1113] ?? StringTable.DecodeAndCache(1113, 40127, 29);
		}
		public static string GetString1114()
		{
			return StringTable.CachedStrings[1114] ?? StringTable.DecodeAndCache(1114, 40156, 44);
		}
		public static string GetString1115()
		{
			return StringTable.CachedStrings[1115] ?? StringTable.DecodeAndCache(1115, 40200, 66);
		}
		public static string GetString1116()
		{
			return StringTable.CachedStrings[1116] ?? StringTable.DecodeAndCache(1116, 40266, 74);
		}
		public static string GetString1117()
		{
			return StringTable.CachedStrings[1117] ?? StringTable.DecodeAndCache(1117, 40340, 42);
		}
		public static string GetString1118()
		{
			return StringTable.CachedStrings[1118] ?? StringTable.DecodeAndCache(1118, 40382, 62);
		}
		public static string GetString1119()
		{
			return StringTable.CachedStrings[1119] ?? StringTable.DecodeAndCache(1119, 40444, 62);
		}
		public static string GetString1120()
		{
			return StringTable.CachedStrings[1120] ?? StringTable.DecodeAndCache(1120, 40506, 54);
		}
		public static string GetString1121()
		{
			return StringTable.CachedStrings[1121] ?? StringTable.DecodeAndCache(1121, 40560, 38);
		}
		public static string GetString1122()
		{
			return StringTable.CachedStrings[1122] ?? StringTable.DecodeAndCache(1122, 40598, 66);
		}
		public static string GetString1123()
		{
			return StringTable.CachedStrings[1123] ?? StringTable.DecodeAndCache(1123, 40664, 25);
		}
		public static string GetString1124()
		{
			// Entry 1124 covers 40689 to 40720 (length 32), and GetString1125 picks up at 40721.
			return StringTable.CachedStrings[1124] ?? StringTable.DecodeAndCache(1124, 40689, 32);
		}
		public static string GetString1125()
		{
			return StringTable.CachedStrings[1125] ?? StringTable.DecodeAndCache(1125, 40721, 22);
		}
		public static string GetString1126()
		{
			return StringTable.CachedStrings[1126] ?? StringTable.DecodeAndCache(1126, 40743, 30);
		}
		public static string GetString1127()
		{
			return StringTable.CachedStrings[1127] ?? StringTable.DecodeAndCache(1127, 40773, 28);
		}
		public static string GetString1128()
		{
			return StringTable.CachedStrings[1128] ?? StringTable.DecodeAndCache(1128, 40801, 31);
		}
		public static string GetString1129()
		{
			return StringTable.CachedStrings[1129] ?? StringTable.DecodeAndCache(1129, 40832, 65);
		}
		public static string GetString1130()
		{
			return StringTable.CachedStrings[1130] ?? StringTable.DecodeAndCache(1130, 40897, 34);
		}
		public static string GetString1131()
		{
			return StringTable.CachedStrings[1131] ?? StringTable.DecodeAndCache(1131, 40931, 25);
		}
		public static string GetString1132()
		{
			return StringTable.CachedStrings[1132] ?? StringTable.DecodeAndCache(1132, 40956, 54);
		}
		public static string GetString1133()
		{
			return StringTable.CachedStrings[1133] ?? StringTable.DecodeAndCache(1133, 41010, 40);
		}
		public static string GetString1134()
		{
			return StringTable.CachedStrings[1134] ?? StringTable.DecodeAndCache(1134, 41050, 57);
		}
		public static string GetString1135()
		{
			return StringTable.CachedStrings[1135] ?? StringTable.DecodeAndCache(1135, 41107, 29);
		}
		public static string GetString1136()
		{
			// Entry 1136 has the smallest length in this part, 6, starting at 41136, so the
			// following entry starts at 41142.
			return StringTable.CachedStrings[1136] ?? StringTable.DecodeAndCache(1136, 41136, 6);
		}
		public static string GetString1137()
		{
			// Entry 1137 is 8 long, and 41142 + 8 = 41150 is the start passed by GetString1138.
			return StringTable.CachedStrings[1137] ?? StringTable.DecodeAndCache(1137, 41142, 8);
		}
		public static string GetString1138()
		{
			return StringTable.CachedStrings[1138] ?? StringTable.DecodeAndCache(1138, 41150, 19);
		}
		public static string GetString1139()
		{
			return StringTable.CachedStrings[1139] ?? StringTable.DecodeAndCache(1139, 41169, 53);
		}
		public static string GetString1140()
		{
			return StringTable.CachedStrings[1140] ?? StringTable.DecodeAndCache(1140, 41222, 17);
		}
		public static string GetString1141()
		{
			return StringTable.CachedStrings[1141] ?? StringTable.DecodeAndCache(1141, 41239, 22);
		}
		public static string GetString1142()
		{
			// Entry 1142 takes 10 positions from 41261, ending where GetString1143 begins at
			// 41271.
			return StringTable.CachedStrings[1142] ?? StringTable.DecodeAndCache(1142, 41261, 10);
		}
		public static string GetString1143()
		{
			return StringTable.CachedStrings[1143] ?? StringTable.DecodeAndCache(1143, 41271, 20);
		}
		public static string GetString1144()
		{
			// Entries 1144 and 1145 are both 14 long, so their starts differ by exactly 14: 41291
			// and 41305.
			return StringTable.CachedStrings[1144] ?? StringTable.DecodeAndCache(1144, 41291, 14);
		}
		public static string GetString1145()
		{
			return StringTable.CachedStrings[1145] ?? StringTable.DecodeAndCache(1145, 41305, 14);
		}
		public static string GetString1146()
		{
			// Entry 1146 takes 19 positions from 41319, which gives the last entry's start of
			// 41338.
			return StringTable.CachedStrings[1146] ?? StringTable.DecodeAndCache(1146, 41319, 19);
		}
		/// <summary>
		/// Getter for entry 1147, the highest number here. CachedStrings needs at least 1148
		/// elements, or the index read throws IndexOutOfRangeException before DecodeAndCache is
		/// reached.
		/// </summary>
		public static string GetString1147()
		{
			// Start 41338 plus length 58 gives 41396, the end of this run. Any entry added after
			// this one would begin at 41396 and take the next slot number.
			return StringTable.CachedStrings[1147] ?? StringTable.DecodeAndCache(1147, 41338, 58);
		}
    }
}
