/*
 * Player settings kept in PlayerPrefs: music and effects volumes (0 to 1), whether runs are
 * recorded, and tap or tilt control. Volume changes reach the sounds already playing.
 */
using UnityEngine;

public static class SettingsController
{
	public enum ControlMethod { Tap, Tilt }

	/// <summary>
	/// These defaults hold until LoadSettings runs. They match the fallbacks it passes to
	/// PlayerPrefs, so a first run with no saved keys keeps them.
	/// </summary>
	public static float BGMVolume { get; private set; } = 1f;
	public static float SFXVolume { get; private set; } = 1f;
	public static bool EnableRecording { get; private set; } = true;
	public static ControlMethod CurrentControlMethod { get; private set; }

	public static void LoadSettings()
	{
		BGMVolume = PlayerPrefs.GetFloat("BGMVolume", 1f);
		SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);
		EnableRecording = PlayerPrefs.GetInt("EnableRecording", 1) == 1;
		// The stored int is cast straight to the enum: 0 gives Tap, 1 gives Tilt, and any other
		// saved number becomes an unnamed value instead of an error.
		CurrentControlMethod = (ControlMethod)PlayerPrefs.GetInt("ControlMethod", 0);
		AudioManager.UpdateVolumes();
	}

	public static void UpdateBGMVolume(float volume)
	{
		BGMVolume = volume;
		PlayerPrefs.SetFloat("BGMVolume", volume);
		AudioManager.UpdateVolumes();
	}

	public static void UpdateSFXVolume(float volume)
	{
		SFXVolume = volume;
		PlayerPrefs.SetFloat("SFXVolume", volume);
		AudioManager.UpdateVolumes();
	}

	public static void UpdateControlMethod(bool isTap)
	{
		// Saved as 0 for Tap or 1 for Tilt, the numbers LoadSettings casts back.
		CurrentControlMethod = isTap ? ControlMethod.Tap : ControlMethod.Tilt;
		PlayerPrefs.SetInt("ControlMethod", (int)CurrentControlMethod);
	}

	public static void UpdateEnableRecording(bool enabled)
	{
		EnableRecording = enabled;
		// Kept as 1 or 0, because LoadSettings treats only 1 as true.
		PlayerPrefs.SetInt("EnableRecording", enabled ? 1 : 0);
	}
}
