namespace BravaRel.Factory
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Pools of Instantiate'd copies of a prefab, one pool per key. A copy is free while inactive:
	/// Get activates one and hands it out, and the user gives it back by deactivating it.
	/// </summary>
	public class MJFactory
	{
		private class Pool
		{
			public GameObject prefab;
			// Least recently handed out first.
			public List<GameObject> items = new List<GameObject>();
			public bool bReuseActive;
			public int iMaxItems;
		}

		private static Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();

		/// <summary>
		/// Makes pCount inactive copies of pPrefab under pKey (replacing an older pool of that key).
		/// pReuseActive: when every copy is in use, Get hands out again the one handed out longest
		/// ago (PointsDisplay); otherwise Get makes a new copy if allowed, else returns null.
		/// pMaxItems: most copies the pool may hold, -1 for no limit (CubePrefab grows as needed;
		/// SmokePrefab and PointsDisplay stay at their count).
		/// </summary>
		public static void Alloc( GameObject pPrefab, int pCount, bool pReuseActive, int pMaxItems, string pKey )
		{
			Pool lPool = new Pool();
			lPool.prefab = pPrefab;
			lPool.bReuseActive = pReuseActive;
			lPool.iMaxItems = pMaxItems;
			for( int i = 0; i < pCount; i++ )
				lPool.items.Add( NewItem( lPool ) );
			_pools[pKey] = lPool;
		}

		public static GameObject Get( string pKey )
		{
			Pool lPool = _pools[pKey];
			GameObject lItem = null;

			lPool.items.RemoveAll( lOld => lOld == null );
			foreach( GameObject lFree in lPool.items )
			{
				if( !lFree.active )
				{
					lItem = lFree;
					break;
				}
			}

			if( lItem == null )
			{
				if( lPool.iMaxItems < 0 || lPool.items.Count < lPool.iMaxItems )
					lItem = NewItem( lPool );
				else if( lPool.bReuseActive && lPool.items.Count > 0 )
					lItem = lPool.items[0];
				else
					return null;
			}

			lPool.items.Remove( lItem );
			lPool.items.Add( lItem );
			lItem.SetActiveRecursively( true );
			return lItem;
		}

		private static GameObject NewItem( Pool pPool )
		{
			GameObject lItem = (GameObject)Object.Instantiate( pPool.prefab );
			lItem.SetActiveRecursively( false );
			return lItem;
		}
	}
}
