/// <summary>
/// SCORE is explicitly 1, so no member has the default value 0.
/// </summary>
public enum PlayerAssetType {
    SCORE = 1
}
