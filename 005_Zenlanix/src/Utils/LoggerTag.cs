// The subsystem tag that Futil puts in front of a message and can mask out.
using System;

namespace Utils
{
    [Flags]
    public enum LoggerTag
    {
        General = 1
    }
}
