// Stand-in replacement for the ex2D sprite plug-in's exSpriteAnimation: a component holding the clip's
// length in seconds; Play shows nothing, as nothing is drawn.
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
	public float duration = 0.5f;

	public void Play(string name) { }
}
