/*
 * Stores a grid row and column on a GameObject as two public fields.
 */
using UnityEngine;

public class MoveMode : MonoBehaviour {
	public int boxRow;
	public int boxCol;
}
