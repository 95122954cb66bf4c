/*
 * On Start, stores the current Console.Out and replaces it with a ConsoleWriter, which silences
 * System.Console output.
 */
using System;
using UnityEngine;
using Console = System.Console;

namespace Tools.logging
{
    public class ConsoleWriterController : MonoBehaviour
    {
        private System.IO.TextWriter _ogTextWriter;

        void Start()
        {
            _ogTextWriter = Console.Out;
            Console.SetOut(new ConsoleWriter());
        }
    }
}
