/*
 * Caches one AudioClip per name, loaded through ResourcesManager from Audio/Sound or Audio/Music,
 * and remembers every AudioSource given that clip so they can be stopped, paused, muted or
 * released together. The play methods create the cache entry first, configure the caller's source
 * and mute it from GameGlobalData.isAudioOn. Apart from SpawnSound and SpawnMusic, every public
 * method does nothing when AndroidManager reports a low phone, so such devices load and play no
 * audio through it. Release hands all clip paths back to ResourcesManager and empties both caches,
 * so the next play loads the clip again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioName
{
	public const string stage_win = "fx_stage_win";
	public const string stage_lose = "fx_stage_lose";
	public const string brake = "fx_brake";
	public const string friction = "fx_friction";
	public const string overtake = "fx_overtake";
	public const string speaker = "fx_speaker";
	public const string hit = "fx_hit";
	public const string engine = "fx_engine";
	public const string button = "fx_button";
	public const string moneyin = "fx_moneyin";
	public const string moneyout = "fx_money_out";
	public const string rain = "fx_rain";
	public const string thunder = "fx_thunder";
	public const string stage321 = "fx_stage321";
	public const string police = "fx_police";
	public const string star = "fx_star";

	public const string bg_ingame = "m_ingame";
}

public class AudioManager : TUSingleton<AudioManager> {
	/// <summary>
	/// One cached clip plus the sources it has been assigned to; the clip is loaded synchronously
	/// in the constructor, and Contains checks keep the list free of duplicates.
	/// </summary>
	private class AudioItem
	{
		public string clipPath;
		public AudioClip clip;
		public List<AudioSource> audios;
		
		public AudioItem(string _path)
		{
			clipPath = _path;
			clip = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<AudioClip>(_path);
			audios = new List<AudioSource>();
		}

		public void AddAudio(AudioSource _audio)
		{
			if(audios.Contains(_audio) == false)
			{
				_audio.clip = clip;
				audios.Add(_audio);
			}
		}
		
		public void StopAudio()  //用于停止播放
		{
			for(int i=0; i<audios.Count; i++)
			{
				audios[i].Stop();
			}
		}
		
		/// <summary>
		/// With state false every tracked source gets Play, so a source that was stopped rather
		/// than paused starts again from the beginning.
		/// </summary>
		public void PauseAudio(bool state)	//用于暂停播放
		{
			for(int i=0; i<audios.Count; i++)
			{
				if(state)
				{
					audios[i].Pause();
				}else
				{
					audios[i].Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Keyed by audioName, not by path; sounds and musics are separate, so stopping or pausing
	/// sounds never reaches music sources.
	/// </summary>
	private Dictionary<string, AudioItem> sounds = new Dictionary<string, AudioItem>();
	private Dictionary<string, AudioItem> musics = new Dictionary<string, AudioItem>();
	
	/// <summary>
	/// Shared enumerator reused by every method that walks a cache; each walk reassigns it before
	/// calling MoveNext.
	/// </summary>
	private Dictionary<string, AudioItem>.Enumerator e;	
	
	//所有参与暂停的AudioSource
	private List<AudioSource> pauses = new List<AudioSource>();

    /// <summary>
    /// Loads and caches the clip only on the first request for a name; the path is returned either
    /// way, e.g. "fx_hit" gives "Audio/Sound/fx_hit".
    /// </summary>
    public string SpawnSound(string audioName)
    {
        string path = string.Format("Audio/Sound/{0}", audioName);
        if(!sounds.ContainsKey(audioName))
        {
            sounds.Add(audioName, new AudioItem(path));
        }
        return path;
    }

    public string SpawnMusic(string audioName)
    {
        string path = string.Format("Audio/Music/{0}", audioName);
        if (!musics.ContainsKey(audioName))
        {
            musics.Add(audioName, new AudioItem(path));
        }
        return path;
    }

	/// <summary>
    /// 音乐音效播放接口
	/// audioSource : 挂载的AudioSource组件源
	/// audioName : Resources/Market/Audio/Music(or Sound)下的路径名,根据需求修改ResourcesManager的UpdateList
	/// isLoop : 是否循环
	/// volume : 音量大小
	/// pitch : 音高
	/// </summary>
	public void PlaySoundSingleton(AudioSource audioSource, string audioName, bool isSingleton = false, bool isLoop = false, float volume = 1, float pitch = 1)
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			SpawnSound(audioName);
			// If any source already tracked under this name is playing, even a different one, the
			// call returns without touching audioSource, so the clip never overlaps itself among
			// tracked sources.
			for(int i=0;i< sounds[audioName].audios.Count; i++)
			{
				if(sounds[audioName].audios[i].isPlaying == true)
				{
					return;
				}
			}

			if(sounds[audioName].audios.Contains(audioSource)==false)
				sounds[audioName].audios.Add(audioSource);
			audioSource.clip = sounds[audioName].clip;
			audioSource.playOnAwake = false;
			audioSource.loop = isLoop;
			audioSource.volume = volume;
			audioSource.pitch = pitch;
			// Mute follows the global flag at play time; later toggles reach this source through
			// MuteSound because it is now tracked.
			audioSource.mute = !TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn ;
			if(audioSource.isPlaying==false)
			{
				audioSource.Play();
			}
		}
	}
	/// <summary>
	/// Same setup as PlaySoundSingleton without the is-playing check, so one clip may play on
	/// several sources at once.
	/// </summary>
	public void PlaySound(AudioSource audioSource, string audioName, bool isLoop = false, float volume = 1, float pitch = 1)
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			SpawnSound(audioName);
			if(sounds[audioName].audios.Contains(audioSource)==false)
			sounds[audioName].audios.Add(audioSource);
			audioSource.clip = sounds[audioName].clip;
			audioSource.playOnAwake = false;
			audioSource.loop = isLoop;
			audioSource.volume = volume;
			audioSource.pitch = pitch;
			audioSource.mute = !TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn ;
			if(audioSource.isPlaying==false)
			{
				audioSource.Play();
			}
		}
	}

	//该方法播放的源产生的AudioClip只有一个（减少音乐播放提供的方法）
	public void PlayMusic(AudioSource audioSource, string audioName)
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			SpawnMusic(audioName);
			if(musics[audioName].audios.Contains(audioSource)==false)
			musics[audioName].audios.Add(audioSource);
			audioSource.clip = musics[audioName].clip;
			// Music always loops at volume and pitch 1; because it is tracked in musics, only
			// MuteMusic and Release act on it, not StopAll or PauseAll.
			audioSource.loop = true;
			audioSource.volume = 1;
			audioSource.pitch = 1;
			audioSource.mute = !TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn ;
			if(audioSource.isPlaying==false)
			{
				audioSource.Play();
			}
		}
	}

	public void StopAll() //停止播放音效
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			e = sounds.GetEnumerator();
			while(e.MoveNext())
			{
				for(int i=0; i<e.Current.Value.audios.Count; i++)
				{
					Stop(e.Current.Value.audios[i]);
				}
			}
		}
	}


	public void StopAll(string audioName) //停止播放音效
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			// An unknown audioName does nothing; a known one stops only the sources tracked under
			// it.
			for(int i =0;i<sounds.Count;i++)
			{
				if(sounds.ContainsKey(audioName))
				{
					sounds[audioName].StopAudio();
				}
			}
		}
	}
	
	public void PauseAll(bool state)//暂停游戏音效
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			// Only a pause clears the list, so a resume plays back just the sources paused since
			// the last PauseAll(true).
			if(state)
				pauses.Clear();
			e = sounds.GetEnumerator();
			while(e.MoveNext())
			{
				for(int i=0; i<e.Current.Value.audios.Count; i++)
				{
					Pause(e.Current.Value.audios[i], state);
				}
			}
		}
	}
	
	public void PauseAll(string audioName, bool state)//暂停游戏音效
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			for(int i =0;i<sounds.Count;i++)
			{
				if(sounds.ContainsKey(audioName))
				{
					// This path goes through AudioItem.PauseAudio and ignores pauses, so resuming
					// plays every source of that name.
					sounds[audioName].PauseAudio(state);
				}
			}
		}
	}
	
	public void Stop(AudioSource source)
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			source.Stop();
		}
	}
	
	public void Pause(AudioSource source, bool state)
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			if(state)
			{
				pauses.Add(source);
				source.Pause();
			}else if(pauses.Contains(source))
			{
				source.Play();
			}
		}
	}

	//处理静音开关的函数
	public void MuteAudio()
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			// The flag is toggled before it is pushed, so sounds and music both take the new
			// value.
			TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn = !TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn;
			MuteSound();
			MuteMusic();
		}
	}
	public void MuteSound()
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			e = sounds.GetEnumerator();
			while(e.MoveNext())
			{
				for(int i=0; i<e.Current.Value.audios.Count; i++)
				{
					e.Current.Value.audios[i].mute =  !TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn;
				}
			}
		}
	}
	public void MuteMusic()
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			e = musics.GetEnumerator();
			while(e.MoveNext())
			{
				for(int i=0; i<e.Current.Value.audios.Count; i++)
				{
					e.Current.Value.audios[i].mute = !TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn;
				}
			}
		}
	}

	public void Release()
	{
		if(AndroidManager.Instance.IsLowPhone() == false)
		{
			StopAll();
			e = sounds.GetEnumerator();
			while(e.MoveNext())
			{
				//ResourcesManager可能已经被销毁
				if(TUGlobalSingleton<ResourcesManager>.Singleton)
				{
					TUGlobalSingleton<ResourcesManager>.Singleton.Release<AudioClip>(e.Current.Value.clipPath);
				}
			}
			
			e = musics.GetEnumerator();
			while(e.MoveNext())
			{
				//ResourcesManager可能已经被销毁
				if(TUGlobalSingleton<ResourcesManager>.Singleton)
				{
					TUGlobalSingleton<ResourcesManager>.Singleton.Release<AudioClip>(e.Current.Value.clipPath);
				}
			}
			// Emptied so the next play reloads each clip instead of reusing a released one.
			sounds.Clear() ;
			musics.Clear() ;
		}
	}
}
