/*
 * Runs the end-of-game score screen. Start calls Open, which limits input to the interface camera,
 * sends the game's stats to analytics, animates the stats and saves GameStats. ScoreEnterOnScreen
 * shows ten stat displays one after another and counts the final score up from 0 over the same
 * total time, then pulses the score font. In online play, Start also opens the friend leaderboard,
 * puts the player in it and posts the score if it reaches the stored online best. Both buttons end
 * current missions, save, unpause and load a scene, removing their listeners afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using BravaRel.Utils;
using UnityEngine;
using BravaRel;
using BravaRel.UI;

public class ScoreController : MonoBehaviour
{
	public FriendContainer friendContainer;
	public StatsContainer statsContainer;
	public MissionContainer missionsContainer;
	
	GameObject goPowerupBar;
	GameObject goPointsDisplay;
	GameObject goTimerDisplay;
	
	public Camera camInterfaceCamera;
	
	public SingleStatsDisplay dispMatches;
	public SingleStatsDisplay dispBiggestMatches;
	public SingleStatsDisplay dispBiggestCombo;
	public SingleStatsDisplay dispFeverActivated;
	public SingleStatsDisplay dispAverageTime;
	public SingleStatsDisplay dispMoves;
	public SingleStatsDisplay dispPiecesDestroyed;
	public SingleStatsDisplay dispCubesDestroyed;
	public SingleStatsDisplay dispTopSpeed;
	public SingleStatsDisplay dispAPM;
	public exSprite sprBestDisplay;
	
	public bool bNewBestDisplay = false;
	/// <summary>
	/// Animated by HOTween through the property name string in ScoreEnterOnScreen and read by
	/// UpdateScore, so renaming it breaks the count-up.
	/// </summary>
	[HideInInspector]
	public int iActualGameHighScoreForTween;
	
	public static List<float> arrCubeTimes = new List<float>();
	
	public exSpriteFont fntHighScore;
	
	public MJUIButton btnPlayAgain;
	public MJUIButton btnMainMenu;
	
	
	[HideInInspector]
	public int fScoreTween = 0;	
	
	/// <summary>
	/// These subscriptions are undone in RemoveListeners, which runs from both button handlers and
	/// again from OnDestroy.
	/// </summary>
	void Awake()
	{
		btnPlayAgain.OnRelease += HandleBtnPlayAgain;
		btnMainMenu.OnRelease += HandleBtnMainMenuOnRelease;
	}
		
	// Use this for initialization
	void Start ()
	{
		// A timed analytics event, closed by EndTimedEvent in OnDestroy.
		MJFlurry.LogEvent("Score Screen", true);
		
        Open();
		
		// The missions container position depends on the resolution and on play mode. Online
		// values are smaller (for 480x800: 285 online against 575 offline) and the friend list is
		// shown.
		if (!Global.bIsPlayingOnline)
		{
			if (Global.currentRes == Global.Resolutions._480x800)
			{
				this.missionsContainer.fContainerPosition = 575;
			}
			else if (Global.currentRes == Global.Resolutions._480x854)
			{
				this.missionsContainer.fContainerPosition = 602;

			}
			else
			{
				this.missionsContainer.fContainerPosition = 614;
			}
		}
		else
		{
			this.friendContainer.Open();
			if (Global.currentRes == Global.Resolutions._480x800)
			{
				this.missionsContainer.fContainerPosition = 285;
            }
            else if (Global.currentRes == Global.Resolutions._480x854)
            {
                this.missionsContainer.fContainerPosition = 310;
            }
            else
            {
                this.missionsContainer.fContainerPosition = 230;
            }
            // If the current player's info or the stats instance is missing, the
            // NullReferenceException is only logged, so the friend list is still built.
            try
            {
                Global.currentPlayerFacebookInfos.SetScore(GameStats.instance.iHighestScoreOnline_LT.ToString());
            }
            catch (NullReferenceException e)
            {
                Debug.LogWarning(e);
            }
                // Rank is the player's index in the friend list by reference, or -1 if that object
                // is not in the list.
                this.friendContainer.iLastRank = Global.arrFacebookFriends.IndexOf(Global.currentPlayerFacebookInfos);
			this.friendContainer.CreateFriends();
			this.friendContainer.ScrollToPlayerScore();
            // A tie also posts: with a best of 5000 and a game score of 5000, the score is posted.
            if (GameStats.instance.iHighestScoreOnline_LT <= GameStats.instance.iScore_AG)
            {
                Global.instance.PostScore(GameStats.instance.iScore_AG.ToString());
            }
		}
	}
	
	void OnDestroy() {
		RemoveListeners();
		MJFlurry.EndTimedEvent("Score Screen");
        
    }

    protected void RemoveListeners()
    {
        this.btnPlayAgain.OnRelease -= this.HandleBtnPlayAgain;
        this.btnMainMenu.OnRelease -= this.HandleBtnMainMenuOnRelease;
    }
	
	void HandleBtnPlayAgain (GameObject target)
    {
        MJFlurry.LogEvent("Score Controller - Play Again Click");
        // Missions are ended before GameData is saved, and the scene loads only after both steps.
        Missions.EndBufferAllCurrentMissions();
        GameData.instance.Save();
        Global.bIsPaused = false;

        ScenesController.instance.LoadScene("SceneGameplay");
        this.RemoveListeners();
        }
	
	void HandleBtnMainMenuOnRelease (GameObject target)
	{
		MJFlurry.LogEvent("Score Controller - Menu Click");
        Missions.EndBufferAllCurrentMissions();
		GameData.instance.Save();
		Global.bIsPaused = false;
		
		
		// The menu scene is chosen by resolution; any resolution other than 480x800 and 480x854
		// gets "SceneMenu".
		if (Global.currentRes == Global.Resolutions._480x800)
		{
			ScenesController.instance.LoadScene("SceneMenu480x800");
		}
		else if (Global.currentRes == Global.Resolutions._480x854)
		{
			ScenesController.instance.LoadScene("SceneMenu480x854");
		}
		else
		{
			ScenesController.instance.LoadScene("SceneMenu");
		}
		this.RemoveListeners();
	}
		
	/// <summary>
	/// Every value is turned to text with ToString, so floats follow the current culture's number
	/// format.
	/// </summary>
	public void LogEvents()
	{
        Dictionary<string, string> dicEventParams = new Dictionary<string, string>();
        dicEventParams.Add("Game APM", GameStats.instance.fAPM_AG.ToString());
        dicEventParams.Add("Average Cube Time", GameStats.instance.fAverageCubeTime_AG.ToString());
        dicEventParams.Add("Fastest Cube", GameStats.instance.fFastestCube_AG.ToString());
        dicEventParams.Add("Total Cube Time", GameStats.instance.fTotalCubeTime_AG.ToString());
        dicEventParams.Add("Total Game Time", GameStats.instance.fTotalGameTime_AG.ToString());
        dicEventParams.Add("Total Rotation", GameStats.instance.fTotalRotation_AG.ToString());
        dicEventParams.Add("Biggest Combo", GameStats.instance.iBiggestCombo_AG.ToString());
        dicEventParams.Add("Biggest Match", GameStats.instance.iBiggestMatch_AG.ToString());
        dicEventParams.Add("Cubes Destroyed", GameStats.instance.iCubesDestroyed_AG.ToString());
        dicEventParams.Add("Total Fever", GameStats.instance.iFeverActivated_AG.ToString());
        dicEventParams.Add("Total Matches", GameStats.instance.iMatchCount_AG.ToString());
        dicEventParams.Add("Monsters Destroyed", GameStats.instance.iMonstersDestroyed_AG.ToString());
        dicEventParams.Add("Score ", GameStats.instance.iScore_AG.ToString());
        dicEventParams.Add("Total Moves", GameStats.instance.iTotalMoves_AG.ToString());
        MJFlurry.LogEvent("Gameplay - EndGame", false, dicEventParams);
            
    }
	
	
	/// <summary>
	/// Input is limited to the interface camera before the stats animation starts, and GameStats is
	/// saved after the animation has been started.
	/// </summary>
	public void Open()
	{
		MJInput.SetActiveCameras(new Camera[]{camInterfaceCamera}); 
		
		this.LogEvents();
        
		this.ScoreEnterOnScreen();
		GameStats.instance.Save();
	}
	
	
	/// <summary>
	/// Called on each tween update. The invariant "0,0" format groups thousands with commas and
	/// needs at least two digits, and the commas then become dots: 12345 gives "12,345" and then
	/// "12.345", while 7 gives "07".
	/// </summary>
	void UpdateScore(TweenEvent p_callbackData)
	{
		string sScore = this.iActualGameHighScoreForTween.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture);
		sScore = sScore.Replace(",",".");
		this.fntHighScore.text = sScore;
		
	}
	
	/// <summary>
	/// parms holds the object passed to OnComplete, here fntHighScore. The loop sound stops only
	/// when that font is named "txtFinalScore". The font then grows to 1.2 over 0.4s and shrinks to
	/// 0.8 over 0.4s.
	/// </summary>
	void EndCount(TweenEvent pParams)
	{
		if (pParams.parms != null)
		{
			MJAudioManager.instance.PlaySoundFX("score_count_end");
			
			exSpriteFont fntActual = pParams.parms[0] as exSpriteFont;
			
            if (fntActual.name == "txtFinalScore")
			{
				MJAudioManager.instance.StopLoopingAudio("score_count_loop");
			}
			
			Sequence seqFont = new Sequence(new SequenceParms());
			seqFont.Append(HOTween.To(fntActual, 0.4F, new TweenParms().Prop("scale", new Vector2(1.2f, 1.2f)).Ease(EaseType.EaseInCirc)));
			seqFont.Append(HOTween.To(fntActual, 0.4F, new TweenParms().Prop("scale", new Vector2(0.8f, 0.8f)).Ease(EaseType.EaseOutBack)));
			seqFont.Play();
		}
	}
	
	
	/// <summary>
	/// Each of the ten displays counts for fDuration/10 = 0.4s and starts 0.4s after the one
	/// before, so the delays are 0, 0.4, ... 3.6 and fDelay ends at 4.0. The score count runs from
	/// 0 over that same 4.0s, so it finishes together with the last stat display.
	/// </summary>
	void ScoreEnterOnScreen()
	{
		float fDuration = 4;
        float fLengthItem = fDuration/10;
		
		float fDelay = 0f;
		float fNewDelay = fLengthItem;
	
		// This loop is stopped only by EndCount.
		MJAudioManager.instance.PlayBackgroundMusic("score_count_loop");
		
		// HOTween.From animates from 0 back to the field's current value, so the final score has
		// to be stored first.
		this.iActualGameHighScoreForTween = GameStats.instance.iScore_AG;
		// ORs every new-best flag, so the best badge shows if any single stat set a new record.
		bool bIsBest = false;
        
		bIsBest = GameStats.instance.bNewBestiMatchCount_AG;
		this.dispMatches.DisplayValue(GameStats.instance.iMatchCount_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiMatchCount_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestiBiggestMatch_AG;		
		this.dispBiggestMatches.DisplayValue(GameStats.instance.iBiggestMatch_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiBiggestMatch_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestiBiggestCombo_AG;		
		this.dispBiggestCombo.DisplayValue(GameStats.instance.iBiggestCombo_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiBiggestCombo_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestiFeverActivated_AG;
		this.dispFeverActivated.DisplayValue(GameStats.instance.iFeverActivated_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiFeverActivated_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestfAverageCubeTime_AG;		
		this.dispAverageTime.DisplayValue(GameStats.instance.fAverageCubeTime_AG, fDelay, fLengthItem, GameStats.instance.bNewBestfAverageCubeTime_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestiTotalMoves_AG;		
		this.dispMoves.DisplayValue(GameStats.instance.iTotalMoves_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiTotalMoves_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestiMonstersDestroyed_AG;		
		this.dispPiecesDestroyed.DisplayValue(GameStats.instance.iMonstersDestroyed_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiMonstersDestroyed_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestiCubesDestroyed_AG;		
		this.dispCubesDestroyed.DisplayValue(GameStats.instance.iCubesDestroyed_AG, fDelay, fLengthItem, GameStats.instance.bNewBestiCubesDestroyed_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestfFastestCube_AG;
		this.dispTopSpeed.DisplayValue(GameStats.instance.fFastestCube_AG, fDelay, fLengthItem, GameStats.instance.bNewBestfFastestCube_AG);
        fDelay += fNewDelay;
		
		bIsBest |= GameStats.instance.bNewBestfAPM_AG;		
		this.dispAPM.DisplayValue(GameStats.instance.fAPM_AG, fDelay, fLengthItem, GameStats.instance.bNewBestfAPM_AG);
        fDelay += fNewDelay;
		
		if (bIsBest)
		{
			this.sprBestDisplay.gameObject.SetActiveRecursively(true);
		}
		else
		{
			this.sprBestDisplay.gameObject.SetActiveRecursively(false);
		}
		
		// When the tween completes, it calls EndCount with fntHighScore as parms[0].
		HOTween.From(this, fDelay, new TweenParms().Prop("iActualGameHighScoreForTween", 0).OnUpdate(UpdateScore).OnComplete(EndCount, this.fntHighScore));
		
	}
}
