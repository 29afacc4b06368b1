/*
 * Builds a scrolling list of friend rows from Global.arrFacebookFriends, placing row i at local Y
 * -i*fOffset and growing fHeight by fOffset per row. CreateFriends adds up to iTotalToLoad rows
 * per call, and doUpdate calls it again as the scroll position nears the end of the built rows.
 * After a score change, ScrollToPlayerScore scrolls to the player's old rank. SetBrags then
 * re-sorts the friends and animates rows into the new order, and ScrollToPlayerAfterBrag scrolls
 * to the new rank.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class FriendContainer : ScrollableContainer 
{
	public GameObject goRowItem;

	public int iFriendCount		= 0;
	public int iLastRank 		= 0;
	public int iNewRank 		= 0;
	
	private int iTotal;
	
	public FacebookFriendMenu selfPlayer;

	public List<GameObject> arrFriendsCreated = new List<GameObject>();

	private float fOffset = 83f;

	public static int iTotalToLoad = 6;

	/// <summary>
	/// Besides the base setter, pulls the linked bottom container up to fOverflowBottom whenever
	/// there is positive overflow and it sits lower.
	/// </summary>
	public override float fScrollPosition
	{
		get
		{
			return _fScrollPosition;
		}
		set
		{
			base.fScrollPosition = value;

			//limita o overflow do banner.
			if(fOverflowBottom>0 && goLinkedContainerBottom!=null && goLinkedContainerBottom.fContainerPosition < fOverflowBottom)
			{
				goLinkedContainerBottom.fContainerPosition = fOverflowBottom;
			}
		}
	}

	void DoAwake()
	{	
		// Row spacing is 111 for the 640x960 and 320x480 layouts and stays at 83 otherwise.
		if (Global.currentRes == Global.Resolutions._480x800)
		{
			fOffset = 83f;
		}
		else if ( Global.currentRes == Global.Resolutions._480x854)
		{
			fOffset = 83f;
		}
		else if (Global.currentRes == Global.Resolutions._640x960 ||Global.currentRes == Global.Resolutions._320x480 || Global.currentRes == Global.Resolutions._320x480)
		{
			fOffset = 111f;
		}
	}

	private void Start()
	{
		DoAwake();
		// Spacing is set before any row is built.
		_fItemContainerInitY = goItemsContainer.transform.localPosition.y;
	}

	public override void Open ()
	{
		Debug.Log("FriendsContainer::Open");

		base.Open ();
		
		// Clears fDeltaY now and again two seconds later through Invoke.
		KillTweens();

		Invoke("KillTweens",2);
	}

	public override void Close ()
	{
		Debug.Log("FriendsContainer::Close");

		base.Close ();
		
		KillTweens();

		Invoke("KillTweens",2);
	}
	
	public void KillTweens()
	{
		Debug.Log("KillTweens");

		fDeltaY = 0;
	}

	protected void BindItems()
	{
		for(int i=0; i<50; i++)
		{
			GameObject item = (GameObject)Instantiate(goRowItem);
			
			item.transform.parent = goItemsContainer.transform;
			
			item.transform.localPosition = new Vector3(0,-i * fOffset, 0);
			

			fHeight += fOffset;
		}
	}

	/// <summary>
	/// Moves rows in [pIndex1, pIndex2) down one slot or rows in [pIndex2, pIndex1) up one slot.
	/// Only one loop runs, depending on which index is larger, and neither runs when they are
	/// equal. Example: (2, 5) shifts rows 2, 3 and 4 down by fOffset.
	/// </summary>
	public void SwapItems(int pIndex1, int pIndex2)
	{
		for(int i = pIndex1 ; i<pIndex2 ; i++)
		{
			Transform t = arrFriendsCreated[i].transform;
			HOTween.To(t, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Y( t.localPosition.y-fOffset )) ); 
		}
		
		for(int i = pIndex2 ; i<pIndex1 ; i++ )
		{
			Transform t = arrFriendsCreated[i].transform;
			HOTween.To(t, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Y( t.localPosition.y+fOffset )) ); 
		}		

	}

	public void CreateFriends()
	{
		// End of the next page, capped at the list size. Example: 10 friends with 6 already built
		// gives iTotal 10, so rows 6 to 9 are built.
		iTotal = iFriendCount + iTotalToLoad;
		
		if(iTotal>Global.arrFacebookFriends.Count )
			iTotal = Global.arrFacebookFriends.Count;
		
		int i = this.iFriendCount;
		
		while(i<iTotal)
		{
			FacebookFriend friend = Global.arrFacebookFriends[i];

			GameObject item = (GameObject)Instantiate(goRowItem);
			
			item.transform.parent = goItemsContainer.transform;
			
			item.transform.localPosition = new Vector3(0,-i*fOffset, 0);
			
			fHeight += fOffset;

			FacebookFriendMenu obj = item.GetComponent<FacebookFriendMenu>();

			obj.SetFacebookFriend(friend);
			
			// A score of "-1" marks a friend without a score, who gets an invite and no rank.
			if(friend.GetScore()!="-1")
			{
				obj.SetScore(friend.GetScore());
				obj.SetRank(i+1);
			}
			else
			{
				obj.SetInvite();	
			}
			
			// The player's own row is kept in selfPlayer for SetBrags and offers sharing when the
			// score parses to zero or more.
			if(friend.GetID()==Global.currentPlayerFacebookInfos.GetID())
			{	
				selfPlayer = obj;
				
				if(int.Parse(Global.currentPlayerFacebookInfos.GetScore())>=0)
					obj.SetShare();
			}

			arrFriendsCreated.Add( item );
			
			this.iFriendCount++;
			
			i = iFriendCount;
		}

	}
	
	public void ScrollToPlayerScore()
	{
		// Allows 0.2 seconds per rank and scrolls to (iLastRank-1)*fOffset. Example: rank 4 with
		// spacing 83 reaches 249 after 0.8 seconds, and SetBrags runs after the same delay.
		float fDelay = 0.2f * iLastRank;
		
		if(iLastRank>1)
		{
			HOTween.To( this, fDelay, new TweenParms().Prop("fScrollPosition",(iLastRank-1) * fOffset) );
		}

		Invoke("SetBrags", fDelay);
	}

	public void ScrollToPlayerMenu()
	{
		float fDelay = 0.2f * iLastRank;
		
		if(iLastRank>1)
		{
			HOTween.To( this , fDelay, new TweenParms().Prop("fScrollPosition",(iLastRank-1) * fOffset) );
		}
	}

	public void ScrollToPlayerAfterBrag()
	{
		// Allows 0.5 seconds per place gained.
		float fDelay = 0.5f * (iLastRank - iNewRank);

		if(iNewRank>1)
		{
			HOTween.To( this, fDelay, new TweenParms().Prop("fScrollPosition",(iNewRank-1) * fOffset) );
		}
	}

	public void SetBrags()
	{
		//coloca em arrFacebookFriends na ordem do score
		Global.arrFacebookFriends.Sort(Global.ScoreComparison);

		//pega o indice da lista do friends que seja o player
		iNewRank = Global.arrFacebookFriends.IndexOf( Global.currentPlayerFacebookInfos );

		//compara aonde o player estava no ranking. 
		if( iNewRank < iLastRank)
		{
			FacebookFriendMenu friendMenu = null;
			
			//seta o brag e executa a animacao
			for ( int i = iNewRank ; i < iLastRank; i++ )
			{
				friendMenu = arrFriendsCreated[i].GetComponent<FacebookFriendMenu>();
				friendMenu.SetBrag();
				
				HOTween.To(friendMenu.transform, 0.5f, new TweenParms().Prop("localPosition", new PlugVector3Y( friendMenu.transform.localPosition.y-fOffset )) ); 
			}
			
			//reposiciona o player no nova posicao
			HOTween.To(selfPlayer.transform, 0.5f, new TweenParms().Prop("localPosition", new PlugVector3Y( friendMenu.transform.localPosition.y- fOffset * (iNewRank-iLastRank+1) )) ); 

			selfPlayer.SetRank(iNewRank+1);
		}
		
		Invoke("ScrollToPlayerAfterBrag",0.5f);
	}
	
	public void DestroyFriends()
	{		
		foreach(GameObject go in arrFriendsCreated)
		{
			Destroy(go);
		}
		
		// Resets the counters so the next CreateFriends starts again at the first friend.
		arrFriendsCreated.Clear();
		iFriendCount = 0;
		fHeight = 0;
		goItemsContainer.transform.position = new Vector3(0,469,42);
	}
	
	public override void doUpdate ()
	{
		base.doUpdate ();

		// The A key moves rows between two random indices from 1 to the row count, and the R key
		// runs SetBrags.
		if (Input.GetKeyDown (KeyCode.A) )
		{
			int i = UnityEngine.Random.Range(1,arrFriendsCreated.Count+1);
			int j = UnityEngine.Random.Range(1,arrFriendsCreated.Count+1);
			
			Debug.Log("Swaping: " + i +", " + j);
			SwapItems(i,j);
		}

		// Loads the next page once the scroll passes 500 units before the end of the built rows.
		// With 6 rows at 83 the threshold is -2, so the second page follows at once; with 12 rows
		// it is 496. When every friend is built, CreateFriends adds nothing.
		if(iTotal>0 && fScrollPosition > iTotal*fOffset-500 )
		{
			CreateFriends();	
		}
		
		if (Input.GetKeyDown (KeyCode.R) )
		{
			SetBrags();
		}
	}
}
