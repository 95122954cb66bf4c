/// <summary>
/// Computes a 32-bit FNV-1a hash: it starts at the offset basis, then XORs each UTF-16 char and
/// multiplies by the FNV prime, wrapping on overflow in the default unchecked context. A null
/// string hashes to 0.
/// </summary>
internal sealed class StringHash
{
    internal static uint ComputeStringHash(string s)
    {
        uint hash = 0;
        if (s != null)
        {
            hash = 2166136261;
            for (int i = 0; i < s.Length; ++i)
            {
                hash = ((s[i]) ^ hash) * 16777619;
            }
        }
        return hash;
    }
}
