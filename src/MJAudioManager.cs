/*
 * Plays named sound effects and music through one AudioSource per clip, each on its own child
 * GameObject named after the clip. Awake registers the instance, appends the AudioClips under
 * every Resources path in path to the inspector list, then builds the sources; that order matters
 * because only clips already in the list get a source. Callers address sounds by clip name, and
 * the loop flag set by PlayBackgroundMusic or PlaySoundFX decides which GameData volume
 * UpdateAudiosVolumes applies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BravaRel;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MJAudioManager : MonoBehaviour
{
	private static MJAudioManager _instance = null ;	
	public static MJAudioManager instance
	{
		get
		{
			// This goes through the one-argument overload, which passes persist true, unlike
			// Awake.
			MJSingletonManager.FindOrCreateSingletonFor<MJAudioManager>( ref _instance );
			return _instance;
		}
	}
	
	private AudioSource[] arrAudioSources;
	public List<UnityEngine.Object>arrAudioClips;
	public string[] path;
	
	void OnApplicationQuit()
    {
        _instance = null;
    }

	void Awake () 
	{       
       // A false result means another instance is already registered; the GameObjects of every
       // loaded instance other than the registered one have been destroyed, so setup is skipped.
       if( !MJSingletonManager.OnAwakeValidate<MJAudioManager>( this, ref _instance, false ) )	return;
		_instance = this;
		SetSceneAudios();
		CreateObjects();
	}
	
	void CreateObjects()
	{
		arrAudioSources = new AudioSource[arrAudioClips.Count];
		for(int i =0; i < arrAudioClips.Count; i++)
		{
			GameObject newChild = new GameObject();
			newChild.transform.parent = transform;
			newChild.name = arrAudioClips[i].name;
			AudioSource source = newChild.AddComponent<AudioSource>();
			source.playOnAwake = false;
			// Every source starts at the FX volume until PlayBackgroundMusic or
			// UpdateAudiosVolumes changes it, and the cast below throws if a list entry is not an
			// AudioClip.
			source.volume = GameData.instance.fFXVolume;
			source.clip = (AudioClip)arrAudioClips[i];
			arrAudioSources[i] = source;
		}
	}
		
	public void UpdateAudiosVolumes()
	{
		for(int i =0; i < arrAudioSources.Length;i++)
		{
			AudioSource currentSource = arrAudioSources[i];
			if(currentSource.loop == true)
			{
				currentSource.volume = GameData.instance.fMusicVolume;
			}else{
				currentSource.volume = GameData.instance.fFXVolume;
			}
		}
	}
	
	public void FadeSwapAudiosVolume(string pAudioOne, string pAudioTwo, float fTime)
	{
		AudioSource audioOne = GetAudioSource(pAudioOne);
		AudioSource audioTwo = GetAudioSource(pAudioTwo);
		if(audioOne == null)
		{
			Debug.LogWarning("MJAudioManager: Sound not found: " + pAudioOne);
			return;
		}
		
		if(audioTwo == null)
		{
			Debug.LogWarning("MJAudioManager: Sound not found: " + pAudioTwo);
			return;
		}
		
		// Both volumes are read before either tween starts, so the end values are swapped: with
		// 0.2 and 0.8, after fTime the first source is at 0.8 and the second at 0.2.
		float fTempOne = audioOne.volume;
		float fTempTwo = audioTwo.volume;
		HOTween.To(audioOne, fTime, new TweenParms().Prop("volume", fTempTwo));
		HOTween.To(audioTwo, fTime, new TweenParms().Prop("volume", fTempOne));
	}
	
	public GameObject GetGameObjectOfAudio(string pName)
	{
		for(int i =0; i < arrAudioClips.Count;i++)
		{
			// Only the first arrAudioClips.Count children are checked by index against pName; null
			// is returned if none matches.
			GameObject go = transform.GetChild(i).gameObject;
			if(go.name == pName)
			{
				return go;
			}
		}
		return null;
	}
	
	
	public AudioClip GetAudioClip(string pTargetName)
	{
		for(int i =0; i < arrAudioClips.Count; i++)
		{
			if(arrAudioClips[i].name == pTargetName)
			{
				return (AudioClip)arrAudioClips[i];
			}
		}
		return null;
	}
	
	public AudioSource GetAudioSource(string pTargetName)
	{
		// With duplicate clip names the first source in list order wins.
		for(int i =0; i < arrAudioSources.Length; i++)
		{
			if(arrAudioSources[i] != null)
			{
				if(arrAudioSources[i].name == pTargetName)
				{
					return arrAudioSources[i];
				} 
			}
		}
		Debug.LogWarning("Audio not found: " + pTargetName);
		return null;
	}
	
	public void StopLoopingAudio(string pTargetName)
	{
		Debug.Log("StopLoopingAudio:" + pTargetName);
		for(int i =0; i<arrAudioSources.Length;i++)
		{
			if(arrAudioSources[i].name == pTargetName)
			{
				// A matching source that is not playing is skipped and the scan goes on, so only
				// the first playing match is stopped.
				if(arrAudioSources[i].isPlaying)
				{
					arrAudioSources[i].Stop();
				return;
				}
			}
		}
	}
	
	public void SetVolumeToSound(string pTargetName, float fVolume)
	{
		AudioSource currentSource = GetAudioSource(pTargetName);
		if(currentSource == null)
		{
			Debug.LogWarning(pTargetName + " not found");
			return;	
		}
		currentSource.volume = fVolume;
	}
	
	public AudioSource PlayBackgroundMusic(string pTargetName)
	{
		AudioSource currentSource = GetAudioSource(pTargetName);
		if(currentSource)
		{
			// Setting loop marks this source as music for UpdateAudiosVolumes.
			currentSource.loop = true;
			currentSource.volume = GameData.instance.fMusicVolume;
			currentSource.Play();
			return currentSource;
		}
		return null;
	}
	
	public void PlaySoundFX(string pTargetName)
	{
		PlaySoundFX(pTargetName, 1);
	}
	
	public void PlaySoundFX(string pTargetName, float pPinch)
	{
			AudioSource currentSource = GetAudioSource(pTargetName);
		if(currentSource == null)
		{
			Debug.LogWarning("MJAudioManager: Sound not found: " + pTargetName);
			return;	
		}
		
		if(currentSource == null)
		{
			Debug.Log("MJAudioManager: Cannot find Audio -> " + pTargetName);
			return;
		}
		currentSource.loop = false;
		currentSource.pitch = pPinch;
		currentSource.volume = GameData.instance.fFXVolume;
		currentSource.Play();
	}	
	
	void SetSceneAudios()
	{
		if(path.Length > 0)
		{
			foreach(string s in path)
			{
				arrAudioClips.AddRange(Resources.LoadAll(s, typeof(AudioClip)));			
			}
		}
	}
}
