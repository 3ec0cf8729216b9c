/// <summary>
/// Holds an integer Amount that can be increased or spent by a given amount.
/// </summary>
public interface IPlayerAsset {

    int Amount { get; }

    void increase(int amount);

    void expend(int amount);
}
