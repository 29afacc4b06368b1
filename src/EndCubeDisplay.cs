/*
 * Shows an end-of-cube banner whose sound and phrase depend on how long the cube took. Awake
 * builds the phrase tiers, each with a starting time, and parks the sprites in their hidden start
 * poses. ShowDisplay picks a sound by threshold and asks GetTextOfSeconds for a random phrase from
 * the matching tier. It then enables the background rotation, tweens the fist, stars and label
 * into view, sets bOpen and schedules Hide two seconds later. Hide is guarded by the same flag: it
 * disables the rotation and tweens everything off screen, and the next ShowDisplay snaps the
 * pieces back to their start poses.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// One tier of phrases. time is the tier's inclusive lower bound, and its upper bound is the next
/// tier's time in arrAvaliablePhrases, so a tier only has meaning inside that ordered list.
/// </summary>
public class Phrases {
	public float		time;
	public List<string>	arrPhrases;
}

public class EndCubeDisplay : MonoBehaviour {

	public exSprite sprCubeComplete;
	public exSprite sprLeftStar;
	public exSprite sprRightStar;
	
	public exSpriteFont labelDisplay;
	
	/// <summary>
	/// Tiers kept in ascending time order. GetTextOfSeconds relies on this order, so any new tier
	/// must be placed to keep the times ascending.
	/// </summary>
	private List<Phrases>	arrAvaliablePhrases;
		
	/// <summary>
	/// Rebuilds the tier list from scratch on each call, with a fresh phrase list per tier. Every
	/// tier needs at least one phrase, because the lookup indexes a random element of whichever
	/// tier matches.
	/// </summary>
	private void CreateTexts() {
		arrAvaliablePhrases = new List<Phrases>();

		Phrases phrAdd;
		List<string> arrTexts;
		
		// < 5
		phrAdd = new Phrases();
		// The first tier starts at 0, so any non-negative time lands in some tier.
		phrAdd.time = 0;
		arrTexts = new List<string>();
		arrTexts.Add("SEND US A\nBUG REPORT");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);

		// >= 5
		phrAdd = new Phrases();
		phrAdd.time = 5;
		arrTexts = new List<string>();
		arrTexts.Add("YOU FOUND\nAN EXPLOIT");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 10
		phrAdd = new Phrases();
		phrAdd.time = 10;
		arrTexts = new List<string>();
		arrTexts.Add("HOW DID YOU\n DO THIS?");
		arrTexts.Add("CHEATER!");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 15
		phrAdd = new Phrases();
		phrAdd.time = 15;
		arrTexts = new List<string>();
		arrTexts.Add("F&*#%NG\nAWESOME");
		arrTexts.Add("KOREAN\nSKILLS");
		arrTexts.Add("TEACH ME,\nMASTER!");
		arrTexts.Add("SUPERSONIC");
		arrTexts.Add("UBER PLAYER!");
		arrTexts.Add("HIGHWAY STAR");
		arrTexts.Add("PRO PLAYER!");
		arrTexts.Add("1337");
		arrTexts.Add("FASTER THAN\nLIGHT");
		arrTexts.Add("NO CHANCE\nFOR ME!");
		arrTexts.Add("MASTER OF\nMONSTERS!");
		arrTexts.Add("WORTHY OF THE\nGUINESS BOOK");
		arrTexts.Add("GODLIKE!");
		arrTexts.Add("MONSTERS\nKILL!");
		arrTexts.Add("PWN1NG\nN00BZ");
		arrTexts.Add("CRAZY FAST!");
		arrTexts.Add("I CAN'T FOLLOW\nYOUR MOVES!");
		arrTexts.Add("CAN ANYBODY\nBEAT YOU?");
		arrTexts.Add("LEGEN... WAIT\nFOR IT... DARY!");
		arrTexts.Add("ACCOMPLISHING\nTHE IMPOSSIBLE");
		arrTexts.Add("SPEED KING");
		arrTexts.Add("LEARNING\nTO FLY");
		arrTexts.Add("DON'T\nREAD THIS");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 20
		phrAdd = new Phrases();
		phrAdd.time = 20;
		arrTexts = new List<string>();
		arrTexts.Add("AWESOME WORK");
		arrTexts.Add("FANTASTIC\nPERFORMANCE");
		arrTexts.Add("MASTERFULLY\nDONE");
		arrTexts.Add("FULL SPEED\nAHEAD");
		arrTexts.Add("HASTY, EH?");
		arrTexts.Add("CAN'T\nTOUCH THIS");
		arrTexts.Add("I GOT\nA FEVER!");
		arrTexts.Add("TAKE NO\nMONSTERS!");
		arrTexts.Add("ARE YOU\nRANKED 1ST?");
		arrTexts.Add("ACHIEVING\nPERFECTION");
		arrTexts.Add("IN THE ZONE");
		arrTexts.Add("HARDER,\nBETTER");
		arrTexts.Add("FASTER,\nSTRONGER");
		arrTexts.Add("DON'T STOP\nIT NOW");
		arrTexts.Add("WHAT A\nFEELING!");
		arrTexts.Add("SWIFTY!");
		arrTexts.Add("BODACIOUS!");
		arrTexts.Add("THAT WAS\nSCARY GOOD!");
		arrTexts.Add("EPIC PLAY");
		arrTexts.Add("DREAMING\nOF MONSTERS?");
		arrTexts.Add("CUBIC ENEMY");
		arrTexts.Add("YOU'RE ABOVE\nTHE SPEED LIMIT");
		arrTexts.Add("LIGHTNING FAST");
		arrTexts.Add("TALK ABOUT\n FAST");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 25
		phrAdd = new Phrases();
		phrAdd.time = 25;
		arrTexts = new List<string>();
		arrTexts.Add("ALMOST\nAWESOME");
		arrTexts.Add("PUSH THE\nTEMPO!");
		arrTexts.Add("BECOMING\nUNSTOPPABLE");
		arrTexts.Add("KEEP UP\nTHE PACE");
		arrTexts.Add("ME GUSTA");
		arrTexts.Add("TAKE IT UP\nA NOTCH");
		arrTexts.Add("PULVERIZER!");
		arrTexts.Add("CUBESOME!");
		arrTexts.Add("I LIKE\nBIG CUBES");
		arrTexts.Add("CUBESTEP");
		arrTexts.Add("RED HOT\nMONSTER CUBES");
		arrTexts.Add("READ THIS\nMESSAGE");
		arrTexts.Add("I DONT KNOW\nWHAT TO SAY");
		arrTexts.Add("(ERROR #37)...\nJUST KIDDING!");
		arrTexts.Add("ANOTHER CUBE\nBITES THE DUST");
		arrTexts.Add("WHAT SHOULD\nI SAY NEXT?");
		arrTexts.Add("REST IN PIECES\nLITTLE CUBE...");
		arrTexts.Add("NO DIAMONDS\nHERE");
		arrTexts.Add("3D IS GOOD");
		arrTexts.Add("GO FASTER\nYOU WILL");
		arrTexts.Add("FULL THROTTLE!");
		arrTexts.Add("CAN'T DO THIS\nWITH BIRDS");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 30
		phrAdd = new Phrases();
		phrAdd.time = 30;
		arrTexts = new List<string>();
		arrTexts.Add("FEEL THE CUBE,\nYOU MUST");
		arrTexts.Add("VERY GOOD");
		arrTexts.Add("YOU HAVE A\nFUTURE HERE");
		arrTexts.Add("FOCUS = WIN");
		arrTexts.Add("KINDA FAST");
		arrTexts.Add("ARE YOU\nFEELING IT?");
		arrTexts.Add("CUTE MONSTERS\nNICE SPRITES");
		arrTexts.Add("EAT THAT,\nMONSTERS!");
		arrTexts.Add("MO-MO-MO\nMONSTER FACE");
		arrTexts.Add("THEY'RE\nSCARED OF YOU!");
		arrTexts.Add("CUBE CRASHER");
		arrTexts.Add("WHAT CAN'T\nYOU DESTROY?");
		arrTexts.Add("JUST A LITTLE\nFASTER");
		arrTexts.Add("SWEET!");
		arrTexts.Add("THE LORD OF\nTHE CUBES");
		arrTexts.Add("FORGET ABOUT\nTHE JEWELS");
		arrTexts.Add("THE CUBE\nIS NO MORE");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 35
		phrAdd = new Phrases();
		phrAdd.time = 35;
		arrTexts = new List<string>();
		arrTexts.Add("I SEE\nDEAD CUBES");
		arrTexts.Add("NOT BAD");
		arrTexts.Add("DON'T YOU\nLIKE SPEED?");
		arrTexts.Add("GOT CUBE?");
		arrTexts.Add("YOU NEED\nMORE COWBELL");
		arrTexts.Add("YOU SURE\nGOT SKILLS");
		arrTexts.Add("CAN YOU FEEL\nTHE FORCE?");
		arrTexts.Add("Q*BING");
		arrTexts.Add("SCARYING\nMONSTERS");
		arrTexts.Add("FOCUS!");
		arrTexts.Add("EXPLOSIVE\nROUND!");
		arrTexts.Add("THIS AIN'T\nNO TETRIS");
		arrTexts.Add("CAN YOU MAKE\nANOTHER ONE?");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 40
		phrAdd = new Phrases();
		phrAdd.time = 40;
		arrTexts = new List<string>();
		arrTexts.Add("THE CUBE\nIS A LIE");
		arrTexts.Add("I'VE SEEN\nBETTER");
		arrTexts.Add("THERE IS\nNO CUBE");
		arrTexts.Add("TAP FASTER");
		arrTexts.Add("OKAY ONE");
		arrTexts.Add("BREAK IT\nDOWN");
		arrTexts.Add("PRETTY\nSMOOTH");
		arrTexts.Add("CUBIC\nPERFORMANCE");
		arrTexts.Add("SIX-SIDED\nMIND");
		arrTexts.Add("BEAT YOUR\nFRIENDS");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 45
		phrAdd = new Phrases();
		phrAdd.time = 45;
		arrTexts = new List<string>();
		arrTexts.Add("I SEE A\nPOTENTIAL");
		arrTexts.Add("YOU'RE\nGETTING IT");
		arrTexts.Add("PUSH JUST\nA BIT MORE");
		arrTexts.Add("NEVER\nGIVE UP");
		arrTexts.Add("DON'T STOP\nBELIEVING");
		arrTexts.Add("TRUST YOUR\nINSTINCTS");
		arrTexts.Add("YOU'RE UNDER\nTHE SPEED LIMIT");
		arrTexts.Add("YOU KNOW YOU\nCAN DO BETTER");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 50
		phrAdd = new Phrases();
		phrAdd.time = 50;
		arrTexts = new List<string>();
		arrTexts.Add("YOU CAN\nDO BETTER");
		arrTexts.Add("NO GOOD\nYET");
		arrTexts.Add("LESS THAN\nGOOD");
		arrTexts.Add("DON'T WASTE\nTIME");
		arrTexts.Add("MONSTERS\nINCOMING");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);
		
		// >= 55
		phrAdd = new Phrases();
		phrAdd.time = 55;
		arrTexts = new List<string>();
		arrTexts.Add("FASTER!");
		arrTexts.Add("LIGHT IT UP!");
		arrTexts.Add("TAKING\nTOO LONG!");
		arrTexts.Add("PLAN YOUR\nMOVES");
		arrTexts.Add("ARE YOU IN\nTHE RANK?");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);	
		
		// >= 60
		phrAdd = new Phrases();
		phrAdd.time = 60;
		arrTexts = new List<string>();
		arrTexts.Add("USE YOUR\nFINGERS");
		arrTexts.Add("YOU NEED\nMORE POINTS!");
		arrTexts.Add("DON'T STOP\nNOW!");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);	
		
		// >= 65
		phrAdd = new Phrases();
		phrAdd.time = 65;
		arrTexts = new List<string>();
		arrTexts.Add("PLEASE, GO\nFASTER!");
		arrTexts.Add("I'M GONNA SLEEP!");
		arrTexts.Add("ARE YOU\nAWAKE?");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);	
		
		// >= 70
		phrAdd = new Phrases();
		phrAdd.time = 70;
		arrTexts = new List<string>();
		arrTexts.Add("MY GRANNY\nIS FASTER");
		arrTexts.Add("PLEASE, USE\nYOUR FINGERS");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);	
		
		// >= 75
		phrAdd = new Phrases();
		phrAdd.time = 75;
		arrTexts = new List<string>();
		arrTexts.Add("GOOD JOB...\nNOT!");
		arrTexts.Add("IS IT YOUR\nFIRST TIME?");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);	
		
		// >= 80
		phrAdd = new Phrases();
		// The last tier has no upper bound, so every time from 80 up falls into it.
		phrAdd.time = 80;
		arrTexts = new List<string>();
		arrTexts.Add("I FEEL ASLEEP");
		arrTexts.Add("WAKE\nUP!");
		phrAdd.arrPhrases = arrTexts;
		arrAvaliablePhrases.Add(phrAdd);	
	}
	
	/// <summary>
	/// Builds the tiers before ShowDisplay can need them, then sets the hidden pose: fist scaled to
	/// zero, label at y 600 above view, and stars at x -360 and 360. ShowDisplay resets to these
	/// same values.
	/// </summary>
	void Awake() {
		CreateTexts();
		// hide fist
		sprCubeComplete.scale = new Vector2(0,0);
		labelDisplay.transform.localPosition = new Vector3(0, 600, 0);
		sprLeftStar.transform.localPosition = new Vector3(-360,-30,0);
		sprRightStar.transform.localPosition = new Vector3(360,-30,0);
		
	}
	
	/// <summary>
	/// Scans the tiers in order and returns a random phrase from the first one whose range [time,
	/// next time) holds fSeconds. When the scan reaches the last tier, it returns from that tier
	/// without a range test. Example: 12 fails 0–5 and 5–10, matches 10–15, and yields one of that
	/// tier's two phrases; 90 matches no bounded range and comes from the 80 tier.
	/// </summary>
	private string GetTextOfSeconds(float fSeconds) {
		
		for(int i=0; i<arrAvaliablePhrases.Count; i++) {
			// Only tiers that have a successor have an upper bound to test against.
			if( (i+1) < arrAvaliablePhrases.Count ) {
				if( fSeconds < arrAvaliablePhrases[i+1].time 
					&& fSeconds >= arrAvaliablePhrases[i].time ) {
					// Random.Range with int arguments excludes the maximum, so the index stays
					// within 0 to Count-1.
					return arrAvaliablePhrases[i].arrPhrases[ Random.Range(0, arrAvaliablePhrases[i].arrPhrases.Count) ];
				}	
				
			} else {
				return arrAvaliablePhrases[arrAvaliablePhrases.Count - 1].arrPhrases[ Random.Range(0, arrAvaliablePhrases[arrAvaliablePhrases.Count - 1].arrPhrases.Count) ];
			}
		}
		
		// Reached only when the tier list is empty.
		return null;
	}
	
	/// <summary>
	/// True from ShowDisplay until Hide runs. It stops a second ShowDisplay from restarting the
	/// tweens while the banner is up, and makes extra Hide calls do nothing.
	/// </summary>
	bool bOpen = false;
	public void ShowDisplay(float fCubeTime) {
		
		if( bOpen ) 
			return;
		
		// The sound thresholds are separate from the phrase tiers: 30 or less plays Good, above 30
		// up to 70 plays Medium, and above 70 plays Bad. For example, 30 gives Good, 45 gives
		// Medium and 71 gives Bad.
		if( fCubeTime <= 30 ) {
			MJAudioManager.instance.PlaySoundFX( "EndCube-Good" );
		} else if( fCubeTime > 30 && fCubeTime <= 70 ) {
			MJAudioManager.instance.PlaySoundFX( "EndCube-Medium" );
		} else {
			MJAudioManager.instance.PlaySoundFX( "EndCube-Bad" );
		}
		
		// Paired with DisableRotateBG in Hide, so the background rotates only while the banner is
		// open.
		GameController.instance.EnableRotateBG();
		
		// hide fist
		sprCubeComplete.scale = new Vector2(0,0);
		// Undoes the poses Hide leaves behind. Hide sends the fist to y 560 and the label to y
		// -750 and swaps the stars' sides, so without these resets the next show would animate
		// from those spots.
		sprCubeComplete.transform.localPosition = new Vector3(0,-30,0);
		
		labelDisplay.transform.localPosition = new Vector3(0, 600, 0);
		
		sprLeftStar.transform.localPosition = new Vector3(-360,-30,0);
		sprRightStar.transform.localPosition = new Vector3(360,-30,0);
			
		string strText = GetTextOfSeconds(fCubeTime);
		labelDisplay.text = strText;
		
		// fist
		HOTween.To(
			sprCubeComplete,
			0.5f,
			new TweenParms().Prop("scale", new Vector2(1,1))
				.Ease(EaseType.EaseOutElastic));
		
		// left star
		HOTween.To(
			sprLeftStar.transform,
			0.5f,
			new TweenParms().Prop("eulerAngles", new PlugVector3Z(360))		
				.Delay(0.3f)
				.Ease(EaseType.Linear)
				.Loops(10)
			);
		
		// Each star first gets a linear spin toward 360 on Z that lasts 0.5 s and repeats 10
		// times. After its 0.3 s delay that is about 5 s of spinning, which outlasts the 2 s
		// before Hide. This tween then slides the left star from x -360 inward to -250 with an
		// elastic overshoot.
		HOTween.To(
			sprLeftStar.transform,
			0.8f,
			new TweenParms().Prop("localPosition", new PlugVector3X(-250))		
				.Delay(0.3f)
				.Ease(EaseType.EaseOutElastic)
			);
		
		// right star
		HOTween.To(
			sprRightStar.transform,
			0.5f,
			new TweenParms().Prop("eulerAngles", new PlugVector3Z(360))	
				.Delay(0.3f)
				.Ease(EaseType.Linear)
				.Loops(10)
			);
		
		// The right star starts its slide 0.2 s after the left and mirrors it to x 250.
		HOTween.To(
			sprRightStar.transform,
			0.8f,
			new TweenParms().Prop("localPosition", new PlugVector3X(250))		
				.Delay(0.5f)
				.Ease(EaseType.EaseOutElastic)
			);
		
		// show display
		HOTween.To(
			labelDisplay.transform,
			1f,
			new TweenParms().Prop("localPosition", new PlugVector3Y(15))		
				.Ease(EaseType.EaseOutBounce)
				.Delay(0.6f)
			);
		
		// Set only after all entry tweens are queued. Hide checks this flag before doing anything.
		bOpen = true;
		
			
		// Invoke looks Hide up by its string name, so renaming Hide would stop the timer from
		// firing without a compile error.
		Invoke("Hide", 2f);
	}
	
	/// <summary>
	/// Hide is public and may run before the 2 s timer. The bOpen check then turns the timed call
	/// into a no-op.
	/// </summary>
	public void Hide() {
		
		if( !bOpen )
			return;
		
		GameController.instance.DisableRotateBG();
			
		// Cleared at once rather than when the exit tweens end, so ShowDisplay is accepted again
		// immediately.
		bOpen = false;
		
		// The exit tweens are staggered by 0.2 s. The fist rises to y 560, then the stars cross to
		// the opposite side (left to 360, right to -360), then the label drops to y -750.
		// Everything finishes about 1.1 s after Hide starts.
		HOTween.To(
			sprCubeComplete.transform,
			0.5f,
			new TweenParms().Prop("localPosition", new PlugVector3Y(560))		
				.Ease(EaseType.EaseInBack)
			);
		
		HOTween.To(
			sprLeftStar.transform,
			0.5f,
			new TweenParms().Prop("localPosition", new PlugVector3X(360))		
				.Ease(EaseType.EaseInBack)
				.Delay(0.2f)
			);
		
		HOTween.To(
			sprRightStar.transform,
			0.5f,
			new TweenParms().Prop("localPosition", new PlugVector3X(-360))		
				.Ease(EaseType.EaseInBack)
				.Delay(0.4f)
			);
		
		HOTween.To(
			labelDisplay.transform,
			0.5f,
			new TweenParms().Prop("localPosition", new PlugVector3Y(-750))		
				.Ease(EaseType.EaseInBack)
				.Delay(0.6f)
			);
		
	}
}
