// TEMPORARY skeletons so the build links; replaced by the real classes
using UnityEngine;
public class EffectRoot : MonoBehaviour {
	public void PlayEff_Clear() {} public void PlayEff_Bounsu(Vector3 pos, int id) {} public void PlayEff_Attack(GameObject target, float time, int id) {}
	public void PlayEff_Damage(Vector3 pos) {} public void PlayEff_Break(Vector3 pos) {}
}
public class UnityAdsController : MonoBehaviour { public void ShowUnityAds() {} }
public static class Sound {
	public static void LoadBgm(string key, string clip, int a, int b) {} public static void LoadSe(string key, string clip) {}
	public static void PlayBgm(string key) {} public static void PlaySe(string key, int ch = -1) {}
	public static void StopBgm_Fade(float sec, string key) {} public static void SetField_Time(float t) {} public static void _Update() {}
	public static void VolumeUp() {} public static void VolumeDown() {} public static void SetSEVolume(float v) {} public static void SetBgmVolume(float v) {}
}
