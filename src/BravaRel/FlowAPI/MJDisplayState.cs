namespace BravaRel.FlowAPI
{
	using Holoville.HOTween;
	using Holoville.HOTween.Core;

	using BravaRel.Core;

	/// <summary>
	/// A base class to be extended if we need a display state controller.
	/// </summary>
	public class MJDisplayState : MJGOBase
	{
		/// <summary>
		/// A delegate to be used in the event system.
		/// </summary>
		public delegate void TransitionHandler ( MJDisplayState pTarget );

		/// <summary>
		/// An event that triggers when the display state transition in has successfully finished.
		/// </summary>
		public event TransitionHandler OnTransitionInComplete;

		/// <summary>
		/// An event that triggers when the display state transition out has successfully finished.
		/// </summary>
		public event TransitionHandler OnTransitionOutComplete;

		/// <summary>
		/// A method to transition in the display state.
		/// </summary>
		public virtual void TransitionIn ()
		{
			// Call this method to trigger the transition complete event.
			TransitionInComplete ();
		}

		/// <summary>
		/// A method to transition out the display state.
		/// </summary>
		public virtual void TransitionOut ()
		{
			// Call this method to trigger the transition complete event.
			TransitionOutComplete ();
		}

		/// <summary>
		/// Handles the transition in complete event.
		/// </summary>
		protected virtual void TransitionInComplete ()
		{
			// With no subscribers the transition simply ends silently; each subscriber gets this
			// instance as the finished target.
			if ( OnTransitionInComplete != null )
			{
				OnTransitionInComplete ( this );
			}
		}

		/// <summary>
		/// Handles the transition out complete event.
		/// </summary>
		protected virtual void TransitionOutComplete ()
		{
			// Same rule as the in transition: a null event means nobody listens, so nothing is
			// raised.
			if ( OnTransitionOutComplete != null )
			{
				OnTransitionOutComplete ( this );
			}
		}
	}
}
