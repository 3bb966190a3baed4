/*
 * Builds static ID-to-clip lookup tables for sound effects and music from the inspector lists when
 * the component wakes, and serves them through static getters. Two editor context-menu actions
 * turn raw clip lists into ID entries or reset IDs to clip names. The maps are static, so every
 * instance adds to the same tables and the first entry registered for an ID is kept.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SFXSet
{
	public string ID;
	public AudioClip audioClip;

}

public class AudioContainer : MonoBehaviour {


	/// <summary>
	/// Raw sound-effect clips waiting to be moved into list_sfxList by InputAllAudios.
	/// </summary>
	public List<AudioClip> d_audioList = new List<AudioClip>();

	public List<SFXSet> list_sfxList = new List<SFXSet>();
    
	public List<AudioClip>  d_musicList = new List<AudioClip>();
	
	public  List<SFXSet> list_musicList = new List<SFXSet>();

 
    //外部调用的数据结构，将音效数据建立映射表
	private static Dictionary<string, AudioClip>           sfxMaps = new Dictionary<string, AudioClip>();
	private static  Dictionary<string, AudioClip>           musicMaps = new Dictionary<string, AudioClip>();

	
	void Awake () {
		init();

    }

    //将可用数据，创建出映射表
    private void init() {

        for (int i = 0; i < list_sfxList.Count; ++i) {
            // A repeated ID is skipped, so the first clip registered under it stays, including one
            // added by an earlier instance.
            if (!sfxMaps.ContainsKey(list_sfxList[i].ID)) {
                sfxMaps.Add(list_sfxList[i].ID, list_sfxList[i].audioClip);
            } else {
            }
        }
      
		for (int i = 0; i < list_musicList.Count; ++i)
		{
			if (!musicMaps.ContainsKey(list_musicList[i].ID))
			{
				musicMaps.Add(list_musicList[i].ID, list_musicList[i].audioClip);
			}
			else
			{
			}
		}
      
    }

    //外部调用，获取音效
	public static AudioClip getAudioClip(string ID)  {
		// Returns null for unknown IDs, and for every ID before any Awake has filled the map.
		if (!sfxMaps.ContainsKey(ID)) {
			return null;
		}
		return sfxMaps[ID];
	}

    //外部调用，获取音乐
	public static AudioClip getMusic(string ID)    {
		if (!musicMaps.ContainsKey(ID))
		{
			return null;
		}
		return musicMaps[ID];
	}


	[ContextMenu("Reset All Names")]
	void ResetAllNames () {

        foreach (SFXSet info in list_sfxList)
        {
            // Overwrites any hand-edited ID with the clip's asset name.
            info.ID = info.audioClip.name;
        }

        foreach (SFXSet info in list_musicList)
		{
			info.ID = info.audioClip.name;
		}

	}

	[ContextMenu("Input All Audios")]
	void InputAllAudios()
    {

		foreach (AudioClip clip in d_audioList)
		{
			SFXSet newInfo = new SFXSet();
			newInfo.audioClip = clip;
			// The new entry's ID is the clip name, so getAudioClip(clip.name) finds it after the
			// next Awake.
			newInfo.ID = clip.name;
			list_sfxList.Add(newInfo);
		}
		// Clearing prevents a second run of the menu action from adding the same clips again.
		d_audioList.Clear();
        
		foreach (AudioClip clip in d_musicList)
        {
			SFXSet newInfo = new SFXSet();
			newInfo.audioClip = clip;
			newInfo.ID = clip.name;
			list_musicList.Add(newInfo);
		}

		d_musicList.Clear();
    }

}
