/*
 * Club categories used in performance fitting, numbered 0 to 5 in declaration order.
 */
using System.Diagnostics.CodeAnalysis;

namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public enum ClubType
    {
        Driver,
        Fairway,
        Hybrid,
        Irons,
        Wedges,
        Putter
    }
}
