/*
 * Keeps an ordered list of route records, each pairing an element with the cell holders recorded
 * for it. Records come from a pool of 81 that grows by one when it runs out. The first route point
 * added for an element claims the next pooled record. Pop, Remove and RemoveAt take records out of
 * the ordered list but do not rewind the pool index, so only Clear makes pooled records reusable.
 * _count tracks the list length through every add and remove.
 */
using System.Collections.Generic;
using System.Linq;

public sealed class ElementRouteMap
{
	private const int CAPACITY = 81;

	private int _count;

	public ElementRouteMap()
	{
		addElementRoute (CAPACITY);
	}

	List<ElementRouteData> _elementRouteMap = new List<ElementRouteData>(CAPACITY);

	List<ElementRouteData> _elementRoutePool = new List<ElementRouteData>(CAPACITY);
	/// <summary>
	/// Pool entries below this index are already handed out; Clear resets it to 0 so the same
	/// objects are reused.
	/// </summary>
	int _elementRoutePoolIndex;

	private void addElementRoute(int count)
	{
		for (int i = 0; i < count; i++) 
		{
			_elementRoutePool.Add (new ElementRouteData());
		}
	}

	public int Count()
	{
		return _count;
	}

	public void Clear()
	{
		_elementRouteMap.Clear ();
		_elementRoutePoolIndex = 0;
		_count = 0;
	}

	public ElementRouteData getElementRoute(int index)
	{
		return _elementRouteMap[index];
	}

	public ElementRouteData PopElementRoute()
	{
		ElementRouteData elementRouteData = null;
		if (_count > 0)
		{
			// Records come out oldest first; an empty map returns null instead of throwing.
			elementRouteData = _elementRouteMap [0];
			_elementRouteMap.RemoveAt (0);
			_count--;
		}
		return elementRouteData;
	}

	public bool RemoveElementRoute(IElement element)
	{
		var result = false;
		ElementRouteData elementRouteData = null;
		foreach (ElementRouteData data in _elementRouteMap) {
			if (data.element == element) {
				elementRouteData = data;	
				break;
			}
		}
		if (elementRouteData != null)
		{
			result = _elementRouteMap.Remove (elementRouteData);
			if (result)
			{
				_count--;
			}
		}
		return result;
	}

	public void RemoveElementRouteAt(int index)
	{
		// Indices at or above _count are ignored rather than passed to RemoveAt.
		if (_count > 0 && index < _count)
		{
			_elementRouteMap.RemoveAt (index);
			_count--;
		}
	}

	public void addRoutePoint(IElement element)
	{
		addRoutePoint (element, element.Holder);
	}

	public void addRoutePoint (IElement element, CellHolder point)
	{
		var elementRouteData = getElementRoute (element);
		if (elementRouteData != null) {
			elementRouteData.route.Add (point);
		}
	}

	private ElementRouteData getElementRoute(IElement element)
	{
		ElementRouteData elementRouteData = null;
		foreach (ElementRouteData data in _elementRouteMap) {
			if (data.element == element) {
				elementRouteData = data;
				break;
			}
		}
		// A new element claims the next pooled record and clears its route, because a reused
		// record still holds the points from before the last Clear.
		if (elementRouteData == null) {
			if (_elementRoutePoolIndex >= _elementRoutePool.Count())
			{
				addElementRoute (1);
			}
			elementRouteData = _elementRoutePool[_elementRoutePoolIndex];
			_elementRoutePoolIndex++;

			elementRouteData.element = element;
			elementRouteData.route.Clear ();
			_elementRouteMap.Add (elementRouteData);

			_count++;
		}
		return elementRouteData;
	}

	public class ElementRouteData
	{
		public IElement element;
		public RouteList route = new RouteList (CAPACITY);
	}
}
