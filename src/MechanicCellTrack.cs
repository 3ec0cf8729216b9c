/*
 * Builds looping tracks of grid cells from per-cell setup data, then shifts the top-layer elements
 * one cell along each track on every release. pullCell queues a cell with a track token, an
 * optional connection token and a direction. pushTracks drains that queue by chaining cells
 * through orthogonal neighbours and connection tokens, then writes track and direction types into
 * the cells. onRelease clears the route map, moves every track and notifies the view. reset
 * returns the cells to the default type and drops the queue and all tracks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public sealed class MechanicCellTrack : MechanicAbstract
{
	private const ElementLayer TRACK_LAYER = ElementLayer.TOP;


	/// <summary>
	/// The four orthogonal neighbour offsets, tried in this order when a track is extended from a
	/// cell.
	/// </summary>
	private readonly Vector2[] directions = new Vector2[] {
		new Vector2 (+1, 0),
		new Vector2 (0, +1),
		new Vector2 (-1, 0),
		new Vector2 (0, -1)
	};

	/// <summary>
	/// Cells queued by pullCell and not yet placed on a track; a cell leaves the queue once it is
	/// added to a track.
	/// </summary>
	private CellPull cellSettingPull;
	private TrackByTokenMap trackByTokenMap;

	private const CellType TRACK_DIR_FILTER = CellType.TRACK_LEFTWARD | CellType.TRACK_RIGHTWARD | CellType.TRACK_DOWNWARD | CellType.TRACK_UPWARD;


	public MechanicCellTrack () : base ()
	{
		cellSettingPull = new CellPull ();
		trackByTokenMap = new TrackByTokenMap ();
	}


	[Inject]
	public ActiveElementList activeElementList { get; set; }


	#region Pull Cells
	/// <summary>
	/// A null cell is ignored. Queuing the same cell twice throws, because Dictionary.Add rejects
	/// duplicate keys.
	/// </summary>
	public void pullCell (Grid.Cell cell, int trackToken = 0, int? connectionToken = null, bool clockwise = true)
	{
		if (cell != null) {
			PullCellData data = new PullCellData ();
			data.trackToken = trackToken;
			data.connectionToken = connectionToken;
			data.clockwise = clockwise;
			cellSettingPull.Add (cell, data);
		}
	}
	#endregion


	#region Reset
	public override void reset ()
	{
		resetCellType ();
		cellSettingPull.Clear ();
		trackByTokenMap.Clear ();
	}


	private void resetCellType ()
	{
		// Both still-queued cells and cells already on tracks go back to DEFAULT; this must happen
		// before reset clears the collections.
		foreach (Grid.Cell cell in cellSettingPull.Keys) {
			cell.Type = CellType.DEFAULT;
		}
		forEachTrackCell ((Grid.Cell trackCell, Track track) => {
			trackCell.Type = CellType.DEFAULT;
			trackCell.TrackConnectionToken = null;
		});
	}
	#endregion


	#region Push To Track
	public void pushTracks ()
	{
		// Each pass seeds from whatever queued cell comes first. ensureTrack always returns a
		// track with that cell's token, so at least the seed is pushed and removed, and the loop
		// ends.
		while (cellSettingPull.Count > 0) {
			Grid.Cell firstCell = cellSettingPull.First ().Key;
			pushTrackCell (firstCell);
		}

		initTrackCellType ();
	}


	/// <summary>
	/// Depth-first chaining. The cell is appended to the track, removed from the queue and, if it
	/// has a connection token, used to jump to a matching queued cell. Its neighbours are then
	/// tried in direction order, stopping at the first that accepts. A neighbour accepts only while
	/// it is still queued with the same track token. Example: three queued cells with token 7, each
	/// offset from the last by the first direction, seeded from the first, give a track of those
	/// three cells in that order.
	/// </summary>
	private bool pushTrackCell (Grid.Cell cell, Track track = null)
	{
		bool pushed = false;
		if ((cell != null) && cellSettingPull.ContainsKey (cell)) {
			PullCellData data = cellSettingPull [cell];
			if (track == null) {
				track = ensureTrack (data.trackToken);
			} 
			// A track handed down from a neighbour with a different token rejects the cell, which
			// keeps tracks with different tokens apart.
			if ((track != null) && (track.Token == data.trackToken)) {

				track.Add (cell);
				confgureTrack (track, data);
				cellSettingPull.Remove (cell);
				// The connection token is kept on the cell, and the track continues at another
				// queued cell of the same track with the same connection token. This lets a track
				// join cells that are not adjacent.
				if (data.connectionToken != null) {
					cell.TrackConnectionToken = (int)data.connectionToken;
					connectTrack ((int)data.connectionToken, track);
				}

				// next search
				if (cellSettingPull.Count > 0) {
					foreach (Vector2 direction in directions) {
						CellRC nextRC = (CellRC)((Vector2)cell.RC + direction);
						Grid.Cell nextCell = grid.getCell (nextRC);
						if (pushTrackCell (nextCell, track)) {
							break;
						}
					}
				}

				pushed = true;
			}
		}
		return pushed;
	}


	/// <summary>
	/// One Track per token, created the first time the token is seen.
	/// </summary>
	private Track ensureTrack (int trackToken)
	{
		Track track = null;
		if (trackByTokenMap.ContainsKey (trackToken)) {
			track = trackByTokenMap [trackToken];
		} else {
			track = new Track (trackToken);
			trackByTokenMap.Add (trackToken, track);
		}
		return track;
	}


	private bool connectTrack (int connectionToken, Track track)
	{
		bool result = false;
		if (track != null) {
			// The loop stops at the first matching cell that gets pushed; ElementAt walks the
			// dictionary from the start on each step.
			for (int i = 0; (i < cellSettingPull.Count) && !result; i++) {
				KeyValuePair<Grid.Cell, PullCellData> pair = cellSettingPull.ElementAt (i);
				Grid.Cell cell = pair.Key;
				PullCellData data = pair.Value;
				if (cell != null &&
					(data.trackToken == track.Token) &&
					(data.connectionToken != null) &&
					((int)data.connectionToken == connectionToken)) {
					result = pushTrackCell (cell, track);
				}
			}
		}
		return result;
	}


	private void confgureTrack (Track track, PullCellData data)
	{
		// Any queued cell with clockwise false makes its whole track counterclockwise, and a later
		// true never switches it back.
		if (!data.clockwise) {
			track.clockwise = false;
		}
	}
	#endregion


	#region Iteration
	private void forEachTrack (Action<Track> action)
	{
		if (action != null) {
			int length = trackByTokenMap.Count ();
			for (int i = 0; i < length; i++) {
				Track track = trackByTokenMap.Values.ElementAt (i);
				if (track != null) {
					action (track);
				}
			}
		}
	}


	private void forEachTrackCell (Action<Grid.Cell, Track> action)
	{
		forEachTrack ((Track track) => {
			forEachTrackCell (track, (Grid.Cell trackCell, Track track1) => {
				action (trackCell, track1);
			});
		});
	}


	/// <summary>
	/// Clockwise tracks are walked in insertion order and counterclockwise tracks in reverse. This
	/// order drives both element movement and cell typing.
	/// </summary>
	private void forEachTrackCell (Track track, Action<Grid.Cell, Track> action)
	{
		if ((track != null) && (action != null)) {
			int length = track.Count ();
			int startIndex = track.clockwise ? 0 : length - 1;
			int step = track.clockwise ? 1 : -1;
			for (int i = startIndex; (i >= 0) && (i < length); i += step) {
				Grid.Cell cell = track.ElementAt (i);
				if (cell != null) {
					action (cell, track);
				}
			}
		}
	}


	public void forEachTrackCell(Action<Grid.Cell, int> action)
	{
		if (action != null) {
			forEachTrack ((Track track) => {
				forEachTrackCell (track, (Grid.Cell trackCell, Track t) => {
					action (trackCell, t.Token);
				});
			});
		}
	}
	#endregion


	#region Release Elements

	/// <summary>
	/// The route map is cleared first, so it holds only this release's track moves.
	/// </summary>
	protected override void onRelease ()
	{
		elementRouteMap.Clear ();
		forEachTrack ((Track track) => {
			releaseTrack (track);
		});
		viewInterface.onElementMoved (true);
	}


	[Inject]
	public ElementRouteMap elementRouteMap { get; set; }


	/// <summary>
	/// The walk follows track order. Each cell's top element is lifted off, and the element lifted
	/// from the previous cell is set into this one, so every element advances one step. Afterwards
	/// the last cell's element wraps to the first cell if that cell is empty. Example: track A, B,
	/// C holding x, y, z gives A empty, B x, C y, and then z wraps to A.
	/// </summary>
	private void releaseTrack (Track track)
	{
		IElement pickedElement = null;
		CellRC pickedElementRC = CellRC.Undefined;
		Grid.Cell firstCell = null;

		forEachTrackCell (track, (Grid.Cell trackCell, Track t) => {
			CellHolder topHolder = new CellHolder (trackCell.RC, TRACK_LAYER);
			IElement element = grid.getElement (topHolder);

			grid.clearCellHolder (topHolder);

			if (pickedElement != null) {
				addRoutePoint (pickedElement, trackCell, pickedElementRC);
			}
			pickedElement = element;
			pickedElementRC = trackCell.RC;

			if (firstCell == null) {
				firstCell = trackCell;
			}
		});

		if (pickedElement != null && firstCell != null) {
			IElement element = grid.getElement (new CellHolder (firstCell.RC, TRACK_LAYER));
			if (element == null) {
				addRoutePoint (pickedElement, firstCell, pickedElementRC);
			}
		}
	}


	/// <summary>
	/// The element is placed into the target cell, marked MOVING and retained. If it moved more
	/// than one cell, as on the wrap from the last cell to the first, an undefined holder is added
	/// before the destination point. Example: a wrap from row 0 column 3 to row 0 column 0 is
	/// distance 3 and gets two points, while an adjacent step gets one.
	/// </summary>
	private void addRoutePoint (IElement element, Grid.Cell cell, CellRC originCellRC)
	{
		if ((element != null)
			&& (originCellRC != CellRC.Undefined)
			&& (cell != null)) {
			grid.setElement (element, cell.RC, TRACK_LAYER);
			element.Status = ElementStatus.MOVING;
			activeElementList.Retain (element);

			// element.RC is already the destination here, because setElement ran first.
			Vector2 direction = (Vector2)element.RC - (Vector2)originCellRC;
			float distance = direction.magnitude;

			if (distance > 1.0F) {
				elementRouteMap.addRoutePoint (element, CellHolder.Undefined);
			}
			elementRouteMap.addRoutePoint (element, element.Holder);
		}
	}
	#endregion


	#region Track Cell Init
	/// <summary>
	/// Each consecutive pair of cells gets direction flags. The first cell is then paired with the
	/// last so that the closing step of the loop is typed too.
	/// </summary>
	private void initTrackCellType ()
	{
		forEachTrack ((Track track) => {
			Grid.Cell firstCell = null;
			Grid.Cell previousCell = null;

			forEachTrackCell (track, (Grid.Cell cell, Track t) => {
				cell.Type = CellType.TRACK;

				if (previousCell != null) {
					DefineCellType (cell, previousCell, track);
				} else if (firstCell == null) {
					firstCell = cell;
				}
				previousCell = cell;
			});

			DefineCellType (firstCell, previousCell, track);
		});
	}


	/// <summary>
	/// Direction bits are added to both cells. On a clockwise track the previous cell is marked
	/// counterclockwise when one of four bit pairs is set: leftward with upward, upward with
	/// rightward, rightward with downward, or downward with leftward. On a counterclockwise track
	/// it is marked clockwise only when one of the mirrored pairs is set: rightward with upward,
	/// upward with leftward, leftward with downward, or downward with rightward. The current cell
	/// takes the track's own direction.
	/// </summary>
	private void DefineCellType (Grid.Cell cell, Grid.Cell prevCell, Track track)
	{
		if ((cell != null) && (prevCell != null)) {
			AdjustCellToStreamDirection (cell, prevCell);
			if ((prevCell.Type & TRACK_DIR_FILTER) > 0) {
				bool prevCellClockwise = track.clockwise ?
					!((((prevCell.Type & CellType.TRACK_LEFTWARD) > 0) && ((cell.Type & CellType.TRACK_UPWARD) > 0)) ||
					(((prevCell.Type & CellType.TRACK_UPWARD) > 0) && ((cell.Type & CellType.TRACK_RIGHTWARD) > 0)) ||
					(((prevCell.Type & CellType.TRACK_RIGHTWARD) > 0) && ((cell.Type & CellType.TRACK_DOWNWARD) > 0)) ||
					(((prevCell.Type & CellType.TRACK_DOWNWARD) > 0) && ((cell.Type & CellType.TRACK_LEFTWARD) > 0))) :
					((((prevCell.Type & CellType.TRACK_RIGHTWARD) > 0) && ((cell.Type & CellType.TRACK_UPWARD) > 0)) ||
					(((prevCell.Type & CellType.TRACK_UPWARD) > 0) && ((cell.Type & CellType.TRACK_LEFTWARD) > 0)) ||
					(((prevCell.Type & CellType.TRACK_LEFTWARD) > 0) && ((cell.Type & CellType.TRACK_DOWNWARD) > 0)) ||
					(((prevCell.Type & CellType.TRACK_DOWNWARD) > 0) && ((cell.Type & CellType.TRACK_RIGHTWARD) > 0)));

				SetCellClockwise (prevCell, prevCellClockwise);
			}
			SetCellClockwise (cell, track.clockwise);
		}
	}


	private void AdjustCellToStreamDirection (Grid.Cell cell, Grid.Cell previousCell)
	{
		if ((cell != null) && !previousCell.Equals (CellRC.Undefined)) {
			CellRC currentCellRC = cell.RC;
			CellRC previousCellRC = previousCell.RC;

			Vector2 direction = (Vector2)currentCellRC - (Vector2)previousCellRC;
			float distance = direction.magnitude;

			// Only adjacent cells get direction flags, which are ORed into both cells. Example:
			// previous at vector (2,3) and current at (1,3) give direction (-1,0); y rounds to 0
			// and x is negative, so both cells get TRACK_LEFTWARD. Diagonal or distant pairs get
			// nothing.
			if (distance == 1) {
				CellType cellType = 0;
				if (Math.Round (direction.y) == 0) {
					bool left = (direction.x < 0);
					cellType =  left ? CellType.TRACK_LEFTWARD : CellType.TRACK_RIGHTWARD;
				} else if (Math.Round (direction.x) == 0) {
					bool down = (direction.y < 0);
					cellType = down ? CellType.TRACK_DOWNWARD : CellType.TRACK_UPWARD;
				}
				
				cell.Type |= cellType;
				previousCell.Type |= cellType;
			}
		}
	}


	private void SetCellClockwise (Grid.Cell cell, bool clockwise = true)
	{
		if (clockwise) {
			cell.Type &= ~CellType.TRACK_COUNTERCLOCKWISE;
		} else {
			cell.Type |= CellType.TRACK_COUNTERCLOCKWISE;
		}
	}
	#endregion


	#region Nested Types
	/// <summary>
	/// Keyed by cell, so each cell can be queued only once.
	/// </summary>
	private class CellPull : Dictionary<Grid.Cell, PullCellData> {}


	private class TrackByTokenMap : Dictionary<int, Track> {}


	/// <summary>
	/// The cells of one track in chain order; clockwise only reverses the order in which they are
	/// walked.
	/// </summary>
	private class Track : List<Grid.Cell>
	{
		public bool clockwise = true;

		public int Token { get; protected set; }

		public Track (int trackToken)
		{
			Token = trackToken;
		}
	}


	private struct PullCellData
	{
		public int trackToken;	
		public int? connectionToken;
		public bool clockwise;
	}
	#endregion


}
