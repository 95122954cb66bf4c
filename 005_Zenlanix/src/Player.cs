/// <summary>
/// Pairs PlayerData with an ID from a static counter that increases on each construction, so IDs
/// start at 0 and are never reused within a run.
/// </summary>
public class Player {
    private uint playerID;
    private static uint nextPlayerID = 0;
    private PlayerData playerData;

    public Player(PlayerData playerData) {
        this.playerID = nextPlayerID;
        nextPlayerID++;
        this.playerData = playerData;
    }

    public uint GetPlayerID() {
        return playerID;
    }

    public void SetPlayerData(PlayerData playerData) {
        this.playerData = playerData;
    }

    public PlayerData GetPlayerData() {
        return playerData;
    }
}
