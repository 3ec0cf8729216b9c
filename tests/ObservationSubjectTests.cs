/*
 * Two subjects are checked with a recorder that logs each notification: the loading subject
 * notifies only when its state changes, at most once per observer and not after detach, while the
 * tutorial subject notifies on every set.
 */
using System.Collections.Generic;
using Xunit;

public class ObservationSubjectTests
{
	private sealed class Recorder : ObserverInterface
	{
		public readonly List<ObservationSubjectInterface> seen = new List<ObservationSubjectInterface>();
		public void Update(ObservationSubjectInterface subject) { seen.Add(subject); }
	}

	[Fact]
	public void LoadingSubjectNotifiesOnlyOnChangeAndOncePerObserver()
	{
		var subject = new LoadingViewSubject();
		var recorder = new Recorder();
		subject.Attach(recorder);
		// Attaching the same recorder a second time still gives it only one notification, as the
		// single entry asserted below shows.
		subject.Attach(recorder);
		subject.SetState(LoadingViewSubject.State.SHOW);
		subject.SetState(LoadingViewSubject.State.SHOW);
		Assert.Single(recorder.seen);
		subject.Detach(recorder);
		subject.SetState(LoadingViewSubject.State.HIDE);
		Assert.Single(recorder.seen);
	}

	[Fact]
	public void TutorialSubjectNotifiesEverySet()
	{
		var subject = new TutorialSubject();
		var recorder = new Recorder();
		subject.Attach(recorder);
		subject.SetState(TutorialSubject.State.QUEST);
		subject.SetState(TutorialSubject.State.QUEST);
		Assert.Equal(2, recorder.seen.Count);
	}
}
