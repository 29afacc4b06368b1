using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The floating "+points" of a match: it rises from where it is shown and goes back to the
/// "PointsDisplay" pool (inactive) at the end.
/// </summary>
public class PointsDisplay : MonoBehaviour {

	public exSpriteFont fntPoints;
	public float fRise = 1.5f;
	public float fDuration = 0.8f;

	public void Show(int pPoints, Vector3 pPosition){
		HOTween.Kill(transform);

		fntPoints.text = "+" + pPoints.ToString();
		transform.position = pPosition;

		HOTween.To(transform, fDuration, new TweenParms()
				.Prop("position", pPosition + Vector3.up * fRise)
				.Ease(EaseType.EaseOutCirc)
				.OnComplete(Hide));
	}

	private void Hide(){
		gameObject.SetActiveRecursively(false);
	}
}
