using System;

namespace Zenlanix.Repositories
{
    /// <summary>
    /// State and change stream for normalization mode.
    /// </summary>
    public interface INormalizationSessionDataSource
    {
        bool IsNormalizationModeOn { get; }

        IObservable<bool> OnNormalizationModeToggleObservable { get; }
    }
}
