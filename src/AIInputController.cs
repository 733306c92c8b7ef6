/*
 * Tracks the first finger on screen in world space for AIGameController, which reads firstTouch,
 * currentLocation and the touched and released flags each frame and clears the flags when a turn
 * changes hands.
 */
using UnityEngine;

public class AIInputController : MonoBehaviour {
    public AIGameController script;
	public GameObject gm;
	public bool isReady;
	public bool touched;
	public bool released;
	public Vector2 firstTouch;
	public Vector2 currentLocation;

	void Start () {
		script = gm.GetComponent<AIGameController>();
        isReady = false;
        touched = false;
        released = false;
	}
	
	
	void Update () {

		// Once the match has started, isReady stays true.
		if (script.playing) {
			isReady = true;
		}
		if (isReady && Input.touchCount > 0) {
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began) {
				touched = true;
				released = false;
				firstTouch = GetWorld(touch.position);
				// Starting both points at the same spot means no direction until the finger moves.
				currentLocation = firstTouch;
			} 
		 	if (touch.phase == TouchPhase.Moved) {
				currentLocation = GetWorld(touch.position);
			}
			if (touch.phase == TouchPhase.Ended) {
				touched = false;
				released = true;
			}
		}
	}

	Vector2 GetWorld(Vector2 screenPoint) {
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
		return new Vector2(world.x, world.y);
	}
}
