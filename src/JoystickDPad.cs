/*
 * Turns a pointer dragged on an on-screen pad into one of four directions or none. When the
 * direction changes, it swaps the pad's sprite and raises the static OnDPadDirectionChanged event.
 * Start works out the pad's centre in screen pixels. A pointer that enters outside the threshold
 * radius claims the pad, and drags from that pointer pick the direction by angle. Ending the drag,
 * or a non-drag exit, releases the pad. Because the event is static, subscribers hear every pad
 * and receive only the direction, not which pad raised it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class JoystickDPad : MonoBehaviour,
	IPointerEnterHandler, IPointerExitHandler, IDragHandler, IEndDragHandler
{
	public RectTransform canvas;
	Vector2 centerPos;
	public Sprite defaultSprite;
	DPadDirection direction;
	public Sprite downSprite;
	public Image image;
	public bool isLeft;
	public Sprite leftSprite;
	RectTransform parentRect;
	/// <summary>
	/// -1 means no pointer holds the pad; otherwise it is the id of the pointer that does.
	/// </summary>
	int pointerId;

	RectTransform rectTransform;
	public Sprite rightSprite;
	float scale;

	Vector2 screenSize;
	public float threshold;
	public Sprite upSprite;


	//  Declare a delegate type for direction-change events.
	public delegate void DPadAction(DPadDirection direction);
	//  Declare a generic event to notify subscribers that a
	//  direction-changed event is happening.
	public static event DPadAction OnDPadDirectionChanged;


	/// <summary>
	/// Releases any pointer and returns to the default sprite; the event is raised only if a
	/// direction was active.
	/// </summary>
	public void resetPad()
	{
		pointerId = -1;
		ChangeDirection(DPadDirection.None);
	}


	void Awake()
	{
		pointerId = -1;
		parentRect = (RectTransform)transform.parent;
		rectTransform = (RectTransform)transform;
	}

	void ChangeDirection(DPadDirection dir)
	{
		// Only a real change updates the sprite and raises the event, so dragging within one
		// direction raises nothing.
		if (direction != dir)
		{
			direction = dir;
			switch (direction)
			{
			case DPadDirection.Up:
				image.sprite = upSprite;
				break;

			case DPadDirection.Right:
				image.sprite = rightSprite;
				break;

			case DPadDirection.Down:
				image.sprite = downSprite;
				break;

			case DPadDirection.Left:
				image.sprite = leftSprite;
				break;

			case DPadDirection.None:
				image.sprite = defaultSprite;
				break;

			default:
				image.sprite = defaultSprite;
				break;
			}

			if (OnDPadDirectionChanged != null) {
				OnDPadDirectionChanged (direction);
			}
		}
	}

	public static float DeviceDiagonalSizeInInches()
	{
		// A 1920 by 1080 screen at 400 dpi gives 4.8 by 2.7 inches, a diagonal of about 5.51.
		float screenWidth = Screen.width / Screen.dpi;
		float screenHeight = Screen.height / Screen.dpi;
		float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

		Debug.Log("Live - Getting device inches: " + diagonalInches);
		Debug.Log("DPI : " + Screen.dpi);
		Debug.Log("Height : " + Screen.height);

		return diagonalInches;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (eventData.pointerId == pointerId)
			SelectDirection(eventData.position);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Only the holding pointer's drag ending lets go.
		if (eventData.pointerId == pointerId)
		{
			pointerId = -1;
			ChangeDirection(DPadDirection.None);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (pointerId == -1)
			SelectPointer(eventData);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// A drag leaving the pad keeps control; only a plain hover exit of the holding pointer lets go.
		if (!eventData.dragging && eventData.pointerId == pointerId)
		{
			pointerId = -1;
			ChangeDirection(DPadDirection.None);
		}
	}

	void SelectDirection(Vector2 pos)
	{
		// A point within threshold pixels of the centre counts as no direction.
		if (Vector2.Distance(pos, centerPos) > threshold)
		{
			Vector2 dir = (pos - centerPos).normalized;
			// A unit vector counts as Up only within about 37 degrees of straight up, where x is
			// below 0.6 in size. A diagonal such as (0.707, 0.707) passes none of the four tests
			// and yields None.
			if (dir.y > 0.7f && dir.x > -0.6f && dir.x < 0.6f)
			{
				ChangeDirection(DPadDirection.Up);
			}
			else if (dir.y < -0.7f && dir.x > -0.6f && dir.x < 0.6f)
			{
				ChangeDirection(DPadDirection.Down);
			}
			else if (dir.x > 0.7f && dir.y > -0.6f && dir.y < 0.6f)
			{
				ChangeDirection(DPadDirection.Right);
			}
			else if (dir.x < -0.7f && dir.y > -0.6f && dir.y < 0.6f)
			{
				ChangeDirection(DPadDirection.Left);
			}
			else
			{
				ChangeDirection(DPadDirection.None);
			}
		}
		else
		{
			ChangeDirection(DPadDirection.None);
		}
	}

	void SelectPointer(PointerEventData eventData)
	{
		// The pad is claimed only when it is idle and the pointer lands outside the dead zone.
		// Setting pointerDrag routes that pointer's later OnDrag and OnEndDrag calls to this pad.
		if (direction == DPadDirection.None &&
			Vector2.Distance(centerPos, eventData.position) > threshold)
		{
			pointerId = eventData.pointerId;
			eventData.pointerDrag = gameObject;
			SelectDirection(eventData.position);
		}
	}

	void Start()
	{
		//center of each dpad set up
		//due to the change of anchor on running time, calculate center of dpad here

		screenSize = new Vector2 (Screen.width, Screen.height);
		// Canvas units become screen pixels through the ratio of screen width to the scaler's
		// reference width.
		scale = screenSize.x / canvas.GetComponent<CanvasScaler>().referenceResolution.x;

		if (isLeft) {
			// For the left pad, the centre is the parent's anchored position plus half this pad's
			// size, measured from the left edge.
			centerPos = (parentRect.anchoredPosition + rectTransform.sizeDelta / 2)  * scale;
			Debug.Log ("Left DPad centerPos " + centerPos.x + "," + centerPos.y);

		} else {
			// For the right pad, x is counted back from the right screen edge. With screen width
			// 1920 and reference 960 (scale 2), a parent at (-200, 100) and size (160, 160),
			// tmpPos is (-560, 360) and the centre is (1360, 360).
			Vector2 tmpPos = new Vector2(parentRect.anchoredPosition.x - rectTransform.sizeDelta.x / 2, parentRect.anchoredPosition.y + rectTransform.sizeDelta.y / 2) * scale;

			centerPos = new Vector2(screenSize.x + tmpPos.x, tmpPos.y);

			Debug.Log("Right DPad centerPos " + centerPos.x + "," + centerPos.y);
		}


		direction = DPadDirection.None;
	}
}
