/*
 * A scene singleton that counts down one game. Start reads the game length from GameData,
 * AddTimeInSeconds lengthens it, and Update adds elapsed time and works out RemainingTime only
 * after StartTimer and while not paused or ended. The mm:ss display refreshes on every unpaused
 * frame. Ticking starts at 10 seconds left and speeds up. Online scores reload once at under 15
 * seconds left, and under 1 second the game is lost.
 */
using UnityEngine;
using BravaRel;
using Holoville.HOTween;
	
public class TimeController : MonoBehaviour {
	
	private static TimeController _instance = null;
	
	/// <summary>
	/// Finds the instance in the scene through MJSingletonManager when first needed;
	/// OnApplicationQuit clears it.
	/// </summary>
	public static TimeController instance{
		get{
			MJSingletonManager.FindSceneSingleton(ref _instance);
			return _instance;
		}
	}
 
	void OnApplicationQuit(){
		_instance = null;
	}
	
	public exSpriteFont fntDisplay;
	public exSpriteFont fntPlusTime;
	
	public float RemainingTime = 120.0f;
	
	public float fTimePassSinceStart = 0;
	
	public bool bStarted = false;
	public bool bPause = false;
	
	private bool bLast10 = false;
	private bool bShow = false;
	
	private float fActualGameTime;
	
	private bool bReloadedScore =  false;
	
	void Awake(){
		if(!MJSingletonManager.OnAwakeValidate(this, ref _instance, false))
			return;
		
		_instance = this;
		
		// fActualGameTime is not read until Start, so this first display shows 00:00.
		CalcCountDown();
	}
	
	public void StartTimer(){
		bStarted = true;
		
		// Checks about 30 times per second whether the last 10 seconds have started.
		InvokeRepeating("CheckTicTac", 0f, 0.033f);
	}
	void Start (){
		fActualGameTime = GameData.instance.iGameTime;
		bReloadedScore = false;
	}
		
	void CheckTicTac()
	{
		if (this.bPause == false)
		{
			if ((RemainingTime <= 10) && (this.bLast10 == false))
			{
				// bLast10 makes the PlayTicTac chain start only once.
				this.bLast10 = true;
				CancelInvoke("PlayTicTac");
				Invoke("PlayTicTac", 0f);
			}
		}
	}
	
	void PlayTicTac()
	{
		if (RemainingTime < 0)
		{
			return;
		}
		float fVermelhao = 1f;
		// Pitch rises as time runs out: 10s left gives 1, 5s gives 1.5 and 0s gives 2.
		fVermelhao += (1f - (RemainingTime/10f));
		
		if (Global.bIsPaused == false && GameController.instance.bEndGame == false && GameController.instance.bConstructCubo == false && this.bStarted == true && this.bPause == false)
		{
			MJAudioManager.instance.PlaySoundFX("tictac", fVermelhao);
		}
		
		// Each tick schedules the next one at RemainingTime/10 seconds, never under 0.1: 8s left
		// gives 0.8s, 0.5s left gives 0.1s. The chain stops once RemainingTime is negative.
		float fNewRepeatRate = (RemainingTime/10f);
		
		if (fNewRepeatRate < 0.1f)
		{
			fNewRepeatRate = 0.1f;
		}
		
		Invoke("PlayTicTac", fNewRepeatRate);

		this.fntDisplay.scale = new Vector2(1.2f, 1.2f);
		HOTween.To(this.fntDisplay, 0.3f, new TweenParms().Prop("scale", new Vector2(0.95f, 0.95f)));
	}
	public void Resume()
	{
		if (!this.bStarted)
		{
			this.StartTimer();
		}
		if (this.bPause)
		{
			this.bPause = false;
		}
		this.CalcCountDown();
	}
	public void Pause()
	{
		this.bPause = true;
	}
	
	public void DefaultPlusTime()
	{
		this.fntPlusTime.scale = new Vector2(0.5f, 0.5f);
		this.fntPlusTime.transform.localPosition = new Vector3(100, 60, -27);
	}	
	public void AddTimeInSeconds(float pSeconds)
	{
		
		// Once time is out, bonus seconds are ignored.
		if (RemainingTime <= 0)
			return;
		
		HOTween.Kill(this.fntPlusTime.transform);
		HOTween.Kill(this.fntPlusTime);
			
		DefaultPlusTime();
		
		this.fntPlusTime.text = "+" + pSeconds.ToString() + " sec";
		MJAudioManager.instance.PlaySoundFX("plus_time_bonus");
		
		HOTween.To(this.fntPlusTime.transform, 1,new TweenParms().Prop("localPosition", new PlugVector3Y(100f)).Ease(EaseType.EaseOutElastic));
		
		HOTween.To(this.fntPlusTime.transform, 1,new TweenParms().Prop("localPosition", new PlugVector3X(310)).Delay(0.5f).OnComplete(this.DefaultPlusTime));

		// Adds to the game's total length, so the next Update raises RemainingTime.
		this.fActualGameTime += pSeconds;
	}

	void CalcCountDown()
	{
		// Time left is 125 - 3.4 = 121.6, which gives floor(121.6) % 60 = 1 second and
		// floor(121.6/60) = 2 minutes, shown as "02:01". Negative parts are clamped to 0.
		float fSeconds = Mathf.Floor(this.fActualGameTime - this.fTimePassSinceStart) % 60f;
		float fMinutes = Mathf.Floor((this.fActualGameTime - this.fTimePassSinceStart) / 60f);
		
		if (fSeconds < 0)
		{
			fSeconds = 0;
		}
		if (fMinutes < 0)
		{
			fMinutes = 0;
		}
        this.fntDisplay.text = fMinutes.ToString("00") + ":" + fSeconds.ToString("00");
	}
	
	void Update()
	{
		if (Global.bIsPaused)
		{
			return;
		}
		this.CalcCountDown();
		
		if (!this.bStarted)
		{
			return;
		}
		if (this.bPause)
		{
			return;
		}
		if (GameController.instance.bEndGame)
		{
			return;
		}
        
        this.fTimePassSinceStart += Time.deltaTime;
        this.RemainingTime = this.fActualGameTime - this.fTimePassSinceStart;
        
        // bReloadedScore limits the score reload to once per game, after Start resets it.
        if (RemainingTime < 15 && !bReloadedScore)
        {
            bReloadedScore = true;
            if (Global.bIsPlayingOnline)
            {
                Global.instance.ReloadScores();
            }
        }
        // The loss happens once less than a second remains, which is when the display first reads
        // 00:00.
        if (RemainingTime < 1)
		{
			GameController.instance.LooseByTime();
		}
	}
}
