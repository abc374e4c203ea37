/*
 * Base class for a sprite that moves cell by cell on a grid. Initialize places it on a cell and
 * sets its first heading. Move runs once per frame: it slides the transform toward a target point
 * and, on arrival, reports cell status codes through static events and then picks the next cell.
 * The codes are a base value plus the unit id. Initialize must run before Move, because it sets
 * divider, the position and the first target.
 */
using UnityEngine;

namespace MimeMex {
	[RequireComponent(typeof(SpriteRenderer))]
	public class Unit : MonoBehaviour {
		public GridPosition gridPosition;

		/// <summary>
		/// Stays -1 until Initialize runs, and status codes are built as base plus id.
		/// </summary>
		protected int id = -1;
		/// <summary>
		/// previousDirection is the heading of the segment currently being travelled. NextPosition
		/// rejects any request that would reverse it.
		/// </summary>
		protected UnitDirection nextDirection, previousDirection;
		protected GridPosition nextGridPosition;
		protected Vector3 nextTransformPosition;
		/// <summary>
		/// The transform offset for one step. With divider 5, Vector3.left / 5 gives (-0.2, 0, 0)
		/// per grid cell.
		/// </summary>
		protected Vector3 nextTransformPositionDistance;
		protected string unitName;
		protected UnitType unitType;

		public SpriteRenderer headSpriteRenderer;
		public int killCount;
		public TextMesh nameText;
		public int divider; // slowness of the unit

		[HideInInspector]
		public bool hasAddon1 = false;
		[HideInInspector]
		public bool hasAddon2 = false;
		[HideInInspector]
		public bool hasAddon3 = false;

		public Sprite HeadSprite {
			get { return headSpriteRenderer.sprite; }
			set { headSpriteRenderer.sprite = value; }
		}

		public int Id {
			get { return id; }
			set { id = value; }
		}

		public string UnitName {
			get { return unitName; }
			set { unitName = value; }
		}

		public UnitType UnitType {
			get { return unitType; }
			set { unitType = value; }
		}

		public delegate void UnitStatusChangeEvent(GridPosition gridPosition, int status);

		/// <summary>
		/// These events are static, so each subscriber receives status changes from every unit.
		/// </summary>
		public static event UnitStatusChangeEvent OnStatusChanged;
		public static event UnitStatusChangeEvent OnPreviousStatusRemoved;

		public void ChangeUnitStatus(GridPosition gridPosition, int status) {
			if (OnStatusChanged != null) {
				OnStatusChanged(gridPosition, status);
			}
		}

		protected void ChooseDirection(UnitDirection direction) {
			NextPosition(direction);
		}

		/// <summary>
		/// The cast has no range check. A value that matches no UnitDirection falls through every
		/// branch of NextPosition and leaves the state unchanged.
		/// </summary>
		protected void ChooseDirection(int directionVal) {
			NextPosition((UnitDirection)directionVal);
		}

		public virtual void Initialize(int id, string name, GridPosition startPosition, UnitDirection startDirection) {
			gridPosition = startPosition;
			this.id = id;
			unitName = name;
			// Must be set before StartPosition, which divides by divider.
			divider = 5;
			StartPosition(startDirection);

			// Relies on the first child of the transform carrying the TextMesh used for the name
			// label.
			nameText = transform.GetChild(0).GetComponent<TextMesh>();
			nameText.text = unitName;
			
			killCount = 0;

			transform.position = GridManager.instance.GetGridPosition(gridPosition.X, gridPosition.Y);
			// Making the target equal to the current position means the first Move call takes the
			// arrival branch straight away and claims the first cell.
			nextTransformPosition = transform.position;

			hasAddon3 = false;
		}

		/// <summary>
		/// One frame of movement at PlayerSpeed, shared by Player and AI. On arriving at the target
		/// point it marks the reached cell as trail and claims the next cell.
		/// </summary>
		protected void Move() {
			if (transform.position == nextTransformPosition) {
				// previousDirection now equals nextDirection, so the ChooseDirection call below
				// can never be rejected. A reversal can only be refused when ChooseDirection is
				// called between arrivals.
				previousDirection = nextDirection;
				// The order matters. Clear this unit's 300 code on the cell just reached, mark it
				// 200, then compute the step. The new target cell is claimed before gridPosition
				// advances to it.
				RemovePreviousStatus(gridPosition, 300 + id);
				ChangeUnitStatus(gridPosition, 200 + id);
				ChooseDirection(nextDirection);
				nextTransformPosition += nextTransformPositionDistance;
				ChangeUnitStatus(nextGridPosition, 300 + id);
				gridPosition = nextGridPosition;
			}
			// Scaling by Time.deltaTime keeps the speed independent of frame rate. MoveTowards
			// lands exactly on the target, so the equality check above fires.
			transform.position = Vector3.MoveTowards(transform.position, nextTransformPosition, Time.deltaTime * Values.instance.PlayerSpeed);
		}

		protected void NextPosition(UnitDirection direction) {
			if (direction == UnitDirection.Left) {
				if (previousDirection == UnitDirection.Right) {
					return;
				}

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.left / divider;
				// X counts rows, with Up adding 1, and Y counts columns, with Right adding 1.
				nextGridPosition = gridPosition + new GridPosition(0, -1);

			} else if (direction == UnitDirection.Right) {
				if (previousDirection == UnitDirection.Left) {
					return;
				}

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.right / divider;
				nextGridPosition = gridPosition + new GridPosition(0, 1);

			} else if (direction == UnitDirection.Up) {
				if (previousDirection == UnitDirection.Down) {
					return;
				}

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.up / divider;
				nextGridPosition = gridPosition + new GridPosition(1, 0);

			} else if (direction == UnitDirection.Down) {
				if (previousDirection == UnitDirection.Up) {
					return;
				}

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.down / divider;
				nextGridPosition = gridPosition + new GridPosition(-1, 0);

			}
		}

		public virtual void PlayAddon1(bool appear) {
			if (hasAddon1) {
			}
		}

		public virtual void PlayAddon2(bool appear) {
			if (hasAddon2) {
			}
		}

		public virtual void PlayAddon3(bool appear) {
		}

		public void PlayShining() {
			
		}

		public void RemovePreviousStatus(GridPosition gridPosition, int status) {
			if (OnPreviousStatusRemoved != null) {
				OnPreviousStatusRemoved(gridPosition, status);
			}
		}

		/// <summary>
		/// Unlike NextPosition this has no reversal check. It seeds previousDirection, so an early
		/// request for the opposite heading is refused.
		/// </summary>
		protected void StartPosition(UnitDirection direction) {
			previousDirection = direction;
			if (direction == UnitDirection.Left) {

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.left / divider;
				nextGridPosition = gridPosition + new GridPosition(0, -1);

			} else if (direction == UnitDirection.Right) {

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.right / divider;
				nextGridPosition = gridPosition + new GridPosition(0, 1);

			} else if (direction == UnitDirection.Up) {

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.up / divider;
				nextGridPosition = gridPosition + new GridPosition(1, 0);

			} else if (direction == UnitDirection.Down) {

				nextDirection = direction;
				nextTransformPositionDistance = Vector3.down / divider;
				nextGridPosition = gridPosition + new GridPosition(-1, 0);
			}
		}
	}
}
