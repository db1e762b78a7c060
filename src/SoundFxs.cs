/*
 * Keeps one shared instance, created on first request, that loads every AudioClip under the
 * sounds/fxs resources folder into a dictionary keyed by lowercased clip name and plays clips by
 * key. The named helpers map interface events to fixed clip keys, and OkClicked and CloseClicked
 * both play the same click.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundFxs
{
	private static SoundFxs m_soundFxs;

	private Dictionary<string,AudioClip> m_audioClips = new Dictionary<string, AudioClip>();

	private SoundFxs ()
	{
		AudioClip[] array = Resources.LoadAll<AudioClip>("sounds/fxs");

		foreach(AudioClip clip in array)
		{
			// Lowercasing here and in PlaySound makes lookups case-insensitive; if two clips
			// differ only in case, the later one loaded wins.
			m_audioClips[clip.name.ToLower()] = clip;
		}
	}

	public static SoundFxs GetInstance()
	{
		if(m_soundFxs == null)
		{
			m_soundFxs = new SoundFxs();
		}

		return m_soundFxs;
	}

	public void PlaySound(string key)
	{
		AudioClip clip = null;
		// An unknown key plays nothing.
		if(m_audioClips.TryGetValue(key.ToLower(),out clip))
		{
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}
	}

	public void PopUpOpened()
	{
		PlaySound("OpenQuest");
	}

	public void OkClicked()
	{
		PlaySound("Click");
	}

	public void CloseClicked()
	{
		PlaySound("Click");
	}

	public void GoodThingHappened()
	{
		PlaySound("BeginQuest");
	}

	public void AwesomeThingHappened()
	{
		PlaySound("TierUp");
	}

	public void BadThingHappened()
	{
		PlaySound("FailQuest");
	}

	public void InteractionFeedback()
	{
		PlaySound("KnightInserted");
	}
}
