/*
 * Runs one cube-matching game scene in Unity. It builds an N×N×N grid of pooled Cube objects, each
 * given a random type from a per-level subset, and animates the grid assembling under a holder
 * object that the player turns by dragging. Tapping a cube that has an exit side lifts it, and
 * tapping another cube drops it against the face that was hit. A recursive raycast flood fill then
 * gathers connected cubes of the same type: groups of three or more score, feed the powerup meter
 * and are removed. Types left with fewer than three cubes are cleared, and when no type can still
 * form a group, EndCube schedules teardown and a fresh grid. Most methods share the fields
 * declared at the end of the class, above all arrCubes, arrMatchedCubes, currentCube and the flags
 * bConstructCubo, bLock and bEndGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BravaRel.Factory;
using BravaRel.Utils;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

/// <summary>
/// Scene-level singleton that owns the grid, the input handling and the match scoring; most of its
/// fields are declared at the bottom of the class.
/// </summary>
public class GameController : MonoBehaviour {
    private static GameController _instance = null;
    /// <summary>
    /// Each read passes the backing field by reference to MJSingletonManager.FindSceneSingleton and
    /// then returns it.
    /// </summary>
    public static  GameController  instance 
    {
        get
        {
            MJSingletonManager.FindSceneSingleton<GameController>( ref _instance );
            return _instance;
        }
    }
    
    #region SystemMethods
    
    void OnApplicationQuit()
	{
		// Clears the static reference on quit so it does not keep pointing at this component.
		_instance = null;
	}

    void Awake()
    {
        // When validation fails, Awake stops here, so this copy sets up no pools, level or camera.
        if ( MJSingletonManager.OnAwakeValidate<GameController>( this, ref _instance, persist: false ) == false )
            return;
        _instance = this;

        // On 320-pixel-wide screens the drag rotation speed is doubled from its default of 0.2 to
        // 0.4 degrees per pixel.
        if (Screen.width == 320)
            fRotateSpeed = 0.4f;

        // Cube.Type.NONE is cast to an int and used to index arrColors, so the background starts
        // on that type's color.
        SetBackgroundColor(Cube.Type.NONE);
        // Rest position of the cube camera, which ShakeCamera tweens away from and back to.
        v3StartCamPosition = cubesCamera.transform.localPosition;
        // The rotating background starts at zero scale and stays invisible until EnableRotateBG
        // grows it.
        goRotateBG.transform.localScale = new Vector3(0,0,0);

        // Registers named object pools; CreateCube later takes its cubes from the "CubePrefab"
        // pool by that name.
        MJFactory.Alloc(prefabCube.gameObject, 80, false,  -1, "CubePrefab");
        MJFactory.Alloc(prefabSmoke.gameObject, 5, false, 5, "SmokePrefab");
        MJFactory.Alloc(prefabPointsDisplay.gameObject, 3, true, 3, "PointsDisplay");

        // Invisible probe cube. DropCube moves it into the target slot so GetExitSideOf can be
        // measured against it, and it is kept far from the grid when idle.
        goPrimitiveCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        goPrimitiveCube.name = "PrimitiveSpaceCube";
        goPrimitiveCube.renderer.enabled = false;
        goPrimitiveCube.transform.parent = null;
        goPrimitiveCube.transform.position  = new Vector3(5000,0,0);

        // LoadLevel must run first because AjustSpaces reads the iTotalCubes value that LoadLevel
        // sets.
        LoadLevel();
        AjustSpaces();

        // Only mainCamera is registered with MJInput.
        MJInput.SetActiveCameras(new Camera[] {mainCamera});
	}

    /// <summary>
    /// Ends the run when time runs out. Setting bEndGame makes Update, HoldCube, DropCube and
    /// CubeDroped return early, every cube gets a rigidbody through Explode, and the score scene
    /// loads one second later.
    /// </summary>
    public void LooseByTime()
    {
        MJFlurry.EndTimedEvent("Gameplay");
        GameStats.instance.EndGame();
        MJAudioManager.instance.PlaySoundFX("gameover");
        bEndGame = true;
        Explode();

        // Invoke finds the method by its name string, so renaming CallScoreScreen would leave this
        // call without a target.
        Invoke("CallScoreScreen", 1);
    }

    private void Explode()
    {
        foreach (Cube cube in arrCubes)
	    {
            cube.AddRigidBody();
	    }
    }

    private void CallScoreScreen()
    {
        // Picks the score scene whose name matches the current resolution; any other resolution
        // gets the default "SceneScore".
        if (Global.currentRes == Global.Resolutions._480x800)
            ScenesController.instance.LoadScene("SceneScore480x800");
        else if (Global.currentRes == Global.Resolutions._480x854)
            ScenesController.instance.LoadScene("SceneScore480x854");
        else
            ScenesController.instance.LoadScene("SceneScore");
    }
    #endregion
    
    #region Spaces
    private void PlayCubeExitSound()
    {
        MJAudioManager.instance.PlaySoundFX("match_1");
    }

    #region Divisions
    /// <summary>
    /// Closes out the current grid. It reports how long the grid took, clears the combo history,
    /// removes the remaining cubes one after another, adds bonus time and schedules holder teardown
    /// and a new grid.
    /// </summary>
    public void EndCube()
    {
        float fFinalTimeToComplete = 0;
        // Both timers are reset to zero inside this branch, so the branch runs on every call. The
        // reported time runs from the first hold of this grid: a first hold at 12.5 s and an end
        // at 40 s give 27.5 s.
        if (fEndCubeTime == 0f)
        {
            fEndCubeTime = Time.time;
            fFinalTimeToComplete = fEndCubeTime - fStartCubeTime;
            fStartCubeTime = 0f;
            fEndCubeTime = 0f;
        }
        GameStats.instance.EndCube(fFinalTimeToComplete);

        // In the missing-piece mode the chain count and move history carry over into the next
        // grid.
        if (!GameData.instance.bStartMissingOnePiece)
        {
            iChainCount = 0;
            arrMovesMath.Clear();
            PointsController.instance.UpdateCombo();

        }
        float dalayTime = 0;
        // Removals are spread over about one second. With 10 cubes the step is 0.1 s and the last
        // removal starts at 0.9 s. With an empty list the float division gives infinity, but the
        // loop body never runs.
        float delayCooldown = 1.0f / arrCubes.Count;
        foreach (Cube cube in arrCubes)
        {
            cube.RemoveAtSeconds(dalayTime);
            dalayTime += delayCooldown;
        }

        // The list is emptied at once, so later checks see no cubes while the removal animations
        // are still playing.
        arrCubes.Clear();
        TimeController.instance.AddTimeInSeconds(GameData.instance.iTimeBetweenCubes);
        goEndCubeDisplay.ShowDisplay(fFinalTimeToComplete);
        // The holder is destroyed at 2.1 s, after the staggered removals, and the next grid is
        // built at 3.2 s. Setting bConstructCubo keeps Update idle until SetCubeReady runs.
        Invoke("DestroyCubeHolder", 2.1f);
        Invoke("CreateGame", 3.2f);
        bConstructCubo = true;
    }

    #endregion

    #region Camera
    /// <summary>
    /// Moves the cube camera up by pAmout, then down by the same amount, then back to rest.
    /// </summary>
    private void ShakeCamera(float pAmout, float pTime)
    {
        Vector3 pot1 = v3StartCamPosition;
        pot1.y += pAmout;
        Vector3 pot2 = v3StartCamPosition;
        pot2.y -= pAmout;
        // Stops any shake still running on the camera so two shakes never fight over its position.
        HOTween.Kill(cubesCamera.transform);
        // Up, down and back twice, so the shake lasts six times pTime and ends where it began.
        Sequence seq = new Sequence(new SequenceParms().Loops(2));
        seq.Append(HOTween.To(cubesCamera.transform, pTime, new TweenParms().Prop("localPosition", pot1)));
        seq.Append(HOTween.To(cubesCamera.transform, pTime, new TweenParms().Prop("localPosition", pot2)));
        seq.Append(HOTween.To(cubesCamera.transform, pTime, new TweenParms().Prop("localPosition", v3StartCamPosition)));
        seq.Play();
    }

    #endregion

    #region CreateCubes
    /// <summary>
    /// Picks a fresh set of types and builds the grid. AjustSpaces is not run again, so the spacing
    /// values from Awake are reused; LoadLevel always sets iTotalCubes from the same Global value.
    /// </summary>
    private void CreateGame()
    {
        MJFlurry.LogEvent("Gameplay - Cube", true);
        LoadLevel();
        CreateCube();
        GameStats.instance.NewCube();
    }

    private void DestroyOneCube()
    {
        // Builds a name in the "x_y_z" form used by CreateCube. x and y are random in [0,
        // iTotalCubes) because the integer Random.Range leaves out its maximum, and z is fixed at
        // 0. With 4 cubes per edge this could give "2_3_0".
        string cubeName = UnityEngine.Random.Range(0, iTotalCubes).ToString() + "_" + UnityEngine.Random.Range(0, iTotalCubes).ToString() + "_" + 0;
        Cube cube2delete = GameObject.Find(cubeName).GetComponent<Cube>();
        // The cube leaves arrCubes before it is destroyed, so match and possibility checks no
        // longer count it.
        arrCubes.Remove(cube2delete);
        cube2delete.SelfDestroy();
        cube2delete.RemoveMe();
    }

    /// <summary>
    /// Both music tracks start together and the combo track is muted, so UsePowerup and
    /// DisablePowerup only need to crossfade their volumes.
    /// </summary>
    void Start()
	{
        MJFlurry.LogEvent("Gameplay", true);
        MJAudioManager.instance.PlayBackgroundMusic("MonsterCube_Disc2_SideA");
        MJAudioManager.instance.PlayBackgroundMusic("MonsterCube_Disc2_SideA_COMBO");
        MJAudioManager.instance.SetVolumeToSound("MonsterCube_Disc2_SideA_COMBO", 0);
        ScenesController.instance.OnSceneLoadedTransitionComplete += HandleScenesControllerinstanceOnSceneLoadedTransitionComplete;
        GameStats.instance.NewGame();
	}

    /// <summary>
    /// Acts only on the gameplay scene transition. It unsubscribes at once so the first grid is
    /// scheduled a single time, 0.3 s after the transition.
    /// </summary>
    void HandleScenesControllerinstanceOnSceneLoadedTransitionComplete(string pScene)
    {
        if (pScene == "SceneGameplay")
        {
            Invoke("CreateGame", 0.3f);
            Missions.StartBufferAllCurrentMissions();
            ScenesController.instance.OnSceneLoadedTransitionComplete -= HandleScenesControllerinstanceOnSceneLoadedTransitionComplete;
            GameStats.instance.iGamesPlayed_LT++;
            GameStats.instance.OpenDoor();
        }
    }
    /// <summary>
    /// Draws Global.TOTAL_COLORS_PER_LEVEL distinct types, without replacement, from a copy of
    /// Global.arrCubeTypes. With six types and four colors it yields four different types. It needs
    /// TOTAL_COLORS_PER_LEVEL to be no larger than the number of entries in Global.arrCubeTypes.
    /// </summary>
    private void LoadLevel()
    {
        iTotalCubes = Global.TOTAL_CUBES_PER_LEVEL;
        arrAvaliableCubeTypes.Clear();
        List<Cube.Type> temp = new List<Cube.Type>();
        foreach (Cube.Type type in Global.arrCubeTypes)
        {
            temp.Add(type);
        }
        for (int i = 0; i < Global.TOTAL_COLORS_PER_LEVEL; i++)
        {
            Cube.Type type = temp[UnityEngine.Random.Range(0, temp.Count)];
            arrAvaliableCubeTypes.Add(type);
            // Taking the chosen type out of the copy stops it from being drawn twice.
            temp.Remove(type);
        }
    }

    private void Unlock()
    {
        // Target of the Invoke in LockAndAndUnlockAfterSeconds.
        bLock = false;
    }

    /// <summary>
    /// Sets the pivot point and compensation offset for each supported edge length. With fSpace at
    /// 0 the pivot is the grid midpoint: for 4 cubes sitting at 0..3 it is 1.5 on each axis. Any
    /// other size leaves both values unchanged.
    /// </summary>
    private void AjustSpaces()
    {
        if (iTotalCubes == 3)
        {
            v3CubeHolderCenter = new Vector3(1 + fSpace, 1 + fSpace, 1 + fSpace);
            v3Compensation = new Vector3(0, 0.05f, -4.18f);
        }
        else if (iTotalCubes == 4)
        {
            v3CubeHolderCenter = new Vector3(1.5f + fSpace + fSpace / 2, 1.5f + fSpace + fSpace / 2, 1.5f + fSpace + fSpace / 2);
            v3Compensation = new Vector3(0, 0.07f, -1f);
        }
        else if (iTotalCubes == 5)
        {
            v3CubeHolderCenter = new Vector3(2 + fSpace + fSpace / 2, 2 + fSpace + fSpace / 2, 2 + fSpace + fSpace / 2);
            v3Compensation = new Vector3(0, 0.09f, -0.26f);
        }
        else if (iTotalCubes == 6)
        {
            v3CubeHolderCenter = new Vector3(2.5f + fSpace + fSpace / 2, 2.5f + fSpace + fSpace / 2, 2.5f + fSpace + fSpace / 2);
            v3Compensation = new Vector3(0, 0.08f, 1.6f);
        }
        else if (iTotalCubes == 7)
        {
            v3CubeHolderCenter = new Vector3(3 + fSpace + fSpace / 2, 3 + fSpace + fSpace / 2, 3 + fSpace + fSpace / 2);
            v3Compensation = new Vector3(0, 0.14f, 3.6f);
        }
    }
    /// <summary>
    /// Keeps drawing random cubes until one reports an exit side. Each draw is independent, so at
    /// least one cube in arrCubes must have an exit side.
    /// </summary>
    public Cube GetRandomCubeWithExitSide()
    {
        Cube cube = GetRandomCube();
        if (!cube.HasExitSide())
        {
            return GetRandomCubeWithExitSide();
        }
        else
        {
            return cube;
        }
    }

    public Cube GetRandomCube()
    {
        // The integer Random.Range leaves out its upper bound, so any index of a non-empty
        // arrCubes can come back.
        return arrCubes[UnityEngine.Random.Range(0, arrCubes.Count)];
    }

    /// <summary>
    /// Draws again until the cube's type differs from pCubeType, so arrCubes must hold at least one
    /// cube of another type.
    /// </summary>
    public Cube GetRandomCubeMinus(Cube.Type pCubeType)
    {
        Cube cube = GetRandomCube();
        if (cube.GetCubeType() != pCubeType)
            return cube;
        else
            return GetRandomCubeMinus(pCubeType);
    }

    public Cube.Type GetRandomType()
    {
        return arrAvaliableCubeTypes[UnityEngine.Random.Range(0, arrAvaliableCubeTypes.Count)];
    }

    /// <summary>
    /// Takes pMinus out of the list, draws from what is left, then adds it back at the end of the
    /// list. Remove drops only the first match, and after each call the list order, and so every
    /// index into it, may have changed. At least two types are needed.
    /// </summary>
    public Cube.Type GetRandomTypeMinus(Cube.Type pMinus)
    {
        arrAvaliableCubeTypes.Remove(pMinus);
        Cube.Type type = arrAvaliableCubeTypes[UnityEngine.Random.Range(0, arrAvaliableCubeTypes.Count)];
        arrAvaliableCubeTypes.Add(pMinus);
        return type;
    }
    #endregion CreateCubes

    #region MultiplyPoints
    /// <summary>
    /// Three 0.3 s steps, about 0.9 s in all: the fever label pops to full scale, stretches to
    /// width 365, then shrinks away. UsePowerup resets its scale and width first, so every run
    /// starts from the same state.
    /// </summary>
    private void DisplayFever()
    {
        Sequence seq = new Sequence(new SequenceParms());
        seq.Append(HOTween.To(sprDisplayFever, 0.3f, new TweenParms().Prop("scale", new Vector2(1, 1)).Ease(EaseType.EaseOutBack)));
        seq.Append(HOTween.To(sprDisplayFever, 0.3f, new TweenParms().Prop("width", new PlugInt(365)).Ease(EaseType.EaseOutElastic)));
        seq.Append(HOTween.To(sprDisplayFever, 0.3f, new TweenParms().Prop("scale", new Vector2(0, 0)).Ease(EaseType.EaseInCirc)));
        seq.Play();
    }

    /// <summary>
    /// Grows the background over 0.5 s and turns it 90 degrees per second for the whole fever. A
    /// fever time of 8 gives 720 degrees over 8 seconds.
    /// </summary>
    public void EnableRotateBG()
    {
        // Stops any shrink tween still running so it cannot undo the grow.
        HOTween.Kill(goRotateBG.transform);
        HOTween.To(goRotateBG.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)));
        HOTween.To(goRotateBG.transform, GameData.instance.iFeverTime, new TweenParms().Prop("eulerAngles", new Vector3(0, 0, 90 * GameData.instance.iFeverTime)));
    }
    /// <summary>
    /// Does nothing while fever is active. DisablePowerup clears bMultiplyPowerup before it calls
    /// this method, so the shrink does run there.
    /// </summary>
    public void DisableRotateBG()
    {
        if (bMultiplyPowerup)
            return;
        HOTween.Kill(goRotateBG.transform);
        HOTween.To(goRotateBG.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
    }
    public void EnableFeverBG()
    {
    }
    public void DisableFeverBG()
    {
    }
    public void EnableHighlightFeverBar()
    {
        // SetActiveRecursively also switches every child of the highlight on or off.
        goHighlight.SetActiveRecursively(true);
    }
    public void DisableHighlightFeverBar()
    {
        goHighlight.SetActiveRecursively(false);
    }

    /// <summary>
    /// Starts fever once: later calls do nothing until DisablePowerup runs. Update counts how long
    /// it lasts in fFeverTimeElapsed.
    /// </summary>
    public void UsePowerup()
    {
        if (!bMultiplyPowerup)
        {
            // Fades the music to the combo track over 0.5 s.
            MJAudioManager.instance.FadeSwapAudiosVolume("MonsterCube_Disc2_SideA", "MonsterCube_Disc2_SideA_COMBO", 0.5f);
            MJAudioManager.instance.PlaySoundFX("PowerupActivated");
            bMultiplyPowerup = true;
            sprDisplayFever.scale = new Vector2(0, 0);
            sprDisplayFever.width = 85f;
            DisplayFever();
            EnableFeverBG();
            EnableRotateBG();
            EnableHighlightFeverBar();
            GameStats.instance.UseFever();
        }
    }
    /// <summary>
    /// Mirror of UsePowerup. The flag is cleared before DisableRotateBG so that method's guard lets
    /// the shrink through.
    /// </summary>
    public void DisablePowerup()
    {
        if (bMultiplyPowerup)
        {
            MJAudioManager.instance.FadeSwapAudiosVolume("MonsterCube_Disc2_SideA_COMBO", "MonsterCube_Disc2_SideA", 0.5f);
            MJAudioManager.instance.PlaySoundFX("PowerupOver");
            bMultiplyPowerup = false;
            DisableFeverBG();
            DisableRotateBG();
            DisableHighlightFeverBar();
        }
    }
    #endregion
    private void CreateCube()
    {
        // While this flag is set, CheckNeighborhoods only gathers same-type neighbours. It does
        // not add the cube it starts from, and it neither scores nor clears.
        bConstructCubo = true;
        // Cubes are placed in y, z, x order, so each new cube can only find cubes placed before it
        // as neighbours.
        for (int y = 0; y < iTotalCubes; y++)
        {
            for (int z = 0; z < iTotalCubes; z++)
            {
                for (int x = 0; x < iTotalCubes; x++)
                {
                    // create
                    // set the cube position
                    // put random colors in them
                    // verify if will match something

                    Cube cube = MJFactory.Get("CubePrefab").GetComponent<Cube>();

                    cube.gameObject.renderer.enabled = true;
                    Vector3 cubePos = Vector3.zero;

                    // Grid step is 1 + fSpace. With fSpace at 0 the cube at x = 2 sits at 2.
                    cubePos.x = x + (fSpace * x);
                    cubePos.y = y + (fSpace * y);
                    cubePos.z = z + (fSpace * z);

                    cube.transform.position = cubePos;
                    cube.transform.rotation = Quaternion.identity;
                    // The "x_y_z" name is what DestroyOneCube later looks up.
                    cube.name = x + "_" + y + "_" + z;
                    cube.v3StartPosition = cubePos;
                    int rand = UnityEngine.Random.Range(0, arrAvaliableCubeTypes.Count);
                    cube.SetType(arrAvaliableCubeTypes[rand]);

                    // More than one gathered neighbour means this type would join a connected
                    // group of three or more at once. The type is drawn again until the new cube
                    // joins at most one other.
                    CheckNeighborhoods(cube);
                    while (arrMatchedCubes.Count > 1)
                    {
                        Cube.Type cubeType = GetRandomTypeMinus(arrAvaliableCubeTypes[rand]);
                        cube.SetType(cubeType);
                        arrMatchedCubes.Clear();
                        CheckNeighborhoods(cube);
                    }

                    arrCubes.Add(cube);
                }
            }
        }
        // Puts the new cubes under the holder before the assembly animation starts.
        CheckCubeHolder();
        StartAnimationOfCubeCreation();
    }

    /// <summary>
    /// Each cube starts at its parent's local origin and bounces to its slot in 0.4 s, with start
    /// times spread so the last one lands just as the 2 s holder spin ends. With 64 cubes the step
    /// is (2.0 − 0.4) / 64 = 0.025 s, the last cube starts at 1.575 s and lands at 1.975 s.
    /// </summary>
    private void StartAnimationOfCubeCreation()
    {
        MJAudioManager.instance.PlaySoundFX("mount_f");
        float delayTime = 0;
        fCubeCreationTimeBetweenMonsters = (fCubeCreationAnimationTotal - (fCubeCreationTimeByMonster)) / arrCubes.Count;
        Vector3 v3Start = new Vector3(0, 0, 0);
        foreach (Cube cube in arrCubes)
        {
            // The stored start position is replaced with the local position under the holder,
            // because that is where the tween has to end.
            cube.v3StartPosition = cube.transform.localPosition;
            cube.transform.localPosition = v3Start;
            cube.ChangeTo(Cube.Status.SAD);
            // Each cube returns to its static state at a random moment between 2.1 and 3.0 s, so
            // they do not all change together.
            cube.BackToStaticAfter(fCubeCreationAnimationTotal + UnityEngine.Random.Range(0.1f, 1f));
            HOTween.To(cube.gameObject.transform, fCubeCreationTimeByMonster, new TweenParms().Prop("localPosition", cube.v3StartPosition).Ease(EaseType.EaseOutBounce).Delay(delayTime));
            delayTime += fCubeCreationTimeBetweenMonsters;
        }
        
        // The integer overload returns whole degrees in [-800, 800). The tutorial uses 0 so the
        // grid faces the player the same way every time.
        float randY = UnityEngine.Random.Range(-800, 800);
        float randZ = UnityEngine.Random.Range(-800, 800);

        if (GameData.instance.bShowTutorial)
        {
            randY = 0;
            randZ = 0;
        }

        HOTween.To(goCubesHolder.transform, fCubeCreationAnimationTotal, new TweenParms().Prop("eulerAngles", new Vector3(goCubesHolder.transform.rotation.x, randY, randZ))
                .Ease(EaseType.EaseOutCirc).OnComplete(EndCubeConstruct));
    }

    /// <summary>
    /// Runs when the holder spin ends. The holder's rotation has changed, so CheckCubeHolder
    /// rebuilds it before input is allowed.
    /// </summary>
    private void EndCubeConstruct()
    {
        CheckCubeHolder();
        SetCubeReady();
    }

    private void SetCubeReady()
    {
        // From here on Update takes input and CheckNeighborhoods scores matches.
        bConstructCubo = false;
        if (GameData.instance.bStartMissingOnePiece)
        {
            DestroyOneCube();
        }
        if (GameData.instance.bShowTutorial)
        {
            TutorialController.instance.ShowActualStep();
            LockAndAndUnlockAfterSeconds(0.6f);
        }
    }

    /// <summary>
    /// Groups the remaining cubes by type. A type with fewer than three cubes can never form a
    /// group, so its cubes are removed 0.2 s apart. When no type has three or more left, the grid
    /// is finished.
    /// </summary>
    private void CheckPossibleMatchs()
    {
        arrCubesPerType.Clear();

        int numberOfTypesOnCube = 0;
        // Holds each distinct type once in the order first seen, so at most seven distinct types
        // can be on the grid.
        Cube.Type[] typesOnCube = new Cube.Type[7]; // Maximo de tipos

        foreach (Cube cube in arrCubes)
        {
            Cube.Type type = cube.GetCubeType();
            if (arrCubesPerType.ContainsKey(type))
            {
                arrCubesPerType[type].Add(cube);
            }
            else
            {
                arrCubesPerType[type] = new List<Cube>();
                arrCubesPerType[type].Add(cube);
                typesOnCube[numberOfTypesOnCube] = type;
                numberOfTypesOnCube++;
            }
        }

        int possibilitiesLeft = 0;
        for (int i = 0; i < numberOfTypesOnCube; i++)
        {
            if (arrCubesPerType[typesOnCube[i]].Count >= 3)
            {
                possibilitiesLeft++;
            }
            else
            {
                // Example: types A with 5 cubes and B with 2. B's two cubes start removal at 0 and
                // 0.2 s, A counts as one possibility, and play goes on.
                float delayTime = 0;
                foreach (Cube cube in arrCubesPerType[typesOnCube[i]])
                {
                    cube.RemoveAtSeconds(delayTime);
                    arrCubes.Remove(cube);
                    delayTime += 0.2f;
                }
            }
        }

        bool deadCube = true;
        if (possibilitiesLeft >= 1)
            deadCube = false;

        if (deadCube)
            DontHaveMoreMatchs();
    }

    /// <summary>
    /// Pauses the clock so no time is lost during the 3.2 s changeover that EndCube schedules.
    /// </summary>
    private void DontHaveMoreMatchs()
    {
        TimeController.instance.Pause();
        MJFlurry.EndTimedEvent("Gameplay - Cube");
        EndCube();
    }
    #endregion
    
    #region RotateCubes

    /// <summary>
    /// Degrees per pixel of drag. At 0.2, a 100-pixel horizontal drag turns the holder −20 degrees
    /// around y.
    /// </summary>
    float fRotateSpeed = 0.2f;
    #region Rotates
    /// <summary>
    /// Per-frame Euler step that the drag code reuses; it is not the starting rotation.
    /// </summary>
    Vector3 v3StartRotation = Vector3.zero;
    /// <summary>
    /// Holder rotation recorded after the last rebuild. CheckCubeHolder compares against it to tell
    /// whether a drag turned the grid.
    /// </summary>
    Vector3 v3LastCubeKnowRotation = Vector3.zero;

    private void RotateCubeDisplay()
    {
        // Called once per frame, so the spin rate follows the frame rate.
        goDisplayCubeHolded.transform.RotateAround(Vector3.up, 0.01f);
    }

    private void SetCubeHoldedDisplay(Cube pCube)
    {
        SetBackgroundColor(pCube.GetCubeType());
    }

    public void SetBackgroundColor(Cube.Type pCubeType)
    {
        // The type is cast to an int to index arrColors, so every Cube.Type value must lie between
        // 0 and 7.
        HOTween.To(sprBackground, 0.3f, new TweenParms().Prop("color", arrColors[(int)pCubeType]));
    }

    private void ReleaseDisplayOfCubeHolded()
    {
        // Returns to arrColors[0], the color shown when no cube is held.
        HOTween.To(sprBackground, 0.3f, new TweenParms().Prop("color", arrColors[0]));
    }

    // CUBE HOLD
    private void HoldCube(Cube pCube)
    {
        // Ignores the tap during end of game, during a drag and on dead cubes. A cube with no exit
        // side only plays the locked sound.
        if (bEndGame)
            return;

        if (bRotating)
            return;
        if (pCube.IsDead())
            return;
        if (!pCube.HasExitSide())
        {
            MJAudioManager.instance.PlaySoundFX("piece-locked");
            return;
        }

        GameStats.instance.HoldCube(pCube);
        pCube.ChangeTo(Cube.Status.SAD);

        if (GameData.instance.bShowTutorial)
        {
            if (TutorialController.instance.iActualStep == 1)
            {
                LockAndAndUnlockAfterSeconds(0.6f);
                TutorialController.instance.NextStep();
            }
        }

        // The held cube moves under the controller so it stops turning with the holder. Its
        // collider is off so drop raycasts pass through it to the cubes behind.
        currentCube = pCube;
        currentCube.collider.enabled = false;
        currentCube.transform.parent = this.transform;
        MJAudioManager.instance.PlaySoundFX("moves_1");
        SetCubeHoldedDisplay(pCube);

        // In the tutorial the clock keeps its current state; otherwise the first hold starts it.
        if (!GameData.instance.bShowTutorial)
            TimeController.instance.Resume();

        // Measure completetion of cube
        if (fStartCubeTime == 0)
            fStartCubeTime = Time.time;

        // The cube flies out 4.5 units along its exit side and then to (0, −5, 0) in the
        // controller's space, facing along the path.
        Vector3 pointSize = pCube.GetExitSide() * 4.5f;
        // animação do cubo para a mesa
        HOTween.To(pCube.transform, 0.4f, new TweenParms().Prop("localPosition", new PlugVector3Path(new Vector3[] { pointSize, new Vector3( 0,-5,0) }).OrientToPath()));
    }

    private void HideCubeActual(TweenEvent pEvent)
    {
        // The tween's first parameter must be a GameObject; its tweens are stopped and its
        // renderer hidden.
        GameObject cube = pEvent.parms[0] as GameObject;
        HOTween.Kill(cube.transform);
        cube.renderer.enabled = false;
    }

    private void ShowCubeActual(Cube pCube)
    {
        // Stops the hold path tween so it does not overwrite the position DropCube is about to
        // set.
        HOTween.Kill(pCube.gameObject.transform);
        pCube.gameObject.renderer.enabled = true;
    }

    // CUBE DROP
    private void DropCube(RaycastHit pHit, Cube pCubeHolded)
    {
        if (bEndGame)
            return;

        // Tapping the held cube itself or a dead cube is ignored, and the cube stays held.
        Cube cube = pHit.transform.gameObject.GetComponent<Cube>();
        if (cube == pCubeHolded)
            return;
        if (cube.IsDead())
            return;
        GameStats.instance.DropCube(pCubeHolded);
        currentCube = null;
        ReleaseDisplayOfCubeHolded();
        MJAudioManager.instance.PlaySoundFX("moves_2");
        Vector3 hitPosition = pHit.point;
        // For a point on a cube's surface, the local axis with the largest absolute value shows
        // which face was hit. A local hit of (0.5, 0.1, −0.3) picks +right.
        Vector3 localHitPosition  = pHit.transform.InverseTransformPoint(hitPosition);
        List<Vector3> v3Points = new List<Vector3>();
        List<float> fFloats = new List<float>();
        if (localHitPosition.x < 0)
        {
            float fValue = Mathf.Abs(localHitPosition.x);
            v3Points.Add( -cube.transform.right);
            fFloats.Add(fValue);
        }
        else
        {
            v3Points.Add(cube.transform.right);
            fFloats.Add(localHitPosition.x);
        }

        if (localHitPosition.y < 0)
        {
            float fValue = Mathf.Abs(localHitPosition.y);
            v3Points.Add(-cube.transform.up);
            fFloats.Add(fValue);
        }
        else
        {
            v3Points.Add(cube.transform.up);
            fFloats.Add(localHitPosition.y);
        }

        if (localHitPosition.z < 0)
        {
            float fValue = Mathf.Abs(localHitPosition.z);
            v3Points.Add(-cube.transform.forward);
            fFloats.Add(fValue);
        }
        else
        {
            v3Points.Add(cube.transform.forward);
            fFloats.Add(localHitPosition.z);
        }


        float fMostCloser = 0f;
        Vector3 v3MostCloser = Vector3.zero;

        for (int i = 0; i < fFloats.Count; i++)
        {
            // Only a strictly larger value wins, so when all three are 0 the direction stays zero.
            if (fFloats[i] > fMostCloser)
            {
                fMostCloser = fFloats[i];
                v3MostCloser = v3Points[i];
            }
        }


        Vector3 v3VectorFinal = cube.transform.localPosition;
        // Adds the chosen face direction to the hit cube's local position, giving the slot next to
        // that face.
        v3VectorFinal = new Vector3(v3VectorFinal.x + v3MostCloser.x, v3VectorFinal.y + v3MostCloser.y, v3VectorFinal.z + v3MostCloser.z);

        // The probe takes the hit cube's parent, rotation and target slot so GetExitSideOf is
        // measured where the dropped cube will sit.
        goPrimitiveCube.transform.parent = cube.transform.parent;
        goPrimitiveCube.transform.localRotation = cube.transform.localRotation;
        goPrimitiveCube.transform.localPosition = v3VectorFinal;

        Vector3 v3VectorOfHitedCube = cube.GetExitSideOf(goPrimitiveCube);
        // The held cube starts ten times that vector beyond the slot and slides into it over 0.2
        // s.
        v3VectorOfHitedCube = new Vector3(v3VectorOfHitedCube.x * 10, v3VectorOfHitedCube.y * 10, v3VectorOfHitedCube.z * 10);

        Vector3 v3FinalHolded = v3VectorFinal;
        v3FinalHolded = new Vector3(v3VectorFinal.x + v3VectorOfHitedCube.x, v3VectorFinal.y + v3VectorOfHitedCube.y, v3VectorFinal.z + v3VectorOfHitedCube.z);


        pCubeHolded.transform.parent = cube.transform.parent;
        pCubeHolded.transform.localRotation = cube.transform.localRotation;
        pCubeHolded.transform.localPosition = v3FinalHolded;

        ShowCubeActual(pCubeHolded);
        HOTween.To(pCubeHolded.transform, 0.2f, new TweenParms().Prop("localPosition", v3VectorFinal).Ease(EaseType.EaseOutExpo).OnComplete(CubeDroped, new object[] { pCubeHolded }));
        
        // bLock stays set until CubeDroped runs, so CheckCubeHolder cannot rebuild the holder
        // while the cube is sliding in.
        bLock = true;

        goPrimitiveCube.transform.parent = null;
        // Sends the probe away from the grid and off its parent so it cannot be hit by raycasts.
        goPrimitiveCube.transform.localPosition = new Vector3(-5000, 0, 0);
    }

    private void CubeDroped(TweenEvent tParam)
    {
        // Unpacks the Cube passed as the OnComplete parameter in DropCube.
        if (tParam.parms != null)
        {
            Cube cube = tParam.parms[0] as Cube;
            CubeDroped(cube);
        }
    }

    private void CubeDroped(Cube pCube)
    {
        if (bEndGame)
            return;

        pCube.ChangeTo(Cube.Status.STATIC);
        // Keeps the last dropped cube's transform public for other code to read.
        transLastDropedCube = pCube.transform;
        // Runs the match check once the cube is in its slot; the collider is switched back on
        // afterwards.
        CheckNeighborhoods(pCube);
        pCube.collider.enabled = true;
        bLock = false;

        if (GameData.instance.bShowTutorial)
        {
            if (TutorialController.instance.iActualStep == 2)
            {
                TutorialController.instance.NextStep();
                LockAndAndUnlockAfterSeconds(0.6f);
            }
        }
    }
    #endregion
    #endregion

    #region CubeMatchs
    /// <summary>
    /// Shared result list, filled across the recursion here and also read by CreateCube.
    /// </summary>
    private List<Cube> arrMatchedCubes = new List<Cube>();
    /// <summary>
    /// Counts the CheckNeighborhoods calls still running; only the outermost one brings it back to
    /// zero.
    /// </summary>
    private List<Cube> arrTryCubes = new List<Cube>();
    public List<Cube.Type> arrAvaliableCubeTypes = new List<Cube.Type>();
    /// <summary>
    /// Flood fill from pCube. It casts six rays of length 1 along the cube's own axes and recurses
    /// into every same-type cube not already gathered. When the outermost call finishes, three or
    /// more gathered cubes count as a match. Example: a cube dropped at the end of a line of two
    /// same-type cubes gathers 3, feeds 3 to the powerup meter and scores 300 in EndCheckMatch.
    /// </summary>
    private void CheckNeighborhoods(Cube pCube)
    {
        arrTryCubes.Add(pCube);
        // During construction the starting cube is not added, so CreateCube counts neighbours
        // only.
        if (!bConstructCubo && !arrMatchedCubes.Contains(pCube))
            arrMatchedCubes.Add(pCube);

        // Check cube in left
        RaycastHit hit;
        if (Physics.Raycast(pCube.transform.position, -pCube.transform.right, out hit, 1))
        {
            if ((hit.transform.gameObject.GetComponent<Cube>()))
            {
                Cube foundedCube = hit.transform.gameObject.GetComponent<Cube>();

                if (pCube.GetCubeType() == foundedCube.GetCubeType())
                {
                    if (!arrMatchedCubes.Contains(foundedCube))
                    {
                        arrMatchedCubes.Add(foundedCube);
                        CheckNeighborhoods(foundedCube);
                    }
                }
            }
        }

        // Check cube in right
        if (Physics.Raycast(pCube.transform.position, pCube.transform.right, out hit, 1))
        {
            if ((hit.transform.gameObject.GetComponent<Cube>()))
            {
                Cube foundedCube = hit.transform.gameObject.GetComponent<Cube>();
                if (pCube.GetCubeType() == foundedCube.GetCubeType())
                {
                    if (!arrMatchedCubes.Contains(foundedCube))
                    {
                        arrMatchedCubes.Add(foundedCube);
                        CheckNeighborhoods(foundedCube);
                    }
                }
            }
        }

        // Check cube Top
        if (Physics.Raycast(pCube.transform.position, pCube.transform.up, out hit, 1))
        {
            if ((hit.transform.gameObject.GetComponent<Cube>()))
            {
                Cube foundedCube = hit.transform.gameObject.GetComponent<Cube>();
                if (pCube.GetCubeType() == foundedCube.GetCubeType())
                {
                    if (!arrMatchedCubes.Contains(foundedCube))
                    {
                        arrMatchedCubes.Add(foundedCube);
                        CheckNeighborhoods(foundedCube);
                    }
                }
            }
        }

        // Check cube Bottom
        if (Physics.Raycast(pCube.transform.position, -pCube.transform.up, out hit, 1))
        {
            if ((hit.transform.gameObject.GetComponent<Cube>()))
            {
                Cube foundedCube = hit.transform.gameObject.GetComponent<Cube>();
                if (pCube.GetCubeType() == foundedCube.GetCubeType())
                {
                    if (!arrMatchedCubes.Contains(foundedCube))
                    {
                        arrMatchedCubes.Add(foundedCube);
                        CheckNeighborhoods(foundedCube);
                    }
                }
            }
        }

        // Check cube Front
        if (Physics.Raycast(pCube.transform.position, pCube.transform.forward, out hit, 1))
        {
            if ((hit.transform.gameObject.GetComponent<Cube>()))
            {
                Cube foundedCube = hit.transform.gameObject.GetComponent<Cube>();
                if (pCube.GetCubeType() == foundedCube.GetCubeType())
                {
                    if (!arrMatchedCubes.Contains(foundedCube))
                    {
                        arrMatchedCubes.Add(foundedCube);
                        CheckNeighborhoods(foundedCube);
                    }
                }
            }
        }

        // Check cube Behind
        if (Physics.Raycast(pCube.transform.position, -pCube.transform.forward, out hit, 1))
        {
            if ((hit.transform.gameObject.GetComponent<Cube>()))
            {
                Cube foundedCube = hit.transform.gameObject.GetComponent<Cube>();
                if (pCube.GetCubeType() == foundedCube.GetCubeType())
                {
                    if (!arrMatchedCubes.Contains(foundedCube))
                    {
                        arrMatchedCubes.Add(foundedCube);
                        CheckNeighborhoods(foundedCube);
                    }
                }
            }
        }

        // Verifica se todos os checks ja foram feito
        arrTryCubes.Remove(pCube);
        if (arrTryCubes.Count == 0)
        {
            // During construction the gathered list is left for CreateCube to read, with no
            // scoring.
            if (bConstructCubo)
                return;
            int minimumCubeToDestroy = 3;

            if (arrMatchedCubes.Count >= minimumCubeToDestroy)
            {
                PowerupMetter.instance.AddMatch(arrMatchedCubes.Count);
                bLastDropDoMatch = true;
            }
            else
            {
                // Groups of fewer than three are thrown away, so later steps see either an empty
                // list or a real match.
                arrMatchedCubes.Clear();
                bLastDropDoMatch = false;
            }

            // Records whether this drop matched; CheckSequencial reads this history to build the
            // chain.
            arrMovesMath.Add(bLastDropDoMatch);


            EndCheckMatch();
        }


    }

    /// <summary>
    /// Removes matched cubes 0.1 s apart and takes them out of arrCubes before CheckPossibleMatchs
    /// counts what is left. During fever the camera shakes by 0.02 units, and at 0.03 s per leg the
    /// shake takes 0.18 s.
    /// </summary>
    private void DestroyCheckMatchs()
    {
        if (bLastDropDoMatch)
        {
            if (bMultiplyPowerup)
            {
                ShakeCamera(0.02f, 0.03f);
                MJAudioManager.instance.PlaySoundFX("MatchOnPowerup");
            }
            float delayTime = 0;
            foreach (Cube item in arrMatchedCubes)
            {
                arrCubes.Remove(item);
                item.SelfDestroyAfterDelay(delayTime);
                delayTime += 0.1f;
            }
            arrMatchedCubes.Clear();

            CheckPossibleMatchs();
        }
    }

    /// <summary>
    /// Counts matching drops in a row at the end of the history. Any non-matching drop resets the
    /// count, so the result is the length of the last run of matches minus one. History T, F, T, T,
    /// T gives 2, and a history ending in F gives 0.
    /// </summary>
    private void CheckSequencial()
    {
        int sequentialQuantity = 0;
        for (int i = 0; i < arrMovesMath.Count; i++)
        {
            if (i > 0)
            {
                if (arrMovesMath[i - 1] && arrMovesMath[i])
                {
                    sequentialQuantity++;
                }
                else
                {
                    sequentialQuantity = 0;
                }
            }
        }

        iChainCount = sequentialQuantity;

        if (GameData.instance.bShowTutorial)
            if (TutorialController.instance.iActualStep == 5)
            {
                if (TutorialController.instance.iComboStep == 0) // Aguarda o acerto
                {
                    if (iChainCount > 0)
                    {
                        LockAndAndUnlockAfterSeconds(0.6f);
                        TutorialController.instance.HideActualStep();
                        TutorialController.instance.HideComboStep();
                        TutorialController.instance.ShowComboStepAfterSeconds(1, 0.6f);
                    }
                }
                else if (TutorialController.instance.iComboStep == 1) // Aguarda o erro
                {
                    // In this combo step a broken chain sends the tutorial back to combo step 0,
                    // and a chain above 1 moves it on.
                    if (iChainCount < 1)
                    {
                        LockAndAndUnlockAfterSeconds(0.6f);
                        TutorialController.instance.HideComboStep();
                        TutorialController.instance.ShowComboStepAfterSeconds(0, 0.6f);
                        MJAudioManager.instance.PlaySoundFX("Wrong-Move-Tutorial");
                    }
                    else if (iChainCount > 1)
                    {
                        LockAndAndUnlockAfterSeconds(0.6f);
                        TutorialController.instance.HideComboStep();
                        TutorialController.instance.NextStep();
                    }
                }
            }

        PointsController.instance.UpdateCombo();
        GameStats.instance.UpdateCombo(iChainCount);
    }

    /// <summary>
    /// Points for a group of a given size. Sizes 3 to 11 follow the table and anything else gets
    /// 4000. EndCheckMatch only passes sizes of 3 or more, because smaller groups are cleared
    /// first.
    /// </summary>
    private int GetPointsByQuantity(int iQuantity)
    {
        if (iQuantity == 3)
        {
            return 300;
        }
        else if (iQuantity == 4)
        {
            return 500;
        }
        else if (iQuantity == 5)
        {
            return 750;
        }
        else if (iQuantity == 6)
        {
            return 1050;
        }
        else if (iQuantity == 7)
        {
            return 1400;
        }
        else if (iQuantity == 8)
        {
            return 1600;
        }
        else if (iQuantity == 9)
        {
            return 2050;
        }
        else if (iQuantity == 10)
        {
            return 2500;
        }
        else if (iQuantity == 11)
        {
            return 3050;
        }
        else
        {
            return 4000;
        }

    }

    /// <summary>
    /// Scoring must come before DestroyCheckMatchs, which empties arrMatchedCubes. The chain is
    /// updated afterwards so it already includes this drop's result.
    /// </summary>
    private void EndCheckMatch()
    {
        if (arrMatchedCubes.Count > 0)
        {
            PointsController.instance.AddPontuation(GetPointsByQuantity(arrMatchedCubes.Count));
            GameStats.instance.AddMatch(arrMatchedCubes);
        }

        DestroyCheckMatchs();
        CheckSequencial();

        if (GameData.instance.bShowTutorial)
        {
            if (TutorialController.instance.iActualStep == 3)
            {
                if (bLastDropDoMatch)
                {
                    LockAndAndUnlockAfterSeconds(0.6f);
                    TutorialController.instance.NextStep();
                }
                else
                {
                    MJAudioManager.instance.PlaySoundFX("Wrong-Move-Tutorial");
                }
            }
        }
    }
    #endregion

    #region CubeMoves
    /// <summary>
    /// Tears down the grid. A cube still held is removed and the background released; cubes still
    /// listed are removed; the holder object is destroyed. After the destroy, Unity's null check
    /// sees goCubesHolder as null, so the next CheckCubeHolder makes a new holder.
    /// </summary>
    public void DestroyCubeHolder()
    {
        if (currentCube)
        {
            currentCube.RemoveAtSeconds(0);
            currentCube.transform.parent = this.transform;
            currentCube = null;
            ReleaseDisplayOfCubeHolded();
        }
        foreach (Cube cube in arrCubes)
        {
            cube.RemoveMe();
        }
        Destroy(goCubesHolder);
        arrCubes.Clear();

        // Forces a full garbage collection between grids.
        GC.Collect();
    }

    /// <summary>
    /// Keeps the holder as the pivot for drag rotation. It does nothing while locked, creates the
    /// holder when it is missing and rebuilds it after a drag has turned it.
    /// </summary>
    private void CheckCubeHolder()
    {
        // Check if we need to recreate the cube holder to make a legit parent of the cubes
        if (bLock)
            return;
        if (goCubesHolder == null)
        {
            // The holder is placed at the grid centre before the cubes are parented, then moved to
            // v3Compensation. The cubes move with it, so the grid ends up centred on the pivot.
            goCubesHolder = new GameObject();
            goCubesHolder.name = "Cubes Holder";
            goCubesHolder.transform.position = v3CubeHolderCenter;
            goCubesHolder.transform.parent = this.transform;
            foreach (Cube cube in arrCubes)
            {
                if (cube != currentCube)
                    cube.transform.parent = goCubesHolder.transform;
            }
            goCubesHolder.transform.position = v3Compensation;
        }
        else if (goCubesHolder.transform.rotation.eulerAngles != v3LastCubeKnowRotation)
        {
            // The cubes go back under the controller with their world poses kept, and the old
            // holder is destroyed.
            foreach (Cube cube in arrCubes)
            {
                cube.transform.parent = this.transform;
            }
            Destroy(goCubesHolder);
            // The new holder has an identity rotation. Transform.Rotate works in self space by
            // default, so later drags turn the grid about world axes instead of axes that have
            // already been turned.
            goCubesHolder = new GameObject();
            goCubesHolder.name = "Cubes Holder";
            goCubesHolder.transform.position = v3Compensation;
            goCubesHolder.transform.parent = this.transform;
            foreach (Cube cube in arrCubes)
            {
                if (cube != currentCube && cube)
                    cube.transform.parent = goCubesHolder.transform;
            }
            goCubesHolder.transform.position = v3Compensation;
            v3LastCubeKnowRotation = goCubesHolder.transform.rotation.eulerAngles;
            // Tells the mouse-release code that this release ended a drag, so it does not also
            // hold or drop a cube.
            bLastMoveWasARotation = true;
        }
        else
        {
            bLastMoveWasARotation = false;
        }
    }
    #endregion

    #region UnityCalls
    void Update()
    {
        // Escape is checked before the pause guard, so the back button works even while paused.
        if (Input.GetKeyDown(KeyCode.Escape))
            inGamePanel.HandleBackPressed();

        if (Global.bIsPaused)
            return;

        // Do nothing if isnt constructing cubo
        if (bConstructCubo)
            return;

        // Do nothing if endgame
        if (bEndGame)
            return;

        GameStats.instance.DoStep(Time.deltaTime);

        if (bMultiplyPowerup)
        {
            // Fever time only advances in frames that pass the guards above, so paused or building
            // time does not count.
            fFeverTimeElapsed += Time.deltaTime;
            if (fFeverTimeElapsed >= GameData.instance.iFeverTime)
            {
                fFeverTimeElapsed = 0;
                DisablePowerup();
            }
        }

        if (GameData.instance.bShowTutorial)
        {
            // The tutorial has its own input handling, and normal play input is skipped.
            UpdateTutorial();
            return;
        }

        RotateCubeDisplay();
        if (bPress)
        {
            float fDistanceOld = Vector3.Distance(Input.mousePosition, v3StartMousePress);
            // A press turns into a drag once the pointer is more than 60 pixels from where it went
            // down.
            if (fDistanceOld > 60)
            {
                bRotating = true;
            }
        }

        if (bRotating)
        {
            // Uses the movement since the last frame, so each frame turns the holder only by its
            // own delta.
            float fDistanceOld = Vector3.Distance(Input.mousePosition, v3MouseStart);
            GameStats.instance.AddRotation(fDistanceOld);
            v3MouseDif = Input.mousePosition - v3MouseStart;
            v3StartRotation.y = (-v3MouseDif.x) * fRotateSpeed;
            v3StartRotation.x = (v3MouseDif.y) * fRotateSpeed;
            goCubesHolder.transform.Rotate(v3StartRotation);
            v3MouseStart = Input.mousePosition;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // START THE ROTATION/HOLD/DROP
            v3MouseStart = Input.mousePosition;
            v3StartMousePress = Input.mousePosition;
            bPress = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // END THE ROTATION/HOLD/DROP
            bRotating = false;
            bPress = false;
            v3MouseStart = Input.mousePosition;
            v3StartMousePress = Input.mousePosition;
            // Rebuilds the holder if the drag turned it; that sets bLastMoveWasARotation and the
            // release is not treated as a tap.
            CheckCubeHolder();
            if (bLastMoveWasARotation)
                return;
            RaycastHit hit;

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if ((hit.transform.gameObject.GetComponent<Cube>()))
                {
                    // A tap holds a cube when none is held and drops the held one otherwise;
                    // either way it counts as one move.
                    if (currentCube == null)
                    {
                        HoldCube(hit.transform.gameObject.GetComponent<Cube>());
                        GameStats.instance.AddMove();
                    }
                    else
                    {
                        DropCube(hit, currentCube);
                        GameStats.instance.AddMove();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets bLock, which stops UpdateTutorial and CheckCubeHolder, and schedules Unlock. Every call
    /// schedules its own Unlock, so the first one to fire clears the lock.
    /// </summary>
    private void LockAndAndUnlockAfterSeconds(float fSeconds)
    {
        bLock = true;
        Invoke("Unlock", fSeconds);
    }
    #region Tutorial

    /// <summary>
    /// Makes step 4 schedule its next step only once, however many frames the drag lasts.
    /// </summary>
    bool bAlreadyCallNextStepFrom4 = false;
    /// <summary>
    /// Runs the tutorial step by step, allowing only the action each step teaches. Steps 4 and 5
    /// start a drag after 50 pixels instead of 60. Step 4 allows only rotation, and step 5 works
    /// like normal play.
    /// </summary>
    private void UpdateTutorial()
    {
        if (bConstructCubo)
            return;
        if (bEndGame)
            return;
        if (bLock)
            return;
        RotateCubeDisplay();

        if (TutorialController.instance.iActualStep == 0) // See Pieces screen
        {
            // Any release moves on from the first screen.
            if (Input.GetMouseButtonUp(0))
            {
                LockAndAndUnlockAfterSeconds(0.6f);
                TutorialController.instance.NextStep();
            }
        }
        else if (TutorialController.instance.iActualStep == 1) // Touch on cube
        {
            if (Input.GetMouseButtonUp(0))
            {
                CheckCubeHolder();
                RaycastHit hit;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if ((hit.transform.gameObject.GetComponent<Cube>()))
                    {
                        if (currentCube == null)
                        {
                            HoldCube(hit.transform.gameObject.GetComponent<Cube>());
                        }
                    }
                }
                else
                {
                    // Only a miss plays the wrong-move sound; a tap on a non-cube hit does
                    // nothing.
                    MJAudioManager.instance.PlaySoundFX("Wrong-Move-Tutorial");
                }
            }

        }
        else if (TutorialController.instance.iActualStep == 2) // Drop on cube
        {
            if (Input.GetMouseButtonUp(0))
            {
                CheckCubeHolder();
                RaycastHit hit;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if ((hit.transform.gameObject.GetComponent<Cube>()))
                    {
                        // Dropping needs a held cube; a tap on a cube with nothing held plays the
                        // wrong-move sound.
                        if (currentCube != null)
                        {
                            DropCube(hit, currentCube);
                        }
                        else
                        {
                            MJAudioManager.instance.PlaySoundFX("Wrong-Move-Tutorial");
                        }
                    }
                }
            }

        }
        else if (TutorialController.instance.iActualStep == 3) // Show explication of gain
        {
            if (Input.GetMouseButtonUp(0))
            {
                RaycastHit hit;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if ((hit.transform.gameObject.GetComponent<Cube>()))
                    {
                        if (currentCube == null)
                        {
                            HoldCube(hit.transform.gameObject.GetComponent<Cube>());
                        }
                        else
                        {
                            DropCube(hit, currentCube);
                        }
                    }
                    else
                    {
                        MJAudioManager.instance.PlaySoundFX("Wrong-Move-Tutorial");
                    }
                }
            }
        }
        else if (TutorialController.instance.iActualStep == 4) // Minimal rotation
        {
            if (bPress)
            {
                float fDistanceOld = Vector3.Distance(Input.mousePosition, v3StartMousePress);
                if (fDistanceOld > 50)
                {
                    bRotating = true;
                }
            }

            if (bRotating)
            {
                if (!bAlreadyCallNextStepFrom4)
                {
                    // Asks for the next step 2 seconds after the first real drag in this step.
                    TutorialController.instance.CallNextStepAfter(2);
                    bAlreadyCallNextStepFrom4 = true;
                }

                float fDistanceOld = Vector3.Distance(Input.mousePosition, v3MouseStart);
                GameStats.instance.AddRotation(fDistanceOld);
                v3MouseDif = Input.mousePosition - v3MouseStart;
                v3StartRotation.y = (-v3MouseDif.x) * fRotateSpeed;
                v3StartRotation.x = (v3MouseDif.y) * fRotateSpeed;
                goCubesHolder.transform.Rotate(v3StartRotation);
                v3MouseStart = Input.mousePosition;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // START THE ROTATION
                bPress = true;
                v3MouseStart = Input.mousePosition;
                v3StartMousePress = Input.mousePosition;
                v3MouseDif = Input.mousePosition - v3MouseStart;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // This step has no taps, so the release only rebuilds the holder and ends the
                // drag.
                CheckCubeHolder();
                bPress = false;
                bRotating = false;
            }
        }
        else if (TutorialController.instance.iActualStep == 5) // Combo
        {
            if (bPress)
            {
                float fDistanceOld = Vector3.Distance(Input.mousePosition, v3StartMousePress);
                if (fDistanceOld > 50)
                {
                    bRotating = true;
                }
            }

            if (bRotating)
            {
                float fDistanceOld = Vector3.Distance(Input.mousePosition, v3MouseStart);
                GameStats.instance.AddRotation(fDistanceOld);
                v3MouseDif = Input.mousePosition - v3MouseStart;
                v3StartRotation.y = (-v3MouseDif.x) * fRotateSpeed;
                v3StartRotation.x = (v3MouseDif.y) * fRotateSpeed;
                goCubesHolder.transform.Rotate(v3StartRotation);
                v3MouseStart = Input.mousePosition;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // START THE ROTATION/HOLD/DROP
                v3MouseStart = Input.mousePosition;
                v3StartMousePress = Input.mousePosition;
                bPress = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // END THE ROTATION/HOLD/DROP
                CheckCubeHolder();
                bRotating = false;
                bPress = false;
                // A release that ended a drag does not hold or drop a cube, as in Update.
                if (bLastMoveWasARotation)
                    return;
                RaycastHit hit;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if ((hit.transform.gameObject.GetComponent<Cube>()))
                    {
                        if (currentCube == null)
                        {
                            HoldCube(hit.transform.gameObject.GetComponent<Cube>());
                        }
                        else
                        {
                            DropCube(hit, currentCube);
                        }
                    }
                }
            }
        }



    }

    #endregion
    #endregion

    #region CubeHolding
    /// <summary>
    /// Set by the outermost CheckNeighborhoods call; read by DestroyCheckMatchs and tutorial step
    /// 3.
    /// </summary>
    private bool bLastDropDoMatch;
    /// <summary>
    /// One entry per scored drop, true when it matched. EndCube clears it except in the
    /// missing-piece mode.
    /// </summary>
    private List<bool> arrMovesMath = new List<bool>();
    #endregion



    /// <summary>
    /// Rebuilt on every CheckPossibleMatchs call; maps each type to its cubes still on the grid.
    /// </summary>
    public Dictionary<Cube.Type, List<Cube>> arrCubesPerType = new Dictionary<Cube.Type, List<Cube>>();
    /// <summary>
    /// Background colors indexed by the Cube.Type value cast to an int.
    /// </summary>
    public Color[] arrColors = new Color[8];
    /// <summary>
    /// Cubes still on the grid, including one being held; CheckCubeHolder leaves the held cube out
    /// of the holder.
    /// </summary>
    public List<Cube> arrCubes = new List<Cube>();



    /// <summary>
    /// Cubes per grid edge; LoadLevel replaces this default with the Global value.
    /// </summary>
    private int iTotalCubes = 4;
    /// <summary>
    /// Starts set, so Update does nothing until the first grid is ready.
    /// </summary>
    public bool bConstructCubo = true;

    public float fCubeCreationAnimationTotal = 2.0f;
    public float fCubeCreationTimeByMonster = 0.4f;
    /// <summary>
    /// Replaced in StartAnimationOfCubeCreation by a step worked out from the cube count.
    /// </summary>
    public float fCubeCreationTimeBetweenMonsters = 0.009f;

    public Cube prefabCube;
    public exSpriteAnimation prefabSmoke;
    public PointsDisplay prefabPointsDisplay;
    public Transform transLastDropedCube;

    public EndCubeDisplay goEndCubeDisplay;
    public GameObject goObjectsToDestroy;

    public GameObject goFeverBG;
    public GameObject goHighlight;

    /// <summary>
    /// bRotating marks an active drag, and bPress a pointer that is down but may still become a
    /// tap.
    /// </summary>
    public bool bRotating = false;
    /// <summary>
    /// While set, CheckCubeHolder and UpdateTutorial do nothing.
    /// </summary>
    public bool bLock = false;
    public bool bMultiplyPowerup = false;
    /// <summary>
    /// Current chain of consecutive matching drops, as counted by CheckSequencial.
    /// </summary>
    public int iChainCount = 0;
    public bool bEndGame = false;
    public bool bPress = false;

    public Light lightCubes;
    public exSprite sprBackground;
    public InGameMenuPanel inGamePanel;
    public Camera cubesCamera;
    public Camera mainCamera;

    /// <summary>
    /// Gap between cubes. The grid step is 1 + fSpace, and CheckNeighborhoods casts only 1 unit, so
    /// a wider gap can put neighbours out of reach.
    /// </summary>
    float fSpace = 0f;
    /// <summary>
    /// Where the holder, and so the grid centre, sits once built.
    /// </summary>
    Vector3 v3Compensation;
    Vector3 v3CubeHolderCenter = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// The cube currently held, or null when none is.
    /// </summary>
    Cube currentCube;

    /// <summary>
    /// Pivot object the cubes hang under. It is rebuilt after rotations and destroyed between
    /// grids.
    /// </summary>
    GameObject goCubesHolder;

    /// <summary>
    /// Pointer position on the previous frame, used for per-frame drag deltas.
    /// </summary>
    Vector3 v3MouseStart;
    Vector3 v3MouseDif;
    bool bLastMoveWasARotation;
    /// <summary>
    /// Where the press started, used for the drag threshold.
    /// </summary>
    Vector3 v3StartMousePress = Vector3.zero;

    GameObject goPrimitiveCube = null;

    public GameObject goDisplayCubeHolded;

    /// <summary>
    /// Time of the first hold in this grid; 0 means the timer has not started.
    /// </summary>
    private float fStartCubeTime;
    private float fEndCubeTime;

    public exSpriteBorder sprDisplayFever;

    public GameObject goRotateBG;
    private Vector3 v3StartCamPosition;

    /// <summary>
    /// Seconds of fever used so far, reset to 0 when it reaches GameData's fever time.
    /// </summary>
    private float fFeverTimeElapsed = 0f;
}
