/*
 * Builds random codes by drawing each of the length characters independently from 62 letters and
 * digits with one shared Random; the default length gives a 25-character code.
 */
using System;
using System.Linq;

namespace Zenlanix.ContainerManagment
{
    public static class ContainerUtilits
    {
        private static Random random = new Random();

        public static string GenerateContainerCode(int length = 25)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
