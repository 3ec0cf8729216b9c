/// <summary>
/// Exposes a Retain flag alongside retain, release and reset calls.
/// </summary>
public interface MechanicInterface {
    bool Retain { get; }

    void retain();

    void release();

    void reset();
}
