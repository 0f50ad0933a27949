/*
 * Shared audio player that survives scene loads. GetInstance finds the GameObject named
 * "SoundSource" or instantiates it from the Resources prefab, and Awake marks it DontDestroyOnLoad
 * so later lookups find the same object. Clips load once into static fields. The prefab's first
 * AudioSource plays effects and its second plays looping music, and both mute flags follow
 * LevelsManager's settings through SoundSettingsChanged.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using UnityEngine;

public class SoundScript : MonoBehaviour
{
   private static Dictionary<string, AudioClip> _audioClips;
   private static AudioClip _levelTheme;
   private static AudioClip _menuTheme;
   private AudioSource _source;
   private AudioSource _backgroundMusic;
   private const string DefaultName = "SoundSource";

   private static void StaticInit()
   {
      // Loading runs only once per process. Both GetInstance and Awake call this because either
      // may run first.
      if (_audioClips != null)
      {
         return;
      }
      var res = new Dictionary<string, AudioClip>();
      res.Add("drop", Resources.Load<AudioClip>("Sounds/drop2"));
      res.Add("click", Resources.Load<AudioClip>("Sounds/click1"));
      res.Add("levelcomplited", Resources.Load<AudioClip>("Sounds/levelcomplited1"));
      res.Add("winmenu", Resources.Load<AudioClip>("Sounds/tada"));
      res.Add("bomb", Resources.Load<AudioClip>("Sounds/bomb"));
      _audioClips = res;

      _levelTheme = Resources.Load<AudioClip>("Sounds/level-theme");
      _menuTheme = Resources.Load<AudioClip>("Sounds/music_menu");
   }

   /// <summary>
   /// Finder. Get exists object or create new. Hooray!
   /// </summary>
   public static SoundScript GetInstance()
   {
      var go = GameObject.Find(DefaultName);

      if (go != null)
      {
         return go.GetComponent<SoundScript>();
      }

      go = (GameObject)Instantiate(Resources.Load<GameObject>(DefaultName));
      go.name = DefaultName;
      // Needs Camera.main to exist, since the new object is parented next to the main camera.
      go.transform.parent = Camera.main.transform.parent;
      go.transform.localPosition = new Vector3(0f, 0f, 0f);

      StaticInit();

      return go.GetComponent<SoundScript>();
   }

   void Awake()
   {
      StaticInit();             
      var sources = GetComponents<AudioSource>();
      // Relies on the prefab carrying at least two AudioSources in this order: effects first, then
      // music.
      _source = sources[0];
      _backgroundMusic = sources[1];
      LevelsManager.Instance.SoundSettingsChanged += OnSoundSettingsChanged;
      DontDestroyOnLoad(gameObject);
      // Applies the current settings at once instead of waiting for the first change event.
      OnSoundSettingsChanged(null, EventArgs.Empty);
   }

    void OnSoundSettingsChanged(object sender, System.EventArgs eventArgs)
    {
      _source.mute = !LevelsManager.Instance.isSoundEffectsOn;
      _backgroundMusic.mute = !LevelsManager.Instance.isSoundMusicOn;
    }

   void OnDestroy()
   {
      LevelsManager.Instance.SoundSettingsChanged -= OnSoundSettingsChanged;
   }

   public void Play(string soundName)
   {
      // Unknown sound names are ignored silently by the TryGetValue below.
      if (!LevelsManager.Instance.isSoundEffectsOn)
      {
         return;
      }
      AudioClip clip;
      if (_audioClips.TryGetValue(soundName, out clip))
      {
         _source.PlayOneShot(clip);
      }
   }

   public void PlayLevelTheme()
   {
      // Returning when the clip is already set keeps the music from restarting on every scene
      // change that asks for the same theme.
      if (_backgroundMusic.clip == _levelTheme)
      {
         return;
      }

      _backgroundMusic.Stop();
      _backgroundMusic.clip = _levelTheme;
      _backgroundMusic.loop = true;
      _backgroundMusic.Play();
   }

   public void PlayMenuTheme()
   {
      if (_backgroundMusic.clip == _menuTheme)
      {
         return;
      }

      _backgroundMusic.Stop();
      _backgroundMusic.clip = _menuTheme;
      _backgroundMusic.loop = true;
      _backgroundMusic.Play();
   }

   public void PlayWinTheme()
   {
      Play("winmenu");
   }
   
   public void StopBackgroundTheme()
   {
      if (this._backgroundMusic.isPlaying)
         this._backgroundMusic.Stop();
   }
}
