/*
 * Keeps players in memory in a list behind one lazily created shared instance. Lookups scan that
 * list by ID. Update and delete check that the ID exists and return false when it does not, while
 * GetPlayerData throws instead.
 */
using System.Collections.Generic;

public class PlayerManager {
    private static PlayerManager instance;
    private List<Player> players = new List<Player>();

    private PlayerManager() {
      
    }

    /// <summary>
    /// Static accessor for the single shared instance, created on first use.
    /// </summary>
    public static PlayerManager Instance() {
        if (instance == null) {
            instance = new PlayerManager();
        }

        return instance;
    }

    /// <summary>
    /// Returns the new player's ID. Names are not checked here, and IsPlayerNameTaken does that
    /// check separately.
    /// </summary>
    public uint CreatePlayer(PlayerData playerData) {
        Player player = new Player(playerData);
        players.Add(player);
        return player.GetPlayerID();
    }

    public bool HasPlayer(uint playerID) {
        return FindPlayer(playerID) != null;
    }

    /// <summary>
    /// Returns a copy of the struct. An unknown ID throws KeyNotFoundException.
    /// </summary>
    public PlayerData GetPlayerData(uint playerID) {
        Player player = FindPlayer(playerID);
        if (player != null) {
            return player.GetPlayerData();
        }
        else {
            throw new System.Collections.Generic.KeyNotFoundException();
        }
    }

    /// <summary>
    /// Returns false for an unknown ID instead of throwing.
    /// </summary>
    public bool UpdatePlayer(uint playerID, PlayerData playerData) {
        if (!HasPlayer(playerID)) {
            return false;
        }

        Player player = FindPlayer(playerID);
        player.SetPlayerData(playerData);

        return true;
    }

    /// <summary>
    /// Removes the entry at the index found for the same ID, so the other players keep their IDs.
    /// </summary>
    public bool DeletePlayer(uint playerID) {
        if (!HasPlayer(playerID)) {
            return false;
        }

        int index = FindPlayerIndex(playerID);
        players.RemoveAt(index);

        return true;
    }

    /// <summary>
    /// Uses exact, case-sensitive string equality.
    /// </summary>
    public bool IsPlayerNameTaken(string playerName) {
        return players.Find(p => playerName == p.GetPlayerData().playerName) != null;
    }

    private Player FindPlayer(uint playerID) {
        return players.Find(p => playerID == p.GetPlayerID());
    }

    private int FindPlayerIndex(uint playerID) {
        return players.FindIndex(p => playerID == p.GetPlayerID());
    }
}
