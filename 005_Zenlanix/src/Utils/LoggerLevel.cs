// The severity of a Futil message; each level is one bit so an ignore mask can drop several.
using System;

namespace Utils
{
    [Flags]
    public enum LoggerLevel
    {
        Debug = 1,
        StagingInfo = 2,
        Info = 4,
        Warning = 8,
        Error = 16
    }
}
