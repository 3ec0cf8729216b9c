using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Keeps an ordered observer list with no duplicates and no nulls.
/// </summary>
public abstract class ObservationSubject : ObservationSubjectInterface
{
	private List<ObserverInterface> observerList;

	public ObservationSubject()
	{
		this.observerList = new List<ObserverInterface>();
	}

	public void Attach(ObserverInterface observer)
	{
		if(observer != null)
		{
			// Attaching an observer a second time is ignored, so each observer gets one update per
			// notification.
			if(!observerList.Contains(observer))
			{
				observerList.Add(observer);
			}
		}
	}

	public void Detach(ObserverInterface observer)
	{
		if(observer != null)
		{
			if(observerList.Contains(observer))
			{
				observerList.Remove(observer);
			}
		}
	}

	protected void Notify()
	{
		// Observers are updated in the order they were attached. The count is read once before the
		// loop, from a copy of the list taken at the same time.
		List<ObserverInterface> snapshot = new List<ObserverInterface>(observerList);
		int size = snapshot.Count();
		for (int i=0; i<size; i++)
		{
			ObserverInterface observer = snapshot.ElementAt(i);
			if(observer != null)
			{
				observer.Update(this);
			}
		}
	}
}
