// Anything keyed by a GUID that it keeps in string and Guid form.
using System;

namespace Zenlanix.Tools
{
    public interface IGuid
    {
        string GetKey();
        Guid GetGuidKey();
        void SetGuidKey(Guid guid);
    }
}
