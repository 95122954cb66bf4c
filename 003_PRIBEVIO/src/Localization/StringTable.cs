/*
 * Returns a fixed set of strings, each stored as a run of UTF-8 bytes inside one shared byte array
 * and decoded only when first requested. Each numbered getter passes its own slot index, start
 * offset and byte count to a single helper, which decodes that range, writes the result into a
 * shared string array and returns it. Later calls find the slot non-null and return the stored
 * string without decoding again. Both static arrays are assigned outside this code, and both must
 * be in place before any getter runs. The byte array must hold at least 11541 bytes and the string
 * array at least 355 slots.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Localization
{
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  internal partial class StringTable
  {
    /// <summary>
    /// Holds the bytes of all entries back to back, addressed only by the offset and length
    /// constants in the getters. Inserting or removing bytes anywhere shifts the ranges that
    /// follow, so every later hard-coded offset would have to move with it. Without an initializer
    /// here, it stays null until assigned, and any getter called before that throws
    /// NullReferenceException or ArgumentNullException.
    /// </summary>
    internal static byte[] EncodedData;

    /// <summary>
    /// Holds one slot per getter, indexed by the number in the getter's name, and a null slot means
    /// that entry has not been decoded yet. It must be created before the first call and must be
    /// long enough for the highest index used. GetString354 writes slot 354, so 355 elements are
    /// needed; a shorter array throws IndexOutOfRangeException on the ?? read.
    /// </summary>
    internal static string[] CachedStrings;

    /// <summary>
    /// Decodes length bytes starting at offset, stores the text at index and returns it. It does
    /// not look at the slot first, because the caller's ?? already did, so calling it directly
    /// always decodes again and overwrites whatever the slot held.
    /// </summary>
    private static string DecodeAndCache(int index, int offset, int length)
    {
      // Length counts bytes, not characters, so a range holding multibyte sequences yields a
      // shorter string. Under the default Encoding.UTF8 behavior, invalid bytes become U+FFFD
      // rather than throwing. A range that runs past the array end throws
      // ArgumentOutOfRangeException before anything is stored.
      string value = Encoding.UTF8.GetString(StringTable.EncodedData, offset, length);
      // The store happens only after a successful decode, so a slot holds either null or a
      // finished string, and a throw above leaves the slot null so the next call tries again.
      // There is no lock, so two threads reaching an empty slot together may both decode and both
      // write strings with equal content.
      StringTable.CachedStrings[index] = value;
      // Returning the stored instance means later cached calls hand back this same object, not a
      // fresh copy.
      return value;
    }

    /// <summary>
    /// First entry: nine bytes from offset 0 cover bytes 0 through 8 and fill slot 0. The next
    /// getter starts at 9 because 0 + 9 = 9.
    /// </summary>
    public static string GetString0()
    {
      // The ?? returns the cached string when slot 0 is non-null and otherwise calls the decoder.
      // The byte range is therefore normally read once, on the first call only.
      return StringTable.CachedStrings[0] ?? StringTable.DecodeAndCache(0, 0, 9);
    }

    /// <summary>
    /// Covers bytes 9 through 17, nine bytes, and the index argument 1 matches the method number.
    /// </summary>
    public static string GetString1()
    {
      // The index passed here must be unique to this getter. If two getters shared one slot,
      // whichever ran first would fill it, and the other would return that string instead of
      // decoding its own bytes.
      return StringTable.CachedStrings[1] ?? StringTable.DecodeAndCache(1, 9, 9);
    }

    /// <summary>
    /// Four bytes at offset 18 end at byte 21, which is why GetString3 begins at 22.
    /// </summary>
    public static string GetString2()
    {
      return StringTable.CachedStrings[2] ?? StringTable.DecodeAndCache(2, 18, 4);
    }

    /// <summary>
    /// A 57-byte range from 22 reaches byte 78. It yields 57 characters if every byte is ASCII, and
    /// fewer if any two-, three- or four-byte sequences appear.
    /// </summary>
    public static string GetString3()
    {
      return StringTable.CachedStrings[3] ?? StringTable.DecodeAndCache(3, 22, 57);
    }

    /// <summary>
    /// Bytes 79 through 113 (35 bytes), and 79 + 35 = 114 gives the start of the next entry.
    /// </summary>
    public static string GetString4()
    {
      return StringTable.CachedStrings[4] ?? StringTable.DecodeAndCache(4, 79, 35);
    }

    /// <summary>
    /// Reads bytes 114 through 137 into slot 5.
    /// </summary>
    public static string GetString5()
    {
      return StringTable.CachedStrings[5] ?? StringTable.DecodeAndCache(5, 114, 24);
    }

    /// <summary>
    /// Reads 37 bytes starting at 138, ending at byte 174.
    /// </summary>
    public static string GetString6()
    {
      return StringTable.CachedStrings[6] ?? StringTable.DecodeAndCache(6, 138, 37);
    }

    /// <summary>
    /// Covers bytes 175 through 209, so GetString8 starts at 210.
    /// </summary>
    public static string GetString7()
    {
      return StringTable.CachedStrings[7] ?? StringTable.DecodeAndCache(7, 175, 35);
    }

    /// <summary>
    /// 24 bytes at offset 210 end at byte 233.
    /// </summary>
    public static string GetString8()
    {
      return StringTable.CachedStrings[8] ?? StringTable.DecodeAndCache(8, 210, 24);
    }

    /// <summary>
    /// Five bytes from 234 end at 238. Five ASCII bytes give five characters, while one two-byte
    /// and one three-byte sequence would give only two.
    /// </summary>
    public static string GetString9()
    {
      return StringTable.CachedStrings[9] ?? StringTable.DecodeAndCache(9, 234, 5);
    }

    /// <summary>
    /// Two bytes, 239 and 240. This is either two single-byte characters or one two-byte sequence
    /// that decodes to a single character.
    /// </summary>
    public static string GetString10()
    {
      return StringTable.CachedStrings[10] ?? StringTable.DecodeAndCache(10, 239, 2);
    }

    /// <summary>
    /// Reads bytes 241 through 297 into slot 11. It has the same 57-byte length as GetString3, but
    /// the offset differs, so the two never overlap.
    /// </summary>
    public static string GetString11()
    {
      return StringTable.CachedStrings[11] ?? StringTable.DecodeAndCache(11, 241, 57);
    }

    /// <summary>
    /// Reads 11 bytes at 298, ending at byte 308.
    /// </summary>
    public static string GetString12()
    {
      return StringTable.CachedStrings[12] ?? StringTable.DecodeAndCache(12, 298, 11);
    }

    /// <summary>
    /// Four bytes, 309 to 312. A single four-byte UTF-8 sequence here would decode to a surrogate
    /// pair, giving a string of length 2.
    /// </summary>
    public static string GetString13()
    {
      return StringTable.CachedStrings[13] ?? StringTable.DecodeAndCache(13, 309, 4);
    }

    /// <summary>
    /// A 94-byte range, bytes 313 through 406. Its first call costs more than short entries, but
    /// later calls are only an array read.
    /// </summary>
    public static string GetString14()
    {
      return StringTable.CachedStrings[14] ?? StringTable.DecodeAndCache(14, 313, 94);
    }

    /// <summary>
    /// Reads bytes 407 through 412; 407 + 6 = 413 starts GetString16.
    /// </summary>
    public static string GetString15()
    {
      return StringTable.CachedStrings[15] ?? StringTable.DecodeAndCache(15, 407, 6);
    }

    public static string GetString16()
    {
      return StringTable.CachedStrings[16] ?? StringTable.DecodeAndCache(16, 413, 11);
    }

    public static string GetString17()
    {
      return StringTable.CachedStrings[17] ?? StringTable.DecodeAndCache(17, 424, 7);
    }

    public static string GetString18()
    {
      return StringTable.CachedStrings[18] ?? StringTable.DecodeAndCache(18, 431, 6);
    }

    public static string GetString19()
    {
      return StringTable.CachedStrings[19] ?? StringTable.DecodeAndCache(19, 437, 5);
    }

    /// <summary>
    /// Reads bytes 442 through 446, and is the second of three consecutive five-byte entries at
    /// 437, 442 and 447.
    /// </summary>
    public static string GetString20()
    {
      return StringTable.CachedStrings[20] ?? StringTable.DecodeAndCache(20, 442, 5);
    }

    public static string GetString21()
    {
      return StringTable.CachedStrings[21] ?? StringTable.DecodeAndCache(21, 447, 5);
    }

    /// <summary>
    /// Reads 23 bytes at 452, ending at 474.
    /// </summary>
    public static string GetString22()
    {
      return StringTable.CachedStrings[22] ?? StringTable.DecodeAndCache(22, 452, 23);
    }

    public static string GetString23()
    {
      return StringTable.CachedStrings[23] ?? StringTable.DecodeAndCache(23, 475, 26);
    }

    public static string GetString24()
    {
      return StringTable.CachedStrings[24] ?? StringTable.DecodeAndCache(24, 501, 17);
    }

    /// <summary>
    /// Four bytes at 518 end at 521, leaving 522 for the next entry.
    /// </summary>
    public static string GetString25()
    {
      return StringTable.CachedStrings[25] ?? StringTable.DecodeAndCache(25, 518, 4);
    }

    public static string GetString26()
    {
      return StringTable.CachedStrings[26] ?? StringTable.DecodeAndCache(26, 522, 20);
    }

    /// <summary>
    /// Bytes 542 through 588; 542 + 47 = 589 starts GetString28.
    /// </summary>
    public static string GetString27()
    {
      return StringTable.CachedStrings[27] ?? StringTable.DecodeAndCache(27, 542, 47);
    }

    public static string GetString28()
    {
      return StringTable.CachedStrings[28] ?? StringTable.DecodeAndCache(28, 589, 48);
    }

    public static string GetString29()
    {
      return StringTable.CachedStrings[29] ?? StringTable.DecodeAndCache(29, 637, 56);
    }

    /// <summary>
    /// Reads 22 bytes from 693 into slot 30.
    /// </summary>
    public static string GetString30()
    {
      return StringTable.CachedStrings[30] ?? StringTable.DecodeAndCache(30, 693, 22);
    }

    public static string GetString31()
    {
      return StringTable.CachedStrings[31] ?? StringTable.DecodeAndCache(31, 715, 23);
    }

    public static string GetString32()
    {
      return StringTable.CachedStrings[32] ?? StringTable.DecodeAndCache(32, 738, 18);
    }

    public static string GetString33()
    {
      return StringTable.CachedStrings[33] ?? StringTable.DecodeAndCache(33, 756, 20);
    }

    public static string GetString34()
    {
      return StringTable.CachedStrings[34] ?? StringTable.DecodeAndCache(34, 776, 33);
    }

    /// <summary>
    /// Covers bytes 809 through 829.
    /// </summary>
    public static string GetString35()
    {
      return StringTable.CachedStrings[35] ?? StringTable.DecodeAndCache(35, 809, 21);
    }

    public static string GetString36()
    {
      return StringTable.CachedStrings[36] ?? StringTable.DecodeAndCache(36, 830, 8);
    }

    public static string GetString37()
    {
      return StringTable.CachedStrings[37] ?? StringTable.DecodeAndCache(37, 838, 9);
    }

    public static string GetString38()
    {
      return StringTable.CachedStrings[38] ?? StringTable.DecodeAndCache(38, 847, 13);
    }

    public static string GetString39()
    {
      return StringTable.CachedStrings[39] ?? StringTable.DecodeAndCache(39, 860, 12);
    }

    /// <summary>
    /// Seven bytes at 872 reach byte 878.
    /// </summary>
    public static string GetString40()
    {
      return StringTable.CachedStrings[40] ?? StringTable.DecodeAndCache(40, 872, 7);
    }

    public static string GetString41()
    {
      return StringTable.CachedStrings[41] ?? StringTable.DecodeAndCache(41, 879, 12);
    }

    public static string GetString42()
    {
      return StringTable.CachedStrings[42] ?? StringTable.DecodeAndCache(42, 891, 10);
    }

    public static string GetString43()
    {
      return StringTable.CachedStrings[43] ?? StringTable.DecodeAndCache(43, 901, 18);
    }

    public static string GetString44()
    {
      return StringTable.CachedStrings[44] ?? StringTable.DecodeAndCache(44, 919, 19);
    }

    public static string GetString45()
    {
      return StringTable.CachedStrings[45] ?? StringTable.DecodeAndCache(45, 938, 20);
    }

    /// <summary>
    /// A 69-byte range from 958 ends at byte 1026, so the next five-byte entry starts at 1027.
    /// </summary>
    public static string GetString46()
    {
      return StringTable.CachedStrings[46] ?? StringTable.DecodeAndCache(46, 958, 69);
    }

    /// <summary>
    /// Reads bytes 1027 through 1031.
    /// </summary>
    public static string GetString47()
    {
      return StringTable.CachedStrings[47] ?? StringTable.DecodeAndCache(47, 1027, 5);
    }

    public static string GetString48()
    {
      return StringTable.CachedStrings[48] ?? StringTable.DecodeAndCache(48, 1032, 7);
    }

    public static string GetString49()
    {
      return StringTable.CachedStrings[49] ?? StringTable.DecodeAndCache(49, 1039, 7);
    }

    public static string GetString50()
    {
      return StringTable.CachedStrings[50] ?? StringTable.DecodeAndCache(50, 1046, 7);
    }

    /// <summary>
    /// Reads 41 bytes at 1053, ending at 1093.
    /// </summary>
    public static string GetString51()
    {
      return StringTable.CachedStrings[51] ?? StringTable.DecodeAndCache(51, 1053, 41);
    }

    public static string GetString52()
    {
      return StringTable.CachedStrings[52] ?? StringTable.DecodeAndCache(52, 1094, 40);
    }

    public static string GetString53()
    {
      return StringTable.CachedStrings[53] ?? StringTable.DecodeAndCache(53, 1134, 17);
    }

    /// <summary>
    /// 32 bytes at 1151 end at byte 1182.
    /// </summary>
    public static string GetString54()
    {
      return StringTable.CachedStrings[54] ?? StringTable.DecodeAndCache(54, 1151, 32);
    }

    /// <summary>
    /// This getter has the same 32-byte length as the previous one but starts at 1183, which is
    /// right after it. Swapping either offset would make each getter return the other's text.
    /// </summary>
    public static string GetString55()
    {
      return StringTable.CachedStrings[55] ?? StringTable.DecodeAndCache(55, 1183, 32);
    }

    public static string GetString56()
    {
      return StringTable.CachedStrings[56] ?? StringTable.DecodeAndCache(56, 1215, 23);
    }

    /// <summary>
    /// Length 0 makes GetString return an empty string without reading any byte, though offset 1238
    /// must still lie within the array. The empty result is not null, so it is stored and the ??
    /// returns it on later calls.
    /// </summary>
    public static string GetString57()
    {
      return StringTable.CachedStrings[57] ?? StringTable.DecodeAndCache(57, 1238, 0);
    }

    /// <summary>
    /// Starts at the same offset, 1238, as GetString57, because that entry takes zero bytes. This
    /// range covers bytes 1238 through 1259.
    /// </summary>
    public static string GetString58()
    {
      return StringTable.CachedStrings[58] ?? StringTable.DecodeAndCache(58, 1238, 22);
    }

    public static string GetString59()
    {
      return StringTable.CachedStrings[59] ?? StringTable.DecodeAndCache(59, 1260, 26);
    }

    public static string GetString60()
    {
      return StringTable.CachedStrings[60] ?? StringTable.DecodeAndCache(60, 1286, 35);
    }

    /// <summary>
    /// A 136-byte range, bytes 1321 through 1456, one of the longer entries.
    /// </summary>
    public static string GetString61()
    {
      return StringTable.CachedStrings[61] ?? StringTable.DecodeAndCache(61, 1321, 136);
    }

    public static string GetString62()
    {
      return StringTable.CachedStrings[62] ?? StringTable.DecodeAndCache(62, 1457, 35);
    }

    public static string GetString63()
    {
      return StringTable.CachedStrings[63] ?? StringTable.DecodeAndCache(63, 1492, 24);
    }

    public static string GetString64()
    {
      return StringTable.CachedStrings[64] ?? StringTable.DecodeAndCache(64, 1516, 37);
    }

    /// <summary>
    /// Reads 14 bytes at 1553, ending at 1566.
    /// </summary>
    public static string GetString65()
    {
      return StringTable.CachedStrings[65] ?? StringTable.DecodeAndCache(65, 1553, 14);
    }

    public static string GetString66()
    {
      return StringTable.CachedStrings[66] ?? StringTable.DecodeAndCache(66, 1567, 41);
    }

    public static string GetString67()
    {
      return StringTable.CachedStrings[67] ?? StringTable.DecodeAndCache(67, 1608, 17);
    }

    public static string GetString68()
    {
      return StringTable.CachedStrings[68] ?? StringTable.DecodeAndCache(68, 1625, 9);
    }

    public static string GetString69()
    {
      return StringTable.CachedStrings[69] ?? StringTable.DecodeAndCache(69, 1634, 42);
    }

    /// <summary>
    /// Reads 55 bytes from 1676 through 1730.
    /// </summary>
    public static string GetString70()
    {
      return StringTable.CachedStrings[70] ?? StringTable.DecodeAndCache(70, 1676, 55);
    }

    public static string GetString71()
    {
      return StringTable.CachedStrings[71] ?? StringTable.DecodeAndCache(71, 1731, 9);
    }

    public static string GetString72()
    {
      return StringTable.CachedStrings[72] ?? StringTable.DecodeAndCache(72, 1740, 55);
    }

    public static string GetString73()
    {
      return StringTable.CachedStrings[73] ?? StringTable.DecodeAndCache(73, 1795, 9);
    }

    public static string GetString74()
    {
      return StringTable.CachedStrings[74] ?? StringTable.DecodeAndCache(74, 1804, 57);
    }

    public static string GetString75()
    {
      return StringTable.CachedStrings[75] ?? StringTable.DecodeAndCache(75, 1861, 21);
    }

    /// <summary>
    /// 72 bytes from 1882 end at 1953, which is exactly where GetString77's 73-byte range begins.
    /// </summary>
    public static string GetString76()
    {
      return StringTable.CachedStrings[76] ?? StringTable.DecodeAndCache(76, 1882, 72);
    }

    public static string GetString77()
    {
      return StringTable.CachedStrings[77] ?? StringTable.DecodeAndCache(77, 1954, 73);
    }

    public static string GetString78()
    {
      return StringTable.CachedStrings[78] ?? StringTable.DecodeAndCache(78, 2027, 13);
    }

    /// <summary>
    /// An 80-byte range, bytes 2040 through 2119.
    /// </summary>
    public static string GetString79()
    {
      return StringTable.CachedStrings[79] ?? StringTable.DecodeAndCache(79, 2040, 80);
    }

    public static string GetString80()
    {
      return StringTable.CachedStrings[80] ?? StringTable.DecodeAndCache(80, 2120, 77);
    }

    public static string GetString81()
    {
      return StringTable.CachedStrings[81] ?? StringTable.DecodeAndCache(81, 2197, 56);
    }

    /// <summary>
    /// Reads bytes 2253 through 2256.
    /// </summary>
    public static string GetString82()
    {
      return StringTable.CachedStrings[82] ?? StringTable.DecodeAndCache(82, 2253, 4);
    }

    public static string GetString83()
    {
      return StringTable.CachedStrings[83] ?? StringTable.DecodeAndCache(83, 2257, 50);
    }

    public static string GetString84()
    {
      return StringTable.CachedStrings[84] ?? StringTable.DecodeAndCache(84, 2307, 26);
    }

    public static string GetString85()
    {
      return StringTable.CachedStrings[85] ?? StringTable.DecodeAndCache(85, 2333, 16);
    }

    /// <summary>
    /// A single byte at 2349. It decodes to one character if its value is below 0x80, and to U+FFFD
    /// otherwise, since a lone byte at or above 0x80 is not a complete UTF-8 sequence.
    /// </summary>
    public static string GetString86()
    {
      return StringTable.CachedStrings[86] ?? StringTable.DecodeAndCache(86, 2349, 1);
    }

    public static string GetString87()
    {
      return StringTable.CachedStrings[87] ?? StringTable.DecodeAndCache(87, 2350, 13);
    }

    /// <summary>
    /// Reads the two bytes at 2363 and 2364.
    /// </summary>
    public static string GetString88()
    {
      return StringTable.CachedStrings[88] ?? StringTable.DecodeAndCache(88, 2363, 2);
    }

    public static string GetString89()
    {
      return StringTable.CachedStrings[89] ?? StringTable.DecodeAndCache(89, 2365, 16);
    }

    public static string GetString90()
    {
      return StringTable.CachedStrings[90] ?? StringTable.DecodeAndCache(90, 2381, 15);
    }

    /// <summary>
    /// Reads bytes 2396 and 2397, and the following entry starts at 2398.
    /// </summary>
    public static string GetString91()
    {
      return StringTable.CachedStrings[91] ?? StringTable.DecodeAndCache(91, 2396, 2);
    }

    public static string GetString92()
    {
      return StringTable.CachedStrings[92] ?? StringTable.DecodeAndCache(92, 2398, 23);
    }

    public static string GetString93()
    {
      return StringTable.CachedStrings[93] ?? StringTable.DecodeAndCache(93, 2421, 26);
    }

    public static string GetString94()
    {
      return StringTable.CachedStrings[94] ?? StringTable.DecodeAndCache(94, 2447, 16);
    }

    public static string GetString95()
    {
      return StringTable.CachedStrings[95] ?? StringTable.DecodeAndCache(95, 2463, 23);
    }

    public static string GetString96()
    {
      return StringTable.CachedStrings[96] ?? StringTable.DecodeAndCache(96, 2486, 23);
    }

    public static string GetString97()
    {
      return StringTable.CachedStrings[97] ?? StringTable.DecodeAndCache(97, 2509, 11);
    }

    public static string GetString98()
    {
      return StringTable.CachedStrings[98] ?? StringTable.DecodeAndCache(98, 2520, 13);
    }

    /// <summary>
    /// Reads 29 bytes at 2533, ending at 2561.
    /// </summary>
    public static string GetString99()
    {
      return StringTable.CachedStrings[99] ?? StringTable.DecodeAndCache(99, 2533, 29);
    }

    /// <summary>
    /// Bytes 2562 through 2573 fill slot 100.
    /// </summary>
    public static string GetString100()
    {
      return StringTable.CachedStrings[100] ?? StringTable.DecodeAndCache(100, 2562, 12);
    }

    public static string GetString101()
    {
      return StringTable.CachedStrings[101] ?? StringTable.DecodeAndCache(101, 2574, 23);
    }

    public static string GetString102()
    {
      return StringTable.CachedStrings[102] ?? StringTable.DecodeAndCache(102, 2597, 20);
    }

    public static string GetString103()
    {
      return StringTable.CachedStrings[103] ?? StringTable.DecodeAndCache(103, 2617, 29);
    }

    public static string GetString104()
    {
      return StringTable.CachedStrings[104] ?? StringTable.DecodeAndCache(104, 2646, 23);
    }

    public static string GetString105()
    {
      return StringTable.CachedStrings[105] ?? StringTable.DecodeAndCache(105, 2669, 19);
    }

    public static string GetString106()
    {
      return StringTable.CachedStrings[106] ?? StringTable.DecodeAndCache(106, 2688, 23);
    }

    public static string GetString107()
    {
      return StringTable.CachedStrings[107] ?? StringTable.DecodeAndCache(107, 2711, 19);
    }

    public static string GetString108()
    {
      return StringTable.CachedStrings[108] ?? StringTable.DecodeAndCache(108, 2730, 7);
    }

    public static string GetString109()
    {
      return StringTable.CachedStrings[109] ?? StringTable.DecodeAndCache(109, 2737, 8);
    }

    /// <summary>
    /// Reads four bytes from 2745 through 2748.
    /// </summary>
    public static string GetString110()
    {
      return StringTable.CachedStrings[110] ?? StringTable.DecodeAndCache(110, 2745, 4);
    }

    public static string GetString111()
    {
      return StringTable.CachedStrings[111] ?? StringTable.DecodeAndCache(111, 2749, 12);
    }

    public static string GetString112()
    {
      return StringTable.CachedStrings[112] ?? StringTable.DecodeAndCache(112, 2761, 13);
    }

    /// <summary>
    /// A 39-byte range, bytes 2774 through 2812.
    /// </summary>
    public static string GetString113()
    {
      return StringTable.CachedStrings[113] ?? StringTable.DecodeAndCache(113, 2774, 39);
    }

    public static string GetString114()
    {
      return StringTable.CachedStrings[114] ?? StringTable.DecodeAndCache(114, 2813, 22);
    }

    public static string GetString115()
    {
      return StringTable.CachedStrings[115] ?? StringTable.DecodeAndCache(115, 2835, 16);
    }

    public static string GetString116()
    {
      return StringTable.CachedStrings[116] ?? StringTable.DecodeAndCache(116, 2851, 53);
    }

    public static string GetString117()
    {
      return StringTable.CachedStrings[117] ?? StringTable.DecodeAndCache(117, 2904, 63);
    }

    public static string GetString118()
    {
      return StringTable.CachedStrings[118] ?? StringTable.DecodeAndCache(118, 2967, 55);
    }

    /// <summary>
    /// Reads the single byte at 3022, and the same one-byte decoding rule as GetString86 applies.
    /// </summary>
    public static string GetString119()
    {
      return StringTable.CachedStrings[119] ?? StringTable.DecodeAndCache(119, 3022, 1);
    }

    public static string GetString120()
    {
      return StringTable.CachedStrings[120] ?? StringTable.DecodeAndCache(120, 3023, 17);
    }

    public static string GetString121()
    {
      return StringTable.CachedStrings[121] ?? StringTable.DecodeAndCache(121, 3040, 26);
    }

    public static string GetString122()
    {
      return StringTable.CachedStrings[122] ?? StringTable.DecodeAndCache(122, 3066, 57);
    }

    /// <summary>
    /// Reads the one byte at 3123; the next entry picks up at 3124.
    /// </summary>
    public static string GetString123()
    {
      return StringTable.CachedStrings[123] ?? StringTable.DecodeAndCache(123, 3123, 1);
    }

    public static string GetString124()
    {
      return StringTable.CachedStrings[124] ?? StringTable.DecodeAndCache(124, 3124, 12);
    }

    public static string GetString125()
    {
      return StringTable.CachedStrings[125] ?? StringTable.DecodeAndCache(125, 3136, 45);
    }

    public static string GetString126()
    {
      return StringTable.CachedStrings[126] ?? StringTable.DecodeAndCache(126, 3181, 43);
    }

    public static string GetString127()
    {
      return StringTable.CachedStrings[127] ?? StringTable.DecodeAndCache(127, 3224, 9);
    }

    public static string GetString128()
    {
      return StringTable.CachedStrings[128] ?? StringTable.DecodeAndCache(128, 3233, 18);
    }

    public static string GetString129()
    {
      return StringTable.CachedStrings[129] ?? StringTable.DecodeAndCache(129, 3251, 18);
    }

    public static string GetString130()
    {
      return StringTable.CachedStrings[130] ?? StringTable.DecodeAndCache(130, 3269, 27);
    }

    /// <summary>
    /// Reads 45 bytes from 3296, ending at 3340.
    /// </summary>
    public static string GetString131()
    {
      return StringTable.CachedStrings[131] ?? StringTable.DecodeAndCache(131, 3296, 45);
    }

    /// <summary>
    /// Reads the one byte at 3341.
    /// </summary>
    public static string GetString132()
    {
      return StringTable.CachedStrings[132] ?? StringTable.DecodeAndCache(132, 3341, 1);
    }

    public static string GetString133()
    {
      return StringTable.CachedStrings[133] ?? StringTable.DecodeAndCache(133, 3342, 6);
    }

    public static string GetString134()
    {
      return StringTable.CachedStrings[134] ?? StringTable.DecodeAndCache(134, 3348, 9);
    }

    public static string GetString135()
    {
      return StringTable.CachedStrings[135] ?? StringTable.DecodeAndCache(135, 3357, 4);
    }

    public static string GetString136()
    {
      return StringTable.CachedStrings[136] ?? StringTable.DecodeAndCache(136, 3361, 6);
    }

    public static string GetString137()
    {
      return StringTable.CachedStrings[137] ?? StringTable.DecodeAndCache(137, 3367, 9);
    }

    public static string GetString138()
    {
      return StringTable.CachedStrings[138] ?? StringTable.DecodeAndCache(138, 3376, 6);
    }

    public static string GetString139()
    {
      return StringTable.CachedStrings[139] ?? StringTable.DecodeAndCache(139, 3382, 12);
    }

    /// <summary>
    /// Three bytes, 3394 to 3396, give one to three characters. One three-byte sequence gives one
    /// character, and three ASCII bytes give three.
    /// </summary>
    public static string GetString140()
    {
      return StringTable.CachedStrings[140] ?? StringTable.DecodeAndCache(140, 3394, 3);
    }

    /// <summary>
    /// Reads byte 3397 alone; GetString142 reads the next single byte, 3398.
    /// </summary>
    public static string GetString141()
    {
      return StringTable.CachedStrings[141] ?? StringTable.DecodeAndCache(141, 3397, 1);
    }

    /// <summary>
    /// Reads the one byte at 3398, and GetString143 continues at 3399.
    /// </summary>
    public static string GetString142()
    {
      return StringTable.CachedStrings[142] ?? StringTable.DecodeAndCache(142, 3398, 1);
    }

    public static string GetString143()
    {
      return StringTable.CachedStrings[143] ?? StringTable.DecodeAndCache(143, 3399, 5);
    }

    public static string GetString144()
    {
      return StringTable.CachedStrings[144] ?? StringTable.DecodeAndCache(144, 3404, 18);
    }

    public static string GetString145()
    {
      return StringTable.CachedStrings[145] ?? StringTable.DecodeAndCache(145, 3422, 23);
    }

    public static string GetString146()
    {
      return StringTable.CachedStrings[146] ?? StringTable.DecodeAndCache(146, 3445, 10);
    }

    public static string GetString147()
    {
      return StringTable.CachedStrings[147] ?? StringTable.DecodeAndCache(147, 3455, 16);
    }

    public static string GetString148()
    {
      return StringTable.CachedStrings[148] ?? StringTable.DecodeAndCache(148, 3471, 33);
    }

    /// <summary>
    /// 112 bytes from 3504 end at 3615, and slot 149 holds the result.
    /// </summary>
    public static string GetString149()
    {
      return StringTable.CachedStrings[149] ?? StringTable.DecodeAndCache(149, 3504, 112);
    }

    public static string GetString150()
    {
      return StringTable.CachedStrings[150] ?? StringTable.DecodeAndCache(150, 3616, 51);
    }

    /// <summary>
    /// Also 112 bytes long, but it starts at 3667, after GetString150's 51 bytes (3616 + 51 =
    /// 3667).
    /// </summary>
    public static string GetString151()
    {
      return StringTable.CachedStrings[151] ?? StringTable.DecodeAndCache(151, 3667, 112);
    }

    public static string GetString152()
    {
      return StringTable.CachedStrings[152] ?? StringTable.DecodeAndCache(152, 3779, 51);
    }

    /// <summary>
    /// A 114-byte range, bytes 3830 through 3943.
    /// </summary>
    public static string GetString153()
    {
      return StringTable.CachedStrings[153] ?? StringTable.DecodeAndCache(153, 3830, 114);
    }

    public static string GetString154()
    {
      return StringTable.CachedStrings[154] ?? StringTable.DecodeAndCache(154, 3944, 53);
    }

    /// <summary>
    /// Reads the one byte at 3997.
    /// </summary>
    public static string GetString155()
    {
      return StringTable.CachedStrings[155] ?? StringTable.DecodeAndCache(155, 3997, 1);
    }

    public static string GetString156()
    {
      return StringTable.CachedStrings[156] ?? StringTable.DecodeAndCache(156, 3998, 18);
    }

    public static string GetString157()
    {
      return StringTable.CachedStrings[157] ?? StringTable.DecodeAndCache(157, 4016, 19);
    }

    public static string GetString158()
    {
      return StringTable.CachedStrings[158] ?? StringTable.DecodeAndCache(158, 4035, 11);
    }

    public static string GetString159()
    {
      return StringTable.CachedStrings[159] ?? StringTable.DecodeAndCache(159, 4046, 12);
    }

    public static string GetString160()
    {
      return StringTable.CachedStrings[160] ?? StringTable.DecodeAndCache(160, 4058, 10);
    }

    public static string GetString161()
    {
      return StringTable.CachedStrings[161] ?? StringTable.DecodeAndCache(161, 4068, 11);
    }

    public static string GetString162()
    {
      return StringTable.CachedStrings[162] ?? StringTable.DecodeAndCache(162, 4079, 11);
    }

    public static string GetString163()
    {
      return StringTable.CachedStrings[163] ?? StringTable.DecodeAndCache(163, 4090, 12);
    }

    public static string GetString164()
    {
      return StringTable.CachedStrings[164] ?? StringTable.DecodeAndCache(164, 4102, 5);
    }

    /// <summary>
    /// Reads 62 bytes from 4107 through 4168.
    /// </summary>
    public static string GetString165()
    {
      return StringTable.CachedStrings[165] ?? StringTable.DecodeAndCache(165, 4107, 62);
    }

    public static string GetString166()
    {
      return StringTable.CachedStrings[166] ?? StringTable.DecodeAndCache(166, 4169, 53);
    }

    public static string GetString167()
    {
      return StringTable.CachedStrings[167] ?? StringTable.DecodeAndCache(167, 4222, 15);
    }

    public static string GetString168()
    {
      return StringTable.CachedStrings[168] ?? StringTable.DecodeAndCache(168, 4237, 15);
    }

    public static string GetString169()
    {
      return StringTable.CachedStrings[169] ?? StringTable.DecodeAndCache(169, 4252, 16);
    }

    public static string GetString170()
    {
      return StringTable.CachedStrings[170] ?? StringTable.DecodeAndCache(170, 4268, 31);
    }

    public static string GetString171()
    {
      return StringTable.CachedStrings[171] ?? StringTable.DecodeAndCache(171, 4299, 33);
    }

    public static string GetString172()
    {
      return StringTable.CachedStrings[172] ?? StringTable.DecodeAndCache(172, 4332, 29);
    }

    /// <summary>
    /// Reads 43 bytes at 4361, ending at 4403.
    /// </summary>
    public static string GetString173()
    {
      return StringTable.CachedStrings[173] ?? StringTable.DecodeAndCache(173, 4361, 43);
    }

    public static string GetString174()
    {
      return StringTable.CachedStrings[174] ?? StringTable.DecodeAndCache(174, 4404, 31);
    }

    public static string GetString175()
    {
      return StringTable.CachedStrings[175] ?? StringTable.DecodeAndCache(175, 4435, 16);
    }

    public static string GetString176()
    {
      return StringTable.CachedStrings[176] ?? StringTable.DecodeAndCache(176, 4451, 23);
    }

    public static string GetString177()
    {
      return StringTable.CachedStrings[177] ?? StringTable.DecodeAndCache(177, 4474, 22);
    }

    public static string GetString178()
    {
      return StringTable.CachedStrings[178] ?? StringTable.DecodeAndCache(178, 4496, 17);
    }

    /// <summary>
    /// A 150-byte range, bytes 4513 through 4662, one of the longer entries.
    /// </summary>
    public static string GetString179()
    {
      return StringTable.CachedStrings[179] ?? StringTable.DecodeAndCache(179, 4513, 150);
    }

    public static string GetString180()
    {
      return StringTable.CachedStrings[180] ?? StringTable.DecodeAndCache(180, 4663, 20);
    }

    public static string GetString181()
    {
      return StringTable.CachedStrings[181] ?? StringTable.DecodeAndCache(181, 4683, 53);
    }

    public static string GetString182()
    {
      return StringTable.CachedStrings[182] ?? StringTable.DecodeAndCache(182, 4736, 45);
    }

    /// <summary>
    /// A 220-byte range from 4781 ends at byte 5000. Its decoded length can be anywhere from 55
    /// characters (four-byte sequences) to 220 (ASCII only), counting a surrogate pair as two
    /// UTF-16 units.
    /// </summary>
    public static string GetString183()
    {
      return StringTable.CachedStrings[183] ?? StringTable.DecodeAndCache(183, 4781, 220);
    }

    /// <summary>
    /// Three bytes, 5001 through 5003.
    /// </summary>
    public static string GetString184()
    {
      return StringTable.CachedStrings[184] ?? StringTable.DecodeAndCache(184, 5001, 3);
    }

    public static string GetString185()
    {
      return StringTable.CachedStrings[185] ?? StringTable.DecodeAndCache(185, 5004, 6);
    }

    public static string GetString186()
    {
      return StringTable.CachedStrings[186] ?? StringTable.DecodeAndCache(186, 5010, 5);
    }

    public static string GetString187()
    {
      return StringTable.CachedStrings[187] ?? StringTable.DecodeAndCache(187, 5015, 6);
    }

    public static string GetString188()
    {
      return StringTable.CachedStrings[188] ?? StringTable.DecodeAndCache(188, 5021, 6);
    }

    public static string GetString189()
    {
      return StringTable.CachedStrings[189] ?? StringTable.DecodeAndCache(189, 5027, 5);
    }

    public static string GetString190()
    {
      return StringTable.CachedStrings[190] ?? StringTable.DecodeAndCache(190, 5032, 9);
    }

    public static string GetString191()
    {
      return StringTable.CachedStrings[191] ?? StringTable.DecodeAndCache(191, 5041, 8);
    }

    public static string GetString192()
    {
      return StringTable.CachedStrings[192] ?? StringTable.DecodeAndCache(192, 5049, 19);
    }

    /// <summary>
    /// Reads four bytes from 5068 through 5071.
    /// </summary>
    public static string GetString193()
    {
      return StringTable.CachedStrings[193] ?? StringTable.DecodeAndCache(193, 5068, 4);
    }

    public static string GetString194()
    {
      return StringTable.CachedStrings[194] ?? StringTable.DecodeAndCache(194, 5072, 24);
    }

    public static string GetString195()
    {
      return StringTable.CachedStrings[195] ?? StringTable.DecodeAndCache(195, 5096, 7);
    }

    public static string GetString196()
    {
      return StringTable.CachedStrings[196] ?? StringTable.DecodeAndCache(196, 5103, 4);
    }

    public static string GetString197()
    {
      return StringTable.CachedStrings[197] ?? StringTable.DecodeAndCache(197, 5107, 4);
    }

    public static string GetString198()
    {
      return StringTable.CachedStrings[198] ?? StringTable.DecodeAndCache(198, 5111, 7);
    }

    public static string GetString199()
    {
      return StringTable.CachedStrings[199] ?? StringTable.DecodeAndCache(199, 5118, 10);
    }

    public static string GetString200()
    {
      return StringTable.CachedStrings[200] ?? StringTable.DecodeAndCache(200, 5128, 8);
    }

    public static string GetString201()
    {
      return StringTable.CachedStrings[201] ?? StringTable.DecodeAndCache(201, 5136, 9);
    }

    public static string GetString202()
    {
      return StringTable.CachedStrings[202] ?? StringTable.DecodeAndCache(202, 5145, 7);
    }

    /// <summary>
    /// Reads the single byte at 5152.
    /// </summary>
    public static string GetString203()
    {
      return StringTable.CachedStrings[203] ?? StringTable.DecodeAndCache(203, 5152, 1);
    }

    public static string GetString204()
    {
      return StringTable.CachedStrings[204] ?? StringTable.DecodeAndCache(204, 5153, 5);
    }

    public static string GetString205()
    {
      return StringTable.CachedStrings[205] ?? StringTable.DecodeAndCache(205, 5158, 9);
    }

    /// <summary>
    /// 55 bytes from 5167 end at 5221.
    /// </summary>
    public static string GetString206()
    {
      return StringTable.CachedStrings[206] ?? StringTable.DecodeAndCache(206, 5167, 55);
    }

    public static string GetString207()
    {
      return StringTable.CachedStrings[207] ?? StringTable.DecodeAndCache(207, 5222, 16);
    }

    public static string GetString208()
    {
      return StringTable.CachedStrings[208] ?? StringTable.DecodeAndCache(208, 5238, 58);
    }

    /// <summary>
    /// Reads byte 5296 alone. It is the first of two adjacent one-byte entries, with GetString210
    /// at 5297.
    /// </summary>
    public static string GetString209()
    {
      return StringTable.CachedStrings[209] ?? StringTable.DecodeAndCache(209, 5296, 1);
    }

    /// <summary>
    /// Reads the one byte at 5297, and GetString211 continues at 5298.
    /// </summary>
    public static string GetString210()
    {
      return StringTable.CachedStrings[210] ?? StringTable.DecodeAndCache(210, 5297, 1);
    }

    public static string GetString211()
    {
      return StringTable.CachedStrings[211] ?? StringTable.DecodeAndCache(211, 5298, 6);
    }

    /// <summary>
    /// Reads 52 bytes at 5304, through 5355.
    /// </summary>
    public static string GetString212()
    {
      return StringTable.CachedStrings[212] ?? StringTable.DecodeAndCache(212, 5304, 52);
    }

    public static string GetString213()
    {
      return StringTable.CachedStrings[213] ?? StringTable.DecodeAndCache(213, 5356, 46);
    }

    public static string GetString214()
    {
      return StringTable.CachedStrings[214] ?? StringTable.DecodeAndCache(214, 5402, 52);
    }

    public static string GetString215()
    {
      return StringTable.CachedStrings[215] ?? StringTable.DecodeAndCache(215, 5454, 48);
    }

    public static string GetString216()
    {
      return StringTable.CachedStrings[216] ?? StringTable.DecodeAndCache(216, 5502, 23);
    }

    public static string GetString217()
    {
      return StringTable.CachedStrings[217] ?? StringTable.DecodeAndCache(217, 5525, 43);
    }

    public static string GetString218()
    {
      return StringTable.CachedStrings[218] ?? StringTable.DecodeAndCache(218, 5568, 34);
    }

    public static string GetString219()
    {
      return StringTable.CachedStrings[219] ?? StringTable.DecodeAndCache(219, 5602, 24);
    }

    public static string GetString220()
    {
      return StringTable.CachedStrings[220] ?? StringTable.DecodeAndCache(220, 5626, 12);
    }

    /// <summary>
    /// Reads the two bytes at 5638 and 5639.
    /// </summary>
    public static string GetString221()
    {
      return StringTable.CachedStrings[221] ?? StringTable.DecodeAndCache(221, 5638, 2);
    }

    public static string GetString222()
    {
      return StringTable.CachedStrings[222] ?? StringTable.DecodeAndCache(222, 5640, 63);
    }

    /// <summary>
    /// 151 bytes from 5703 end at 5853.
    /// </summary>
    public static string GetString223()
    {
      return StringTable.CachedStrings[223] ?? StringTable.DecodeAndCache(223, 5703, 151);
    }

    public static string GetString224()
    {
      return StringTable.CachedStrings[224] ?? StringTable.DecodeAndCache(224, 5854, 66);
    }

    /// <summary>
    /// The largest entry, 343 bytes from 5920 through 6262. A range this size still decodes in one
    /// GetString call and is cached like the short ones.
    /// </summary>
    public static string GetString225()
    {
      return StringTable.CachedStrings[225] ?? StringTable.DecodeAndCache(225, 5920, 343);
    }

    public static string GetString226()
    {
      return StringTable.CachedStrings[226] ?? StringTable.DecodeAndCache(226, 6263, 51);
    }

    public static string GetString227()
    {
      return StringTable.CachedStrings[227] ?? StringTable.DecodeAndCache(227, 6314, 45);
    }

    /// <summary>
    /// The second-largest entry, 333 bytes from 6359 through 6691.
    /// </summary>
    public static string GetString228()
    {
      return StringTable.CachedStrings[228] ?? StringTable.DecodeAndCache(228, 6359, 333);
    }

    public static string GetString229()
    {
      return StringTable.CachedStrings[229] ?? StringTable.DecodeAndCache(229, 6692, 33);
    }

    public static string GetString230()
    {
      return StringTable.CachedStrings[230] ?? StringTable.DecodeAndCache(230, 6725, 17);
    }

    public static string GetString231()
    {
      return StringTable.CachedStrings[231] ?? StringTable.DecodeAndCache(231, 6742, 40);
    }

    public static string GetString232()
    {
      return StringTable.CachedStrings[232] ?? StringTable.DecodeAndCache(232, 6782, 31);
    }

    public static string GetString233()
    {
      return StringTable.CachedStrings[233] ?? StringTable.DecodeAndCache(233, 6813, 27);
    }

    public static string GetString234()
    {
      return StringTable.CachedStrings[234] ?? StringTable.DecodeAndCache(234, 6840, 25);
    }

    /// <summary>
    /// Reads 52 bytes at 6865, ending at 6916.
    /// </summary>
    public static string GetString235()
    {
      return StringTable.CachedStrings[235] ?? StringTable.DecodeAndCache(235, 6865, 52);
    }

    public static string GetString236()
    {
      return StringTable.CachedStrings[236] ?? StringTable.DecodeAndCache(236, 6917, 38);
    }

    public static string GetString237()
    {
      return StringTable.CachedStrings[237] ?? StringTable.DecodeAndCache(237, 6955, 29);
    }

    public static string GetString238()
    {
      return StringTable.CachedStrings[238] ?? StringTable.DecodeAndCache(238, 6984, 25);
    }

    public static string GetString239()
    {
      return StringTable.CachedStrings[239] ?? StringTable.DecodeAndCache(239, 7009, 23);
    }

    /// <summary>
    /// Reads 50 bytes from 7032 through 7081.
    /// </summary>
    public static string GetString240()
    {
      return StringTable.CachedStrings[240] ?? StringTable.DecodeAndCache(240, 7032, 50);
    }

    public static string GetString241()
    {
      return StringTable.CachedStrings[241] ?? StringTable.DecodeAndCache(241, 7082, 38);
    }

    public static string GetString242()
    {
      return StringTable.CachedStrings[242] ?? StringTable.DecodeAndCache(242, 7120, 29);
    }

    public static string GetString243()
    {
      return StringTable.CachedStrings[243] ?? StringTable.DecodeAndCache(243, 7149, 25);
    }

    public static string GetString244()
    {
      return StringTable.CachedStrings[244] ?? StringTable.DecodeAndCache(244, 7174, 23);
    }

    public static string GetString245()
    {
      return StringTable.CachedStrings[245] ?? StringTable.DecodeAndCache(245, 7197, 50);
    }

    public static string GetString246()
    {
      return StringTable.CachedStrings[246] ?? StringTable.DecodeAndCache(246, 7247, 37);
    }

    public static string GetString247()
    {
      return StringTable.CachedStrings[247] ?? StringTable.DecodeAndCache(247, 7284, 28);
    }

    public static string GetString248()
    {
      return StringTable.CachedStrings[248] ?? StringTable.DecodeAndCache(248, 7312, 25);
    }

    public static string GetString249()
    {
      return StringTable.CachedStrings[249] ?? StringTable.DecodeAndCache(249, 7337, 25);
    }

    /// <summary>
    /// Reads 49 bytes at 7362, ending at 7410.
    /// </summary>
    public static string GetString250()
    {
      return StringTable.CachedStrings[250] ?? StringTable.DecodeAndCache(250, 7362, 49);
    }

    public static string GetString251()
    {
      return StringTable.CachedStrings[251] ?? StringTable.DecodeAndCache(251, 7411, 40);
    }

    public static string GetString252()
    {
      return StringTable.CachedStrings[252] ?? StringTable.DecodeAndCache(252, 7451, 31);
    }

    public static string GetString253()
    {
      return StringTable.CachedStrings[253] ?? StringTable.DecodeAndCache(253, 7482, 46);
    }

    public static string GetString254()
    {
      return StringTable.CachedStrings[254] ?? StringTable.DecodeAndCache(254, 7528, 46);
    }

    public static string GetString255()
    {
      return StringTable.CachedStrings[255] ?? StringTable.DecodeAndCache(255, 7574, 52);
    }

    public static string GetString256()
    {
      return StringTable.CachedStrings[256] ?? StringTable.DecodeAndCache(256, 7626, 40);
    }

    public static string GetString257()
    {
      return StringTable.CachedStrings[257] ?? StringTable.DecodeAndCache(257, 7666, 31);
    }

    public static string GetString258()
    {
      return StringTable.CachedStrings[258] ?? StringTable.DecodeAndCache(258, 7697, 27);
    }

    public static string GetString259()
    {
      return StringTable.CachedStrings[259] ?? StringTable.DecodeAndCache(259, 7724, 25);
    }

    /// <summary>
    /// Reads bytes 7749 through 7800 into slot 260.
    /// </summary>
    public static string GetString260()
    {
      return StringTable.CachedStrings[260] ?? StringTable.DecodeAndCache(260, 7749, 52);
    }

    public static string GetString261()
    {
      return StringTable.CachedStrings[261] ?? StringTable.DecodeAndCache(261, 7801, 46);
    }

    public static string GetString262()
    {
      return StringTable.CachedStrings[262] ?? StringTable.DecodeAndCache(262, 7847, 37);
    }

    public static string GetString263()
    {
      return StringTable.CachedStrings[263] ?? StringTable.DecodeAndCache(263, 7884, 33);
    }

    public static string GetString264()
    {
      return StringTable.CachedStrings[264] ?? StringTable.DecodeAndCache(264, 7917, 31);
    }

    public static string GetString265()
    {
      return StringTable.CachedStrings[265] ?? StringTable.DecodeAndCache(265, 7948, 58);
    }

    public static string GetString266()
    {
      return StringTable.CachedStrings[266] ?? StringTable.DecodeAndCache(266, 8006, 44);
    }

    public static string GetString267()
    {
      return StringTable.CachedStrings[267] ?? StringTable.DecodeAndCache(267, 8050, 35);
    }

    public static string GetString268()
    {
      return StringTable.CachedStrings[268] ?? StringTable.DecodeAndCache(268, 8085, 31);
    }

    public static string GetString269()
    {
      return StringTable.CachedStrings[269] ?? StringTable.DecodeAndCache(269, 8116, 29);
    }

    /// <summary>
    /// Reads 56 bytes from 8145 through 8200.
    /// </summary>
    public static string GetString270()
    {
      return StringTable.CachedStrings[270] ?? StringTable.DecodeAndCache(270, 8145, 56);
    }

    public static string GetString271()
    {
      return StringTable.CachedStrings[271] ?? StringTable.DecodeAndCache(271, 8201, 42);
    }

    public static string GetString272()
    {
      return StringTable.CachedStrings[272] ?? StringTable.DecodeAndCache(272, 8243, 33);
    }

    public static string GetString273()
    {
      return StringTable.CachedStrings[273] ?? StringTable.DecodeAndCache(273, 8276, 29);
    }

    public static string GetString274()
    {
      return StringTable.CachedStrings[274] ?? StringTable.DecodeAndCache(274, 8305, 27);
    }

    public static string GetString275()
    {
      return StringTable.CachedStrings[275] ?? StringTable.DecodeAndCache(275, 8332, 54);
    }

    public static string GetString276()
    {
      return StringTable.CachedStrings[276] ?? StringTable.DecodeAndCache(276, 8386, 47);
    }

    public static string GetString277()
    {
      return StringTable.CachedStrings[277] ?? StringTable.DecodeAndCache(277, 8433, 38);
    }

    public static string GetString278()
    {
      return StringTable.CachedStrings[278] ?? StringTable.DecodeAndCache(278, 8471, 34);
    }

    public static string GetString279()
    {
      return StringTable.CachedStrings[279] ?? StringTable.DecodeAndCache(279, 8505, 32);
    }

    /// <summary>
    /// A 61-byte range, bytes 8537 through 8597.
    /// </summary>
    public static string GetString280()
    {
      return StringTable.CachedStrings[280] ?? StringTable.DecodeAndCache(280, 8537, 61);
    }

    public static string GetString281()
    {
      return StringTable.CachedStrings[281] ?? StringTable.DecodeAndCache(281, 8598, 25);
    }

    public static string GetString282()
    {
      return StringTable.CachedStrings[282] ?? StringTable.DecodeAndCache(282, 8623, 28);
    }

    public static string GetString283()
    {
      return StringTable.CachedStrings[283] ?? StringTable.DecodeAndCache(283, 8651, 42);
    }

    public static string GetString284()
    {
      return StringTable.CachedStrings[284] ?? StringTable.DecodeAndCache(284, 8693, 32);
    }

    public static string GetString285()
    {
      return StringTable.CachedStrings[285] ?? StringTable.DecodeAndCache(285, 8725, 12);
    }

    public static string GetString286()
    {
      return StringTable.CachedStrings[286] ?? StringTable.DecodeAndCache(286, 8737, 40);
    }

    /// <summary>
    /// Reads seven bytes from 8777 through 8783.
    /// </summary>
    public static string GetString287()
    {
      return StringTable.CachedStrings[287] ?? StringTable.DecodeAndCache(287, 8777, 7);
    }

    public static string GetString288()
    {
      return StringTable.CachedStrings[288] ?? StringTable.DecodeAndCache(288, 8784, 34);
    }

    public static string GetString289()
    {
      return StringTable.CachedStrings[289] ?? StringTable.DecodeAndCache(289, 8818, 40);
    }

    public static string GetString290()
    {
      return StringTable.CachedStrings[290] ?? StringTable.DecodeAndCache(290, 8858, 17);
    }

    public static string GetString291()
    {
      return StringTable.CachedStrings[291] ?? StringTable.DecodeAndCache(291, 8875, 43);
    }

    public static string GetString292()
    {
      return StringTable.CachedStrings[292] ?? StringTable.DecodeAndCache(292, 8918, 53);
    }

    public static string GetString293()
    {
      return StringTable.CachedStrings[293] ?? StringTable.DecodeAndCache(293, 8971, 40);
    }

    public static string GetString294()
    {
      return StringTable.CachedStrings[294] ?? StringTable.DecodeAndCache(294, 9011, 43);
    }

    /// <summary>
    /// 65 bytes from 9054 end at 9118.
    /// </summary>
    public static string GetString295()
    {
      return StringTable.CachedStrings[295] ?? StringTable.DecodeAndCache(295, 9054, 65);
    }

    public static string GetString296()
    {
      return StringTable.CachedStrings[296] ?? StringTable.DecodeAndCache(296, 9119, 48);
    }

    public static string GetString297()
    {
      return StringTable.CachedStrings[297] ?? StringTable.DecodeAndCache(297, 9167, 11);
    }

    public static string GetString298()
    {
      return StringTable.CachedStrings[298] ?? StringTable.DecodeAndCache(298, 9178, 39);
    }

    public static string GetString299()
    {
      return StringTable.CachedStrings[299] ?? StringTable.DecodeAndCache(299, 9217, 12);
    }

    public static string GetString300()
    {
      return StringTable.CachedStrings[300] ?? StringTable.DecodeAndCache(300, 9229, 32);
    }

    public static string GetString301()
    {
      return StringTable.CachedStrings[301] ?? StringTable.DecodeAndCache(301, 9261, 28);
    }

    public static string GetString302()
    {
      return StringTable.CachedStrings[302] ?? StringTable.DecodeAndCache(302, 9289, 32);
    }

    public static string GetString303()
    {
      return StringTable.CachedStrings[303] ?? StringTable.DecodeAndCache(303, 9321, 22);
    }

    /// <summary>
    /// A 95-byte range, bytes 9343 through 9437; GetString323 later uses the same length at a
    /// different offset.
    /// </summary>
    public static string GetString304()
    {
      return StringTable.CachedStrings[304] ?? StringTable.DecodeAndCache(304, 9343, 95);
    }

    public static string GetString305()
    {
      return StringTable.CachedStrings[305] ?? StringTable.DecodeAndCache(305, 9438, 68);
    }

    public static string GetString306()
    {
      return StringTable.CachedStrings[306] ?? StringTable.DecodeAndCache(306, 9506, 30);
    }

    public static string GetString307()
    {
      return StringTable.CachedStrings[307] ?? StringTable.DecodeAndCache(307, 9536, 28);
    }

    public static string GetString308()
    {
      return StringTable.CachedStrings[308] ?? StringTable.DecodeAndCache(308, 9564, 46);
    }

    /// <summary>
    /// Reads 88 bytes from 9610 through 9697.
    /// </summary>
    public static string GetString309()
    {
      return StringTable.CachedStrings[309] ?? StringTable.DecodeAndCache(309, 9610, 88);
    }

    public static string GetString310()
    {
      return StringTable.CachedStrings[310] ?? StringTable.DecodeAndCache(310, 9698, 70);
    }

    public static string GetString311()
    {
      return StringTable.CachedStrings[311] ?? StringTable.DecodeAndCache(311, 9768, 78);
    }

    public static string GetString312()
    {
      return StringTable.CachedStrings[312] ?? StringTable.DecodeAndCache(312, 9846, 42);
    }

    public static string GetString313()
    {
      return StringTable.CachedStrings[313] ?? StringTable.DecodeAndCache(313, 9888, 24);
    }

    public static string GetString314()
    {
      return StringTable.CachedStrings[314] ?? StringTable.DecodeAndCache(314, 9912, 33);
    }

    public static string GetString315()
    {
      return StringTable.CachedStrings[315] ?? StringTable.DecodeAndCache(315, 9945, 35);
    }

    public static string GetString316()
    {
      return StringTable.CachedStrings[316] ?? StringTable.DecodeAndCache(316, 9980, 35);
    }

    public static string GetString317()
    {
      return StringTable.CachedStrings[317] ?? StringTable.DecodeAndCache(317, 10015, 33);
    }

    /// <summary>
    /// Reads eight bytes at 10048, ending at 10055.
    /// </summary>
    public static string GetString318()
    {
      return StringTable.CachedStrings[318] ?? StringTable.DecodeAndCache(318, 10048, 8);
    }

    public static string GetString319()
    {
      return StringTable.CachedStrings[319] ?? StringTable.DecodeAndCache(319, 10056, 42);
    }

    /// <summary>
    /// 81 bytes from 10098 end at 10178.
    /// </summary>
    public static string GetString320()
    {
      return StringTable.CachedStrings[320] ?? StringTable.DecodeAndCache(320, 10098, 81);
    }

    public static string GetString321()
    {
      return StringTable.CachedStrings[321] ?? StringTable.DecodeAndCache(321, 10179, 67);
    }

    public static string GetString322()
    {
      return StringTable.CachedStrings[322] ?? StringTable.DecodeAndCache(322, 10246, 18);
    }

    /// <summary>
    /// Reads 95 bytes from 10264 through 10358.
    /// </summary>
    public static string GetString323()
    {
      return StringTable.CachedStrings[323] ?? StringTable.DecodeAndCache(323, 10264, 95);
    }

    public static string GetString324()
    {
      return StringTable.CachedStrings[324] ?? StringTable.DecodeAndCache(324, 10359, 79);
    }

    public static string GetString325()
    {
      return StringTable.CachedStrings[325] ?? StringTable.DecodeAndCache(325, 10438, 32);
    }

    public static string GetString326()
    {
      return StringTable.CachedStrings[326] ?? StringTable.DecodeAndCache(326, 10470, 15);
    }

    public static string GetString327()
    {
      return StringTable.CachedStrings[327] ?? StringTable.DecodeAndCache(327, 10485, 16);
    }

    public static string GetString328()
    {
      return StringTable.CachedStrings[328] ?? StringTable.DecodeAndCache(328, 10501, 17);
    }

    public static string GetString329()
    {
      return StringTable.CachedStrings[329] ?? StringTable.DecodeAndCache(329, 10518, 55);
    }

    public static string GetString330()
    {
      return StringTable.CachedStrings[330] ?? StringTable.DecodeAndCache(330, 10573, 46);
    }

    public static string GetString331()
    {
      return StringTable.CachedStrings[331] ?? StringTable.DecodeAndCache(331, 10619, 30);
    }

    public static string GetString332()
    {
      return StringTable.CachedStrings[332] ?? StringTable.DecodeAndCache(332, 10649, 39);
    }

    /// <summary>
    /// Reads eight bytes, 10688 through 10695.
    /// </summary>
    public static string GetString333()
    {
      return StringTable.CachedStrings[333] ?? StringTable.DecodeAndCache(333, 10688, 8);
    }

    public static string GetString334()
    {
      return StringTable.CachedStrings[334] ?? StringTable.DecodeAndCache(334, 10696, 28);
    }

    public static string GetString335()
    {
      return StringTable.CachedStrings[335] ?? StringTable.DecodeAndCache(335, 10724, 28);
    }

    /// <summary>
    /// Reads 62 bytes at 10752, ending at 10813.
    /// </summary>
    public static string GetString336()
    {
      return StringTable.CachedStrings[336] ?? StringTable.DecodeAndCache(336, 10752, 62);
    }

    public static string GetString337()
    {
      return StringTable.CachedStrings[337] ?? StringTable.DecodeAndCache(337, 10814, 12);
    }

    public static string GetString338()
    {
      return StringTable.CachedStrings[338] ?? StringTable.DecodeAndCache(338, 10826, 53);
    }

    public static string GetString339()
    {
      return StringTable.CachedStrings[339] ?? StringTable.DecodeAndCache(339, 10879, 51);
    }

    public static string GetString340()
    {
      return StringTable.CachedStrings[340] ?? StringTable.DecodeAndCache(340, 10930, 46);
    }

    public static string GetString341()
    {
      return StringTable.CachedStrings[341] ?? StringTable.DecodeAndCache(341, 10976, 19);
    }

    public static string GetString342()
    {
      return StringTable.CachedStrings[342] ?? StringTable.DecodeAndCache(342, 10995, 30);
    }

    public static string GetString343()
    {
      return StringTable.CachedStrings[343] ?? StringTable.DecodeAndCache(343, 11025, 19);
    }

    /// <summary>
    /// Four bytes from 11044 end at 11047.
    /// </summary>
    public static string GetString344()
    {
      return StringTable.CachedStrings[344] ?? StringTable.DecodeAndCache(344, 11044, 4);
    }

    public static string GetString345()
    {
      return StringTable.CachedStrings[345] ?? StringTable.DecodeAndCache(345, 11048, 20);
    }

    public static string GetString346()
    {
      return StringTable.CachedStrings[346] ?? StringTable.DecodeAndCache(346, 11068, 27);
    }

    public static string GetString347()
    {
      return StringTable.CachedStrings[347] ?? StringTable.DecodeAndCache(347, 11095, 33);
    }

    public static string GetString348()
    {
      return StringTable.CachedStrings[348] ?? StringTable.DecodeAndCache(348, 11128, 50);
    }

    /// <summary>
    /// A 72-byte range, bytes 11178 through 11249.
    /// </summary>
    public static string GetString349()
    {
      return StringTable.CachedStrings[349] ?? StringTable.DecodeAndCache(349, 11178, 72);
    }

    public static string GetString350()
    {
      return StringTable.CachedStrings[350] ?? StringTable.DecodeAndCache(350, 11250, 48);
    }

    public static string GetString351()
    {
      return StringTable.CachedStrings[351] ?? StringTable.DecodeAndCache(351, 11298, 29);
    }

    public static string GetString352()
    {
      return StringTable.CachedStrings[352] ?? StringTable.DecodeAndCache(352, 11327, 25);
    }

    /// <summary>
    /// Reads 46 bytes from 11352 through 11397, ending one byte before the final entry.
    /// </summary>
    public static string GetString353()
    {
      return StringTable.CachedStrings[353] ?? StringTable.DecodeAndCache(353, 11352, 46);
    }

    /// <summary>
    /// Final entry: 143 bytes from 11398 end at byte 11540. EncodedData therefore needs at least
    /// 11541 bytes, or this call throws ArgumentOutOfRangeException and leaves slot 354 null.
    /// </summary>
    public static string GetString354()
    {
      // Slot 354 is the highest index written, which is why CachedStrings must have at least 355
      // elements.
      return StringTable.CachedStrings[354] ?? StringTable.DecodeAndCache(354, 11398, 143);
    }
  }
}
