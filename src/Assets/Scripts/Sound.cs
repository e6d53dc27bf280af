using UnityEngine;
using System.Collections.Generic;

// Music and sound effects by key (clips from Resources/Sound/).
// The sources are children of a "Sound" object made on first use:
// "SoundBgm" the music, "SoundSe" the effects, "SoundSe0".."SoundSe3" the numbered channels.
// Volumes 0..1; the save keeps them as 0..10 in sd.etc[20] (music) and sd.etc[21] (sound).
public static class Sound {

	const int SE_CHANNEL = 4;

	static Dictionary<string, AudioClip> bgm_clips = new Dictionary<string, AudioClip>();
	static Dictionary<string, AudioClip> se_clips = new Dictionary<string, AudioClip>();

	static GameObject root;
	static AudioSource bgm;
	static AudioSource se;
	static AudioSource[] se_ch = new AudioSource[SE_CHANNEL];

	static float bgm_volume = 1f;
	static float se_volume = 1f;

	static string bgm_key = "";		// music playing, "" = none
	static string next_key = null;	// music after the fade, null = no fade
	static float fade_time;
	static float fade_max;

	static float field_time;		// where the field music starts next
	static bool field_keep;			// field_time is set: do not overwrite it

	// loopStart/loopEnd: every call passes 0,0 (the whole clip loops), so they are not kept
	public static void LoadBgm(string key, string clipName, int loopStart, int loopEnd){
		AudioClip clip = Resources.Load<AudioClip>("Sound/" + clipName);
		if(clip != null) bgm_clips[key] = clip;
	}

	public static void LoadSe(string key, string clipName){
		AudioClip clip = Resources.Load<AudioClip>("Sound/" + clipName);
		if(clip != null) se_clips[key] = clip;
	}

	// starts the music at once; an unknown key changes nothing
	public static void PlayBgm(string key){
		if(!bgm_clips.ContainsKey(key)) return;
		Check();
		next_key = null;
		if(key == bgm_key && bgm.isPlaying){
			bgm.volume = bgm_volume;
			if(IsField(key)) field_keep = false;
			return;
		}
		Play(key);
	}

	// ch -1: overlapping one-shot; 0..3: the channel's sound is replaced
	public static void PlaySe(string key, int ch = -1){
		AudioClip clip;
		if(!se_clips.TryGetValue(key, out clip)) return;
		Check();
		if(ch < 0 || ch >= SE_CHANNEL){
			se.PlayOneShot(clip, 1f);
			return;
		}
		se_ch[ch].Stop();
		se_ch[ch].clip = clip;
		se_ch[ch].Play();
	}

	// fades the music out over seconds, then plays key ("0" or unknown = silence)
	public static void StopBgm_Fade(float seconds, string key){
		Check();
		if(key == bgm_key && bgm_key != "" && bgm.isPlaying){
			//already playing: keep it
			next_key = null;
			bgm.volume = bgm_volume;
			if(IsField(key)) field_keep = false;
			return;
		}
		if(bgm_key == "" || !bgm.isPlaying || seconds <= 0f){
			next_key = null;
			Play(key);
			return;
		}
		if(next_key == null){
			LeaveField();
			fade_time = fade_max = seconds;
		}
		next_key = key;
	}

	// the position where the next field music ("field", "bgm_end") starts
	public static void SetField_Time(float time){
		Check();
		field_time = time;
		field_keep = true;
	}

	// every frame (Data.Update): the fade
	public static void _Update(){
		if(next_key == null) return;
		Check();
		if(next_key == null) return;
		fade_time -= Time.deltaTime;
		if(fade_time > 0f){
			bgm.volume = bgm_volume * fade_time / fade_max;
			return;
		}
		string key = next_key;
		next_key = null;
		Play(key);
	}

	// event steps 50/51: music and sound one step louder/quieter together
	public static void VolumeUp(){
		AddVolume(1);
	}

	public static void VolumeDown(){
		AddVolume(-1);
	}

	static void AddVolume(int add){
		Data.sd.etc[20] = Step(Data.sd.etc[20], add);
		Data.sd.etc[21] = Step(Data.sd.etc[21], add);
		SetBgmVolume(Data.sd.etc[20] * 0.1f);
		SetSEVolume(Data.sd.etc[21] * 0.1f);
		PlaySe("yes");
	}

	static byte Step(byte volume, int add){
		int v = volume + add;
		if(v < 0) v = 0;
		if(v > 10) v = 10;
		return (byte)v;
	}

	public static void SetSEVolume(float volume){
		se_volume = Mathf.Clamp01(volume);
		Check();
		se.volume = se_volume;
		for(int i = 0; i < SE_CHANNEL; i++) se_ch[i].volume = se_volume;
	}

	public static void SetBgmVolume(float volume){
		bgm_volume = Mathf.Clamp01(volume);
		Check();
		if(next_key == null) bgm.volume = bgm_volume;
	}

	static bool IsField(string key){
		return key == "field" || key == "bgm_end";
	}

	// leaving the field music: remember where it stood, unless a position is already set
	static void LeaveField(){
		if(IsField(bgm_key) && !field_keep){
			field_time = bgm.time;
			field_keep = true;
		}
	}

	static void Play(string key){
		LeaveField();
		bgm.Stop();
		bgm_key = "";
		bgm.volume = bgm_volume;
		AudioClip clip;
		if(!bgm_clips.TryGetValue(key, out clip)) return;
		bgm.clip = clip;
		bgm.loop = true;
		bgm.time = 0f;
		if(IsField(key)){
			bgm.time = field_time;
			field_keep = false;
		}
		bgm.Play();
		bgm_key = key;
	}

	// the sources of this scene; a new scene (new game) gets new ones and starts silent
	static void Check(){
		if(root != null) return;
		root = new GameObject("Sound");
		bgm = Source("SoundBgm");
		bgm.loop = true;
		bgm.volume = bgm_volume;
		se = Source("SoundSe");
		se.volume = se_volume;
		for(int i = 0; i < SE_CHANNEL; i++){
			se_ch[i] = Source("SoundSe" + i);
			se_ch[i].volume = se_volume;
		}
		bgm_key = "";
		next_key = null;
		field_time = 0f;
		field_keep = false;
	}

	static AudioSource Source(string name){
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(root.transform, false);
		return obj.AddComponent<AudioSource>();
	}
}
