// Stand-in replacement for the ex2D sprite plug-in's exSpriteBorder (a stretchable bordered sprite):
// a component holding its values (nothing is drawn).
using UnityEngine;

public class exSpriteBorder : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
	public float width = 1;
}
