/*
 * A list of cell holders with constructors for an empty, sized or copied list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RouteList : List<CellHolder> {

    public RouteList(RouteList collection) : base(collection) {
    }

    public RouteList() : base() {
    }

	public RouteList(int capacity) : base(capacity) {
	}
}
