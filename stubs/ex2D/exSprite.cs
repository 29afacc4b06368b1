// Stand-in replacement for the ex2D sprite plug-in's exSprite: a component holding the sprite's
// values (nothing is drawn).
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector2 scale = Vector2.one;
	public float width = 1;
	public float height = 1;

	// The sprite's size after scaling, centred on the object.
	public Rect boundingRect {
		get {
			float w = width * scale.x;
			float h = height * scale.y;
			return new Rect(-w / 2, -h / 2, w, h);
		}
	}
}
