/*
 * Plays clips loaded from Resources "Audio/<clip>" on AudioSources of this object. The volume given
 * is scaled by the group's setting: "BGM" by the music volume, any other group by the effects
 * volume. Looping and allocated sources stay the caller's; one-shot sources are reused when done,
 * and since the stand-in clips have no length, a one-shot is done at the end of its frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
	readonly List<AudioSource> sources = new List<AudioSource>();
	readonly Dictionary<AudioSource, (string group, float volume)> levels = new Dictionary<AudioSource, (string group, float volume)>();

	public static AudioSource Play(string clip, string group, bool loop = false, float volume = 1f)
	{
		var source = Allocate(clip, group, loop, volume);
		source.Play();
		return source;
	}

	public static AudioSource Allocate(string clip, string group, bool loop, float volume = 1f)
	{
		var self = Instance;
		var source = self.sources.Find(s => !s.loop && !s.isPlaying);
		if (source == null)
		{
			source = self.gameObject.AddComponent<AudioSource>();
			self.sources.Add(source);
		}
		Setup(source, clip, group, loop, volume);
		return source;
	}

	public static void Play3DAudio(string clip, string group, AudioSource source, bool loop, float volume)
	{
		Setup(source, clip, group, loop, volume);
		source.Play();
	}

	static void Setup(AudioSource source, string clip, string group, bool loop, float volume)
	{
		source.clip = Resources.Load<AudioClip>("Audio/" + clip);
		source.loop = loop;
		source.volume = volume * GroupVolume(group);
		Instance.levels[source] = (group, volume);
	}

	static float GroupVolume(string group)
	{
		return group == "BGM" ? SettingsController.BGMVolume : SettingsController.SFXVolume;
	}

	public static void UpdateVolumes()
	{
		foreach (var level in Instance.levels)
		{
			if (level.Key != null) level.Key.volume = level.Value.volume * GroupVolume(level.Value.group);
		}
	}

	public void VolumeFade(AudioSource source, float targetVolume, float duration)
	{
		levels.Remove(source);
		DOTween.To(() => source.volume, v => source.volume = v, targetVolume, duration).OnComplete(() =>
		{
			if (targetVolume == 0f) source.Stop();
		});
	}

	private void LateUpdate()
	{
		foreach (var source in sources)
		{
			if (!source.loop) source.Stop();
		}
	}
}
