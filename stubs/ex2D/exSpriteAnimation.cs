// Stand-in replacement for the ex2D sprite plug-in's exSpriteAnimation: playing an animation lasts
// `duration` seconds of game time (no frames are shown).
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
	public float duration = 0.5f;

	bool bPlaying;
	float fStartTime;

	public bool isPlaying {
		get { return bPlaying && Time.time - fStartTime < duration; }
	}

	public void Play(string name)
	{
		bPlaying = true;
		fStartTime = Time.time;
	}

	public void Stop()
	{
		bPlaying = false;
	}
}
