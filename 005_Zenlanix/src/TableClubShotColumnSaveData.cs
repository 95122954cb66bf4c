/*
 * Keeps an in-memory bool per shot group hash for a table column's collapsed status. Unknown or
 * empty hashes read as true. Setting with an empty hash is ignored; otherwise the entry is added
 * or overwritten.
 */
using System.Collections.Generic;

public class TableClubShotColumnSaveData
{
    private readonly Dictionary<string, bool> _columnSaveData = new Dictionary<string, bool>();

    public bool GetTableShotColumnSaveData(string shotGroupHash)
    {
        if (string.IsNullOrEmpty(shotGroupHash)) return true;
        var result = true;
        if (_columnSaveData.ContainsKey(shotGroupHash)) result = _columnSaveData[shotGroupHash];
        return result;
    }

    public void SetTableShotColumnSaveData(bool collapsedStatus, string shotGroupHash)
    {
        if (string.IsNullOrEmpty(shotGroupHash)) return;

        // seed table shot column data only if we haven't encountered this shot group/club yet
        if (_columnSaveData.ContainsKey(shotGroupHash))
        {
            _columnSaveData[shotGroupHash] = collapsedStatus;
            return;
        }

        _columnSaveData.Add(shotGroupHash, collapsedStatus);
    }
}
