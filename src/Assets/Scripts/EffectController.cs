/*
 * Runs one reusable sprite effect through its whole life. SetEffect, SetEffect_color and SetChild
 * set the motion vectors, the EffFlag bits, the timings and a sprite frame range, turn the
 * GameObject on and put step at MOVE. Update then advances time each frame, loops the frames and
 * applies whichever motions the flags enable. It also spawns follow-up pieces through
 * Data.PlayEffectCld, checks hits against enemies, the player or pickups, and fades the sprite in
 * and out. Reset returns the object to an inactive default. Custom effects read their settings
 * from the Data.eff row indexed by effNo, both at setup and during Update.
 */
using UnityEngine;
using System;

/// <summary>
/// Life is measured by time counting up from 0: the sprite fades in over [0, starttime), shows at
/// full alpha, fades out over (lifetime-endtime, lifetime], and Reset runs once time passes
/// lifetime. Many branches set time to lifetime-endtime to start the fade-out early.
/// </summary>
public class EffectController : MonoBehaviour {

	/// <summary>
	/// Only MOVE runs motion, hits and the lifetime check. DELAY waits until time exceeds delay,
	/// NOACTIVE does nothing, and DEAD resets after one second. SetEffect and SetEffect_color set
	/// MOVE directly.
	/// </summary>
	public enum STEP
	{
		NOACTIVE=0,	//非アクティブ
		DELAY,		//発生前ディレイ
		MOVE,		//動いている
		DEAD		//削除中
	};
	public STEP		step=STEP.NOACTIVE;

	/// <summary>
	/// Index into Data.Enemy for the owning enemy, used for attachment, aura size and damage.
	/// SetEffect turns the value 100 into 0 and sets USE_PLAYER.
	/// </summary>
	public int		useID;			// 飛ばしたやつの識別番号（いらないかも）
	
	public EFF_MOVE	movetype = EFF_MOVE.NONE;
	/// <summary>
	/// Blocks already broken by this effect. The enemy hit loop in Update compares it with each
	/// enemy's cap and passes only the remaining budget to BlockBreak.
	/// </summary>
	public int		breakNum;	//ブロック破壊数
	/// <summary>
	/// Percentage applied to an enemy's BleakNumMax2 to get the per-effect break cap, so 100 keeps
	/// the enemy's own number and 30 gives 30 percent plus one.
	/// </summary>
	public int		breakPow=100;	//ブロック破壊力
	
	public int		doMove;
	/// <summary>
	/// Data.eff row for CUSTOM effects. 0 marks a built-in movetype, and Update skips all
	/// table-driven motion when it is 0.
	/// </summary>
	public int		effNo;	//変更設定参照
							
	/// <summary>
	/// First index into Data.eff_sprites for the frame loop. -1 means a sprite was assigned
	/// directly, and Update then leaves the sprite alone.
	/// </summary>
	public int		chip_S;		//パターンスタート
	public int		chip_E;		//パターンエンド

	public SpriteRenderer	mySpriteRenderer;	//自身画像

	/// <summary>
	/// Seconds since the effect started moving; drives the frames, fades, hit gating and the end of
	/// life.
	/// </summary>
	public float	time;		//現在のライフタイム
	/// <summary>
	/// Seconds since the last spawned piece. It resets to 0 each time Data.PlayEffectCld is called
	/// from the USE_CHILD timer.
	/// </summary>
	public float	time2;		//ライフタイムが進んだら～カウント
	public float	delay;		//発生前のディレイ

	/// <summary>
	/// Bitmask of EffFlag behaviours that Update runs. It is tested through FlagC and single bits
	/// are cleared with &amp;= ~ as each behaviour finishes.
	/// </summary>
	EffFlag			flag;
	/// <summary>
	/// Interval between spawned pieces. 999 and 1000 are so long that spawning in practice comes
	/// only from the explicit wall or hit branches.
	/// </summary>
	float			time2_max;		//ライフタイムが進んだら～カウント

	float			lifetime=1.0f;	//最大のライフタイム
	float			endtime=1.0f;	//非表示になるまでの時間
	float			starttime=1.0f;	//再生開始までの時間
	float			alpha=1.0f;	//最終的なアルファ値

	/// <summary>
	/// Growth rate per second, applied as the factor (1+pos_accele*dt) to pos_add, or to scale_add
	/// when USE_ADD_POS is off. A negative value decays the vector until its length drops below
	/// 0.2.
	/// </summary>
	float			pos_accele;	//移動値加速度

	/// <summary>
	/// Point that homing effects steer toward. Effects with special_02 of 12 and GOLD_GET/GEM_GET
	/// recompute it every frame.
	/// </summary>
	Vector3	target_pos=Vector3.zero;	//目標位置
	Vector3	scale_add=Vector3.zero;	//サイズ加算値
	Vector3	rotate_add=Vector3.zero;	//回転減算値
	Vector3 pos_add=Vector3.zero;		//移動位置加算値

	/// <summary>
	/// Last position used by USE_ROT_FLONT. Vector3.zero counts as unset, which is why Reset clears
	/// it.
	/// </summary>
	Vector3	old_pos=Vector3.zero;		//前回位置
	Color   color_to;			//減算色

	
//############################################		子供を生成する
	public void SetChild(EffectController oya)
	{
		// Sets this object up as a piece spawned from oya. It copies oya's transform and player
		// ownership, then either hands off to a Data.eff-defined effect (oya CUSTOM with
		// special_03 set) or picks a look from oya.movetype. flag and time are not cleared here,
		// so whatever they hold on entry carries over.
		movetype=EFF_MOVE.NONE;
		Color color1=Color.white;

		transform.position=oya.gameObject.transform.position;
		transform.localScale=oya.gameObject.transform.localScale;
		transform.localEulerAngles=oya.gameObject.transform.localEulerAngles;

		// A player-owned oya makes this piece player-owned as well, with breakNum back at 0 and
		// breakPow at 100 so its enemy hits start with a full budget.
		if(oya.FlagC(EffFlag.USE_PLAYER))
		{
			flag|=EffFlag.USE_PLAYER;
			breakNum=0;
			breakPow=100;
		}

		//子供が親から発生する        ///初期化を親の影響出ないように注意（生成とは違うため）
		if(oya.movetype == EFF_MOVE.CUSTOM && Data.eff[oya.effNo].special_03!=0)
		{
			// The sign of special_03 picks the route. For example, special_03=5 gives effnum -5,
			// which SetEffect treats as custom row 5, while special_03=-3 gives 3, which goes to
			// EnemyEffect.
			int effnum=-Data.eff[oya.effNo].special_03;
			int userid=oya.useID;
			// 100 is the value SetEffect reads as player ownership, so the handed-off effect keeps
			// hitting enemies rather than the player.
			if(oya.FlagC(EffFlag.USE_PLAYER)){
				userid = 100;
			}

			if(effnum > 0){
				Data.playercontroller.EnemyEffect(userid,effnum,0,transform.position,transform.localEulerAngles.z,1);
			}else{
				SetEffect((EFF_MOVE)effnum,userid,transform.position,transform.localEulerAngles,transform.localScale);
			}

		}else{
			//直接生成
			if(oya.chip_S==-1){
				// This runs before the switch, so the cases that assign localScale outright
				// (CAT_BORNUS, CHASE1, CAT_ATTACK, POINT2) discard the factor.
				transform.localScale*=0.16f;	//オリジナルの方は大きすぎるので補完する
			}

			// The switch is keyed on oya.movetype, not this object's own movetype, which was just
			// set to NONE. NORMAL4 and every unlisted type share the default shrinking trail.
			switch(oya.movetype)
			{

			//獣人達の必殺ワザ
			case EFF_MOVE.CAT_BORNUS:
			case EFF_MOVE.CAT_BORNUS2:
			{
				mySpriteRenderer.material=Data.ui.material_hutuu;

				// With pos_accele 5 the speed is multiplied by (1+5*dt) every frame, roughly e^5
				// (about 150x) over the one-second life.
				pos_accele=5.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(1, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				
				//相対方向を向く
				if(Camera.main.transform.position.x>transform.position.x){	//相対
					pos_add=Quaternion.Euler(0,0,180)*pos_add;
				}else{
					pos_add=Quaternion.Euler(0,0,0)*pos_add;
				}
				transform.localEulerAngles=Vector3.zero;
				// A negative x scale mirrors the sprite when it sits left of the camera, matching
				// the travel direction set above.
				if(transform.position.x<Camera.main.transform.position.x){
					transform.localScale=new Vector3(-4, 4, 4);
				}else{
					transform.localScale=new Vector3(4, 4, 4);
				}


				// A 0.1 s fade-out with no fade-in keeps the piece at full alpha for 0.9 s.
				lifetime=1.0f;			endtime=0.1f;
				starttime=0.0f;
				alpha=1.0f;
				if(oya.movetype==EFF_MOVE.CAT_BORNUS2){
					// CAT_BORNUS2 gets a black tint at 0.3 alpha instead of white at full alpha.
					color1=new Color32(0,0,0,0);
					alpha=0.3f;
				}

				// chip_S -1 keeps Update from replacing the item sprite with effect frames.
				chip_S=-1;
				mySpriteRenderer.sprite=Data.item_sprites[82];
			}break;

			//狼の必殺ワザ
			case EFF_MOVE.CHASE1:
			{
				// Random jitter of up to ±0.1 spreads consecutive trail pieces.
				transform.position+=new Vector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),0);
				transform.localScale=new Vector3(1, 1, 1);
				scale_add=new Vector3(-1, -1, 0);
				flag|=EffFlag.USE_ADD_SCL;
				// Shrinking at 1 to 1.5 per second from scale 1, the piece loses 0.4 to 0.6 of its
				// size over its 0.4 s life.
				scale_add*=UnityEngine.Random.Range(1.0f,1.5f);
				color1=Color.white;
				chip_S=72;
				chip_E=79;
				// With lifetime equal to endtime, the whole life is a fade-out from 0.8 alpha.
				lifetime=endtime=0.4f;
				alpha=0.8f;
			}break;

			case EFF_MOVE.NORMAL4:
			default:
			{			///移動系
				// Shrinks by 2 per second while looping frames 58-63. The piece fades out from 0.1
				// s to 0.4 s.
				scale_add=new Vector3(-2, -2, 0);
				flag|=EffFlag.USE_ADD_SCL;
				color1=Color.white;
				chip_S=58;	chip_E=63;
				lifetime=0.4f;		endtime=0.3f;
				alpha=1.0f;
			}break;
			case EFF_MOVE.CAT_ATTACK:
			{			///移動系
				// A small z offset keeps these pieces from sharing depth with oya.
				transform.position+=new Vector3(0,0,0.1f);
				transform.localScale=new Vector3(1.5f, 1.5f, 1.5f);
				scale_add=new Vector3(-3, -3, 0);
				flag|=EffFlag.USE_ADD_SCL;
				color1=Color.white;
				chip_S=58;	chip_E=63;
				lifetime=0.3f;		endtime=0.23f;
				alpha=0.7f;
			}break;

			case EFF_MOVE.NORMAL1:		///移動系
			case EFF_MOVE.CHASE2:		///移動系
			{
				scale_add=new Vector3(-2, -2, 0);
				flag|=EffFlag.USE_ADD_SCL;
				color1=Color.white;
				chip_S=32;	chip_E=39;
				lifetime=0.4f;		endtime=0.3f;
				alpha=1.0f;
			}break;

			case EFF_MOVE.NORMAL3:		///移動系（プレイヤー呪い）
			{
				// USE_MUL_SCL and USE_ADD_SCL both read scale_add. The scale therefore gains 0.5
				// per second and is also multiplied by (1+0.5*dt) every frame, and the piece can
				// hit the player for its 3 s life.
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);

				scale_add=new Vector3(0.5f, 0.5f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				color1=Color.white;
				chip_S=chip_E=6;
				lifetime=3;		endtime=0.3f;
				alpha=1.0f;
			}break;
			case EFF_MOVE.POINT1:
			{			///静止系
				// USE_MUL_SCL multiplies the scale by (1+5*dt) each frame. That compounds to
				// roughly e^2.5, about 12x, over 0.5 s, while USE_HIT makes the piece damaging.
				flag|=EffFlag.USE_HIT;
				chip_S=chip_E=0;
				scale_add=new Vector3(5, 5, 0);
				flag|=EffFlag.USE_MUL_SCL;
				lifetime=0.5f;		endtime=0.1f;
				alpha=1.0f;
			}break;
			case EFF_MOVE.POINT2:
			{			///静止系
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);

				// A hitting piece at 1.5 scale that cycles frames 32-39 for 4 s.
				lifetime=4;						
				endtime=0.3f;
				chip_S=32;	chip_E=39;
				alpha=1.0f;
				transform.localScale=Vector3.one*1.5f;

			}break;
			}        // end swich

