/// <summary>
/// Value type: returned copies change no stored player until passed back in.
/// </summary>
public struct PlayerData {
    public string playerName;
    public bool isRightHanded;

    public PlayerData(string playerName, bool isRightHanded) {
        this.playerName = playerName;
        this.isRightHanded = isRightHanded;
    }
}
