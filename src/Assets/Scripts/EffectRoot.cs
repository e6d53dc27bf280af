using UnityEngine;
using System.Collections.Generic;

// Short effects on the Effect object: bonus bursts, the power-up aura, damage and break flashes.
// Each is a SpriteRenderer child moved and faded here, destroyed at the end of its life.
// Purely visual: nothing here touches the game's state or the EffDot pool.
public class EffectRoot : MonoBehaviour {

	// btleffect32 chips (as EffectController uses them)
	const int CHIP_SHOCK = 13;
	const int CHIP_RING = 19;
	const int CHIP_AURA = 24;
	const int CHIP_SKILL = 106;
	const int CHIP_DEBRIS = 110;

	class Eff {
		public GameObject obj;
		public SpriteRenderer sr;
		public Transform follow;	// aura: stays on it
		public Vector3 vec;			// move per second
		public float grow;			// scale added per second
		public float size;
		public float time;
		public float life;
		public float fade;			// fade-out seconds at the end
		public Color col;
		public bool pulse;
	}
	List<Eff> effs = new List<Eff>();

	void Update () {
		for(int i = effs.Count - 1; i >= 0; i--){
			Eff e = effs[i];
			if(e.obj == null){
				effs.RemoveAt(i);
				continue;
			}
			e.time += Time.deltaTime;
			if(e.time >= e.life || (e.pulse && e.follow == null)){
				End(i);
				continue;
			}
			Transform tr = e.obj.transform;
			if(e.follow != null){
				tr.position = e.follow.position;
			}else{
				tr.position += e.vec * Time.deltaTime;
			}
			float s = e.size + e.grow * e.time;
			if(e.pulse) s *= 1f + 0.15f * Mathf.Sin(e.time * 12f);
			tr.localScale = new Vector3(s, s, 1f);
			Color c = e.col;
			if(e.life - e.time < e.fade) c.a *= (e.life - e.time) / e.fade;
			e.sr.color = c;
		}
	}

	// battle won: the running effects end
	public void PlayEff_Clear(){
		for(int i = effs.Count - 1; i >= 0; i--) End(i);
	}

	// bonus burst: 420 power, 421 speed, 422 guard, 423 MP, 424 HP (the map chips of the same ids), 999 SP
	public void PlayEff_Bounsu(Vector3 pos, int id){
		float u = Unit();
		Color col = BonusColor(id);
		Sprite icon = id < 999 ? Chip(Data.map_sprites, id) : Chip(Data.eff_sprites, CHIP_SKILL);
		Add(icon, pos, Color.white, u, 0f, 1.0f, 0.5f).vec = new Vector3(0f, u * 1.5f, 0f);
		Add(Chip(Data.eff_sprites, CHIP_RING), pos, col, u * 0.5f, u * 4f, 0.4f, 0.3f);
		for(int i = 0; i < 6; i++){
			Eff e = Add(Chip(Data.eff_sprites, CHIP_SHOCK), pos, col, u * 0.3f, 0f, 0.6f, 0.4f);
			e.vec = Quaternion.Euler(0f, 0f, i * 60f) * new Vector3(u * 2f, 0f, 0f);
		}
	}

	// aura on the target for time seconds; a new one replaces the old one
	public void PlayEff_Attack(GameObject target, float time, int id){
		if(target == null) return;
		for(int i = effs.Count - 1; i >= 0; i--){
			if(effs[i].pulse && effs[i].follow == target.transform) End(i);
		}
		Color col = id == 0 ? Color.white : BonusColor(id);
		col.a = 0.6f;
		Eff e = Add(Chip(Data.eff_sprites, CHIP_AURA), target.transform.position, col, Unit() * 1.5f, 0f, time, 0.5f);
		e.follow = target.transform;
		e.pulse = true;
	}

	// the hero is hit: red flash
	public void PlayEff_Damage(Vector3 pos){
		float u = Unit();
		Add(Chip(Data.eff_sprites, CHIP_RING), pos, new Color(1f, 0.2f, 0.2f, 1f), u * 0.5f, u * 6f, 0.3f, 0.2f);
		Add(Chip(Data.eff_sprites, CHIP_SHOCK), pos, new Color(1f, 0.3f, 0.3f, 0.8f), u, u * 2f, 0.25f, 0.25f);
	}

	// an enemy breaks: flash and flying debris
	public void PlayEff_Break(Vector3 pos){
		float u = Unit();
		Add(Chip(Data.eff_sprites, CHIP_RING), pos, Color.white, u, u * 8f, 0.5f, 0.4f);
		for(int i = 0; i < 8; i++){
			Eff e = Add(Chip(Data.eff_sprites, CHIP_DEBRIS), pos, Color.white, u * 0.4f, 0f, 0.8f, 0.5f);
			e.vec = Quaternion.Euler(0f, 0f, i * 45f + Random.Range(-20f, 20f)) * new Vector3(u * Random.Range(3f, 6f), 0f, 0f);
		}
	}

	Eff Add(Sprite sprite, Vector3 pos, Color col, float size, float grow, float life, float fade){
		Eff e = new Eff();
		e.obj = new GameObject("eff");
		e.obj.transform.SetParent(transform, false);
		e.obj.transform.position = pos;
		e.obj.transform.localScale = new Vector3(size, size, 1f);
		e.sr = e.obj.AddComponent<SpriteRenderer>();
		e.sr.sprite = sprite;
		e.sr.sortingOrder = 100;
		if(Data.ui != null && Data.ui.material_kasan != null) e.sr.material = Data.ui.material_kasan;
		e.sr.color = col;
		e.col = col;
		e.size = size;
		e.grow = grow;
		e.life = life;
		e.fade = fade;
		effs.Add(e);
		return e;
	}

	void End(int i){
		Destroy(effs[i].obj);
		effs.RemoveAt(i);
	}

	// effects are sized by the hero (7 on the map, 0.4 in battle)
	static float Unit(){
		if(Data.player == null) return 1f;
		float s = Mathf.Abs(Data.player.transform.localScale.x);
		return s > 0f ? s : 1f;
	}

	static Sprite Chip(Sprite[] sheet, int no){
		if(sheet == null || no < 0 || no >= sheet.Length) return null;
		return sheet[no];
	}

	static Color BonusColor(int id){
		switch(id){
		case 420: return new Color(1f, 0.4f, 0.3f, 1f);	//power
		case 421: return new Color(0.4f, 1f, 1f, 1f);	//speed
		case 422: return new Color(1f, 0.9f, 0.3f, 1f);	//guard
		case 423: return new Color(0.4f, 0.6f, 1f, 1f);	//MP
		case 424: return new Color(0.4f, 1f, 0.5f, 1f);	//HP
		case 999: return new Color(1f, 0.6f, 1f, 1f);	//SP
		}
		return Color.white;
	}
}