			//事後処理
			gameObject.SetActive(true);
			// Pieces set up here show at full alpha at once, since color1.a takes alpha whatever
			// starttime holds.
			mySpriteRenderer.enabled=true;
			if(chip_S != -1){
				mySpriteRenderer.sprite=Data.eff_sprites[chip_S];
			}
			step=STEP.MOVE;
			color1.a=alpha;
			mySpriteRenderer.color=color1;

		}	//クラス依存の初期化きたら　end
		
	}


	//###############################################################################

	//リリース時使われる
	public void SetEffect_color(Vector3 pos,Vector3 rot,Vector3 scl , Color32 color)
	{
		// Sets up a BLOCK_BLEAK fragment with the caller's color. flag is OR-ed rather than reset,
		// so bits already present stay set.
		movetype=EFF_MOVE.BLOCK_BLEAK;
		// Base velocity is random in ±10 on each axis, pushed 3 units per second further along the
		// player's current move direction.
		pos_add=new Vector3(UnityEngine.Random.Range(-10f,10f),UnityEngine.Random.Range(-10f,10f),0);
		flag|=EffFlag.USE_ADD_POS;
		pos_add+=Data.playercontroller.move_vec.normalized*3;
		chip_S=chip_E=110;
		lifetime=1.0f;		endtime=0.4f;
		alpha=1.0f;

		gameObject.SetActive(true);
		mySpriteRenderer.enabled=true;
		if(chip_S != -1){
			mySpriteRenderer.sprite=Data.eff_sprites[chip_S];
		}
		transform.position=pos;
		transform.localScale=scl;
		transform.localEulerAngles=rot;
		step=STEP.MOVE;
		// pos_accele -6 scales the speed by about 0.9 per frame at 60 fps. The fragment stops once
		// its speed drops under 0.2.
		pos_accele=-6;
		flag|=EffFlag.USE_ACCELE;

		// The caller's color is used as is, alpha included; no fade-in is applied here.
		mySpriteRenderer.color=color;

	}
	//リリース時使われる
	public void SetEffect(EFF_MOVE move,int userID,Vector3 pos,Vector3 rot,Vector3 scl)
	{
		// Main setup. A negative move selects a Data.eff row; any other value runs the built-in
		// switch. Both routes finish in the shared block that places the transform, sets the
		// sprite and the starting alpha, and enters MOVE.
		movetype=move;
		// Clearing flag first makes the behaviour depend only on this call's settings.
		flag=EffFlag.NONE;

		// userID 100 marks a player-owned effect. It hits enemies instead of the player and stores
		// useID 0.
		if(userID==100)
		{
			flag|=EffFlag.USE_PLAYER;
			userID=0;
			breakNum=0;	//ブロック破壊数
			breakPow=100;	//ブロック破壊力
		}
		useID=userID;
		// Reset to 0 so built-in effects skip the table lookups in Update. The custom branch
		// overwrites it.
		effNo=0;

		Color color1=Color.white;


		//移動セット
		if((int)move<=-1)
		{
			// For example, move = -7 gives num 7, effNo 7 and movetype CUSTOM.
			int	num=-(int)move;
			effNo=num;
			move=movetype=EFF_MOVE.CUSTOM;	//カスタムに変更

			//ポジションの初期化
			if(Data.eff[num].special_01!=0)
			{
				if(Data.eff[num].special_01==1){
					// Mode 1 keeps the caller's z and takes only the camera's x and y.
					pos.x=Camera.main.transform.position.x;
					pos.y=Camera.main.transform.position.y;
				}
				if(Data.eff[num].special_01==2){
					if(FlagC(EffFlag.USE_PLAYER)){
						// Mode 2 spawns within ±0.5 of the chosen target: PlayerTarget for player
						// effects, the player's position otherwise.
						pos=Data.PlayerTarget+new Vector3(UnityEngine.Random.Range(-0.5f,0.5f),UnityEngine.Random.Range(-0.5f,0.5f),0);
					}else{
						pos=Data.playercontroller.pos+new Vector3(UnityEngine.Random.Range(-0.5f,0.5f),UnityEngine.Random.Range(-0.5f,0.5f),0);
					}
				}

				if(Data.eff[num].special_01==3){
					// Mode 3 picks a random point inset 0.5 from the stage edges.
					pos=new Vector3(UnityEngine.Random.Range(Data.STAGE_LEFT+0.5f,Data.STAGE_RIGHT-0.5f),UnityEngine.Random.Range(Data.STAGE_UP-0.5f,Data.STAGE_DOWN+0.5f),0);
				}
				if(Data.eff[num].special_01==4){
					if(UnityEngine.Random.Range(0,2)==0){
						// Mode 4 spawns just outside the left or right edge, with rot 180 or 0.
						// Because pos_add is later built as -pX_m along the rotated x axis, a
						// positive pX_m sends it back across the stage: at rot 180 the vector
						// (-v,0) becomes (+v,0).
						rot.z=180.0f;
						pos=new Vector3(Data.STAGE_LEFT-0.5f,UnityEngine.Random.Range(Data.STAGE_UP-0.5f,Data.STAGE_DOWN+0.5f),0);
					}else{
						rot.z=0;
						pos=new Vector3(Data.STAGE_RIGHT+0.5f,UnityEngine.Random.Range(Data.STAGE_UP-0.5f,Data.STAGE_DOWN+0.5f),0);
					}
				}
				if(Data.eff[num].special_01==5){
					if(UnityEngine.Random.Range(0,2)==0){
						// Mode 5 does the same from the top or bottom edge, using rot 90 or 270.
						rot.z=90.0f;
						pos=new Vector3(UnityEngine.Random.Range(Data.STAGE_LEFT+0.5f,Data.STAGE_RIGHT-0.5f),Data.STAGE_UP+0.5f,0);
					}else{
						rot.z=270.0f;
						pos=new Vector3(UnityEngine.Random.Range(Data.STAGE_LEFT+0.5f,Data.STAGE_RIGHT-0.5f),Data.STAGE_DOWN-0.5f,0);
					}
				}
				if(Data.eff[num].special_01==6){
					// Mode 6 picks one of the four edges at random (Range(0,4) gives 0 to 3).
					int side=UnityEngine.Random.Range(0,4);
					if(side==0){
						pos=new Vector3(Data.STAGE_LEFT-0.5f,UnityEngine.Random.Range(Data.STAGE_UP-0.5f,Data.STAGE_DOWN+0.5f),0);
					}if(side==1){
						pos=new Vector3(Data.STAGE_RIGHT+0.5f,UnityEngine.Random.Range(Data.STAGE_UP-0.5f,Data.STAGE_DOWN+0.5f),0);
					}if(side==2){
						pos=new Vector3(UnityEngine.Random.Range(Data.STAGE_LEFT+0.5f,Data.STAGE_RIGHT-0.5f),Data.STAGE_UP+0.5f,0);
					}if(side==3){
						pos=new Vector3(UnityEngine.Random.Range(Data.STAGE_LEFT+0.5f,Data.STAGE_RIGHT-0.5f),Data.STAGE_DOWN-0.5f,0);
					}
					Vector3 vec=pos-Camera.main.transform.position;
					// rot.z points from the camera out to the spawn point, so a pos_add built from
					// -pX_m heads back toward the camera.
					rot.z=Mathf.Atan2(vec.y,vec.x)*Mathf.Rad2Deg;	//向き調整
				}
				if(Data.eff[num].special_01==10)	///プレイヤー方向
				{
					Vector3 vec;
					if(FlagC(EffFlag.USE_PLAYER)){
						vec=Data.PlayerTarget-pos;
					}else{
						vec=Data.playercontroller.pos-pos;
					}

					// Mode 10 aims rot.z from the spawn point toward the target. The sign of pX_m
					// then decides which way along that line the effect travels.
					rot.z=Mathf.Atan2(vec.y,vec.x)*Mathf.Rad2Deg;	//向き調整
				}

			}

			//エフェクト挙動関連
			if(Data.eff[num].special_02!=0)
			{
				if(Data.eff[num].special_02==10)		///プレイヤー位置に向かう
				{
					// special_02 10 targets the player's position for player-owned effects and
					// PlayerTarget otherwise. Codes 11 and 12 use the opposite pairing.
					if(FlagC(EffFlag.USE_PLAYER)){
						target_pos=Data.playercontroller.pos;
					}else{
						target_pos=Data.PlayerTarget;
					}

					target_pos.z=pos_add.z=0;
					flag|=EffFlag.USE_TARGET;
				}else if(Data.eff[num].special_02==11)		///投擲　標的に向かう
				{
					if(FlagC(EffFlag.USE_PLAYER)){
						target_pos=Data.PlayerTarget;
					}else{
						target_pos=Data.playercontroller.pos;
					}


					target_pos.z=pos_add.z=0;
					flag|=EffFlag.USE_TARGET;
				}else if(Data.eff[num].special_02==12)		///追跡型投擲　標的に向かう
				{
					if(FlagC(EffFlag.USE_PLAYER)){
						target_pos=Data.PlayerTarget;
					}else{
						target_pos=Data.playercontroller.pos;
					}


					// Code 12 also sets USE_TARGET, and Update re-reads the target every frame for
					// it.
					target_pos.z=pos_add.z=0;
					flag|=EffFlag.USE_TARGET;
				}
			}
			

			//親子フラグ初期化
			if(Data.eff[num].special_03!=0)
			{
				// special_04 is in hundredths of a second: 25 gives a spawn every 0.25 s. A
				// negative value gives 999 s, leaving only the wall and hit branches to spawn, and
				// those require special_04 to be exactly -1.
				if(Data.eff[num].special_04<0){
					time2_max=999;
				}else{
					time2_max=Data.eff[num].special_04*0.01f;
				}
				flag|=EffFlag.USE_CHILD;
			}


			//ポジションランダム
			if(Data.eff[num].pR!=0)
			{
				// pR scatters the spawn point by up to ±pR in x and y.
				pos+=new Vector3(UnityEngine.Random.Range(-Data.eff[num].pR,Data.eff[num].pR),UnityEngine.Random.Range(-Data.eff[num].pR,Data.eff[num].pR),0);
			}


			if(Data.eff[num].rX!=0||Data.eff[num].rXR!=0){
				// rX equal to 9090 replaces all three angles with random values in -90..89.
				if(Data.eff[num].rX == 9090){
					rot.x=UnityEngine.Random.Range(-90,90);
					rot.y=UnityEngine.Random.Range(-90,90);
					rot.z=UnityEngine.Random.Range(-90,90);
				}else if(Data.eff[num].rX<0){
					// A negative rX sets the heading outright; a positive one adds to the heading
					// from special_01 or the caller. Both add ±rXR jitter.
					rot.z=Data.eff[num].rX+UnityEngine.Random.Range(-Data.eff[num].rXR,Data.eff[num].rXR);
				}else{
					rot.z+=Data.eff[num].rX+UnityEngine.Random.Range(-Data.eff[num].rXR,Data.eff[num].rXR);
				}
			}
			//スケール
			if(Data.eff[num].sX!=0||Data.eff[num].sY!=0)
			{
				// sX and sY multiply the caller's scale and leave z alone.
				scl=new Vector3(scl.x*Data.eff[num].sX,scl.y*Data.eff[num].sY,scl.z);
			}
			//ポジション個体移動値
			if(Data.eff[num].pX_m!=0||Data.eff[num].pXR_m!=0)
			{
				// Speed is -pX_m plus a random 0..pXR_m, along the final rot.z after all the
				// rotation steps above.
				pos_add=new Vector3( -Data.eff[num].pX_m+UnityEngine.Random.Range(0,Data.eff[num].pXR_m),0,0);
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				flag|=EffFlag.USE_ADD_POS;
			}
			//回転個体移動値
			if(Data.eff[num].rX_m!=0||Data.eff[num].rXR_m!=0){
				// rX_m and rXR_m are scaled by 10 into degrees per second, so rX_m 3 spins at 30
				// deg/s.
				rotate_add=new Vector3(0,0,Data.eff[num].rX_m*10+UnityEngine.Random.Range(0,Data.eff[num].rXR_m*10));
				flag|=EffFlag.USE_ADD_ROT;
			}
			//サイズ個体移動値
			if(Data.eff[num].sX_m!=0||Data.eff[num].sY_m!=0){
				// scale_add also drives USE_MUL_SCL if the row's effflag sets it, which reads only
				// sX_m.
				scale_add=new Vector3(Data.eff[num].sX_m,Data.eff[num].sY_m,0);
				flag|=EffFlag.USE_ADD_SCL;
			}
			//加速度
			if(Data.eff[num].accele!=0){
				// A nonzero accele turns on the exponential speed change in Update.
				pos_accele=Data.eff[num].accele;
				flag|=EffFlag.USE_ACCELE;
			}
			//時間
			lifetime=Data.eff[num].lifetime;
			endtime=Data.eff[num].endtime;
			starttime=Data.eff[num].starttime;
			//特殊フラグ
			flag|=Data.eff[num].effflag;
			if(FlagC(EffFlag.USE_PLAYER)){
				// damage 3 gives breakPow 30, meaning 30 percent of each enemy's break cap.
				breakPow=Data.eff[num].damage*10;
			}else{
				breakPow=100;
			}
			//パターン
			chip_S=Data.eff[num].chip_S;
			// chip_E 0 means a single frame: chip_S is shown without animating.
			if(Data.eff[num].chip_E==0){
				chip_E=chip_S;
			}else{
				chip_E=Data.eff[num].chip_E;
			}
			//色情報
			color1=new Color32(255,255,255,0);
			// A negative alpha selects material_hutuu and uses the absolute value, so -0.8 becomes
			// 0.8.
			if(Data.eff[num].alpha<0){
				mySpriteRenderer.material=Data.ui.material_hutuu;
				alpha=-Data.eff[num].alpha;
			}else{
				alpha=Data.eff[num].alpha;
			}



		}else{
			// The empty cases set nothing. Their lifetime, frames and alpha stay as they were on
			// entry, and the shared block below still activates them.
			switch(move)
			{
			case EFF_MOVE.NORMAL5:		break;				///移動
			case EFF_MOVE.NORMAL6:		break;				///移動
			case EFF_MOVE.NORMAL7:		break;				///移動
			case EFF_MOVE.NORMAL8:		break;				///移動
			case EFF_MOVE.NORMAL9:		break;				///移動
			case EFF_MOVE.CHASE3:		break;				///追跡型移動
			case EFF_MOVE.CHASE4:		break;				///追跡型移動
			case EFF_MOVE.CHASE5:		break;				///追跡型移動
			case EFF_MOVE.LASER5:		break;				///固定型設置
			case EFF_MOVE.ACCEL4:		break;				///加速型移動
			case EFF_MOVE.ACCEL5:		break;				///移動
			case EFF_MOVE.BRAKE3:		break;				///減速型移動
			case EFF_MOVE.BRAKE4:		break;				///移動
			case EFF_MOVE.BRAKE5:		break;				///移動
			case EFF_MOVE.POINT3:		break;				///移動
			case EFF_MOVE.POINT4:		break;				///移動
			case EFF_MOVE.POINT5:		break;				///移動
			case EFF_MOVE.BREATH4:		break;				///広がり移動型
			case EFF_MOVE.BREATH5:		break;				///広がり移動型
			case EFF_MOVE.RING3:		break;				///移動
			case EFF_MOVE.RING4:		break;				///移動


//############################################		移動系

			//move方式で数字が小さいもの＝移動させるとき
			case EFF_MOVE.NORMAL1:		///移動
				// Moves 2 units per second opposite to rot.z and drops a NORMAL1 trail piece every
				// 0.1 s.
				flag|=EffFlag.USE_HIT;
				scl*=0.7f;
				pos_add=new Vector3(-2, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				// Rotating (-2,0,0) by rot.z makes the travel direction follow the heading; the
				// negative x means it moves opposite to the way the heading points.
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=2.5f;
				endtime=0.2f;
				chip_S=32;	chip_E=39;
				alpha=1.0f;
				time2_max=0.1f;
				flag|=EffFlag.USE_CHILD;
				breakPow=30;
				break;
			case EFF_MOVE.NORMAL2:		///移動
				flag|=EffFlag.USE_HIT;
				scl*=0.4f;
				pos_add=new Vector3(-5, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=2.5f;
				endtime=0.2f;
				chip_S=chip_E=0;
				alpha=1.0f;
				breakPow=30;
				break;
			case EFF_MOVE.NORMAL3:		///移動
				// Random direction at 4 units per second. The 1000 s interval means pieces come
				// only from the NORMAL3 wall check in Update.
				scl*=0.7f;
				pos_add=new Vector3(-4, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0,UnityEngine.Random.Range(0.0f,360.0f)) * pos_add;
				lifetime=2.5f;
				endtime=0.2f;
				chip_S=72;	chip_E=78;
				alpha=1.0f;
				time2_max=1000;
				flag|=EffFlag.USE_CHILD;
				break;
			case EFF_MOVE.NORMAL4:		///移動
				// USE_HANSHA makes Update bounce it off the stage bounds at 3 units per second for
				// up to 3.5 s.
				flag|=(EffFlag.USE_HIT|EffFlag.USE_HANSHA);
				pos_add=new Vector3(-3, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=3.5f;		endtime=0.2f;
				chip_S=58;	chip_E=63;
				alpha=1.0f;
				time2_max=0.1f;
				flag|=EffFlag.USE_CHILD;
				break;
			case EFF_MOVE.BRAKE1:		///　減算移動
			case EFF_MOVE.BRAKE2:		///　減算移動
				// Starts at 4 units per second, decays by pos_accele -2, spins at 300 deg/s, and
				// spreads ±45 degrees around rot.z.
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);
				pos_accele=-2.0f;
				flag|=EffFlag.USE_ACCELE;
				rotate_add=new Vector3(0,0,300);
				flag|=EffFlag.USE_ADD_ROT;
				pos_add=new Vector3(-4, 0, 0);

				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z+UnityEngine.Random.Range(-45.0f,45.0f )) * pos_add;
				lifetime=5.0f;				endtime=0.5f;
				chip_S=chip_E=5;	alpha=1.0f;
				// BRAKE2 only changes the frames to the 58-63 loop.
				if(move==EFF_MOVE.BRAKE2){	chip_S=58;	chip_E=63;}

				break;
			case EFF_MOVE.ACCEL1:		///　加速移動(広がらないとき 重い)
			case EFF_MOVE.ACCEL2:		///　加速移動(広がるとき  重い)
				// With pos_accele 2 the speed grows by (1+2*dt) per frame, about e^2 or 7.4x after
				// one second, starting from 1 unit per second.
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);
				pos_accele=2.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(-1, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				// USE_MUL_SCL reads only scale_add.x, so y changes only through the additive -0.5
				// per second.
				scale_add=new Vector3(1f, -0.5f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=2;				endtime=0.5f;
				chip_S=chip_E=8;	alpha=1.0f;
				break;

			case EFF_MOVE.ACCEL3:		///　加速移動
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);
				pos_accele=2.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(-1, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				scale_add=new Vector3(2f, 0, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=2;				endtime=0.5f;
				chip_S=chip_E=7;	alpha=1.0f;
				break;


//############################################		レーザー系

			case EFF_MOVE.LASER1:		///静止
				flag|=EffFlag.USE_HIT;
				// The beam widens by 6 per second and thins by 0.3 per second. The 0.4 s fade-in
				// also delays hits, because enemy-owned USE_HIT waits until time reaches
				// starttime.
				scl.y*=0.5f;
				scale_add=new Vector3(6, -0.3f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				pos_add=new Vector3(-3, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=2;				endtime=0.4f;			starttime=0.4f;
				chip_S=chip_E=4;	alpha=1.0f;
				break;
			case EFF_MOVE.LASER2:		///個人消滅
				flag|=EffFlag.USE_HIT;
				scl.y*=0.5f;
				pos_accele=-2.0f;
				flag|=EffFlag.USE_ACCELE;
				// A random heading with sideways drift of 2 units per second that decays. It can
				// only hit after 2 s.
				rot.z=UnityEngine.Random.Range(0,360.0f);
				scale_add=new Vector3(6, -0.1f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				pos_add=new Vector3(0, 2, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=3;				endtime=0.4f;			starttime=2f;
				chip_S=chip_E=4;	alpha=1.0f;
				break;
			case EFF_MOVE.LASER3:		///設置
				// The spawn point is moved 2 units along -x of the heading before the beam starts.
				pos+=Quaternion.Euler (0, 0, rot.z) * new Vector3(-2, 0, 0);
				flag|=EffFlag.USE_HIT;
				// With USE_ACCELE but no USE_ADD_POS, the decay applies to scale_add. The beam
				// stretches fast at first and stops growing once scale_add drops below 0.2.
				pos_accele=-6.0f;
				flag|=EffFlag.USE_ACCELE;
				scale_add=new Vector3(30, 0, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=1.5f;			endtime=0.4f;		starttime=0.2f;
				chip_S=chip_E=3;
				break;
			case EFF_MOVE.LASER4:		///設置
				pos+=Quaternion.Euler (0, 0, rot.z) * new Vector3(-1.5f, 0, 0);
				flag|=EffFlag.USE_HIT;
				pos_accele=-6.0f;
				flag|=EffFlag.USE_ACCELE;
				scale_add=new Vector3(15, 0, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=1.5f;			endtime=0.4f;		starttime=0.2f;
				chip_S=chip_E=2;	alpha=1.0f;
				break;

//############################################		追尾系

			case EFF_MOVE.CHASE1:		///追尾
				flag|=EffFlag.USE_HIT;
				scl.y*=0.5f;
				scl.x*=0.8f;
				// A positive x speed moves it along its heading, and USE_TARGET then turns it
				// toward the player's position in Update.
				pos_add=new Vector3(4, 0, 0);
				flag|=(EffFlag.USE_ADD_POS|EffFlag.USE_TARGET);
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=2;				endtime=0.1f;
				chip_S=chip_E=11;	alpha=1.0f;
				time2_max=0.1f;
				flag|=EffFlag.USE_CHILD;
				// The target is captured once here and is not refreshed later for built-in
				// chasers.
				target_pos=Data.playercontroller.pos;
				target_pos.z=pos_add.z=0;
				break;
			case EFF_MOVE.CHASE2:		///追尾
				flag|=EffFlag.USE_HIT;
				scl.y*=0.6f;
				scl.x*=0.6f;
				pos_add=new Vector3(3, 0, 0);
				flag|=(EffFlag.USE_ADD_POS|EffFlag.USE_TARGET);
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=3;				endtime=0.1f;
				chip_S=chip_E=10;	alpha=1.0f;
				time2_max=0.1f;
				flag|=EffFlag.USE_CHILD;
				target_pos=Data.playercontroller.pos;
				target_pos.z=pos_add.z=0;
				break;

//############################################		広がり系

			case EFF_MOVE.BREATH1:		///ブレス
			case EFF_MOVE.BREATH2:		///ブレス
			case EFF_MOVE.BREATH3:		///ブレス
				flag|=EffFlag.USE_HIT;
				// The scale is halved, then grows by 4 per second while moving 4 per second.
				scl=scl*0.5f;
				scale_add=new Vector3(4, 4, 0);
				flag|=EffFlag.USE_ADD_SCL;
				pos_add=new Vector3(-4, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				chip_S=41;				chip_E=46;
				lifetime=0.5f;			endtime=0.2f;
				alpha=1.0f;
				// rot.z is randomised after pos_add was built, so the travel direction keeps the
				// caller's heading while the sprite angle is random.
				rot.z=UnityEngine.Random.Range(0.0f,360.0f);
				pos+=new Vector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),0);
				if(move==EFF_MOVE.BREATH2){
					// BREATH2 is slower (0.3x), grows less, and lasts 1.5 s with a green tint.
					pos_add*=0.3f;	scale_add*=0.2f;	alpha=0.75f;
					lifetime=1.5f;
					color1=new Color32(128,255,128,255);
					chip_S=64;				chip_E=69;
				}
				if(move==EFF_MOVE.BREATH3){
					scl=scl*0.5f;
					pos_add*=0.7f;	scale_add*=0.6f;
					color1=new Color32(206,169,114,255);	// 埃な色
					chip_S=64;				chip_E=69;
				}

				break;

//############################################		静止系

			case EFF_MOVE.POINT1:		///静止型（時間で切り替わるもの）
			case EFF_MOVE.POINT2:		///静止型
				// Spawns at a random spot inset 0.5 inside the stage. It shrinks by about 2x per
				// second and drops POINT1/POINT2 pieces every 0.9 s, which hit the player as set
				// up in SetChild.
				pos=new Vector3(UnityEngine.Random.Range(Data.STAGE_LEFT+0.5f,Data.STAGE_RIGHT-0.5f),UnityEngine.Random.Range(Data.STAGE_UP-0.5f,Data.STAGE_DOWN+0.5f),0);
				chip_S=chip_E=20;
				scale_add=new Vector3(-2, 0, 0);
				flag|=EffFlag.USE_MUL_SCL;
				color1=new Color32(255,0,0,0);
				lifetime=1.0f;				endtime=0.4f;		starttime=0.2f;
				alpha=0.8f;
				rot=Vector3.zero;
				scl*=2;
				time2_max=0.9f;
				flag|=EffFlag.USE_CHILD;
				break;
				

//############################################		輪生成

			case EFF_MOVE.AURA:		///輪　拡大型（敵の足下に追加するもの）
			case EFF_MOVE.RING2:		///輪　拡大型
				// Stays on its enemy every frame via USE_ATTACTH. Each frame the scale is
				// multiplied by (1+1.2*dt).
				flag|=(EffFlag.USE_ATTACTH|EffFlag.USE_HIT);
				if(move==EFF_MOVE.RING2){
					chip_S=chip_E=12;	alpha=0.75f;
				}else{
					color1=new Color32(255,128,128,0);
					chip_S=chip_E=23;
				}
				scale_add=new Vector3(1.2f, 0, 0);
				flag|=EffFlag.USE_MUL_SCL;

				lifetime=1.2f;		endtime=0.2f;
				rot=Vector3.zero;

				// The scale comes from the enemy's size: size.x 2 with scl.x 1 gives 1.6 on x and
				// y.
				scl=new Vector3(  Data.Enemy[useID].size.x, Data.Enemy[useID].size.x, 1  )*0.8f*scl.x;
				break;
			case EFF_MOVE.RING1:		///輪　縮小型
				// Grows by 5 per second from the caller's scale for 0.6 s.
				flag|=EffFlag.USE_HIT;
				chip_S=chip_E=13;
				scale_add=new Vector3(5, 5, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=0.6f;				endtime=0.2f;
				alpha=1.0f;
				break;

//############################################		武器攻撃

			case EFF_MOVE.SWORD_ATTACK:	//剣
			{
				// Thrusts at 14 units per second, decaying by -4, and breaks 150 percent of an
				// enemy's usual cap.
				scl.y*=1.5f;
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);
				pos_accele=-4.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(-14, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				scale_add=new Vector3(-0.6f, 4, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=0.4f;				endtime=0.2f;
				chip_S=chip_E=8;	alpha=1.0f;
				breakPow=150;
			}break;
			case EFF_MOVE.HEAVY_ATTACK:	//斧
			{
				flag|=EffFlag.USE_HIT;
				chip_S=chip_E=1;
				// A negative scale mirrors both axes. With scale_add 15, the additive growth then
				// shrinks the magnitude toward zero and through it.
				scl *= -1;

				rot.x=UnityEngine.Random.Range(-90.0f,90.0f);
				rot.y=UnityEngine.Random.Range(-90.0f,90.0f);
				rot.z=UnityEngine.Random.Range(-90.0f,90.0f);
				rotate_add=new Vector3(0,0,1500);
				flag|=EffFlag.USE_ADD_ROT;

				scale_add=new Vector3(15, 15, 0);
				flag|=EffFlag.USE_ADD_SCL;

				lifetime=0.5f;				endtime=0.2f;
				alpha=1.0f;
				breakPow=100;
			}break;
			case EFF_MOVE.SPEAR_ATTACK:	//槍
			{
				scl.y*=0.8f;
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);
				pos_accele=3.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(-6, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				scale_add=new Vector3(3, -2, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=0.3f;				endtime=0.2f;
				chip_S=chip_E=8;	alpha=1.0f;
				breakPow=100;
			}break;
			case EFF_MOVE.SWORD_THROW:	//剣投擲
			{
				// The heading is jittered ±90 degrees, so the throw flies out sideways before the
				// homing in Update snaps it toward PlayerTarget after 0.3 s.
				rot.z+=UnityEngine.Random.Range(-90.0f,90.0f);
				flag|=EffFlag.USE_HIT;
				pos_add=new Vector3(4, 0, 0);		//相対移動させたいのですが
				flag|=(EffFlag.USE_ADD_POS|EffFlag.USE_TARGET);
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=1.5f;				endtime=0.1f;
				alpha=1.0f;
				time2_max=0.1f;
				flag|=EffFlag.USE_CHILD;
				target_pos=Data.PlayerTarget;
				target_pos.z=pos_add.z=0;
				// +225 and USE_ROT_FLONT turn the item sprite so that it faces along its flight
				// path.
				rot.z+=225;
				flag|=EffFlag.USE_ROT_FLONT;

				chip_S=-1;
				mySpriteRenderer.material=Data.ui.material_hutuu;
				// chip_S -1 keeps the equipped item sprite; Update will not animate it.
				mySpriteRenderer.sprite=Data.item_equip[Data.sd.equip[2,0]];
				alpha=1.0f;
				breakPow=30;
			}break;
			case EFF_MOVE.HEAVY_THROW:	//斧
			{

				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);

				// pos_add uses the incoming rot.z, then rot.z is randomised, so the spin start is
				// random but the path is not.
				scl*=4;	//大きめに見えているから
				rotate_add=new Vector3(0,0,600);
				flag|=EffFlag.USE_ADD_ROT;
				pos_add=new Vector3(-4, 0, 0);		//相対移動させたいのですが
				
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=5f;				endtime=0.5f;
				alpha=1.0f;
				rot.z=UnityEngine.Random.Range(0.0f,360.0f);

				chip_S=-1;
				mySpriteRenderer.sprite=Data.item_sprites[Data.sd.equip[0,0]];

			}break;
			case EFF_MOVE.SPEAR_THROW:	//槍投擲
			{
				lifetime=0.5f;				endtime=0.4f;
				alpha=1.0f;
				scale_add=new Vector3(-4f, -4f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				rot.z+=UnityEngine.Random.Range(0.0f,360.0f);
				// Drifts at 1 to 2 units per second in a random direction while shrinking by 4 per
				// second.
				pos_add=new Vector3(UnityEngine.Random.Range(-2.0f,-1.0f), 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				// The +90 applies only to the sprite angle, after pos_add was set.
				rot.z+=90;

				chip_S=-1;
				mySpriteRenderer.sprite=Data.item_equip[Data.sd.equip[2,0]];
				alpha=1.0f;
				breakPow=30;
			}break;

//############################################		プレイヤー魔法

			case EFF_MOVE.PLAYER_MAG00:	//プレイヤー魔法
				// Switching movetype to NORMAL1 makes SetChild draw this effect's pieces with the
				// NORMAL1 trail style.
				movetype=EFF_MOVE.NORMAL1;
				flag|=EffFlag.USE_HIT;
				scl *= 1.0f;
				pos_add=new Vector3(-5, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=2.5f;
				endtime=0.2f;
				chip_S=32;	chip_E=39;
				alpha=1.0f;
				// Pieces every 0.06 s give a denser trail than NORMAL1's 0.1 s.
				time2_max=0.06f;
				flag|=EffFlag.USE_CHILD;
				breakPow=30;
				break;

			case EFF_MOVE.PLAYER_MAG01:	//プレイヤー魔法
				// The two multiplies leave y at 0.3 and x at 0.6 of the caller's scale.
				scl.y*=0.5f;
				scl*=0.6f;
				flag|=EffFlag.USE_HIT;
				pos_add=new Vector3(-5, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=1.0f;
				endtime=0.2f;
				chip_S=chip_E=0;
				alpha=1.0f;
				breakPow=30;
				break;

			case EFF_MOVE.PLAYER_MAG02:	///プレイヤー魔法
				flag|=EffFlag.USE_HIT;
				scl.y*=0.5f;
				// Like LASER1 but faster: it widens by 16 per second, moves at 8 units per second,
				// and fades in for 0.4 s.
				scale_add=new Vector3(16, -0.6f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				pos_add=new Vector3(-8, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=1;				endtime=0.4f;			starttime=0.4f;
				chip_S=chip_E=16;	alpha=1.0f;
				breakPow=30;
				break;

			case EFF_MOVE.PLAYER_MAG03:		///円
				flag|=EffFlag.USE_HIT;
				scl=scl*0.5f;
				scale_add=new Vector3(4, 4, 0);
				flag|=EffFlag.USE_ADD_SCL;
				// The speed depends on the halved scale: scl.x 1 gives 0.5, so the speed is 4.5.
				pos_add=new Vector3(-4-scl.x, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				chip_S=41;				chip_E=46;
				lifetime=0.5f;			endtime=0.2f;
				alpha=1.0f;
				rot.z=UnityEngine.Random.Range(0.0f,360.0f);
				pos+=new Vector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),0);
					breakPow=20;
				break;

			case EFF_MOVE.PLAYER_MAG04:	///プレイヤー魔法
				// Reported as CHASE1 so that SetChild uses the jittered CHASE1 pieces, while it
				// homes on PlayerTarget at 6 units per second.
				movetype=EFF_MOVE.CHASE1;
				flag|=EffFlag.USE_HIT;
				scl.y*=0.75f;
				scl.x*=1.0f;
				pos_add=new Vector3(6, 0, 0);
				flag|=(EffFlag.USE_ADD_POS|EffFlag.USE_TARGET);
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				lifetime=2;				endtime=0.1f;
				chip_S=chip_E=11;	alpha=1.0f;
				time2_max=0.05f;			///何回来るか分からないので　注目点を中央にしとく
				flag|=EffFlag.USE_CHILD;
				target_pos=Data.PlayerTarget;
				target_pos.z=pos_add.z=0;
				break;


//############################################		エネミー用

			case EFF_MOVE.ENEMY_AURA:		///オーラ
				// Attached to its enemy, faded in over 0.2 s. Each frame the scale is multiplied
				// by (1-2*dt), shrinking about 2x per second.
				chip_S=chip_E=24;
				flag|=EffFlag.USE_ATTACTH;
				scale_add=new Vector3(-2, 0, 0);
				flag|=EffFlag.USE_MUL_SCL;
				color1=new Color32(255,255,255,0);
				lifetime=1.0f;				endtime=0.4f;		starttime=0.2f;
				alpha=0.8f;
				rot=Vector3.zero;
				// Enemy size 0.5 gives scale 3.5.
				scl=Data.Enemy[useID].size*7;	//敵の大きさによって変わる
				
				break;

//############################################		汎用パーティクル作成

			case EFF_MOVE.TYAKUTI:			///着地
				// Grows by 1.5 to 2.2 per second and drifts 0.5 to 1.2 units per second. lifetime
				// equals endtime, so it fades over its whole life.
				scale_add=new Vector3(1, 1, 0);
				flag|=EffFlag.USE_ADD_SCL;
				scale_add*=UnityEngine.Random.Range(1.5f,2.2f);
				pos_add=new Vector3(UnityEngine.Random.Range(-1.2f,-0.5f), 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				color1=new Color32(220,210,170,255);
				chip_S=64;				chip_E=69;
				lifetime=endtime=UnityEngine.Random.Range(0.8f,1.2f);
				alpha=1.0f;
				break;
			case EFF_MOVE.ATTACK:		///攻撃による影響衝撃波
				// No flags, so it just shows frame 13 at half alpha for one second.
				lifetime=1.0f;
				endtime=0.1f;
				chip_S=chip_E=13;
				alpha=0.5f;
				break;
			case EFF_MOVE.DASH_KEMURI:		///ダッシュ砂煙
				// Grows by 0.75 to 1.5 per second and fades for 0.3 s.
				scale_add=new Vector3(0.5f, 0.5f, 0);
				flag|=EffFlag.USE_ADD_SCL;
				scale_add*=UnityEngine.Random.Range(1.5f,3.0f);
				color1=new Color32(220,210,170,255);	// 埃な色
				chip_S=64;				chip_E=69;
				lifetime=endtime=0.3f;
				alpha=1.0f;
				break;
			case EFF_MOVE.HIT_WALL:
				// Grows by 5 per second while fading over a quarter second.
				scale_add=new Vector3(5, 5, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=0.25f;				endtime=0.25f;
				chip_S=chip_E=19;
				alpha=1.0f;
				break;
			case EFF_MOVE.CHAGE:
				// Shrinks by 20 per second, fading for half a second.
				scale_add=new Vector3(-20, -20, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=0.5f;				endtime=0.5f;
				chip_S=chip_E=13;
				alpha=1.0f;
				break;
			case EFF_MOVE.TAP:
				scale_add=new Vector3(2, 2, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=0.25f;				endtime=0.25f;
				chip_S=chip_E=20;
				alpha=1.0f;
				// Parenting to the camera with worldPositionStays keeps the world position for
				// now, then follows the camera.
				transform.SetParent(Camera.main.transform,true);
				break;




			case EFF_MOVE.ARROW:
			case EFF_MOVE.ARROW2:
				// With endtime 0, the fade-out branch in Update can never run before the lifetime
				// check, so there is no division by zero.
				scl.x=1;
				starttime=0.0f;
				lifetime=0.2f;			endtime=0.0f;
				chip_S=chip_E=31;
				alpha=0.2f;
				break;

			case EFF_MOVE.GOLD_GET:
				lifetime=1.0f;			endtime=0.1f;
				chip_S=48;          	chip_E=57;
				alpha=1f;
				// Target offsets are relative to the camera. pos_add first reaches the target in
				// one second, but Update replaces it every frame.
				target_pos =Camera.main.transform.position + new Vector3 (1.6f, 3.6f,0);;
				pos_add = target_pos - pos;
				flag|=EffFlag.USE_ADD_POS;
				target_pos.z=pos_add.z=0;
				transform.SetParent(Camera.main.transform,true);
				break;
			case EFF_MOVE.GEM_GET:
				lifetime=1.0f;			endtime=0.1f;
				chip_S=chip_E=41;
				alpha=1f;
				target_pos =Camera.main.transform.position + new Vector3 (-1.6f, 3.6f,0);;
				pos_add = target_pos - pos;
				flag|=EffFlag.USE_ADD_POS;
				target_pos.z=pos_add.z=0;
				transform.SetParent(Camera.main.transform,true);
				break;

				//エンカウント炸裂エフェクト
			case EFF_MOVE.ENCOUNT:
				// Placed 10 units in front of the camera and grows by 30 to 40 per second.
				scale_add=new Vector3(25, 25, 0);
				flag|=EffFlag.USE_ADD_SCL;
				scale_add*=UnityEngine.Random.Range(1.2f,1.6f);
				lifetime=2;				endtime=0.5f;		starttime=0.5f;
				chip_S=chip_E=25;
				alpha=0.6f;
				pos=Camera.main.transform.position;
				pos.z+=10;
				transform.SetParent(Camera.main.transform,true);
				break;

			case EFF_MOVE.ENCOUNT_END:
				// Shrinks by 30 per second, spending the last second fading.
				scale_add=new Vector3(-30, -30, 0);
				flag|=EffFlag.USE_ADD_SCL;
				lifetime=1.5f;				endtime=1f;
				chip_S=chip_E=22;
				alpha=1.0f;
				pos=Camera.main.transform.position;
				pos.z+=10;
				transform.SetParent(Camera.main.transform,true);
				break;
//############################################		物体系

			case EFF_MOVE.STONE:
			case EFF_MOVE.STONE_HARD:
			case EFF_MOVE.WOOD:
			case EFF_MOVE.KINOKO_FIT:
			case EFF_MOVE.KINOKO_JUMP:
			case EFF_MOVE.SABOTEN:
			case EFF_MOVE.MAHOUJIN:
			case EFF_MOVE.MAHOUJIN_DOWN:
			case EFF_MOVE.YAJIRUSI:
			case EFF_MOVE.YAJIRUSI_DOWN:
			case EFF_MOVE.POD_2:
			case EFF_MOVE.POD_1:
			{
				// These placed objects use material_hutuu, and USE_OBJ makes Update run the player
				// contact checks below.
				mySpriteRenderer.material=Data.ui.material_hutuu;
				if(move==EFF_MOVE.STONE){
					// Range(0,2) returns 0 or 1, so each of the two frames is picked half of the
					// time.
					if(UnityEngine.Random.Range(0,2)==0){
						chip_S=chip_E=80;
					}else{
						chip_S=chip_E=81;
					}
				}
				if(move==EFF_MOVE.STONE_HARD){
					if(UnityEngine.Random.Range(0,2)==0){
						chip_S=chip_E=82;
					}else{
						chip_S=chip_E=83;
					}
				}
				if(move==EFF_MOVE.WOOD)chip_S=chip_E=84;
				if(move==EFF_MOVE.KINOKO_FIT)chip_S=chip_E=86;
				if(move==EFF_MOVE.KINOKO_JUMP)chip_S=chip_E=87;
				if(move==EFF_MOVE.SABOTEN)	{chip_S=chip_E=88;}
				if(move==EFF_MOVE.POD_2){chip_S=chip_E=90;}
				if(move==EFF_MOVE.POD_1){chip_S=chip_E=91;}
				if(move==EFF_MOVE.MAHOUJIN)	{chip_S=chip_E=92;}
				if(move==EFF_MOVE.MAHOUJIN_DOWN){chip_S=chip_E=93;}
				if(move==EFF_MOVE.YAJIRUSI)	{chip_S=chip_E=94;}
				if(move==EFF_MOVE.YAJIRUSI_DOWN){chip_S=chip_E=95;}

				// STONE_HARD and WOOD keep the full scale; the others are scaled to 0.6.
				if(move!=EFF_MOVE.STONE_HARD && move!=EFF_MOVE.WOOD){
					scl*=0.6f;	//オリジナルの方は大きすぎるので補完する
				}

				flag|=EffFlag.USE_OBJ;
				// lifetime 9998 together with the 5000 s wrap in Update keeps them alive until
				// something forces the fade-out. starttime 1 fades them in and blocks contact for
				// a second.
				lifetime=9998;				endtime=0.5f;
				starttime=1f;
				alpha=1.0f;
			}break;


//############################################		獣人達の必殺ワザ

			case EFF_MOVE.CAT_BORNUS:
			case EFF_MOVE.CAT_BORNUS2:
			{
				mySpriteRenderer.material=Data.ui.material_hutuu;

				// USE_HITEND moves to the fade-out after the first player hit.
				flag|=EffFlag.USE_HITEND;	//拡大して当たって終了

				pos_accele=-3.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(-2, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				rot.z=0;
				// Mirrors x by camera side, like the CAT_BORNUS pieces in SetChild.
				if(pos.x<Camera.main.transform.position.x){	//相対
					scl=new Vector3(4, 4, 4);
				}else{
					scl=new Vector3(-4, 4, 4);
				}


				// One CAT_BORNUS piece is dropped each second.
				time2_max=1.0f;
				flag|=EffFlag.USE_CHILD;

				lifetime=1.0f;			endtime=0.0f;
				starttime=0.2f;
				alpha=1.0f;
				if(move==EFF_MOVE.CAT_BORNUS2){
					color1=new Color32(0,0,0,0);
					alpha=0.3f;
				}

				chip_S=-1;
				mySpriteRenderer.sprite=Data.item_sprites[82];
			}break;
//############################################		獣人達の必殺ワザ

			case EFF_MOVE.CAT_ATTACK:
			{
				// Bounces off stage edges at 8 units per second, dropping CAT_ATTACK pieces every
				// 0.08 s. In Update it turns to face its motion.
				flag|=(EffFlag.USE_HIT|EffFlag.USE_HANSHA);
				pos_add=new Vector3(-8, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;

				lifetime=2.0f;				endtime=0.2f;
				alpha=1.0f;
				time2_max=0.08f;
				flag|=EffFlag.USE_CHILD;
				scl*=3;

				chip_S=-1;
				mySpriteRenderer.material=Data.ui.material_hutuu;
				mySpriteRenderer.sprite=Data.item_sprites[31];
				breakPow=100;
			}break;

			case EFF_MOVE.CHILD_ATTACK01:
			case EFF_MOVE.CHILD_ATTACK02:
			case EFF_MOVE.CHILD_ATTACK03:
			case EFF_MOVE.CHILD_ATTACK04:
			case EFF_MOVE.CHILD_ATTACK05:///猫スラッシュ
				// These set nothing extra and fall through to the shared block.
				break;




//############################################		ボーナス
			case EFF_MOVE.BORNUS_GARD:
			case EFF_MOVE.BORNUS_POWER:
			case EFF_MOVE.BORNUS_SPEED:
			case EFF_MOVE.BORNUS_SKILL:
			case EFF_MOVE.BORNUS_HEART:
			{
				// USE_HIT_BONUS sends the player check in Update to the pickup branch. They slide
				// out at 4 units per second, decaying, and stay up to 20 s, fading over the last
				// 2.
				mySpriteRenderer.material=Data.ui.material_hutuu;
				flag|=EffFlag.USE_HIT_BONUS;	//判定の仕方が違う
				flag|=(EffFlag.USE_HIT|EffFlag.USE_MUL_SCL);
				pos_accele=-3.0f;
				flag|=EffFlag.USE_ACCELE;
				pos_add=new Vector3(-4, 0, 0);
				flag|=EffFlag.USE_ADD_POS;
				pos_add=Quaternion.Euler (0, 0, rot.z) * pos_add;
				rot.z=0;

				lifetime=20.0f;		starttime=0.5f;		endtime=2.0f;			//制限時間
				alpha=1.0f;
				
				if(move==EFF_MOVE.BORNUS_POWER){
					chip_S=chip_E=103;
				}
				if(move==EFF_MOVE.BORNUS_GARD){
					chip_S=chip_E=104;
				}
				if(move==EFF_MOVE.BORNUS_SPEED){
					chip_S=chip_E=105;
				}
				if(move==EFF_MOVE.BORNUS_SKILL){
					chip_S=chip_E=106;
				}
				if(move==EFF_MOVE.BORNUS_HEART){
					chip_S=chip_E=107;
				}
			}break;

			}        // end swich
		}	//クラス依存の初期化きたら　end
			

		//事後処理
		gameObject.SetActive(true);
		// The shared finish for every path of SetEffect: transform, sprite, step and starting
		// alpha are applied here.
		mySpriteRenderer.enabled=true;
		if(chip_S != -1){
			// Skipped when chip_S is -1, so sprites assigned in a case survive.
			mySpriteRenderer.sprite=Data.eff_sprites[chip_S];
		}
		transform.position=pos;
		transform.localScale=scl;
		transform.localEulerAngles=rot;
		step=STEP.MOVE;
		// With starttime 0 the effect appears at full alpha. Otherwise it starts invisible and
		// Update fades it in as alpha*time/starttime.
		if(starttime == 0){
			color1.a=alpha;
		}else{
			color1.a=0;
		}

		mySpriteRenderer.color=color1;
		
		if(FlagC(EffFlag.USE_ATTACTH))if(Data.Enemy[useID] && Data.Enemy[useID].gameObject){
			// Unity's bool conversion of the Enemy entry is false for a destroyed object, so an
			// attached effect whose enemy is gone stays where it is.
			transform.position=Data.Enemy[useID].gameObject.transform.position;	//これで基本的には大丈夫だと思うんだけどな
		}
	}



//############################################		オブジェクトにくっつく
	public void SetTransform(Transform tr1,Transform tr2)	//大きさは無視で張り付く
	{
		// Parents to tr1 while keeping the world scale and rotation, then snaps onto tr1's origin.
		transform.SetParent(tr1,true);
		transform.localPosition=Vector3.zero;

	}

//############################################		設定しなおし
	public void SetUserID(int userID)
	{
		// Changes the enemy index used by attachment and damage without any other setup.
		useID=userID;
	}
	bool FlagC(EffFlag checkFlag)
	{
		// True when any bit of checkFlag is set, so passing combined flags tests for at least one
		// of them.
		if((flag & checkFlag)==0) return false;
		return true;
	}
//############################################		稼働開始
	// Update is called once per frame
	void Update () {
		
		// time keeps running in every step, including NOACTIVE and DEAD.
		time+=Time.deltaTime;

//############################## パターン

		if(chip_S != -1){
			int num;
			// Frames loop at 30 per second. For example, chip_S 58 and chip_E 63 give 6 frames,
			// and at time 0.25 the value 7.5 % 6 gives 1, so sprite 59 is shown.
			num=chip_S+((int)((time*30)%(chip_E-chip_S+1)));
			mySpriteRenderer.sprite=Data.eff_sprites[num];
		}


//############################# 子供発生
		if(FlagC(EffFlag.USE_CHILD)){
			// The spawn timer runs in all steps, not only in MOVE.
			time2+=Time.deltaTime;
			if(time2>time2_max){
				Data.PlayEffectCld(this);
				time2=0;
			}
		}


		switch(step)
		{
		case STEP.NOACTIVE:
			break;

//############################ 生成前ディレイ時
		case STEP.DELAY:
			// DELAY resets time to 0 on entering MOVE, so the fade-in and lifetime count from that
			// moment.
			if(time>delay){
				mySpriteRenderer.enabled=true;
				time=0;
				step=STEP.MOVE;
			}
				break;
//############################# 移動時
		case STEP.MOVE:
			//移動
			if(FlagC(EffFlag.USE_ADD_SCL)){
				// Additive changes are per second, so scale_add (4,4,0) adds 4 to each axis every
				// second.
				transform.localScale+=scale_add*Time.deltaTime;
			}
			if(FlagC(EffFlag.USE_ADD_POS)){
				transform.position+=pos_add*Time.deltaTime;
			}
			if(FlagC(EffFlag.USE_ADD_ROT)){
				transform.eulerAngles+=rotate_add*Time.deltaTime;
			}

			//エフェクトごとの特殊処理
			if(effNo!=0){
				// Table motion extras that depend on special_02, added on top of pos_add.
				if(Data.eff[effNo].special_02!=0){	///個人移動特殊
					if(Data.eff[effNo].special_02==1){		///円軌道に移動
						// Code 1 turns pos_add by m1 degrees per second, bending the path into a
						// circle.
						pos_add=Quaternion.Euler (0, 0, Data.eff[effNo].m1*Time.deltaTime) * pos_add;
					}
					if(Data.eff[effNo].special_02==2){		///蛇のように移動
						// Code 2 adds a sine offset across the heading (heading -90 degrees), with
						// amplitude m1 and frequency m2.
						float rot_n=Mathf.Atan2(pos_add.y,pos_add.x)*Mathf.Rad2Deg-90;
						Vector3 hebi=Quaternion.Euler (0, 0, rot_n) * new Vector3(Mathf.Sin(time*Data.eff[effNo].m2-30)*Data.eff[effNo].m1*Time.deltaTime, 0, 0);
						transform.position+=hebi;
					}
					if(Data.eff[effNo].special_02==3){		///仰角移動
						// Code 3 sinks the effect by m1*time per second, so it curves downward
						// ever faster; code 4 mirrors this upward.
						transform.position+=new Vector3( 0,-Data.eff[effNo].m1*Time.deltaTime*time,0);
					}
					if(Data.eff[effNo].special_02==4){		///俯角移動
						transform.position-=new Vector3( 0,-Data.eff[effNo].m1*Time.deltaTime*time,0);
					}
				}

			}
			

			if(FlagC(EffFlag.USE_MUL_SCL)){
				// Each frame the scale is multiplied by (1+scale_add.x*dt). scale_add.x -2 at 60
				// fps gives about 0.967 per frame.
				transform.localScale*=(1+scale_add.x*Time.deltaTime);
			}

			//移動値反映
			if(FlagC(EffFlag.USE_ACCELE)){
				if(FlagC(EffFlag.USE_ADD_POS)){
					// pos_accele -6 at 60 fps gives a factor of 0.9 per frame.
					pos_add*=(1+pos_accele*Time.deltaTime);
					// sqrMagnitude 0.04 is a speed of 0.2. Below that both vectors are zeroed and
					// the additive scaling stops.
					if(pos_accele<0 && pos_add.sqrMagnitude<0.04f){
						//大きさもゼロに
						scale_add=Vector3.zero;
						pos_add=Vector3.zero;
						flag&=~EffFlag.USE_ADD_SCL;	//加算サイズを無くす
					}
				}else if(FlagC(EffFlag.USE_ADD_SCL)){
					scale_add*=(1+pos_accele*Time.deltaTime);
					if(pos_accele<0 && scale_add.sqrMagnitude<0.04f){
						//大きさもゼロに
						scale_add=Vector3.zero;
						pos_add=Vector3.zero;
						flag&=~EffFlag.USE_ADD_SCL;	//加算サイズを無くす
					}
				}
			}

			//反射
			if(FlagC(EffFlag.USE_HANSHA)){ 
				// A crossed bound flips the matching component of pos_add. pos_now is clamped 0.1
				// inside the bounds but only written back when a piece is spawned below.
				Vector3 pos_now=transform.position;
				int flagX=1;
				int flagY=1;
				if(pos_now.y>Data.STAGE_UP){
					flagY=-1;
					pos_now.y=Data.STAGE_UP-0.1f;
				}
				if(pos_now.y < Data.STAGE_DOWN){
					flagY=-1;
					pos_now.y=Data.STAGE_DOWN+0.1f;
				}
				if(pos_now.x>Data.STAGE_RIGHT){
					flagX=-1;
					pos_now.x=Data.STAGE_RIGHT-0.1f;
				}
				if(pos_now.x< Data.STAGE_LEFT){
					flagX=-1;
					pos_now.x=Data.STAGE_LEFT+0.1f;
				}
				if(flagX==-1 || flagY==-1){
					Vector2 po2=pos_add;
					po2.x*=flagX;
					po2.y*=flagY;
					pos_add=po2;
					// The nudge of 0.05 of the new velocity moves it back inside so it does not
					// flip again on the next frame.
					transform.position+=pos_add*0.05f;

					if(movetype == EFF_MOVE.CAT_ATTACK){	//爪は無限ヒット
						// Resetting breakNum after every bounce gives CAT_ATTACK a fresh break
						// budget for each wall.
						breakNum=0;
					}
				}
				//子供生成
				if(flagX==-1 || flagY==-1){
					if(effNo!=0 && FlagC(EffFlag.USE_CHILD)){
						// With special_04 -1, the first bounce stops the effect, spawns one piece,
						// stops further spawning and starts the fade-out.
						if(Data.eff[effNo].special_04==-1){
							pos_add=Vector3.zero;
							time=lifetime-endtime;
							Data.PlayEffectCld(this);
							flag&=~EffFlag.USE_CHILD;
							transform.position=pos_now;
						}
					}
				}

			}
			if(movetype == EFF_MOVE.NORMAL3 && FlagC(EffFlag.USE_CHILD)){	//プレイヤー呪い魔法（反射するけど残る）
				//反射子供生成
				//反射
				Vector3 pos_now=transform.position;
				bool reflected=false;	//結局1回でも反射したらもう親は死なせる
				// NORMAL3 uses a 0.2 margin. Touching it once stops the effect at the clamped
				// spot, spawns one piece and starts the fade-out.
				if(pos_now.y>Data.STAGE_UP-0.2f){
					reflected=true;
					pos_now.y=Data.STAGE_UP-0.2f;
				}
				if(pos_now.y < Data.STAGE_DOWN+0.2f){
					reflected=true;
					pos_now.y=Data.STAGE_DOWN+0.2f;
				}
				if(pos_now.x>Data.STAGE_RIGHT-0.2f){
					reflected=true;
					pos_now.x=Data.STAGE_RIGHT-0.2f;
				}
				if(pos_now.x< Data.STAGE_LEFT+0.2f){
					reflected=true;
					pos_now.x=Data.STAGE_LEFT+0.2f;
				}

				if(reflected){
					pos_add=Vector3.zero;
					time=lifetime-endtime;
					Data.PlayEffectCld(this);
					flag&=~EffFlag.USE_CHILD;
					transform.position=pos_now;
				}
			}



			///エネミー対象の時の追加挙動
			if(FlagC(EffFlag.USE_ATTACTH))if(Data.Enemy[useID] && Data.Enemy[useID].gameObject){
				transform.position=Data.Enemy[useID].gameObject.transform.position;	//これで基本的には大丈夫だと思うんだけどな
			}
			
			///移動値追加
			if(movetype == EFF_MOVE.GOLD_GET ||movetype == EFF_MOVE.GEM_GET){
				// The target is scaled by the camera's z: at z -10 the factor is 2.5, giving an
				// offset of (4, 9).
				target_pos = Camera.main.transform.position + new Vector3 (movetype == EFF_MOVE.GEM_GET ? -1.6f : 1.6f, 3.6f, 0)*(Camera.main.transform.position.z/-4);
				Vector3 toTarget=target_pos-transform.position;
				toTarget.z=0;
				float dist=toTarget.magnitude;
				// Speed rises with distance and time: at distance 3 and time 0.2 it is 4*3*0.2+1 =
				// 3.4 units per second.
				pos_add=toTarget.normalized*(4.0f*dist*time+1.0f);
				
			}

			///ターゲット追尾
			if(FlagC(EffFlag.USE_TARGET)){

				if(effNo!=0 && Data.eff[effNo].special_02==12){	///こちらも追尾
					if(FlagC(EffFlag.USE_PLAYER)){
						target_pos=Data.PlayerTarget;
					}else{
						target_pos=Data.playercontroller.pos;
					}
					target_pos.z=pos_add.z=0;
				}
			
				// Frame-animated effects turn smoothly toward the target and keep their speed.
				// Homing ends within 1 unit so they fly past instead of orbiting.
				if(chip_S!=-1){	///弓矢スケール変化
					Vector3 toTarget=target_pos-transform.position;
					float angle=Mathf.Atan2(toTarget.y,toTarget.x)*Mathf.Rad2Deg;
					
					// The blend is 15*dt*time, so turning tightens as time grows. LerpAngle clamps
					// it to 1, which it reaches at about 4 s at 60 fps.
					float rot=Mathf.LerpAngle(transform.eulerAngles.z,angle,(3.0f*Time.deltaTime*5.0f*time));
					transform.eulerAngles=new Vector3(0,0,rot);
					pos_add=Quaternion.Euler(0,0,rot) * new Vector3(pos_add.magnitude,0,0);
					if(toTarget.sqrMagnitude<1.0f){
						flag&=~EffFlag.USE_TARGET;
					}

				}else if(time>0.3f){	///投擲系
					
					// Sprite-based throws fly free for 0.3 s, then snap once toward the target at
					// double speed and stop homing.
					Vector3 toTarget=target_pos-transform.position;
					float angle=Mathf.Atan2(toTarget.y,toTarget.x)*Mathf.Rad2Deg;
					
					transform.eulerAngles=new Vector3(0,0,angle+225);
					pos_add=Quaternion.Euler (0, 0, angle) * new Vector3(pos_add.magnitude,0,0)*2;
					flag&=~EffFlag.USE_TARGET;
				}
			}
			else if(movetype == EFF_MOVE.CAT_ATTACK){

				// Without homing, CAT_ATTACK turns its sprite toward its velocity plus 90 degrees
				// at a rate of 5*dt per frame.
				float angle=Mathf.Atan2(pos_add.y,pos_add.x)*Mathf.Rad2Deg+90;
				float rot=Mathf.LerpAngle(transform.eulerAngles.z,angle,(5*Time.deltaTime));
				transform.eulerAngles=new Vector3(0,0,rot);
			}

			///もう一つの進行方向向き
			if(FlagC(EffFlag.USE_ROT_FLONT)){ 
				// The heading comes from the last position to the current one. The first frame
				// after Reset only records old_pos.
				if(old_pos != Vector3.zero){
					Vector3 toOld=old_pos-transform.position;
					float angle=Mathf.Atan2(toOld.y,toOld.x)*Mathf.Rad2Deg;
					if(movetype == EFF_MOVE.SWORD_THROW){	///飛距離方向に合わせるから回す
						angle+=-90.0f;
					}

					transform.eulerAngles=new Vector3(0,0,angle);
				}
				old_pos=transform.position;
			}
			
//############################# 敵の場合

			if(Data.is_state!=STATE.EVENT_1){

				// Player-owned effects that can hit test every enemy slot against their break cap.
				if(FlagC(EffFlag.USE_PLAYER)){	//プレイヤーが発生者じゃないもの
					if(FlagC(EffFlag.USE_HIT)){
						target_pos=Data.PlayerTarget;
						// The hit radius grows with scale: lossyScale.x 2 gives 0.8, and
						// sprite-based effects use 0.3 of that, 0.24.
						float disa=0.1f+transform.lossyScale.x*0.35f;
						if(chip_S==-1){
							disa*=0.3f;
						}

						for(int a=0;a<Data.nEnemyCountMAX;a++){		//エフェクトが 死ぬ＝はじける ので重いときは調整する必要がある
							if(Data.Enemy[a]!=null){	//掌握している敵が死んでいない

								//仕方設定初期化
								int breakNum2=Data.Enemy[a].BleakNumMax2*breakPow/100+1;
								if(Data.en[Data.Enemy[a].ID].FLAG==1){
									breakNum2/=2;
								}
								if(Data.en[Data.Enemy[a].ID].FLAG==2){
									breakNum2=2;
								}

								// breakNum accumulates across all enemies hit, so an effect that
								// has reached an enemy's cap breaks nothing more on it.
								if(breakNum2>breakNum){
									int hitNum=0;
									if(FlagC(EffFlag.USE_LINEHIT)){
										// Line hits test a segment 0.6*localScale.x long along the
										// heading, with half-width 0.1+lossyScale.y*0.7.
										Vector2 half=Quaternion.Euler (0, 0,transform.eulerAngles.z) * new Vector3(transform.localScale.x*0.3f,0 ,0);
										hitNum=Data.Enemy[a].BlockBreakLine((Vector2)transform.position+half,(Vector2)transform.position-half,0.1f+transform.lossyScale.y*0.7f,breakNum2-breakNum);
									}else{
										hitNum=Data.Enemy[a].BlockBreak(transform.position,disa,breakNum2-breakNum);
									}

									if(hitNum!=0){
										// On FLAG 3 the effect turns and flies back, stops
										// hitting, growing and spawning, and drops to 0.6 of its
										// alpha.
										if(Data.en[Data.Enemy[a].ID].FLAG==3){	//金属なので弾く
											float rot=transform.eulerAngles.z+180;
											transform.eulerAngles=new Vector3(0,0,rot);

											rot=Mathf.Atan2(pos_add.y,pos_add.x)*Mathf.Rad2Deg;
											pos_add=Quaternion.Euler (0, 0, rot+180) * new Vector3(pos_add.magnitude,0,0);

											flag&=~EffFlag.USE_hensa;
											flag&=~EffFlag.USE_TARGET;
											flag&=~EffFlag.USE_HIT;
											flag&=~EffFlag.USE_ADD_SCL;
											flag&=~EffFlag.USE_HITEND;
											flag&=~EffFlag.USE_CHILD;
											alpha*=0.6f;	//繰り返しが面倒くさいので特殊で対応する
											mySpriteRenderer.color=new Color(mySpriteRenderer.color.r,mySpriteRenderer.color.g,mySpriteRenderer.color.b,alpha);
										}
										//音
										if(Data.en[Data.Enemy[a].ID].FLAG==1
										||Data.en[Data.Enemy[a].ID].FLAG==2
										||Data.en[Data.Enemy[a].ID].FLAG==3){
											Sound.PlaySe( "miss",-1);
										}
										breakNum+=hitNum;
										if(FlagC(EffFlag.USE_CHILD)){
											// With special_04 -1 the first hit spends the effect,
											// spawns one piece and ends the enemy loop.
											if(Data.eff[effNo].special_04==-1){
												pos_add=Vector3.zero;
												time=lifetime-endtime;
												Data.PlayEffectCld(this);
												flag&=~EffFlag.USE_CHILD;
												break;	//子供を出してエネミー処理を終わる
											}
										}
									}
								}
							}
						}
					}
				}else if(FlagC(EffFlag.USE_HIT) && time>=starttime){

					// Enemy-owned hits count only while the sprite is above half alpha, so
					// faded-in or fading-out phases below 0.5 are harmless.
					if(mySpriteRenderer.color.a>0.5f){
						if(Data.is_state == STATE.BATTLE && FlagC(EffFlag.USE_HIT_BONUS)){	///ボーナス

							// Pickup radius is 0.4+lossyScale.x*0.35, larger than the damage
							// radius.
							float disa=0.4f+transform.lossyScale.x*0.35f;
							Vector3 vec=Data.playercontroller.pos-transform.position;
							vec.z=0;
							if(vec.sqrMagnitude<disa*disa){
								if(movetype == EFF_MOVE.BORNUS_GARD){
									Sound.PlaySe("powup" ,-1);
									Data.ui.SetMessage(Data.txt[16],-3);
									Data.effectroot.PlayEff_Bounsu(Data.playercontroller.pos,422);
									// Each power-up lasts 5 s; PowUpType 1 or 2 selects which one.
									Data.playercontroller.PowUpTime=5.0f;
									Data.playercontroller.PowUpType=1;
									Data.effectroot.PlayEff_Attack(Data.playercontroller.gameObject,5.0f,422);
								}else if(movetype == EFF_MOVE.BORNUS_POWER){
									Sound.PlaySe("powup" ,-1);
									Data.ui.SetMessage(Data.txt[17],-3);
									Data.effectroot.PlayEff_Bounsu(Data.playercontroller.pos,420);
									Data.playercontroller.PowUpTime=5.0f;
									Data.playercontroller.PowUpType=2;
									Data.effectroot.PlayEff_Attack(Data.playercontroller.gameObject,5.0f,420);
								}else if(movetype == EFF_MOVE.BORNUS_SKILL){
									Sound.PlaySe("powup" ,-1);
									Data.ui.SetMessage(Data.txt[18],-3);
									//中央閃光
									Data.sol.intensity=1.0f;
									for(int a=0;a<Data.nEnemyCountMAX;a++){		//エフェクトが 死ぬ＝はじける ので重いときは調整する必要がある
										if(Data.Enemy[a]!=null){	//掌握している敵が死んでいない
											Data.Enemy[a].mySpriteRenderer.material.color=new Color(10,10,10,0.75f);
											// Every live enemy gets a random break of 5 plus its
											// BleakNumMax2.
											Data.Enemy[a].RandamBreak(5+Data.Enemy[a].BleakNumMax2);
										}
									}
								}else if(movetype == EFF_MOVE.BORNUS_SPEED){
									// Gold added is GoldRate*5 truncated to uint, and ten GOLD_GET
									// effects fly toward the camera-relative target.
									uint addNum=(uint)(Data.eventroot.GoldRate()*5);
									Data.ui.SetMessage(Data.txt[69]+addNum+Data.txt[70],-3);

									Data.sd.gold+=addNum;
									Data.ui.SetCoin();
									Sound.PlaySe("money" ,-1);
									for(int a=0;a<10;a++){
										Data.PlayEffectRnd(	EFF_MOVE.GOLD_GET
															,0
															,transform.position
															,0
															,0.25f
															,Vector3.one*0.75f
															,360
															,0
															);
									}
								}else if(movetype == EFF_MOVE.BORNUS_HEART){
									Data.sol.intensity=0.5f;
									Sound.PlaySe("heal" ,-1);
									// Restores half of max HP and MP.
									Data.AddHp(Data.playercontroller.MAXHP/2);
									Data.AddMp(Data.playercontroller.MAXMP/2);
									Data.AddSp(5000);
								
									Data.ui.SetCoin();

									Data.ui.SetHpBar(0);
									Data.ui.SetGem();
								}

								// time equal to lifetime is not past it, so the fade-out branch
								// sets alpha to 0 this frame and Reset runs on the next.
								time=lifetime;
								flag&=~EffFlag.USE_HIT;
							}
						}else if(Data.Enemy[useID]==null){
							// With the owner gone there is no DamageNum to apply, so hitting is
							// turned off for good.
							flag&=~EffFlag.USE_HIT;
						}else if(Data.playercontroller.muteki_time<=0){

							if(FlagC(EffFlag.USE_LINEHIT)){
								Vector2 half=Quaternion.Euler (0, 0,transform.eulerAngles.z) * new Vector3(transform.localScale.x*0.3f,0 ,0);
								// Same segment as the enemy line hit, measured against the
								// player's position with Data.LineDistance.
								if(0.1f+transform.lossyScale.y*0.7f
									> Data.LineDistance(
										(Vector2)transform.position+half,
										(Vector2)transform.position-half,
										Data.playercontroller.pos)
										){
									Data.playercontroller.damage(Data.Enemy[useID].DamageNum);
									flag&=~EffFlag.USE_HIT;
								}
							}else{
								// A hit clears USE_HIT, so each effect damages the player at most
								// once.
								float disa=0.1f+transform.lossyScale.x*0.35f;
								if((Data.playercontroller.pos-transform.position).sqrMagnitude<disa*disa){
									Data.playercontroller.damage(Data.Enemy[useID].DamageNum);
									// Camera shake follows the effect's motion; a stationary
									// effect leaves the shake direction unchanged.
									if(pos_add.normalized != Vector3.zero){
										Data.fCameraQuakeVec=pos_add.normalized;
									}
									if(FlagC(EffFlag.USE_HITEND)){
										time=lifetime-endtime;
									}
									flag&=~EffFlag.USE_HIT;
								}

							}

						}
					}
				}
			}

//############################### 特殊



			if(FlagC(EffFlag.USE_OBJ) && time>=starttime && time<lifetime-endtime){

					// An axis-aligned box: lossyScale.x 1 gives half-width 0.5, and z must be
					// within 1.
					float disa=0.1f+transform.lossyScale.x*0.4f;
					Vector3 v=Data.playercontroller.pos-transform.position;
					if(Mathf.Abs(v.x)<disa && Mathf.Abs(v.y)<disa && Mathf.Abs(v.z)<1){

						switch(movetype){
						case EFF_MOVE.STONE:
						case EFF_MOVE.STONE_HARD:
						case EFF_MOVE.WOOD:
						case EFF_MOVE.KINOKO_FIT:
						case EFF_MOVE.SABOTEN:
						case EFF_MOVE.POD_2:
						case EFF_MOVE.POD_1:
								// The larger offset axis decides whether the player is blocked in
								// x or in y.
								if(Mathf.Abs(v.x) > Mathf.Abs(v.y)){	//横に動いている
									Data.playercontroller.isHitX=-1;
								}else{	//縦に動いている
									Data.playercontroller.isHitY=-1;
								
								}
								Vector3 kab=(Data.playercontroller.pos-transform.position).normalized;
								kab.z=0;
								// Pushes the player 0.25 away from the object's centre in the xy
								// plane.
								Data.player.transform.position+=kab*0.25f;
								if(movetype == EFF_MOVE.SABOTEN){
									Data.playercontroller.damage(0);
									flag&=~EffFlag.USE_HIT;
								}
								if(movetype == EFF_MOVE.KINOKO_FIT){
									// force_vec uses the player's speed before move_vec is halved
									// and then zeroed below, so the bounce carries 1.25x the
									// incoming speed.
									Data.playercontroller.force_vec=kab.normalized*Data.playercontroller.move_vec.magnitude*1.25f;
									Data.playercontroller.move_vec=Data.playercontroller.move_vec*0.5f;
								}
								if(movetype == EFF_MOVE.POD_2 ||movetype == EFF_MOVE.POD_1){
									// POD and STONE objects start their 0.5 s fade-out on first
									// contact.
									time=lifetime-endtime;
								}

								if(movetype== EFF_MOVE.STONE){
									time=lifetime-endtime;
								}
								if(movetype == EFF_MOVE.KINOKO_FIT){
										Data.playercontroller.move_vec=Vector3.zero;
								}
							break;

						case EFF_MOVE.MAHOUJIN:
						case EFF_MOVE.MAHOUJIN_DOWN:
						case EFF_MOVE.YAJIRUSI:
						case EFF_MOVE.YAJIRUSI_DOWN:
							if(movetype == EFF_MOVE.MAHOUJIN){
								Data.playercontroller.move_vec=Data.playercontroller.move_vec.normalized*Data.playercontroller.speed;
							}
							if(movetype == EFF_MOVE.MAHOUJIN_DOWN ){
								Data.playercontroller.move_vec=Data.playercontroller.move_vec*0.3f;
							}
							if(movetype == EFF_MOVE.YAJIRUSI ){
								Data.playercontroller.move_vec=Quaternion.Euler (0, 0, transform.localEulerAngles.z+180) * new Vector3(15,0 ,0);
							}
							if(movetype == EFF_MOVE.YAJIRUSI_DOWN ){
								Data.playercontroller.move_vec=Vector3.zero;
							}
							// Resetting time re-runs the 1 s fade-in, and contact is blocked until
							// time reaches starttime again, so the pad cannot re-trigger for a
							// second.
							time=0;
							break;
						}
					}

					// Wrapping time back to starttime at 5000 s keeps lifetime 9998 objects away
					// from the fade-out. They end when something moves time to lifetime-endtime,
					// as DelEffect or the STONE and POD branches do.
					if(time>=5000 && time<lifetime-endtime){
						//以下は　繰り返し設定を持ったやつの設定
						time=starttime;
					}



			}



//############################# 再生貯め判定

			if(time>lifetime){

				// Past lifetime the effect turns off. The fade-out branch never runs with endtime
				// 0, because that case is caught here first.
				Reset();

			}else if(time>lifetime-endtime){
				// For example, alpha 1, lifetime 2.5, endtime 0.2 and time 2.4 give 0.1/0.2, which
				// is 0.5 alpha.
				mySpriteRenderer.color=new Color(mySpriteRenderer.color.r,mySpriteRenderer.color.g,mySpriteRenderer.color.b,alpha*(lifetime-time)/endtime);
			}else if(time<starttime){
				// Fade-in is linear: starttime 0.4 at time 0.1 gives a quarter of alpha.
				mySpriteRenderer.color=new Color(mySpriteRenderer.color.r,mySpriteRenderer.color.g,mySpriteRenderer.color.b,alpha*time/starttime);
			}


			break;

		case STEP.DEAD:	///削除中
			// DEAD waits one second from the current time, then resets.
			if(time>1.0f){
				Reset();
			}
			break;

		}
	}

	//###########################################################################################//
	//##########################   妨げないだけ			#######################################//


//############################################		終了時間前にやめたいとき
	public void DelEffect()
	{
		// Only moves time forward, so an effect already fading keeps its current progress.
		if(time<lifetime-endtime) time=lifetime-endtime;
	}
	//############################################		削除
	public void Reset()
	{
		// The renderer is fetched lazily, so Reset also works as first-time setup.
		if(mySpriteRenderer==null)	{
			mySpriteRenderer=GetComponent<SpriteRenderer>();
			mySpriteRenderer.enabled=false;
		}
		// flag NONE and an inactive GameObject keep any leftover step, movetype, useID and motion
		// vectors from acting until the next setup call.
		transform.localScale=new Vector3(20f,20f,1f);
		transform.eulerAngles=new Vector3(0,0,0);
		old_pos=Vector3.zero;
		time=0;
		// Detaches from any camera or enemy parent set by TAP, GOLD_GET or SetTransform.
		transform.parent=null;
		chip_S=0;
		alpha=1;
		lifetime=1.0f;
		endtime=0.5f;
		starttime=0f;
		time2=0;
		flag=EffFlag.NONE;
		effNo=0;
		
		//終わりの場合
		gameObject.SetActive(false);

		mySpriteRenderer.enabled=false;
		mySpriteRenderer.sprite=Data.eff_sprites[0];
		// Reset always restores material_kasan, so cases that switch to material_hutuu do not leak
		// into the next use.
		mySpriteRenderer.material=Data.ui.material_kasan;
	}

	public void Active(bool isactive)
	{
		// Only toggles the GameObject; the timers and flags stay as they are.
		gameObject.SetActive(isactive);

	}

}
