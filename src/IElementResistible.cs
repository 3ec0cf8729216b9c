/// <summary>
/// Exposes a current charge, its fixed maximum, and a method to initialise the charge.
/// </summary>
public interface IElementResistible {

    int MaxCharge { get; }

    int GetCharge();

    void initCharge(int charge);

}
