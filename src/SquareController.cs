using UnityEngine;

// On the box prefab: counts the drawn sides of its box.
public class SquareController : MonoBehaviour {
	public int localEdges;
}
