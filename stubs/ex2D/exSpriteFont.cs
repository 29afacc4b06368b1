// Stand-in replacement for the ex2D sprite plug-in's exSpriteFont (a bitmap-font label): a component
// holding its values (nothing is drawn).
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
	public Vector2 scale = Vector2.one;
	public bool useMultiline = false;
	public Color topColor = Color.white;
	public Color botColor = Color.white;
}
