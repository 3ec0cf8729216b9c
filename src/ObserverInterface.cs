/// <summary>
/// Observers get Update called with the changed subject passed in.
/// </summary>
public interface ObserverInterface {
    void Update(ObservationSubjectInterface theChangedSubject);
}
