/*
 * A pooled speech bubble placed in the UI camera's space. Show stores text, colour, arrow side and
 * a game-world anchor, lays the bubble out once at full scale and pops it in. Each frame the
 * anchor is re-projected through BubbleController, and a press off any Selectable UI closes it.
 * Close runs the callback once, then shrinks and recycles the object. A static list of enabled
 * bubbles serves hit tests and CloseAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bubble : MonoBehaviour {

	private static List<Bubble> bubbles;

	public string text;
	public float arrowScale = 3f;
	public float arrowLength = 2f;
	public int arrowSide;

	public Color fontColor = Color.black;
	public Color bubbleColor;

	[Range(0.01f, 1f)]
	public float cornerScale;

	[Range(0.01f, 0.05f)]
	public float fontSize = 0.035f;

	[Range(0f, 1f)]
	public float borderScale;

	[Range(-1f, 1f)]
	public float bubbleJustification;

	public Vector3 worldPosition;

	public Transform bubble;
	public Transform arrow;
	public Transform arrowTip;
	public Transform topLeft, topRight, bottomLeft, bottomRight;
	public Transform borderTopLeft, borderTopRight, borderBottomLeft, borderBottomRight;
	public TextMesh textMesh;
	public BoxCollider boxCollider;

	public bool clickToClose = true;

	private Action callback;
	public SkinnedMeshRenderer skin;

	public static Bubble Get(GameObject gameObject) {
		return gameObject.GetComponent<Bubble>();
	}

	/// <summary>
	/// Casts a UI-camera ray through the screen point against each enabled bubble's collider, up to
	/// 100 units.
	/// </summary>
	public static bool Raycast(Vector3 screenPosition) {
		Ray ray = BubbleController.Instance.uiCamera.ScreenPointToRay(screenPosition);
		if (bubbles != null) {
			RaycastHit hit;
			foreach (var b in bubbles) {
				if (b.boxCollider.Raycast(ray, out hit, 100f)) return true;
			}
		}

		return false;
	}

	public static void CloseAll() {
        if (bubbles != null) new List<Bubble>(bubbles).ForEach(b => b.Close());
    }

	public float lifeTime { set {
			// Acts as a timer: the tween updates nothing and only calls Close after value seconds.
			BBJuice.Juice(gameObject, t => {}, value, BBJuice.Options.CallbackEnd(obj => Close()).Single("lifetime"));
	}}

	private void OnEnable() {
		if (bubbles == null) bubbles = new List<Bubble>();
		if (!bubbles.Contains(this)) bubbles.Add(this);
	}

	private void OnDisable() {
		if (bubbles != null) bubbles.RemoveAll(b => b == this);
		callback = null;
	}

	private void Awake() {
		skin = GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	/// <summary>
	/// Lays the bubble out from the current fields: corners at the text bounds, the arrow on the
	/// chosen side, position from worldPosition, then the collider. Returns early when there is no
	/// BubbleController.
	/// </summary>
	void UpdateBubble () {
		if (BubbleController.Instance == null) return;

		// Resetting the body offset first keeps the later arrow-tip measurement from building on
		// the previous layout.
		bubble.transform.localPosition = Vector3.zero;
		var normal = Vector3.zero;
		// Side 1 puts the arrow below pointing down, 2 above pointing up, and 0 hides it.
		arrowSide = Mathf.Clamp(arrowSide, 0, 2);

		var properties = new MaterialPropertyBlock();
    skin.GetPropertyBlock(properties);
    properties.SetColor("_TintColor", bubbleColor);
    skin.SetPropertyBlock(properties);

		textMesh.characterSize = fontSize;
		textMesh.text = text;
		textMesh.color = fontColor;
		var bounds = textMesh.GetComponent<Renderer>().bounds;
		topLeft.position = new Vector3(bounds.min.x, bounds.max.y, transform.position.z);
		topRight.position = new Vector3(bounds.max.x, bounds.max.y, transform.position.z);
		bottomLeft.position = new Vector3(bounds.min.x, bounds.min.y, transform.position.z);
		bottomRight.position = new Vector3(bounds.max.x, bounds.min.y, transform.position.z);

		topLeft.localScale = topRight.localScale = bottomLeft.localScale = bottomRight.localScale = Vector3.one * cornerScale;
		// Example: cornerScale 0.5 and borderScale 0.1 give 0.5 + 0.1 / 0.5 = 0.7. cornerScale's
		// range starts at 0.01, so the division stays finite.
		borderTopLeft.localScale = borderTopRight.localScale = borderBottomLeft.localScale = borderBottomRight.localScale = Vector3.one * (0.5f + borderScale / cornerScale);

		float pos = 0f;
		if (arrowSide == 1) {
			arrow.localScale = new Vector3(arrowScale, 1f, arrowLength);
			// Justification -1, 0 and 1 become blend 0, 0.5 and 1 between the left and right
			// corner x. Each end is inset by half the arrow width.
			pos = bbMath.Lerp(bottomLeft.localPosition.x + arrowScale * 0.5f, bottomRight.localPosition.x - arrowScale * 0.5f, bubbleJustification * 0.5f + 0.5f);
			arrow.localPosition = new Vector3(pos, bottomRight.localPosition.y, 0f);
			normal = new Vector3(0f, -1f, 0f);
			arrow.localRotation = Quaternion.LookRotation(normal, Vector3.back);
		} else if (arrowSide == 2) {
			arrow.localScale = new Vector3(arrowScale, 1f, arrowLength);
			pos = bbMath.Lerp(topLeft.localPosition.x + arrowScale * 0.5f, topRight.localPosition.x - arrowScale * 0.5f, bubbleJustification * 0.5f + 0.5f);
			arrow.localPosition = new Vector3(pos, topRight.localPosition.y, 0f);
			normal = new Vector3(0f, 1f, 0f);
			arrow.localRotation = Quaternion.LookRotation(normal, Vector3.back);
		} else {
			arrow.localScale = Vector3.zero;
			pos = bbMath.Lerp(topLeft.localPosition.x + arrowScale * 0.5f, topRight.localPosition.x - arrowScale * 0.5f, bubbleJustification * 0.5f + 0.5f);
			normal = new Vector3(0f, 1f, 0f);
			arrow.localPosition = Vector3.zero;
			arrow.localRotation = Quaternion.LookRotation(normal, Vector3.back);
		}

		var position = BubbleController.Instance.GetCameraPosition(worldPosition);
		transform.localPosition = position;

		// Shifts the body by minus the arrow tip's local position, so the tip lands on this
		// object's origin, which is the projected anchor.
		bubble.transform.localPosition = -transform.InverseTransformPoint(arrowTip.position);

		var borderSize = Vector3.one * (cornerScale + borderScale);
		borderSize.z = 0.01f;

		// The collider spans the corner marker centres, grown by corner plus border scale on x and
		// y and by 0.01 on z.
		bounds.SetMinMax(topLeft.position, topLeft.position);
		bounds.Encapsulate(bottomRight.position);
		bounds.Expand(borderSize);
		boxCollider.center = transform.InverseTransformPoint(bounds.center);
		boxCollider.size = bounds.size;

	}

	public void Show(string text, Vector3 position, Color color, int arrowSide, float justification, Action callback) {
		this.text = text;
		bubbleColor = color;
		this.arrowSide = arrowSide;
		worldPosition = position;
		this.callback = callback; 
		bubbleJustification = justification;
		// Layout runs at full scale, so world positions and the collider are measured at final
		// size. Scale then drops to zero for the one-second elastic pop-in.
		transform.localScale = Vector3.one;
		UpdateBubble();
		transform.localScale = Vector3.zero;
		BBJuice.ScaleTo(gameObject, Vector3.one, 1f, BBJuice.Options.TweenElasticOut().Single("bubble"));
		_closing = false;
	}

	private bool _closing;
	public void Close() {
		if (_closing) return;
		_closing = true;
		if (callback != null) callback();
		callback = null;
		BBJuice.ScaleTo(gameObject, Vector3.zero, 0.2f, BBJuice.Options
			.TweenBackIn().CallbackEnd(go => {
				// Clearing the flag after recycling at the end of the 0.2 s shrink lets the pooled
				// bubble close again after its next Show.
				ObjectFactory.Recycle(gameObject);
				_closing = false;
			}).Single("bubble"));
	}

	private void OnDrawGizmos() {
		Gizmos.DrawWireSphere(worldPosition, 0.1f);
		Gizmos.DrawWireCube(textMesh.GetComponent<Renderer>().bounds.center, textMesh.GetComponent<Renderer>().bounds.size);
	}

	void Update () {
		// A press on a Selectable UI element does not close the bubble; a press anywhere else
		// does, including on the bubble itself.
		if (clickToClose && UserInput.Down() && BubbleController.Instance != null && !BubbleController.Instance.RaycastUI(UserInput.Position())) Close();
		if (BubbleController.Instance != null) transform.localPosition = BubbleController.Instance.GetCameraPosition(worldPosition);
	}
}
