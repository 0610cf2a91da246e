/*
 * Plays effects and music through a lazily created single instance that owns two sources, one for
 * music and one for a looping long effect. Short effects each get a temporary object named after
 * the clip, and this name lets StopFX find it. Background music loads asynchronously through
 * ResourcesDownloader, and only the clip matching the latest request is played. Enable flags are
 * saved to PlayerPrefs and default to on.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Reflection.Obfuscation(Exclude = true)]
public class SoundManager : MonoBehaviour 
{
	static SoundManager instance = null;
	internal static bool enable_sound = true;
	internal static bool enable_music = true;
	
	/// <summary>
	/// Name of the music last requested; the load callback uses it to ignore stale loads, and it is
	/// cleared when music stops.
	/// </summary>
	static string current_bg_music = string.Empty;
	static float bkp_volume = 1f;
	
	AudioSource audioSourceMusic;
	AudioSource audioSourceLongFX;

	Dictionary<string, AudioClip> fx_cache = new Dictionary<string, AudioClip>();

	void Awake() 
	{
		instance = this;
		// Removes any sources already on the object so that exactly these two fresh sources are
		// used.
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		for(int i = 0;i < sources.Length; i ++)
			DestroyImmediate(sources[i]);

		audioSourceMusic = gameObject.AddComponent<AudioSource>();
		audioSourceLongFX = gameObject.AddComponent<AudioSource>();
		
		// A missing key reads as 1, so sound and music are on for a first run.
		enable_music = (PlayerPrefs.GetInt("ENABLE_MUSIC", 1)==1)?true:false;
		enable_sound = (PlayerPrefs.GetInt("ENABLE_SOUND", 1)==1)?true:false;
	}
	
	void OnApplicationQuit()
	{
		Destroy(this.gameObject);
	}

	public static void set_enable_music(bool _enable)
	{
		enable_music = _enable;
		PlayerPrefs.SetInt("ENABLE_MUSIC", (_enable) ? 1 : 0);
		PlayerPrefs.Save();
		// Re-enabling looks up the current screen's track, so a screen must be active when this is
		// called.
		if(_enable)
		{
			PlayBackgroundMusic();
		}else
		{
			StopBgMusic();
		}
	}

	public static void set_enable_sound(bool _enable)
	{
		enable_sound = _enable;
		PlayerPrefs.SetInt("ENABLE_SOUND", (_enable) ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	private static SoundManager get_instance()
	{
		// Creates a manager object on first use if none exists in the scene.
		if(instance == null)
		{
			GameObject go = new GameObject("SoundManager");			
			instance = go.AddComponent<SoundManager>();
		}
		
		return instance;
	}
	
	public static void PlayFX(string clip_name)
	{
		PlayFX(clip_name, true);
	}
	
	public static void PlayFX(string clip_name, bool save_to_cache)
	{
		get_instance().play_fx(clip_name, save_to_cache, 1f);
	}
	
	public static void PlayFX(string clip_name, bool save_to_cache, float pitch, float volume = 1f)
	{
		get_instance().play_fx(clip_name, save_to_cache, pitch, volume);
	}
	
	public static void LongFXPitch(float pitch)
	{
		get_instance().audioSourceLongFX.pitch = pitch;
	}
	
	public static void PlayLongFX(string clip_name, float pitch = 1f)
	{
		get_instance().play_long_fx(clip_name, pitch);
	}
	
	public static void StopFX(string clip_name)
	{
		get_instance().stop_fx(clip_name);
	}
		
	public static void StopLongFX()
	{
		get_instance().stop_long_fx();
	}
	
	public static void PlayBgMusic(string clipName, float volume)
	{				
		string clipNameKey = clipName;

		// An empty name stops the music instead of loading anything.
		if(clipNameKey == string.Empty)
		{
			StopBgMusic();	
			return;		
		}
		
		// Asking again for the track already playing only changes its volume, without reloading.
		if(current_bg_music == clipNameKey && get_instance().audioSourceMusic.isPlaying)
		{
			get_instance().audioSourceMusic.volume = volume;
			return;			
		}
		

		// The previous track is unloaded before the name switches, so its callback no longer
		// matches.
		ResourcesDownloader.Unload(current_bg_music, EResourceType.sound);
		current_bg_music = clipNameKey;		
		get_instance().play_bg_music(clipNameKey,volume);			
	}
	
	public static void PlayBackgroundMusic()
	{	
		string name = ScreenManager.get_current_screen().GetBackGroungClipName();	
		float volume = ScreenManager.get_current_screen().GetBackGroungVolume();
		PlayBgMusic(name, volume);

	}
	
	public static void SetBgMusicVolume(float volume)
	{
		get_instance().audioSourceMusic.volume = volume;
	}
	
	public static void SetBgMusicPitch(float pitch)
	{
		get_instance().audioSourceMusic.pitch = pitch;
	}	
	
	public static void StopBgMusic()
	{	
		get_instance().stop_bg_music();
	}

    private void play_fx(string clip_name, bool save_to_cache, float pitch, float volume = 1f)
	{
		if(!enable_sound)
			return;
		
		// With save_to_cache false, a clip not already cached is loaded again from Resources on
		// every call.
		AudioClip audio = load_fx(clip_name, save_to_cache);
		if(audio != null)
		{
			GameObject go = new GameObject(clip_name);
			AudioSource source = go.AddComponent<AudioSource>();
			source.volume = volume;
			source.pitch = pitch;
			source.clip = audio;
			source.Play();
			// Lifetime scales with pitch: a 2 s clip at pitch 2 is removed after 1 s.
			GameObject.Destroy(go, audio.length / pitch);			
		}
	}
	
	private void play_long_fx(string clip_name, float pitch)
	{
		if(!enable_sound)
			return;
		
		AudioClip audio = load_fx(clip_name);
		if(audio != null && audioSourceLongFX != null)
		{
			// Only one long effect can play; a new call replaces the clip on the shared looping
			// source.
			audioSourceLongFX.pitch = pitch;
			audioSourceLongFX.clip = audio;
			audioSourceLongFX.loop = true;			
			audioSourceLongFX.Play();
		}
	}
	
	private void stop_long_fx()
	{
		if(audioSourceLongFX != null)
		{
			audioSourceLongFX.Stop();
		}
	}
	
	private void stop_fx(string clip_name)
	{
		// Finds the first active object with that name, so with overlapping plays of one clip,
		// only one is stopped per call.
		GameObject go = GameObject.Find(clip_name);
		if(go != null)
		{
			GameObject.Destroy(go);
		}
	}
	
	private void play_bg_music(string clip_name, float volume)
	{
		// When music is disabled, the name is still recorded but nothing loads; enabling later
		// reloads it because that track is not playing.
		if(!enable_music)
			return;			

		ResourcesDownloader.Download(clip_name, EResourceType.sound, OnBgMusicLoaded);			
	}	
	
	void OnBgMusicLoaded(object sender, System.EventArgs e)
	{
		// Plays only if the loaded clip is the cached clip for the latest requested name, so an
		// older load finishing late is ignored.
		if(sender != null && sender is AudioClip && sender == ResourcesDownloader.GetFromCache(current_bg_music)){
            // The volume comes from the current screen, not from the value given to PlayBgMusic.
            float volume = ScreenManager.get_current_screen().GetBackGroungVolume();
		    audioSourceMusic.volume = volume;
		    bkp_volume = volume;
		    audioSourceMusic.loop = true;
		    audioSourceMusic.clip = (AudioClip)sender;
		    audioSourceMusic.Play();			
		}
	}

	private void stop_bg_music()
	{		
		if(audioSourceMusic != null)
		{
			audioSourceMusic.Stop();
			Resources.UnloadAsset(audioSourceMusic.clip);
			audioSourceMusic.clip = null;
			// Clearing the name makes the next request for the same track load it afresh.
			current_bg_music = string.Empty;
		}
	}
	
	private AudioClip load_fx(string clip_name)
	{
		return load_fx(clip_name, true);
	}
	
	private AudioClip load_fx(string clip_name, bool save_to_cache)
	{
		// A cached clip is returned even when the caller asked not to cache.
		if(fx_cache.ContainsKey(clip_name))
			return fx_cache[clip_name];

		// Clips are looked up under the "music/" folder of Resources; a missing clip gives null,
		// and callers then play nothing.
		AudioClip audio = Resources.Load("music/" + clip_name) as AudioClip;
		if(audio != null && !fx_cache.ContainsKey(clip_name) && save_to_cache)
			fx_cache.Add(clip_name, audio);
		
		return audio;
	}
}	
