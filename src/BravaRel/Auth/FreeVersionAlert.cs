using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using BravaRel.FlowAPI;

namespace BravaRel.Auth
{
	/// <summary>
	/// The alert that the free version's missions are done, with the buy button (BulletsContainer wires
	/// it). It slides in from the left to x = 0 and leaves to the right, then hides.
	/// </summary>
	public class FreeVersionAlert : MJDisplayState
	{
		private const int ALERT_CLOSED_X = -800;
		private const int ALERT_EXIT_X = 800;
		
		public override void TransitionIn ()
		{
			HOTween.Kill(transform);
			
			gameObject.SetActiveRecursively(true);
			
			Vector3 v3Position = transform.localPosition;
			transform.localPosition = new Vector3(ALERT_CLOSED_X, v3Position.y, v3Position.z);
			
			HOTween.To(transform, 0.3f, new TweenParms()
				.Prop("localPosition", new PlugVector3X(0))
				.Ease(EaseType.EaseInOutCirc)
				.OnComplete(TransitionInComplete));
		}
		
		public override void TransitionOut ()
		{
			HOTween.Kill(transform);
			
			HOTween.To(transform, 0.3f, new TweenParms()
				.Prop("localPosition", new PlugVector3X(ALERT_EXIT_X))
				.Ease(EaseType.EaseInOutCirc)
				.OnComplete(Hide));
		}
		
		void Hide ()
		{
			gameObject.SetActiveRecursively(false);
			TransitionOutComplete();
		}
	}
}
