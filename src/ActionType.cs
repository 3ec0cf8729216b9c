/// <summary>
/// Facebook app request kinds. A friend's "askforlife" request arrives as ASK_FOR_LIFE, is shown as
/// SEND_LETTER and answered as REQUEST_LIFE, so the three are one value; SEND_LIFE is a life
/// received.
/// </summary>
public enum ActionType
{
    NONE,
    ASK_FOR_LIFE,
    SEND_LIFE,
    REQUEST_LIFE = ASK_FOR_LIFE,
    SEND_LETTER = ASK_FOR_LIFE,
}
