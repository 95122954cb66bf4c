/*
 * A TextWriter that discards everything written to it: each overload overridden here has an empty
 * body. Encoding reports UTF-8, but nothing is ever encoded.
 */
using System;
using System.Text;

namespace Tools.logging
{
    public class ConsoleWriter : System.IO.TextWriter
    {
        public override Encoding Encoding => Encoding.UTF8;

        /// <summary>
        /// TextWriter's base overloads that are not overridden here write through Write(char) or
        /// the overridden string and buffer forms, so their output is discarded as well.
        /// </summary>
        public override void Write(char value) { }

        public override void WriteLine(string value) { }
        public override void Write(object value) { }

        public override void WriteLine(object value) { }

        public override void WriteLine() { }

        public override void WriteLine(float value) { }

        public override void WriteLine(string format, object arg0) { }

        public override void WriteLine(string format, object arg0, object arg1) { }

        public override void WriteLine(string format, params object[] arg) { }

        public override void WriteLine(string format, object arg0, object arg1, object arg2) { }

        public override void WriteLine(char[] buffer) { }

        public override void WriteLine(ReadOnlySpan<char> buffer) { }

        public override void WriteLine(char value) { }

        public override void WriteLine(char[] buffer, int index, int count) { }

        public override void Write(ReadOnlySpan<char> buffer) { }

        public override void Write(string format, params object[] arg) { }

        public override void Write(string format, object arg0, object arg1, object arg2) { }

        public override void Write(string format, object arg0, object arg1) { }

        public override void Write(string format, object arg0) { }

        public override void Write(string value) { }

        public override void Write(char[] buffer, int index, int count) { }

        public override void Write(char[] buffer) { }
    }
}
