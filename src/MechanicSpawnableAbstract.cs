/*
 * Mechanic that spawns its element type at one grid border. Spawning is gated by an enabled flag,
 * a probability, a concurrent limit, per-column disabling and the remaining goal count. Retaining
 * the mechanic disables spawning and releasing it enables spawning again. Spawn without arguments
 * skips every check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MechanicSpawnableAbstract : MechanicElementAbstract
    , MechanicSpawnableInterface
{
	private int concurrentLimit;
	private float probability;
	private readonly SpawningBorder spawningBorder;
	private bool isSpawningEnabled;
	private List<int> disabledSpawnColumns = new List<int> (9);

    public MechanicSpawnableAbstract(ElementType elementType,
		SpawningBorder border = SpawningBorder.TOP) : base(elementType) {
		this.spawningBorder = border;
		this.isSpawningEnabled = true;
		this.concurrentLimit = 0; // unlimited
		this.probability = 0f; // not random
	}

    public ElementType ElementType { get { return this.elementType; } }

	protected virtual void SetSpawningEnabled(bool value = true) {
		this.isSpawningEnabled = value;
	}

	/// <summary>
	/// A column is added only while it is spawnable and removed only while it is not, so the list
	/// gets no duplicates. A column the grid lacks is never added.
	/// </summary>
	public void setColumnSpawnable(int column, bool spawnable = true) {
		if (spawnable) {
			if (!this.IsColumnSpawnable (column)) {
				this.disabledSpawnColumns.Remove (column);
			}
		} else if (this.IsColumnSpawnable (column)) {
				this.disabledSpawnColumns.Add (column);
		}
	}

	protected bool IsColumnSpawnable(int column) {
		bool spawnable = this.grid.hasColumn (column);
		if (spawnable && disabledSpawnColumns.Contains (column)) {
			spawnable = false;
		}
		return spawnable;
	}

	private bool CellIsSpawning(CellRC rc) {
		bool spawning = false;
		if (this.grid.hasCell (rc) && this.IsColumnSpawnable (rc.column)) {
			// Only the column's top or bottom cell, as chosen by the border, counts as a spawning
			// cell.
			var targetCell = (spawningBorder == SpawningBorder.TOP? this.grid.GetColumnTopCell (rc.column):
				spawningBorder == SpawningBorder.BOTTOM? this.grid.GetColumnBottomCell (rc.column): CellHolder.Undefined
			).rc;
			spawning = rc.Equals (targetCell);
		}
		return spawning;
	}

	public bool CanSpawn(SpawningBorder border) {
		return this.spawningBorder == border;
	}

	virtual protected bool CanSpawn(CellRC rc, float chance) {
		var concurrentCount = this.Elements.Count ();
		// chance must be strictly below probability, so the default 0 never spawns. For example,
		// probability 0.3 accepts chance 0.2 but not 0.3. A limit of 0 means unlimited.
		bool yes = this.isSpawningEnabled && chance < this.probability && 
			(this.concurrentLimit == 0 || concurrentCount < this.concurrentLimit) &&
			this.CellIsSpawning (rc);
		if (yes) {
			int goalRest = this.levelObjective.getGoalRest (new ElementDescriptor (this.elementType));
			// A negative rest means the objective does not track this type. Otherwise, for
			// example, a rest of 3 with 3 live elements blocks a further spawn.
			yes = goalRest < 0 || concurrentCount < goalRest;
		}
		return yes;
	}

	public IElement Spawn(CellRC rc, float chance) {
		return this.CanSpawn (rc, chance)? this.createElement (): null;
	}

	public IElement Spawn() {
		return this.createElement ();
	}

	public virtual void clear() {
	}

	public void setConcurrentLimit(int value) {
		this.concurrentLimit = value;
	}

	public int getConcurrentLimit() {
		return this.concurrentLimit;
	}

	public void setProbability(float value) {
		this.probability = value;
	}

	public float getProbability() {
		return this.probability;
	}

	protected override bool onRetain() {
		var retain = base.onRetain();
		this.SetSpawningEnabled(!retain);
		return retain;
	}

	protected override void onRelease() {
		this.SetSpawningEnabled(true);
		base.onRelease();
	}
}
