using UnityEngine;
using BravaRel.Factory;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// One monster piece of the cube. Pieces come from the "CubePrefab" pool and go back to it with
/// RemoveMe.
/// </summary>
public class Cube : MonoBehaviour {

	/// <summary>
	/// NONE is slot 0 of GameController.arrColors, GameStats and GameData; the monsters follow.
	/// </summary>
	public enum Type {
		NONE,
		CYCLOPS,
		GHOST,
		MUMMY,
		OGRE,
		SLIME,
		TROLL,
		VAMPIRE,
	}

	public enum Status {
		STATIC,
		SAD,
	}

	public Vector3 v3StartPosition;

	public Status status = Status.STATIC;

	private Type type = Type.NONE;
	private bool bDead = false;

	public void SetType(Type pType)
	{
		type = pType;
	}

	public Type GetCubeType()
	{
		return type;
	}

	public void ChangeTo(Status pStatus)
	{
		status = pStatus;
	}

	public void BackToStaticAfter(float pSeconds)
	{
		Invoke("BackToStatic", pSeconds);
	}

	private void BackToStatic()
	{
		ChangeTo(Status.STATIC);
	}

	#region ExitSides
	/// <summary>
	/// The piece's own six axes, in the order GameController's neighbour search uses.
	/// </summary>
	private Vector3[] GetSides()
	{
		return new Vector3[] { -transform.right, transform.right, transform.up, -transform.up, transform.forward, -transform.forward };
	}

	public bool HasExitSide()
	{
		return GetExitSide() != Vector3.zero;
	}

	/// <summary>
	/// The first of the piece's axes (world space) with no piece one unit away, or zero when every
	/// side is taken.
	/// </summary>
	public Vector3 GetExitSide()
	{
		RaycastHit hit;
		foreach (Vector3 v3Side in GetSides())
		{
			if (!Physics.Raycast(transform.position, v3Side, out hit, 1))
				return v3Side;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// The unit axis from this piece toward pOther in the parent's local space, where DropCube adds
	/// it to the target slot's local position.
	/// </summary>
	public Vector3 GetExitSideOf(GameObject pOther)
	{
		Vector3 v3Self = transform.position;
		Vector3 v3Other = pOther.transform.position;
		if (transform.parent != null)
		{
			v3Self = transform.parent.InverseTransformPoint(v3Self);
			v3Other = transform.parent.InverseTransformPoint(v3Other);
		}
		return (v3Other - v3Self).normalized;
	}
	#endregion

	#region Removal
	public bool IsDead()
	{
		return bDead;
	}

	/// <summary>
	/// From the moment its removal starts the piece is no longer hit by raycasts, and it leaves the
	/// holder so a holder rebuilt meanwhile (CheckCubeHolder destroys the old one) does not take it
	/// along.
	/// </summary>
	private void SetDead()
	{
		bDead = true;
		collider.enabled = false;
		transform.parent = null;
	}

	/// <summary>
	/// Takes the piece away without smoke after pSeconds (dead colours, end of cube).
	/// </summary>
	public void RemoveAtSeconds(float pSeconds)
	{
		SetDead();
		Invoke("RemoveMe", pSeconds);
	}

	/// <summary>
	/// Destroys the piece with smoke after pSeconds (matches).
	/// </summary>
	public void SelfDestroyAfterDelay(float pSeconds)
	{
		SetDead();
		Invoke("SelfDestroyAndRemove", pSeconds);
	}

	private void SelfDestroyAndRemove()
	{
		SelfDestroy();
		RemoveMe();
	}

	/// <summary>
	/// Shows a smoke from the "SmokePrefab" pool where the piece stands. The smoke goes back to its
	/// pool (inactive) when its clip ends, through a tween, since the piece itself is pooled at once.
	/// </summary>
	public void SelfDestroy()
	{
		SetDead();
		GameObject goSmoke = MJFactory.Get("SmokePrefab");
		// The smoke pool is small; a piece destroyed while every smoke is busy goes without one.
		if (goSmoke == null)
			return;
		exSpriteAnimation smoke = goSmoke.GetComponent<exSpriteAnimation>();
		smoke.transform.position = transform.position;
		smoke.Play("Smoke");
		HOTween.To(smoke.transform, smoke.duration, new TweenParms().Prop("position", smoke.transform.position).OnComplete(ReturnSmoke, new object[] { goSmoke }));
	}

	private static void ReturnSmoke(TweenEvent pEvent)
	{
		GameObject goSmoke = pEvent.parms[0] as GameObject;
		goSmoke.SetActiveRecursively(false);
	}

	/// <summary>
	/// Back to the pool: pending calls and tweens stop, the state is reset, the piece leaves any
	/// parent and is deactivated, which frees it for MJFactory.Get.
	/// </summary>
	public void RemoveMe()
	{
		CancelInvoke();
		HOTween.Kill(transform);
		bDead = false;
		status = Status.STATIC;
		type = Type.NONE;
		collider.enabled = true;
		transform.parent = null;
		gameObject.SetActiveRecursively(false);
	}
	#endregion

	/// <summary>
	/// At game over the pieces fall out of the cube.
	/// </summary>
	public void AddRigidBody()
	{
		gameObject.AddComponent<Rigidbody>();
	}
}
