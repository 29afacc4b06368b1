namespace BravaRel.Core
{
	using UnityEngine;

	/// <summary>
	/// Base of the kit's components: Awake hands on to OnAwake, which subclasses override (calling
	/// base.OnAwake first).
	/// </summary>
	public class MJGOBase : MonoBehaviour
	{
		void Awake()
		{
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}
	}
}
