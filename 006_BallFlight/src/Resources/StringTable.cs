/*
 * Keeps 41 strings in one byte array and builds each one on first request. The static constructor
 * rewrites the whole array in place before any member can be used, so Decode always reads the
 * transformed bytes. Each GetStringN method returns slot N of the cache if it is filled. Otherwise
 * it decodes a fixed range of bytes as UTF-8 and stores the result in that slot. The ranges run
 * back to back from offset 0 with no gaps or overlaps, and the last ends at 1219, which is the
 * array's length. Each string is therefore built from its own bytes only.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
namespace PRIBEVIO.Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// The stored bytes are not readable text until the static constructor has transformed
        /// them. Any change to a single byte alters exactly one string, and inserting or removing
        /// bytes shifts every range after that point.
        /// </summary>
        internal static byte[] encryptedBytes = new byte[]
        {
            254, 194, 197, 204, 148, 166, 166, 245, 152, 170,
            170, 248, 156, 174, 174, 255, 128, 178, 178, 239,
            198, 133, 181, 183, 228, 202, 138, 184, 188, 225,
            206, 143, 131, 129, 219, 249, 231, 225, 182, 132,
            136, 197, 236, 232, 225, 239, 240, 192, 244, 237,
            241, 235, 241, 241, 241, 248, 252, 231, 157, 155,
            182, 183, 195, 252, 132, 143, 200, 186, 158, 138,
            137, 137, 194, 152, 208, 205, 209, 221, 162, 214,
            135, 219, 149, 137, 141, 223, 193, 221, 137, 194,
            220, 198, 204, 177, 199, 136, 234, 134, 152, 129,
            195, 197, 236, 237, 149, 170, 174, 165, 230, 131,
            173, 183, 244, 251, 248, 162, 236, 243, 235, 231,
            148, 224, 173, 19, 102, 218, 222, 245, 10, 127,
            77, 68, 94, 15, 12, 13, 2, 3, 0, 1,
            93, 20, 8, 18, 0, 125, 11, 68, 252, 143,
            28, 123, 63, 57, 16, 17, 102, 69, 81, 70,
            121, 126, 122, 108, 46, 47, 44, 118, 54, 47,
            55, 59, 64, 52, 121, 37, 106, 104, 113, 20,
            20, 63, 60, 85, 103, 126, 121, 117, 127, 99,
            109, 53, 74, 75, 19, 92, 66, 88, 86, 43,
            81, 30, 69, 39, 10, 14, 3, 13, 14, 62,
            9, 12, 31, 11, 21, 18, 28, 50, 32, 56,
            88, 62, 26, 28, 62, 34, 41, 37, 39, 53,
            41, 119, 98, 6, 18, 19, 9, 21, 100, 12,
            52, 45, 57, 53, 55, 59, 124, 28, 34, 35,
            27, 52, 47, 119, 24, 48, 196, 204, 220, 193,
            232, 195, 197, 202, 202, 215, 229, 208, 211, 198,
            208, 204, 213, 213, 249, 233, 247, 145, 245, 211,
            219, 199, 217, 208, 218, 222, 206, 208, 170, 237,
            231, 251, 237, 234, 172, 223, 231, 174, 201, 239,
            239, 243, 237, 228, 246, 242, 226, 252, 216, 243,
            245, 250, 250, 231, 213, 224, 227, 246, 224, 252,
            133, 133, 198, 160, 128, 134, 152, 132, 131, 143,
            137, 155, 131, 199, 162, 132, 147, 151, 157, 157,
            222, 139, 147, 221, 132, 146, 156, 152, 146, 150,
            128, 144, 234, 141, 164, 160, 169, 167, 184, 136,
            179, 182, 161, 181, 175, 168, 170, 132, 138, 146,
            248, 183, 177, 171, 252, 180, 188, 186, 164, 184,
            183, 187, 189, 175, 79, 79, 6, 74, 90, 64,
            94, 106, 71, 87, 116, 83, 71, 77, 65, 70,
            78, 84, 74, 64, 109, 70, 82, 94, 90, 65,
            95, 95, 89, 66, 71, 114, 111, 127, 92, 123,
            111, 101, 105, 110, 118, 108, 114, 120, 85, 126,
            106, 102, 114, 105, 119, 119, 113, 106, 111, 61,
            65, 71, 81, 67, 66, 55, 71, 125, 5, 31,
            85, 18, 94, 18, 76, 0, 3, 27, 48, 14,
            15, 9, 16, 22, 71, 0, 73, 4, 94, 18,
            21, 19, 43, 44, 29, 76, 13, 69, 9, 127,
            49, 120, 53, 67, 53, 123, 49, 71, 98, 99,
            2, 32, 42, 43, 16, 60, 42, 62, 120, 121,
            126, 127, 39, 104, 47, 20, 53, 37, 2, 37,
            53, 63, 207, 200, 220, 198, 220, 214, 255, 212,
            204, 192, 200, 211, 201, 201, 203, 208, 201, 155,
            253, 247, 250, 159, 239, 213, 221, 199, 141, 202,
            134, 202, 148, 206, 187, 246, 168, 249, 225, 252,
            229, 249, 235, 236, 238, 242, 193, 226, 240, 209,
            232, 250, 242, 252, 253, 235, 243, 239, 235, 192,
            233, 255, 245, 255, 230, 250, 132, 132, 157, 154,
            206, 166, 129, 157, 131, 128, 148, 193, 181, 143,
            139, 145, 199, 128, 200, 132, 185, 154, 136, 169,
            128, 146, 154, 148, 149, 131, 155, 135, 179, 138,
            187, 176, 160, 172, 164, 191, 173, 173, 175, 180,
            181, 128, 161, 177, 142, 169, 185, 179, 187, 188,
            168, 178, 160, 170, 145, 162, 175, 185, 183, 189,
            88, 68, 70, 70, 91, 92, 12, 126, 118, 98,
            114, 117, 6, 116, 76, 74, 78, 6, 67, 9,
            67, 31, 81, 92, 74, 99, 95, 88, 88, 67,
            71, 8, 113, 58, 117, 41, 99, 102, 98, 84,
            93, 110, 61, 122, 52, 122, 14, 126, 41, 102,
            18, 98, 42, 98, 22, 61, 50, 81, 113, 125,
            122, 67, 109, 101, 15, 75, 72, 73, 78, 20,
            89, 16, 36, 38, 78, 50, 3, 19, 33, 11,
            12, 18, 10, 22, 16, 18, 25, 19, 6, 73,
            122, 34, 19, 3, 39, 5, 35, 37, 27, 44,
            58, 28, 60, 36, 44, 99, 19, 49, 47, 41,
            0, 36, 46, 58, 120, 48, 45, 127, 50, 40,
            62, 63, 113, 2, 51, 35, 7, 37, 195, 197,
            146, 137, 199, 193, 197, 217, 203, 194, 204, 254,
            134, 208, 197, 214, 154, 213, 205, 213, 210, 159,
            145, 157, 193, 223, 213, 212, 198, 222, 218, 210,
            170, 186, 184, 228, 253, 220, 233, 249, 209, 243,
            233, 239, 166, 234, 229, 252, 186, 244, 246, 245,
            231, 191, 254, 248, 178, 240, 241, 253, 250, 242,
            240, 181, 139, 141, 156, 140, 156, 207, 171, 136,
            150, 183, 146, 128, 140, 130, 135, 145, 149, 137,
            129, 184, 141, 134, 146, 158, 154, 129, 159, 159,
            153, 130, 135, 221, 227, 152, 173, 189, 157, 191,
            165, 163, 248, 201, 135, 164, 178, 148, 161, 162,
            183, 190, 182, 173, 173, 152, 185, 169, 129, 182,
            183, 188, 179, 185, 160, 166, 10, 120, 124, 104,
            124, 123, 12, 94, 86, 66, 82, 85, 27, 92,
            20, 31, 124, 8, 69, 25, 91, 81, 88, 0,
            73, 2, 10, 119, 5, 74, 20, 70, 126, 110,
            120, 52, 117, 61, 54, 75, 49, 126, 71, 100,
            114, 84, 97, 98, 119, 126, 118, 109, 109, 63,
            89, 83, 86, 51, 126, 44, 109, 39, 105, 82,
            15, 31, 56, 6, 29, 6, 24, 4, 13, 13,
            33, 21, 50, 14, 9, 0, 61, 30, 12, 56,
            18, 19, 44, 18, 1, 26, 4, 24, 25, 25,
            7, 50, 47, 63, 24, 44, 47, 36, 28, 34,
            49, 42, 52, 40, 41, 41, 3, 32, 46, 24,
            57, 43, 44, 38, 30, 60, 62, 63, 4, 40,
            38, 50, 116, 104, 138, 208, 152, 212, 224, 192,
            222, 192, 195, 207, 201, 219, 195, 135, 225, 247,
            232, 244, 234, 153, 253, 222, 210, 211, 221, 199,
            144, 223, 217, 197, 217, 212, 230, 226, 242, 236,
            174, 245, 233, 255, 237, 163, 237, 224, 225, 233,
            237, 241, 239, 255, 253, 185, 232, 250, 255, 233,
            253, 225, 222, 254, 228, 250, 245, 249, 131, 145,
            141, 201, 171, 189, 190, 162, 176, 195, 163, 128,
            136, 137, 139, 145, 218, 149, 151, 139, 147, 158,
            144, 148, 136, 150, 208, 191, 151, 185, 212, 152,
            171, 172, 166, 160, 186, 186, 168, 168, 226, 181,
            165, 162, 178, 168, 182, 130, 191, 175, 156, 188,
            173, 188, 185, 179, 166, 146, 190, 182, 186, 178,
            252, 174, 26, 86, 1, 9, 19, 15, 87, 28,
            14, 21, 26, 103, 21, 90, 4, 65, 95, 92,
            74, 92, 91, 76, 71, 13, 30, 4, 10, 119,
            5, 74, 24, 78, 59, 39, 63, 51, 72, 60,
            113, 33, 121, 49, 44, 54, 60, 65, 55, 120,
            88, 126, 126, 118, 108, 122, 79, 109, 123, 125,
            81, 119, 98, 114, 102, 70, 26, 2, 6
        };
        /// <summary>
        /// There is one slot per GetStringN method, indexes 0 to 40. A null slot means the string
        /// has not been decoded yet.
        /// </summary>
        internal static string[] cache = new string[41];
        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so the
        /// transform is applied exactly once. Running it twice would undo it, because XOR with the
        /// same values is its own inverse.
        /// </summary>
        static StringTable()
        {
            for (int i = 0; i < encryptedBytes.Length; i++)
            {
                // The expression is computed as an int and the byte cast keeps only its low 8
                // bits. Only the low byte of the position i affects the result, so positions 0 and
                // 256 are changed the same way.
                encryptedBytes[i] = (byte)(encryptedBytes[i] ^ i ^ 170);
            }
        }
        /// <summary>
        /// The offset and count are byte positions, not character counts, so a range that holds
        /// multi-byte UTF-8 sequences yields a string shorter than count. The decoded string is
        /// cached under index and then returned.
        /// </summary>
        private static string Decode(int index, int offset, int count)
        {
            string text = Encoding.UTF8.GetString(encryptedBytes, offset, count);
            cache[index] = text;
            return text;
        }
        /// <summary>
        /// Bytes 0 to 5; later calls return the cached string without decoding again.
        /// </summary>
        public static string GetString0()
        {
            return cache[0] ?? Decode(0, 0, 6);
        }
        public static string GetString1()
        {
            // Starts at offset 6, right where GetString0's six bytes end (0 + 6 = 6). Each later
            // method begins where the one before it stops in the same way.
            return cache[1] ?? Decode(1, 6, 4);
        }
        public static string GetString2()
        {
            return cache[2] ?? Decode(2, 10, 4);
        }
        public static string GetString3()
        {
            return cache[3] ?? Decode(3, 14, 4);
        }
        public static string GetString4()
        {
            return cache[4] ?? Decode(4, 18, 5);
        }
        public static string GetString5()
        {
            return cache[5] ?? Decode(5, 23, 5);
        }
        public static string GetString6()
        {
            return cache[6] ?? Decode(6, 28, 5);
        }
        public static string GetString7()
        {
            return cache[7] ?? Decode(7, 33, 7);
        }
        public static string GetString8()
        {
            // A single-byte range at offset 40, which as UTF-8 can only be one character of the
            // ASCII range.
            return cache[8] ?? Decode(8, 40, 1);
        }
        public static string GetString9()
        {
            // The longest range, 162 bytes from offset 41, ending at 203, where GetString10
            // begins.
            return cache[9] ?? Decode(9, 41, 162);
        }
        public static string GetString10()
        {
            return cache[10] ?? Decode(10, 203, 57);
        }
        public static string GetString11()
        {
            return cache[11] ?? Decode(11, 260, 48);
        }
        public static string GetString12()
        {
            return cache[12] ?? Decode(12, 308, 44);
        }
        public static string GetString13()
        {
            return cache[13] ?? Decode(13, 352, 34);
        }
        public static string GetString14()
        {
            return cache[14] ?? Decode(14, 386, 5);
        }
        public static string GetString15()
        {
            return cache[15] ?? Decode(15, 391, 24);
        }
        public static string GetString16()
        {
            // 90 bytes from offset 415, ending at 505 = 415 + 90, where GetString17 starts.
            return cache[16] ?? Decode(16, 415, 90);
        }
        public static string GetString17()
        {
            return cache[17] ?? Decode(17, 505, 51);
        }
        public static string GetString18()
        {
            return cache[18] ?? Decode(18, 556, 40);
        }
        public static string GetString19()
        {
            return cache[19] ?? Decode(19, 596, 25);
        }
        public static string GetString20()
        {
            // 91 bytes from offset 621, ending at 712, which is the next method's offset.
            return cache[20] ?? Decode(20, 621, 91);
        }
        public static string GetString21()
        {
            return cache[21] ?? Decode(21, 712, 19);
        }
        public static string GetString22()
        {
            return cache[22] ?? Decode(22, 731, 7);
        }
        public static string GetString23()
        {
            return cache[23] ?? Decode(23, 738, 25);
        }
        public static string GetString24()
        {
            return cache[24] ?? Decode(24, 763, 42);
        }
        public static string GetString25()
        {
            return cache[25] ?? Decode(25, 805, 60);
        }
        public static string GetString26()
        {
            return cache[26] ?? Decode(26, 865, 9);
        }
        public static string GetString27()
        {
            return cache[27] ?? Decode(27, 874, 11);
        }
        public static string GetString28()
        {
            // 53 bytes from offset 885; 885 + 53 = 938 is GetString29's start.
            return cache[28] ?? Decode(28, 885, 53);
        }
        public static string GetString29()
        {
            return cache[29] ?? Decode(29, 938, 21);
        }
        public static string GetString30()
        {
            return cache[30] ?? Decode(30, 959, 17);
        }
        public static string GetString31()
        {
            return cache[31] ?? Decode(31, 976, 15);
        }
        public static string GetString32()
        {
            return cache[32] ?? Decode(32, 991, 15);
        }
        public static string GetString33()
        {
            return cache[33] ?? Decode(33, 1006, 8);
        }
        public static string GetString34()
        {
            return cache[34] ?? Decode(34, 1014, 14);
        }
        public static string GetString35()
        {
            return cache[35] ?? Decode(35, 1028, 54);
        }
        public static string GetString36()
        {
            // 53 bytes from offset 1082, ending at 1135, where GetString37 begins.
            return cache[36] ?? Decode(36, 1082, 53);
        }
        public static string GetString37()
        {
            return cache[37] ?? Decode(37, 1135, 39);
        }
        public static string GetString38()
        {
            return cache[38] ?? Decode(38, 1174, 26);
        }
        public static string GetString39()
        {
            return cache[39] ?? Decode(39, 1200, 10);
        }
        public static string GetString40()
        {
            // The final range, 9 bytes from offset 1210. It ends at 1219, the array length, so
            // every byte belongs to exactly one string and any added string needs new bytes and a
            // new cache slot.
            return cache[40] ?? Decode(40, 1210, 9);
        }
    }
}
