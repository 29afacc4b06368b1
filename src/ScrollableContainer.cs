using UnityEngine;

/// <summary>
/// A panel that slides up and down the screen (fContainerPosition, its height above where it was placed)
/// and scrolls its rows (fScrollPosition) when dragged, with momentum. Linked panels above and below follow
/// it where the subclasses say so.
/// </summary>
public class ScrollableContainer : MonoBehaviour {
	
	public GameObject goItemsContainer;
	
	public ScrollableContainer goLinkedContainerTop;
	public ScrollableContainer goLinkedContainerBottom;
	
	/// <summary>
	/// Total height of the rows and the height the panel shows of them.
	/// </summary>
	public float fHeight = 0;
	public float fVisibleHeight = 0;
	
	/// <summary>
	/// Scroll speed per frame; follows the drag, then slows down by SCROLL_FRICTION each frame.
	/// </summary>
	public float fDeltaY = 0;
	
	private const float SCROLL_FRICTION = 0.9f;
	
	public bool _bIsOpen = false;
	
	protected float _fContainerPosition = 0;
	protected float _fScrollPosition = 0;
	protected float _fContainerInitY;
	protected float _fItemContainerInitY;
	
	private bool _bWasDragging = false;
	
	public virtual float fContainerPosition {
		get {
			return _fContainerPosition;
		}
		set {
			_fContainerPosition = value;
			Vector3 v3Position = transform.localPosition;
			transform.localPosition = new Vector3(v3Position.x, _fContainerInitY + value, v3Position.z);
		}
	}
	
	public virtual float fScrollPosition {
		get {
			return _fScrollPosition;
		}
		set {
			_fScrollPosition = value;
			if (goItemsContainer != null) {
				Vector3 v3Position = goItemsContainer.transform.localPosition;
				goItemsContainer.transform.localPosition = new Vector3(v3Position.x, _fItemContainerInitY + value, v3Position.z);
			}
		}
	}
	
	/// <summary>
	/// How far the rows are scrolled past their end (0 or less when not).
	/// </summary>
	public float fOverflowBottom {
		get {
			return _fScrollPosition - Mathf.Max(0, fHeight - fVisibleHeight);
		}
	}
	
	void Awake() {
		_fContainerInitY = transform.localPosition.y;
		if (goItemsContainer != null) {
			_fItemContainerInitY = goItemsContainer.transform.localPosition.y;
		}
	}
	
	void Update() {
		doUpdate();
	}
	
	public virtual void Open() {
		_bIsOpen = true;
	}
	
	public virtual void Close() {
		_bIsOpen = false;
	}
	
	/// <summary>
	/// A drag that started on this panel (the object MJInput pressed lies under it and under no nearer
	/// panel) sets fDeltaY from the pointer's movement; after the release it slows down. The scroll keeps
	/// between the top and the end of the rows; positions set by tweens are left as they are.
	/// </summary>
	public virtual void doUpdate() {
		bool bDragging = Input.GetMouseButton(0) && IsUnderThisPanel(MJInput.instance.currentSelectedObject);
		
		// The first frame of a drag only starts it: MJInput's delta is zero on the press.
		if (bDragging && _bWasDragging) {
			fDeltaY = MJInput.instance.deltaPosition.y;
		}
		else if (!bDragging) {
			fDeltaY *= SCROLL_FRICTION;
			if (Mathf.Abs(fDeltaY) < 0.5f) {
				fDeltaY = 0;
			}
		}
		_bWasDragging = bDragging;
		
		if (fDeltaY != 0) {
			float fMaxScroll = Mathf.Max(0, fHeight - fVisibleHeight);
			float fNewScroll = Mathf.Clamp(fScrollPosition + fDeltaY, 0, fMaxScroll);
			if (fNewScroll != fScrollPosition + fDeltaY && !bDragging) {
				fDeltaY = 0;
			}
			fScrollPosition = fNewScroll;
		}
	}
	
	protected bool IsUnderThisPanel(GameObject pTarget) {
		if (pTarget == null) {
			return false;
		}
		for (Transform t = pTarget.transform; t != null; t = t.parent) {
			ScrollableContainer container = t.GetComponent<ScrollableContainer>();
			if (container != null) {
				return container == this;
			}
		}
		return false;
	}
}
