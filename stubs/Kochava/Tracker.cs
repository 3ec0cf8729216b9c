// Stand-in for the Kochava tracker SDK (Kochava.Tracker, Event, EventType): no analytics service is
// rebuilt; the tracker keeps the events sent to it.
using System.Collections.Generic;
using UnityEngine;

namespace Kochava
{
	public enum EventType
	{
		RevenuePurchase
	}

	public class Event
	{
		public Event(EventType eventType)
		{
			this.eventType = eventType;
		}

		public EventType eventType { get; private set; }
		public double price { get; set; }
		public string currency { get; set; }
		public string name { get; set; }
		public string receiptJson { get; private set; }
		public string receiptSignature { get; private set; }

		public void setReceiptFromGooglePlayStore(string json, string signature)
		{
			receiptJson = json;
			receiptSignature = signature;
		}
	}

	public static class Tracker
	{
		private static readonly List<Event> sentEvents = new List<Event>();

		static Tracker()
		{
			EngineLoop.Resetting += () => sentEvents.Clear();
		}

		public static void SendEvent(Event kochavaEvent)
		{
			sentEvents.Add(kochavaEvent);
		}

		// Stand-in only, for a test's own reading: the events sent since the engine was last reset.
		public static IReadOnlyList<Event> SentEvents
		{
			get { return sentEvents; }
		}
	}
}
