// Carries one computed screen impact.
using System;

namespace PRIBEVIO
{
    /// <summary>
    /// Event payload for one impact; the Data setter is internal, so only this assembly can replace
    /// Data.
    /// </summary>
    public class ImpactArgs : EventArgs
    {
        private ImpactData _data;

        public ImpactArgs(ImpactData data)
        {
            this.Data = data;
        }

        public ImpactData Data { get => _data; internal set => _data = value; }
    }
}
