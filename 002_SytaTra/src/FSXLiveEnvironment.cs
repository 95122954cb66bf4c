namespace SytaTra
{
    /// <summary>
    /// The numeric values are used as they stand; SelmeDex maps each one to a pair of base
    /// addresses.
    /// </summary>
    public enum FSXLiveEnvironment
	{
        Development = 0,
		Test = 1,
        Staging = 2,
        Production = 3,
	}
}
