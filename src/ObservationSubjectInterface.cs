/// <summary>
/// Subject side of the observer pair: observers attach and detach here.
/// </summary>
public interface ObservationSubjectInterface {
    void Attach(ObserverInterface observer);
    void Detach(ObserverInterface observer);
}
