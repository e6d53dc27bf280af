using UnityEngine;
using System.Collections;
using System.IO;

public class Data : MonoBehaviour {
	public  const float  PLAYER_SPEED = 100.0f;

	public  const float  BLOCK_SIZE = 0.1f;
	public  const float  VANISH_TIME = 3.0f;
	public  const int    BLOCK_NUM_X = 128;
	public  const int    BLOCK_NUM_Y = 128;
	public  const int    MAP_X = 64;
	public  const int    MAP_Y = 64;
	public  const int    MAP_SIZE = MAP_X*MAP_Y;
	public  const int    EVENT_FLAG = (MAP_X*MAP_Y)*2;
	public  const int    FLAG_MAX = (MAP_X*MAP_Y)*2+256;
	public  const int    CHIP_SIZE = 16;
	public  const int    PARTS_NUM = 32;
	public  const float  UP_GOLD = 1.5f;
	public  const int    MAX_EQUIP_RANK = 5;


	public  const int i_DOT_GOLD   = 456;
	public  const int i_DOT_HP     = 457;
	public  const int i_DOT_MP     = 458;
	public  const int i_DOT_POW    = 459;
	public  const int i_TIME_HP    = 460;
	public  const int i_TIME_MP    = 461;
	public  const int i_HP_STR     = 462;
	public  const int i_HP_SKIL    = 463;
	public  const int i_MAP_HP     = 464;
	public  const int i_MAP_MP     = 465;
	public  const int i_MAP_BOX    = 466;
	public  const int i_INF_SHOP1  = 467;
	public  const int i_UP_DOT     = 468;
	public  const int i_BONUS1     = 469;
	public  const int i_BONUS2     = 470;
	public  const int i_UP_COIN    = 471;
	public  const int i_HIT_POW    = 472;
	public  const int i_HIT_DOT    = 473;
	public  const int i_HIT_CAT    = 474;
	public  const int i_REA_TIME   = 475;
	public  const int i_BST_TIME   = 476;
	public  const int i_BST_POW    = 477;
	public  const int i_BST_DOT    = 478;
	public  const int i_BST_LEN    = 479;

	public  const int MAP_NUM_X = 11;
	public  const int MAP_NUM_Y = 15;

	public  static ItemController now_item;
	
	public static void  SetFlag(int pos){
		if(pos >= Data.FLAG_MAX || pos < 0){
			return;
		}
		Data.sd.map_flag[pos >> 3] |= (byte)(1 << (pos & 7));
	}
	
	public static void  ResetFlag(int pos){
		if(pos >= Data.FLAG_MAX || pos < 0){
			return;
		}
		Data.sd.map_flag[pos >> 3] &= (byte)~((byte)(1 << (pos & 7)));
	}
	public static void  ReverseFlag(int pos){
		if(pos >= Data.FLAG_MAX || pos < 0){
			return;
		}
		Data.sd.map_flag[pos >> 3] ^= (byte)(1 << (pos & 7));
	}
	
	public static byte  GetFlag(int pos){
		if(pos >= Data.FLAG_MAX || pos < 0){
			return 2;
		}
		return (byte)((Data.sd.map_flag[pos >> 3] >> (pos & 7)) & 1);
	}

	public  static GameObject   EffPrefab = null;
	public  static GameObject   BlockPrefab = null;
	public  static GameObject   MapPrefab = null;
	public  static GameObject   MapPrefab2 = null;
	public  static GameObject   ShadowPrefab = null;
	public  static GameObject   SunCamera = null;
	public  static GameObject   PartsPrefab = null;
	public  static STATE        is_state = STATE.FIELD;
	public  static UnityStandardAssets.ImageEffects.ScreenOverlay sol = null;

	public  static float  BATTLE_CAM_Z = -3.0f;
	public  static float  DEF_CAM_Z = -115.0f;
	public  static float  DEF_CAM_MAX = -115.0f;
	public  static float  DEF_CAM_Y = -5.0f;
	public  static float  DEF_CAM_MIN = -100f;
	public  static float  STAGE_UP = 5f;
	public  static float  STAGE_DOWN = -5f;
	public  static float  STAGE_RIGHT = 8.5f;
	public  static float  STAGE_LEFT = -8.5f;

	public  static int  nEnemyCount = 0;
	public  static int  nEnemyCountMAX = 0;
	public  static int  nEnemyLast = 0;
	public  static int  nGideNum = 0;
	public  static GameObject  player = null;
	public  static PlayerController  playercontroller = null;
	public  static GameObject  Backobj = null;
	public  static GameObject  map = null;
	public  static GameObject  canvas = null;
	public  static TMXLoader   mapdata = null;
	public  static UIController   ui = null;
	public  static EventRoot   eventroot = null;
	public  static UnityAdsController   unityads = null;
	public  static float   hitsize = 1.5f;

	public  static int EFFECT_BANK = 512;
	public  static int BLOCK_BANK = 1280;
	public  static bool is_tweet = false;
	public  static bool is_shop = false;
	public  static bool is_quest = false;
	public  static bool is_map_update = false;
	public  static bool is_kakin = false;
	public  static byte is_bonus = 0;
	public  static int  item_HitUp = 0;
	public  static float hit_block_interval = 0f;
	public  static float hit_se_interval = 0f;
	public  static float money_se_interval = 0f;

	public  static float fCameraQuake = 0f;
	public  static float fCameraQuakeTime = 0f;
	public  static Vector3 fCameraQuakeVec = Vector3.zero;

	public  static int getgold = 0;
	public  static float Bonus_BattleTime = 0f;
	public  static int Bonus_DamageCount = 0;
	public  static int Bonus_UseSkill = 0;
	public  static int update = 0;
	public  static int blockLoad = 0;


	public  static float MainTime = 0;
	public  static float Meimetu = 0;
	public  static float Meimetu_slow = 0;
	public  static float Meimetu_fast = 0;
	public  static float parSa = 0.0f;
	public  static float MoveTime = 0.0f;


	public  static float AttackTime = 0.0f;
	public  static int AttackNum = 0;


	public static int Interstitial = 0;
	public static int Banner = 0;
	public static int ScreenH = 0;
	public static int ScreenW = 0;
	public static bool  ScreenCheck = false;

	[System.Serializable]
	public class SaveData {
		//共通
		public int savedate_ver;

		//プレイヤー
		public uint gold;
		public int maxhp;
		public int hp;
		public int maxmp;
		public int mp;
		public int str;
		public int Int;
		public int def;
		public int spd;
		public int sp_skill;
		public int randam_seed;//再生する曲を決める乱数

		//移動状態
		public int mapx;
		public int mapy;
		public int mapx_cp;
		public int mapy_cp;
		public long time;
		public long inn_time;
		public long neko_time;
		public long sub_time;

		//称号系
		public uint move_num;
		public uint break_num;
		public uint lvup_num;
		public uint dungeon_num;
		public uint crystal_num;
		public uint event_num;

		public int quest_touha;
		public int quest_batlle;
		public int quest_lvup;
		public int quest_dungeon;
		public int quest_crystal;

		//向き
		public float player_rot;
		public int[] UraWalk;
		public byte[,] TownShop;

		public byte[] item;
		public byte[] map_flag;

		public int[,] equip;
		public byte[,] equip_pos;

		public byte[] item_Rank;
		public byte[] etc;
		public int[]  etc_int;
	}

	public  static SaveData sd;
	public  static  byte[]  EQ_EXP;
	public  static  byte[]  EQ_EXP2;
	public  static  byte[]  e0;

	public static byte[]  Town_Check;
	public static EffectRoot effectroot;


	public static int camPosX;
	public static int camPosY;
	public static int PosX;
	public static int PosY;
	public static int PosX_old;
	public static int PosY_old;
	public static Sprite[]  eff_sprites;
	public static Sprite[]  sprites;
	public static Sprite[]  map_sprites;
	public static Sprite[]  item_sprites;
	public static Sprite[]  item_equip;
	public static BlockController[]  block;
	private static int   index = 0;


	public static PartsMove[] parts;
	public static BlockRoot[] Enemy;
	public static EffectController[] Eff;
	public static CSV_EV[] csv_ev;
	public static CSV_ITEM[] csv_item;
	public static CSV_EN[] en;
	public static CSV_EF[] eff;
	public static string[] txt;
	public static Vector3 PlayerTarget;



	public static void  save(){
		Data.sd.mapx = Data.PosX;
		Data.sd.mapy = Data.PosY;
		FileController.Save<Data.SaveData>("sd_01",Data.sd);
		PlayerPrefs.Save();
	}
	public static SaveData load(){
		return FileController.Load<Data.SaveData>("sd_01");
	}



	public static void  ReStart(int type){
		if(type == 0){
			Data.sd = new SaveData();
			Data.sd.map_flag = new byte[FLAG_MAX/8];
			Data.sd.savedate_ver = 1;
			Data.sd.item = new byte[528];
			Data.sd.item_Rank = new byte[528];
			Data.sd.TownShop = new byte[64,6];
			Data.sd.UraWalk = new int[32];
			Data.sd.equip = new int[8,4];
			Data.sd.equip_pos = new byte[8,4];
			Data.sd.etc = new byte[32];
			Data.sd.etc_int = new int[16];

			Data.sd.etc[20] = 5;
			Data.sd.etc[21] = 5;

			Data.sd.equip[0,0] = 0;
			Data.sd.equip[1,0] = 144;
			Data.sd.equip[2,0] = 288;
			Data.sd.item[0] = 2;
			Data.sd.item[144] = 2;
			Data.sd.item[288] = 2;
			Data.sd.maxhp = Data.sd.hp = 30;
			Data.sd.maxmp = Data.sd.mp = 30;
			Data.sd.str = 0;
			Data.sd.def = 0;
			Data.sd.spd = 10;
			Data.sd.sp_skill = 0;
			Data.sd.move_num = 0;
			Data.sd.break_num = 0;
			Data.sd.lvup_num = 0;
			Data.sd.dungeon_num = 0;
			Data.sd.event_num = 0;
			Data.sd.crystal_num = 0;
			Data.sd.gold = 0;
			Data.sd.quest_touha = 0;
			Data.sd.quest_batlle = 0;
			Data.sd.quest_lvup = 0;
			Data.sd.quest_dungeon = 0;
			Data.sd.quest_crystal = 0;
			Data.sd.player_rot = 180f;
			Data.sd.inn_time = Data.sd.neko_time = Data.sd.sub_time = Data.sd.time = System.DateTime.Now.Ticks;
			Data.sd.randam_seed = 3;

			Data.sd.mapx = 5;
			Data.sd.mapy = 55;
			Data.sd.mapx_cp = -1;
			Data.sd.mapy_cp = -1;

			SetFlag(sd.mapx+sd.mapy*MAP_X);
			SetFlag(sd.mapx+sd.mapy*MAP_X+MAP_SIZE);
			//特定マス（スタート->安全地帯）
			SetFlag(5+55*MAP_X);
			SetFlag(5+55*MAP_X+MAP_SIZE);
			SetFlag(5+56*MAP_X);
			SetFlag(5+56*MAP_X+MAP_SIZE);
			SetFlag(4+56*MAP_X);
			SetFlag(4+56*MAP_X+MAP_SIZE);
		}else{
			byte flag1 = GetFlag(8395);
			byte flag2 = GetFlag(8396);
			byte flag3 = GetFlag(8397);
			byte flag4 = GetFlag(8398);

			if(Data.sd.etc[0] < 99 && GetFlag(8347) == 1){
				Data.sd.etc[0]++;
			}

			Data.sd.map_flag = new byte[FLAG_MAX/8];
			Data.sd.TownShop = new byte[64,6];

			if(flag1 == 1){
				SetFlag(8395);
			}
			if(flag2 == 1){
				SetFlag(8396);
			}
			if(flag3 == 1){
				SetFlag(8397);
			}
			if(flag4 == 1){
				SetFlag(8398);
			}

			SetFlag(8352);

			Data.sd.event_num = 0;
			Data.sd.player_rot = 180f;
			Data.sd.inn_time = Data.sd.neko_time = Data.sd.sub_time = Data.sd.time = System.DateTime.Now.Ticks;
			Data.sd.randam_seed = 3;
			
			Data.sd.mapx = 5;
			Data.sd.mapy = 55;
			Data.sd.mapx_cp = -1;
			Data.sd.mapy_cp = -1;

			SetFlag(sd.mapx+sd.mapy*MAP_X);
			SetFlag(sd.mapx+sd.mapy*MAP_X+MAP_SIZE);
			SetFlag(5+55*MAP_X);
			SetFlag(5+55*MAP_X+MAP_SIZE);
			SetFlag(5+56*MAP_X);
			SetFlag(5+56*MAP_X+MAP_SIZE);
			SetFlag(4+56*MAP_X);
			SetFlag(4+56*MAP_X+MAP_SIZE);

			Data.sd.etc[0x1] = 0;
			
		}
	}

	private void Awake(){
		Data.ScreenW = Screen.width;
		Data.ScreenH = Screen.height;
		Application.targetFrameRate = 60;
		Interstitial = 0;
		Banner = 0;
		update = 0;
		nGideNum = 0;

		ShadowPrefab = (GameObject)Resources.Load("Enemys/mon_Shadow");
		BlockPrefab = (GameObject)Resources.Load("Prefabs/Block00");
		EffPrefab = (GameObject)Resources.Load("Prefabs/EffDot");
		PartsPrefab = (GameObject)Resources.Load("Prefabs/parts");


		parts = new PartsMove[PARTS_NUM];
		block = new BlockController[BLOCK_BANK];
		Eff = new EffectController[EFFECT_BANK];

		player = GameObject.FindGameObjectWithTag("Player");
		playercontroller = player.GetComponent<PlayerController>();

		for(int k = 0;k < PARTS_NUM; k++){
			GameObject partsobj = MonoBehaviour.Instantiate(PartsPrefab) as GameObject;
			parts[k] = partsobj.GetComponent<PartsMove>();
		}


		SunCamera = GameObject.FindGameObjectWithTag("SunCamera");
		mapdata = this.gameObject.GetComponent<TMXLoader>();
		eventroot = this.gameObject.GetComponent<EventRoot>();
		unityads = this.gameObject.GetComponent<UnityAdsController>();
		sol =  Camera.main.gameObject.GetComponent<UnityStandardAssets.ImageEffects.ScreenOverlay>();

		Enemy = new BlockRoot[8];

		EQ_EXP = new byte[]{2,10,10,15,20,25,30};

		EQ_EXP2 = new byte[]{
			(byte)(EQ_EXP[0]+EQ_EXP[1]),
			(byte)(EQ_EXP[0]+EQ_EXP[1]+EQ_EXP[2]),
			(byte)(EQ_EXP[0]+EQ_EXP[1]+EQ_EXP[2]+EQ_EXP[3]),
			(byte)(EQ_EXP[0]+EQ_EXP[1]+EQ_EXP[2]+EQ_EXP[3]+EQ_EXP[4]),
			(byte)(EQ_EXP[0]+EQ_EXP[1]+EQ_EXP[2]+EQ_EXP[3]+EQ_EXP[4]+EQ_EXP[5]),
			(byte)(EQ_EXP[0]+EQ_EXP[1]+EQ_EXP[2]+EQ_EXP[3]+EQ_EXP[4]+EQ_EXP[5]+EQ_EXP[6]),
		};
		
		e0 = new byte[4];

		sd = load();
		if(sd == null){
			ReStart(0);
		}else{
			if(sd.etc_int == null){
				sd.etc_int = new int[16];
			}
		}

		PosX_old = PosX = sd.mapx;
		PosY_old = PosY = sd.mapy;
		player.transform.position = new Vector3(PosX * 16,PosY * -16,0);
		Camera.main.gameObject.transform.position = new Vector3(PosX * 16,PosY * -16 + DEF_CAM_Y,-5);

		Sound.LoadBgm("battle01","bgm_battle01",0,0);
		Sound.LoadBgm("battle02","bgm_battle02",0,0);
		Sound.LoadBgm("battle03","bgm_battle03",0,0);
		Sound.LoadBgm("battle04","bgm_battle04",0,0);
		Sound.LoadBgm("field","bgm_field01",0,0);

		Sound.LoadBgm("bgm_hutuu","bgm_ev_hutuu",0,0);
		Sound.LoadBgm("bgm_kioku","bgm_ev_kioku2",0,0);
		Sound.LoadBgm("bgm_kowai","bgm_ev_kowai",0,0);
		Sound.LoadBgm("bgm_imouto","bgm_ev_imouto",0,0);
		Sound.LoadBgm("bgm_end","bgm_ev_hutuu",0,0);
		Sound.LoadBgm("bgm_scary","bgm_ev_scary",0,0);
		Sound.LoadBgm("bgm_last","bgm_LastSong",0,0);

		map = GameObject.Find("MapBase");
		Backobj = GameObject.Find("back");
		canvas = GameObject.Find("Canvas");
		ui = canvas.GetComponent<UIController>();
		effectroot = GameObject.Find("Effect").GetComponent<EffectRoot>();

		sprites = Resources.LoadAll<Sprite>("Blocks");
		eff_sprites = Resources.LoadAll<Sprite>("btleffect32");
		map_sprites = Resources.LoadAll<Sprite>("worldmap");
		MapPrefab = (GameObject)Resources.Load("Prefabs/Map00");
		MapPrefab2 = (GameObject)Resources.Load("Prefabs/Map01");
		item_sprites = Resources.LoadAll<Sprite>("item");
		item_equip = Resources.LoadAll<Sprite>("item_equip");



		is_state = STATE.FIELD;

		Vector3 camp = Camera.main.transform.position;
		camPosX = (int)(camp.x/16);
		camPosY = (int)(camp.y/16);

		ENG = string.Empty;
		if(sd.etc[0x5] < 10){
			if(Application.systemLanguage != SystemLanguage.Japanese){
				ENG = "_en";
				ui.SetMessageWidth();
				sd.etc[0x5] = 1;
			}else{
				sd.etc[0x5] = 0;
			}
		}else if(sd.etc[0x5] == 11){
			ENG = "_en";
			ui.SetMessageWidth();
		}

		LoadEff_CSV();

		playercontroller.MAXMP = sd.maxmp + GetMP(sd.equip[0,0]) + GetMP(sd.equip[1,0]) + GetMP(sd.equip[2,0]);
		playercontroller.MAXHP = sd.maxhp + GetHP(sd.equip[0,0]) + GetHP(sd.equip[1,0]) + GetHP(sd.equip[2,0]);
		ui.SetEquip();
		ui.SetCoin();
		ui.SetGem();
		ui.SetSpBar();
		ui.SetHpBar(0);
		Town_Check = new byte[64];
		ui.ChackTownAll();
		mapdata.CreateMapData();

		if(GetFlag(8346) == 1 && GetFlag(8347) == 0){
			SetFlag(8347);
			SetFlag(8352);
			eventroot.DirectEvent(4);
		}else if(GetFlag(8402) == 0){
			SetFlag(8402);
			eventroot.is_story = 2;
			eventroot.DirectEvent(6);
		}else{
			eventroot.DirectEvent(5);
		}


		if(sd.etc[0] != 0){
			SetFlag(8403);
		}

		if(sd.etc[0] != 0 || GetFlag(8347) == 1){
			SetFlag(8352);
		}

		Data.ScreenCheck = true;

		ResetFlag(8393);

		Data.is_tweet = false;

		Data.DEF_CAM_Z = Data.DEF_CAM_MAX;
		if(sd.event_num != 26 && sd.event_num != 27 && sd.move_num >= 30){ 
			if(GetFlag(8343) != 1 || GetFlag(8342) == 1){
				if(Data.is_bonus == 0){
					if((System.DateTime.Now.Ticks - Data.sd.neko_time)/ 10000000 > 300){
						Data.is_bonus = 1;
					}
				}
			}
		}
		Sound.SetSEVolume(Data.sd.etc[21] * 0.1f);
		Sound.SetBgmVolume(Data.sd.etc[20] * 0.1f);
	}
	
	public static void CalcScreenChange(){
		if(Data.GetFlag(8395) == 1){
			float fScreemRatio = 640f / Data.ScreenH;
			if(fScreemRatio > 1f){
				fScreemRatio = 1f;
			}
			int nWidth = (int)(Data.ScreenW * fScreemRatio);
			int nHight = (int)(Data.ScreenH * fScreemRatio);
			Screen.SetResolution(nWidth,nHight,true,60);
			Application.targetFrameRate = 30;
		}else{
			Screen.SetResolution(Data.ScreenW, Data.ScreenH, true,60);
			Application.targetFrameRate = 60;
		}
	}
	
	
	private void Update () {
		if(Data.ScreenCheck){
			CalcScreenChange();
			Data.ScreenCheck = false;
		}

		MainTime = MainTime + Time.deltaTime;
		Meimetu = Mathf.Cos(MainTime * 3f);
		Meimetu_slow = Mathf.Cos(MainTime);
		Meimetu_fast = Mathf.Cos(MainTime * 10f);

		parSa = 1f - 5 * Time.deltaTime;
		if(parSa < 0f){parSa = 0f;}
		if(hit_se_interval > 0f){
			hit_se_interval -= Time.deltaTime;
		}
		if(money_se_interval > 0f){
			money_se_interval -= Time.deltaTime;
		}

		if(hit_block_interval > 0f){
			hit_block_interval -= Time.deltaTime;//ブロック破壊音連続対策
		}
		if(AttackTime > 0.0f){
			AttackTime-=Time.deltaTime;
			if(AttackTime <= 0.0f && AttackNum > 0){
				ui.SetUnderMessage(""+AttackNum+txt[0]);
				AttackNum = 0;
			}
		}
		if(Input.GetKeyDown(KeyCode.Escape)){
			ui.GameEnd();
		}

		Sound._Update();
		if(Data.blockLoad < Data.BLOCK_BANK){
			for(int i = 0;i < 8;i++){
				if(Data.blockLoad < Data.BLOCK_BANK){
					GameObject blockobj = MonoBehaviour.Instantiate(Data.BlockPrefab) as GameObject;
					Data.block[Data.blockLoad] = blockobj.GetComponent<BlockController>();
					
					if(Data.blockLoad < Data.EFFECT_BANK){
						GameObject effobj = MonoBehaviour.Instantiate(Data.EffPrefab) as GameObject;
						Data.Eff[Data.blockLoad] = effobj.GetComponent<EffectController>();
						Data.Eff[Data.blockLoad].Reset();
					}
					
					if(Data.blockLoad == 10){
						ui.BackUpDown_Image_Color();
					}
					if(Data.blockLoad == 10){
						Sound.LoadSe("yes","cursor4");//決定
					}
					if(Data.blockLoad == 20){
						Sound.LoadSe("menu","decision19");//表示
					}
					if(Data.blockLoad == 40){
						Sound.LoadSe("bye","clearing1");//終わり
					}
					if(Data.blockLoad == 50){
						Sound.LoadSe("money","decision9");//お金
					}
					if(Data.blockLoad == 60){
						Sound.LoadSe("damage","punch-high2");//ダメージ
					}
					if(Data.blockLoad == 70){
						Sound.LoadSe("attack","highspeed-movement1");//攻撃
					}
					if(Data.blockLoad == 80){
						Sound.LoadSe("clier","sword-clash3");//クリア
					}
					if(Data.blockLoad == 90){
						Sound.LoadSe("powup","magic-status-cure2");//パワーアップ
					}
					if(Data.blockLoad == 100){
						Sound.LoadSe("item_get","decision4");//それアイテム
					}
					if(Data.blockLoad == 110){
						Sound.LoadSe("hit_normal","decision16");//ヒットsae
					}
					if(Data.blockLoad == 120){
						Sound.LoadSe("hit_crithical","ko1");//クリティカル効果音
					}
					if(Data.blockLoad == 130){
						Sound.LoadSe("bound","billiard-ball1");//跳ね返り
					}
					if(Data.blockLoad == 140){
						Sound.LoadSe("heal","decision25");//回復
					}
					if(Data.blockLoad == 150){
						Sound.LoadSe("gun1","cannon1");//大砲1
					}
					if(Data.blockLoad == 160){
						Sound.LoadSe("gun2","bomb2");//大砲2
					}
					if(Data.blockLoad == 150){
						Sound.LoadSe("cat1","sit1");//猫1
					}
					if(Data.blockLoad == 160){
						Sound.LoadSe("cat2","jump-cute1");//猫2
					}
					if(Data.blockLoad == 170){
						Sound.LoadSe("miss","sword-clash4");
					}
					mapdata.mapload(Data.blockLoad);
					Data.blockLoad++;
				}
			}
		}
	}



	public static void AddHp(int num){
		Data.sd.hp+=num;
		if(Data.sd.hp <= 0){
			Data.sd.hp = 0;

			if(Data.sd.etc[0x1] != 0){
				if(Data.sd.etc[0] != 0 || GetFlag(8347) == 1){
					eventroot.DirectEvent(32);
				}else{
					eventroot.DirectEvent(25);
				}
			}else{
				eventroot.DirectEvent(1);//ゲームオーバーイベント
			}


		}
		if(Data.sd.hp > playercontroller.MAXHP){
			Data.sd.hp = playercontroller.MAXHP;
		}
		ui.SetHpBar(num);
	}

	public static void AddMp(int num){
		Data.sd.mp+=num;
		if(Data.sd.mp <= 0){
			Data.sd.mp = 0;
		}
		if(Data.sd.mp > playercontroller.MAXMP){
			Data.sd.mp = playercontroller.MAXMP;
		}
		ui.SetGem();
	}

	public static void AddSp(int num){
		if(playercontroller.PowUpType == 4){
			return;
		}
		Data.sd.sp_skill+=num;
		if(Data.sd.sp_skill <= 0){
			Data.sd.sp_skill = 0;
		}
		if(Data.sd.sp_skill >= 10000){
			Data.sd.sp_skill = 10000;
			if(Data.is_state == STATE.BATTLE || Data.is_state == STATE.BATTLE_START){
				ui.TownOpen();
			}
		}
		ui.SetSpBar();
	}


	public static BlockController GetBlockController(){
		for(int i = 0;i < Data.BLOCK_BANK;i++){
			if(Data.block[i] != null && Data.block[i].gameObject.activeSelf == false){
				return Data.block[i];
			}
		}
		Debug.Log("GetBlockController:");
		return null;
	}
	
	public static string ItemGetMess(int itemno){
		string mess = string.Empty;

		if(csv_item[itemno].TYPE == 100){
			mess = "【"+"Food：";
		}else{
			mess = "【";
		}
		mess += csv_item[itemno].NAME;

		if(csv_item[itemno].TYPE < 30){
			mess += txt[4];
			if(csv_item[itemno].STR != 0){
				mess += "STR:"+GetSTR(itemno)+"  ";
			}
			if(csv_item[itemno].INT != 0){
				mess += "INT:"+GetINT(itemno)+"  ";
			}
			if(csv_item[itemno].DEF != 0){
				mess += "DEF:"+GetDEF(itemno)+"  ";
			}
			if(csv_item[itemno].SPD != 0){
				mess += "SPD:"+GetSPD(itemno);
			}
		}else{
			mess = mess.Replace("==",txt[5]);
		}
		mess += ")";
		return mess;
	}
	
	public static string ItemGetMess2(int itemno){
		string mess = "【"+csv_item[itemno].NAME+"】";

		if(csv_item[itemno].TYPE < 30){
			mess += string.Empty;

			if(GetHP(itemno) != 0){
				mess += "HP:"+GetHP(itemno)+"  ";
			}
			if(GetMP(itemno) != 0){
				mess += "MP:"+GetMP(itemno)+"  ";
			}
			if(GetSTR(itemno) != 0){
				mess += "STR:"+GetSTR(itemno)+"  ";
			}
			if(GetINT(itemno) != 0){
				mess += "INT:"+GetINT(itemno)+"  ";
			}
			if(GetDEF(itemno) != 0){
				mess += "DEF:"+GetDEF(itemno)+"  ";
			}
			if(GetSPD(itemno) != 0f){
				mess += "SPD:"+GetSPD(itemno);
			}
			if(csv_item[itemno].TYPE == 0 && csv_item[itemno].ETC != 0){
				mess += "  (" + SkillName(itemno) + ")";
			}
			if(csv_item[itemno].TYPE == 10 && csv_item[itemno].ETC != 0){
				mess += "  (";
				if((csv_item[itemno].ETC & (1 << 1)) == (1 << 1)){ mess += txt[8]; }
				if((csv_item[itemno].ETC & (1 << 2)) == (1 << 2)){ mess += txt[9]; }
				if((csv_item[itemno].ETC & (1 << 3)) == (1 << 3)){ mess += txt[10]; }
				if((csv_item[itemno].ETC & (1 << 4)) == (1 << 4)){ mess += txt[11]; }
				mess += ")";
			}
			if(csv_item[itemno].TYPE == 20 && csv_item[itemno].ETC != 0){
				mess += "  (";
				if(csv_item[itemno].ETC <= 0){ mess += txt[12]; }
				if(csv_item[itemno].ETC == 1){ mess += txt[13]; }
				if(csv_item[itemno].ETC == 2){ mess += txt[14]; }
				if(csv_item[itemno].ETC == 3){ mess += txt[15]; }
				mess += ")";
			}
		}
		return mess;
	}


	static string ENG = string.Empty;	//table suffix of the language: "_en" English
	public static void LoadEff_CSV(){

		TextAsset tF = (Resources.Load("event_table"+ENG, typeof(TextAsset)) as TextAsset);
		string[] lLines = tF.text.Split(new[] { "\n"[0] });
		int l = 0;
		csv_ev = new CSV_EV[lLines.Length];
		
		for (var i = 0; i < (lLines.Length); i++){
			var lSplittedValues = lLines[i].Split(new[] { ","[0] });
			
			//字列の解析中の予期しない失敗措置
			if (lSplittedValues[0].StartsWith(";")
			    || lSplittedValues[0].StartsWith("\"")
			    || lSplittedValues[0].StartsWith("/")
			    || lSplittedValues[0] == ""
			    || lSplittedValues[0] == "\n" || lSplittedValues[0] == "\r" || lSplittedValues[0] == "\t" || lSplittedValues[0] == " "
			    || lSplittedValues[0][0] == ' '
			    ) //フォーマットを適用しない場合は、早めに終了する
			{
				continue;
			}
			
			//データベースに値を挿入する
			csv_ev[l].TYPE = lSplittedValues[0][0];
			csv_ev[l].X_CHIP = int.Parse(lSplittedValues[1]);
			csv_ev[l].Y_PER = byte.Parse(lSplittedValues[2]);
			csv_ev[l].SET_FLAG = byte.Parse(lSplittedValues[3]);
			csv_ev[l].GET_FLAG = byte.Parse(lSplittedValues[4]);
			csv_ev[l].SUB = sbyte.Parse(lSplittedValues[5]);
			csv_ev[l].ZOOM = sbyte.Parse(lSplittedValues[6]);
			csv_ev[l].NO = short.Parse(lSplittedValues[7]);
			csv_ev[l].mess = lSplittedValues[8];
			if(lSplittedValues.Length >= 9){
				int jj = lSplittedValues.Length - 9;
				if(jj != 0){
					csv_ev[l].OBJ = new int[jj];
					for(int k = 0;k < jj; k++){
						csv_ev[l].OBJ[k] = int.Parse(lSplittedValues[9+k]);
					}
				}
			}
			l++;
		}




		tF = (Resources.Load("item_table"+ENG, typeof(TextAsset)) as TextAsset);

		string[] lLines3 = tF.text.Split(new[] { "\n"[0] });
		csv_item = new CSV_ITEM[1024];

		l = 0;
		for (var i = 0; i < (lLines3.Length); i++){
			var lSplittedValues = lLines3[i].Split(new[] { ","[0] });
			if (lSplittedValues[0].StartsWith(";") || lSplittedValues[0].StartsWith("/")
			    || lSplittedValues[0] == "" || lSplittedValues[0] == "\n" || lSplittedValues[0] == "\r" || lSplittedValues[0] == "\t" || lSplittedValues[0] == " "){
				continue;
			}

			//データベースに値を挿入する
			short jj = short.Parse(lSplittedValues[0]);
			csv_item[jj].ICON = jj; //チップ番号
			csv_item[jj].TYPE = byte.Parse(lSplittedValues[1]); //種類
			csv_item[jj].STR = byte.Parse(lSplittedValues[2]); //攻撃力
			csv_item[jj].INT = byte.Parse(lSplittedValues[3]); //MP攻撃力
			csv_item[jj].DEF = byte.Parse(lSplittedValues[4]); //防御力
			csv_item[jj].SPD = byte.Parse(lSplittedValues[5]); //健康／命中
			csv_item[jj].HP = byte.Parse(lSplittedValues[6]);  //回復値
			csv_item[jj].MP = byte.Parse(lSplittedValues[7]);  //MP
			csv_item[jj].SUB_0 = byte.Parse(lSplittedValues[8]);
			csv_item[jj].ETC = int.Parse(lSplittedValues[9]);  //条件／
			csv_item[jj].SUB_1 = byte.Parse(lSplittedValues[10]);
			csv_item[jj].SUB_2 = byte.Parse(lSplittedValues[11]);
			csv_item[jj].SUB_3 = byte.Parse(lSplittedValues[12]);
			csv_item[jj].SUB_4 = byte.Parse(lSplittedValues[13]);
			csv_item[jj].GOLD = uint.Parse(lSplittedValues[14]);  //値段
			csv_item[jj].NAME = lSplittedValues[15];
			if(csv_item[jj].TYPE < 100){
				csv_item[jj+8*6] = csv_item[jj];
				csv_item[jj+8*6].NAME += "R";
			}
			l++;
		}





		tF = (Resources.Load("text_table"+ENG, typeof(TextAsset)) as TextAsset);

		string[] lLines4 = tF.text.Split(new[] { "\n"[0] });
		txt = new string[0x100];

		l = 0;
		for (var i = 0; i < (lLines4.Length); i++){
			var lSplittedValues = lLines4[i].Split(new[] { ","[0] });
			if (lSplittedValues[0].StartsWith(";") || lSplittedValues[0].StartsWith("/")
			    || lSplittedValues[0] == "" || lSplittedValues[0] == "\n" || lSplittedValues[0] == "\r" || lSplittedValues[0] == "\t" || lSplittedValues[0] == " "){
				continue;
			}

			//データベースに値を挿入する
			short jj = short.Parse(lSplittedValues[0]);
			txt[jj] = lSplittedValues[1];
			txt[jj] = txt[jj].Replace("==","\n");
			l++;
		}





		tF = (Resources.Load("effect_table"+ENG, typeof(TextAsset)) as TextAsset);

		string[] lLines2 = tF.text.Split(new[] { "\n"[0] });
		eff = new CSV_EF[0x80];

		for (var i = 0; i < (lLines2.Length); i++){
			var lSplittedValues = lLines2[i].Split(new[] { ","[0] });

			//字列の解析中の予期しない失敗措置
			if (lSplittedValues[0].StartsWith(";")
			    || lSplittedValues[0].StartsWith("\"")
			    || lSplittedValues[0].StartsWith("/")
			    || lSplittedValues[0] == ""
			    || lSplittedValues[0] == "\n" || lSplittedValues[0] == "\r" || lSplittedValues[0] == "\t" || lSplittedValues[0] == " "
			    || lSplittedValues[0][0] == ' '
			    ) //フォーマットを適用しない場合は、早めに終了する
			{
				continue;
			}
			
			//データベースに値を挿入する
			short jj = short.Parse(lSplittedValues[0]);
			eff[jj].rX = float.Parse(lSplittedValues[1]);
			eff[jj].rXR = float.Parse(lSplittedValues[2]);
			eff[jj].rX_m = float.Parse(lSplittedValues[3]);
			eff[jj].rXR_m = float.Parse(lSplittedValues[4]);
			eff[jj].sX = float.Parse(lSplittedValues[5]);
			eff[jj].sY = float.Parse(lSplittedValues[6]);
			eff[jj].sX_m = float.Parse(lSplittedValues[7]);
			eff[jj].sY_m = float.Parse(lSplittedValues[8]);
			eff[jj].pX_m = float.Parse(lSplittedValues[9]);
			eff[jj].pXR_m = float.Parse(lSplittedValues[10]);
			eff[jj].accele = float.Parse(lSplittedValues[11]);
			eff[jj].pR = float.Parse(lSplittedValues[12]);
			eff[jj].lifetime = float.Parse(lSplittedValues[13]);
			eff[jj].endtime = float.Parse(lSplittedValues[14]);
			eff[jj].starttime = float.Parse(lSplittedValues[15]);
			eff[jj].chip_S = short.Parse(lSplittedValues[16]);
			eff[jj].chip_E = short.Parse(lSplittedValues[17]);
			eff[jj].alpha = float.Parse(lSplittedValues[18]);
			eff[jj].XXX = float.Parse(lSplittedValues[19]);
			eff[jj].m1 = float.Parse(lSplittedValues[20]);
			eff[jj].m2 = float.Parse(lSplittedValues[21]);
			eff[jj].m3 = float.Parse(lSplittedValues[22]);
			eff[jj].m4 = float.Parse(lSplittedValues[23]);
			eff[jj].special_01 = short.Parse(lSplittedValues[24]);
			eff[jj].special_02 = short.Parse(lSplittedValues[25]);
			eff[jj].special_03 = short.Parse(lSplittedValues[26]);
			eff[jj].special_04 = short.Parse(lSplittedValues[27]);
			eff[jj].effflag = EffFlag.NONE;
			if(lSplittedValues[28][1] == 'H'){eff[jj].effflag |= EffFlag.USE_HIT;}
			if(lSplittedValues[28][1] == 'L'){eff[jj].effflag |= EffFlag.USE_HIT|EffFlag.USE_HITLOST;}
			if(lSplittedValues[28][2] == 'E'){eff[jj].effflag |= EffFlag.USE_HITEND;}
			if(lSplittedValues[28][3] == 'S'){eff[jj].effflag |= EffFlag.USE_MUL_SCL;}
			if(lSplittedValues[28][4] == 'B'){eff[jj].effflag |= EffFlag.USE_HANSHA;}
			if(lSplittedValues[28][5] == 'F'){eff[jj].effflag |= EffFlag.USE_ROT_FLONT;}
			eff[jj].NAME = lSplittedValues[29];
			eff[jj].mp = byte.Parse(lSplittedValues[30]);
			eff[jj].interval = byte.Parse(lSplittedValues[31]);
			eff[jj].damage = byte.Parse(lSplittedValues[32]);
			eff[jj].lvUpType = byte.Parse(lSplittedValues[33]);
		}



		tF = Resources.Load("enemy_table", typeof(TextAsset)) as TextAsset;

		string[] lLines5 = tF.text.Split(new[] { "\n"[0] });
		en = new CSV_EN[32*16];

		for (var i = 0; i < (lLines5.Length); i++){
			var lSplittedValues = lLines5[i].Split(new[] { ","[0] });

			//字列の解析中の予期しない失敗措置
			if (lSplittedValues[0].StartsWith(";")
			    || lSplittedValues[0].StartsWith("/")
			    || lSplittedValues[0] == ""
			    || lSplittedValues[0] == "\n" || lSplittedValues[0] == "\r" || lSplittedValues[0] == "\t" || lSplittedValues[0] == " "){
				continue;
			}

			//データベースに値を挿入する
			short jj = short.Parse(lSplittedValues[1]);
			int level = 10+i*9+(int)Mathf.Pow(1+i,1.85f);
			
			en[jj].NAME = lSplittedValues[0]; //名前
			en[jj].ID = jj;
			en[jj].FLAG = short.Parse(lSplittedValues[2]);
			en[jj].ANIME = short.Parse(lSplittedValues[3]); //パターン
			en[jj].sub1 = short.Parse(lSplittedValues[4]); //パターン2
			en[jj].LV = byte.Parse(lSplittedValues[5]); //Lv
			en[jj].STR = byte.Parse(lSplittedValues[6]); //STR
			en[jj].DEF = byte.Parse(lSplittedValues[7]);
			en[jj].SIZE = byte.Parse(lSplittedValues[8]); //サイズ
			
			if(lSplittedValues.Length >= 9){
				int hh = (lSplittedValues.Length - 9)/12;
				if(hh != 0){
					en[jj].MV = new iEnemyMove[hh];
					for(int k = 0;k < hh; k++){
						en[jj].MV[k].type = byte.Parse(lSplittedValues[9+k*12]); //行動パターン
						en[jj].MV[k].speed = byte.Parse(lSplittedValues[10+k*12]); //行動パターンスピード
						en[jj].MV[k].maxtime = byte.Parse(lSplittedValues[11+k*12]); //行動パターン時間
						en[jj].MV[k].waittime = byte.Parse(lSplittedValues[12+k*12]); //行動の終了時間
						en[jj].MV[k].conditions = byte.Parse(lSplittedValues[13+k*12]);
						en[jj].MV[k].e_type = int.Parse(lSplittedValues[14+k*12]);
						en[jj].MV[k].e_num = byte.Parse(lSplittedValues[15+k*12]);
						en[jj].MV[k].e_rot = byte.Parse(lSplittedValues[16+k*12]);
						en[jj].MV[k].e_int = byte.Parse(lSplittedValues[17+k*12]);
						en[jj].MV[k].e_timing = byte.Parse(lSplittedValues[18+k*12]);
						en[jj].MV[k].sub2 = byte.Parse(lSplittedValues[19+k*12]);
						en[jj].MV[k].sub3 = byte.Parse(lSplittedValues[20+k*12]);
					}
				}
			}
		}
	}


	public static void DelAllEffect(){
		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == true){
				Data.Eff[i].Reset();
			}
		}
	}

	public static IEnumerator EffectSetPlayer(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf,int num,float Rot, float Interval,float width = 0f){
		float Rr = Rot/(float)num;
		pos.z = 0f;
		rotf -= (Rot-Rr)*0.5f; 
		for(int k = 0;k < num;k++){
			if(width != 0f){
				Vector3 pos2 = pos;
				pos2 = pos2 + Quaternion.Euler(0f,0f,(rotf + Rr*k)-90f)* new Vector3(k*width-(num-1)*width/2f,0f,0f);
				Data.PlayEffectDot(move,userID,pos2,rotf + Rr*k,sclf);
			}else{
				Data.PlayEffectDot(move,userID,pos,rotf + Rr*k,sclf);
			}
			if(Interval != 0f){
				yield return new WaitForSeconds(Interval);
			}
		}
	}


	public static IEnumerator EffectSet(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf,int num,float Rot, float Interval,float delay,float width = 0f){
		float Rr = Rot/(float)num;
		pos = Enemy[userID].transform.position;
		pos.z = 0f;
		Vector3 to_player_vec = pos - playercontroller.pos;
		rotf = Mathf.Atan2(to_player_vec.y, to_player_vec.x) * Mathf.Rad2Deg;
		rotf -= (Rot-Rr)*0.5f;
		if(delay > 0f){
			yield return new WaitForSeconds(delay);
		}
		if(en[Enemy[userID].ID].MV[Enemy[userID].MVNO].type != 14
		   && en[Enemy[userID].ID].MV[Enemy[userID].MVNO].type != 20
		   && en[Enemy[userID].ID].MV[Enemy[userID].MVNO].type != 19
		   && en[Enemy[userID].ID].MV[Enemy[userID].MVNO].type != 15
		   ){
			if(Enemy[userID].MVNO == 0){
				Enemy[userID].mySpriteRenderer.material.color = new Color(100f,50f,50f,1f);
			}
			if(Enemy[userID].MVNO == 1){
				Enemy[userID].mySpriteRenderer.material.color = new Color(100f,100f,0f,1f);
			}
			if(Enemy[userID].MVNO == 2){
				Enemy[userID].mySpriteRenderer.material.color = new Color(100f,0f,100f,1f);
			}
		}

		Data.PlayEffectDot(EFF_MOVE.ENEMY_AURA,userID,pos,rotf,sclf);
		if(Enemy[userID].isbig == 0){
			yield return new WaitForSeconds(0.75f);
		}else{
			yield return new WaitForSeconds(0.75f);
		}
		if(Enemy[userID].state == 3){
			yield break;
		}
		Enemy[userID].mySpriteRenderer.material.color = new Color(100f,0f,0f,1f);
		pos = Enemy[userID].transform.position;
		pos.z = 0f;
		
		Sound.PlaySe("enemy_attack",-1);
		for(int k = 0;k < num;k++){
			if(Enemy[userID].state == 3){
				yield break;
			}
			if(width != 0f){
				Vector3 pos2 = pos;
				pos2 = pos2 + Quaternion.Euler(0f,0f,(rotf + Rr*k)-90f)* new Vector3(k*width-(num-1)*width/2f,0f,0f);
				Data.PlayEffectDot(move,userID,pos2,rotf + Rr*k,sclf);
			}else{
				Data.PlayEffectDot(move,userID,pos,rotf + Rr*k,sclf);
			}
			if(Interval != 0f){
				yield return new WaitForSeconds(Interval);
			}
		}
	}
	
	public static IEnumerator EffectSetRnd(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf,
	                                       Vector3 posR,float rotfR, float sclfR,
	                                       int num,float Rot, float Interval){
		float Rr = Rot/(float)num;
		rotf -= (Rot-Rr)*0.5f; 
		for(int k = 0;k < num;k++){
			Data.PlayEffectRnd(move,userID,pos,rotf + Rr*k,sclf,posR,rotfR,sclfR);
			yield return new WaitForSeconds(Interval);
		}
	}


	public static void PlayEffectCld(EffectController oya){
		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == false){
				Data.Eff[i].SetChild(oya);
				return;
			}
		}
		Debug.Log("PlayEffect:over");
	}

	
	public static void PlayEffectDot(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf){
		Vector3 rot = new Vector3(0f,0f,rotf);
		Vector3 scl = new Vector3(sclf,sclf,sclf);

		
		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == false){
				Data.Eff[i].SetEffect(move,userID,pos,rot,scl);
				return;
			}
		}
		Debug.Log("PlayEffect:over");
	}
	
	
	public static void PlayEffectOverLoad(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf){
		Vector3 rot = new Vector3(0f,0f,rotf);
		Vector3 scl = new Vector3(sclf,sclf,sclf);

		
		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == true && Data.Eff[i].movetype == move){
				Data.Eff[i].Reset();
				Data.Eff[i].SetEffect(move,userID,pos,rot,scl);
				return;
			}
		}
		
		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == false){
				Data.Eff[i].SetEffect(move,userID,pos,rot,scl);
				return;
			}
		}
		Debug.Log("PlayEffect:over");
	}
	
	
	public static void PlayEffectRnd(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf,
	                                 Vector3 posR,float rotfR, float sclfR){
		
		pos += new Vector3(Random.Range(-posR.x,posR.x),Random.Range(-posR.y,posR.y),Random.Range(-posR.z,posR.z));
		rotf += Random.Range(-rotfR,rotfR);
		sclf += Random.Range(0f,sclfR);
		Vector3 rot = new Vector3(0f,0f,rotf);
		Vector3 scl = new Vector3(sclf,sclf,sclf);


		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == false){
				Data.Eff[i].SetEffect(move,userID,pos,rot,scl);
				return;
			}
		}
		
		Debug.Log("PlayEffect:over");
	}

	
	public static void PlayEffectAtt(EFF_MOVE move,int userID,Vector3 pos,float rotf, float sclf,Transform tr1,Transform tr2 = null){
		Vector3 rot = new Vector3(0f,0f,rotf);
		Vector3 scl = new Vector3(sclf,sclf,sclf);

		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == false){
				Data.Eff[i].SetEffect(move,userID,pos,rot,scl);
				Data.Eff[i].SetTransform(tr1,tr2);
				return;
			}
		}
		
		Debug.Log("PlayEffect:over");
	}
	
	
	public static void PlayEffectBlockBlack(Vector3 pos,float rotf, float sclf,Color color){
		Vector3 rot = new Vector3(0f,0f,Random.Range(0f,360f));
		Vector3 scl = new Vector3(sclf,sclf,sclf);


		for(int i = 0;i < Data.EFFECT_BANK;i++){
			if(Data.Eff[i] != null && Data.Eff[i].gameObject.activeSelf == false){
				Data.Eff[i].SetEffect_color(pos,rot,scl,color);
				return;
			}
		}
	}

	public static string SkillName(int no){
		string ret = txt[6];
		int s = -csv_item[sd.equip[0,0]].ETC;
		if(s < 0){
			int bb = en[-s].MV[0].e_type;
			if(bb < 0){
				ret = eff[-bb].NAME;
			}
			return ret;
		}else{
			return ret;
		}
	}
	
	
	public static int SkillCost(){
		int no = -csv_item[sd.equip[0,0]].ETC;
		int ret = 1;
		if(no < 0){
			int bb = en[-no].MV[0].e_type;
			if(bb < 0){
				ret = eff[-bb].mp;
			}
		}

		ret = (int)(ret / 3)+1 + (int)csv_item[sd.equip[0,0]].GOLD / 16 + (int)sd.item_Rank[sd.equip[0,0]];
		return ret;
	}
	
	
	public static float SkillInter(){
		int no = -csv_item[sd.equip[0,0]].ETC;
		float ret = 0.5f;
		if(no < 0){
			int bb = en[-no].MV[0].e_type;
			if(bb < 0){
				ret = eff[-bb].interval * BLOCK_SIZE;
			}
		}
		
		ret *= 0.6f;
		ret += 0.25f;
		return ret;
	}

	public static int SkillLvUpType(){
		int no = -csv_item[sd.equip[0,0]].ETC;
		if(no < 0){
			int bb = en[-no].MV[0].e_type;
			if(bb < 0){
				return eff[-bb].lvUpType;
			}
		}
		return 0;
	}

	public static int SkillLv(int no){
		int ret = no % 21;
		ret /= 4;
		if(csv_item[no].ETC == 10){
			ret = 0;
		}
		return 1+ret;
	}


	public static void  GetItem(int itemID){

		if(csv_item[itemID].TYPE == 100){
			if(Data.sd.item[itemID] == 99){
				if(Data.sd.item_Rank[itemID] < 10){
					Data.sd.item_Rank[itemID]++;
					Data.sd.item[itemID] = 1;
				}
			}else{
				Data.sd.item[itemID]+=1;
			}

			if(csv_item[itemID].SUB_1 == 1){
				if(csv_item[itemID].STR != 0){
					Data.sd.str += csv_item[itemID].STR;
				}
				if(csv_item[itemID].INT != 0){
					Data.sd.Int += csv_item[itemID].INT;
				}
				if(csv_item[itemID].DEF != 0){
					Data.sd.def += csv_item[itemID].DEF;
				}
				if(csv_item[itemID].HP != 0){
					Data.sd.maxhp += csv_item[itemID].HP;
				}
				if(csv_item[itemID].MP != 0){
					Data.sd.maxmp += csv_item[itemID].MP;
				}
				playercontroller.CalcStatus();
				ui.SetGem();
				ui.SetSpBar();
				ui.SetHpBar(0);
			}

			if(itemID == i_UP_COIN){
				playercontroller.magnet = 1.25f * (1f + Data.sd.item[i_UP_COIN] * 0.3f);
			}
		}else{
			if(Data.sd.item[itemID] < 99){
				Data.sd.item[itemID]+=1;
			}
		}

	}

	
	public static void QuakeCamera(float pow){
		if(fCameraQuake<pow){
			fCameraQuake = pow * 0.6f;
			fCameraQuakeTime = 0.5f;
			fCameraQuakeVec = new Vector3(0,1,0);
		}
	}

	public static float LineDistance(Vector2 line1, Vector2 line2, Vector2 point)
	{
	    float dx = line2.x - line1.x;
	    float dy = line2.y - line1.y;
	 
	    // 線分の長さ
	    float len = dx * dx + dy * dy;
	    if (len == 0) {
	        // 線分の長さが0なら 点との距離
	        return Mathf.Sqrt((line1.x - point.x) * (line1.x - point.x) + (line1.y - point.y) * (line1.y - point.y));
	    }
	     
	    //ベクトル内積
	    float t = dx * (line1.x -point.x) + dy * (line1.y - point.y);
	    float rate = -(t / len);
	    if (rate < 0) { rate = 0; }
	    if (rate > 1) { rate = 1; }
	 
	    // 垂線の足
	    float leg_x = rate * dx + line1.x;
	    float leg_y = rate * dy + line1.y;

	    return Mathf.Sqrt((leg_x - point.x) * (leg_x - point.x) + (leg_y - point.y) * (leg_y - point.y));
	}

	public static void ResetParts(byte type){
		for(int k = 0;k < Data.PARTS_NUM;k++){
			if(Data.parts[k].gameObject.activeSelf == true){
				if(type == 100 || Data.csv_item[Data.parts[k].itemNo].TYPE == type){
					Data.parts[k].Reset();
				}
			}
		}
	}

	public static int GetPartsNo(){
		for(int k = 0;k < Data.PARTS_NUM;k++){
			if(Data.parts[k].gameObject.activeSelf == false){
				return k;
			}
		}
		return 0;
	}

	public static void SetParts(int itemno,int Rank){
		Vector3 pos = Vector3.zero;
		Vector3 rot = Vector3.zero;
		Vector3 siz =  new Vector3(12f,12f,1f);
		int c = 0;
		if(Rank != -1){ResetParts(csv_item[itemno].TYPE);}
		if(Rank == -1){Rank = 0;}
		if(Rank > 4){Rank = 4;}

		Vector3 ppp2 = Vector3.zero;
		float spx2 = 0.2f;
		float PARTS_SIZE2 = 12;
		float PARTS_SIZE3 = 0f;
		int num = 1;

		switch(csv_item[itemno].SUB_1){

			case 90:{
				playercontroller.myShadow.GetComponent<SpriteRenderer>().sprite = Data.item_equip[itemno];
				ppp2.Set(0f,0f,-3f*BLOCK_SIZE);
				if(Rank == 0){

				}else if(Rank == 1){
					siz.Set(12f,13f,1f);
				}else if(Rank >= 2){
					siz.Set(12f,13f,1f);
				}
				if(Data.csv_item[itemno].SUB_2 == 2){
					if(Rank == 1){
						siz.Set(12f,12f,1f);
					}
					if(Rank >= 2){
						siz.Set(13f,12f,1f);
						ppp2.Set(0f,3f*BLOCK_SIZE,-2f*BLOCK_SIZE);
						num = 2;
					}
					Debug.Log("ランク："+Rank);
				}else if(Data.csv_item[itemno].SUB_2 == 0 && Rank >= 2){
					siz.Set(13f,13f,1f);
					num = 2;
				}
				break;
			}


			case 0:{
				rot.Set(200f,0f,0f);
				if(Rank == 0){
					ppp2.Set(BLOCK_SIZE*4f,BLOCK_SIZE*5f,-BLOCK_SIZE*4f);
				}else if(Rank == 1){
					ppp2.Set(BLOCK_SIZE*4f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
				}
				if(Data.csv_item[itemno].SUB_2 == 2){
					if(Rank == 1){
						ppp2.Set(0f,0f,-BLOCK_SIZE*11f);
						PARTS_SIZE2 = 12f;
					}
					if(Rank >= 2){
						ppp2.Set(0f,BLOCK_SIZE*2f,-BLOCK_SIZE*13f);
						PARTS_SIZE2 = 13f;
					}
					if(Rank >= 3){
						ppp2.Set(0f,BLOCK_SIZE*4f,-BLOCK_SIZE*13f);
						PARTS_SIZE2 = 16f;
					}
					if(Rank >= 4){
						ppp2.Set(BLOCK_SIZE*7f,BLOCK_SIZE*7f,-BLOCK_SIZE*13f);
						PARTS_SIZE2 = 13f;
						num = 2;
					}
				}else if(Data.csv_item[itemno].SUB_2 == 0){
					if(Rank == 2){
						ppp2.Set(BLOCK_SIZE*4f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
						PARTS_SIZE2 = 14f;
						rot.Set(210f,0f,0f);
					}
					if(Rank == 3){
						ppp2.Set(BLOCK_SIZE*4f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
						PARTS_SIZE2 = 16f;
						rot.Set(210f,0f,0f);
					}
					if(Rank == 4){
						ppp2.Set(BLOCK_SIZE*4f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
						PARTS_SIZE2 = 20f;
						rot.Set(210f,0f,0f);
					}
				}else if(Data.csv_item[itemno].SUB_2 == 1){
					if(Rank == 2){
						ppp2.Set(BLOCK_SIZE*7f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
						num = 3;
						rot.z = -30f;
						PARTS_SIZE2 = 12f;
					}
					if(Rank == 3){
						ppp2.Set(BLOCK_SIZE*6f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
						num = 2;
						rot.z = -5f;
						PARTS_SIZE2 = 16f;
					}
					if(Rank == 4){
						ppp2.Set(BLOCK_SIZE*10f,BLOCK_SIZE*7f,-BLOCK_SIZE*4f);
						num = 3;
						rot.z = -10f;
						PARTS_SIZE2 = 14f;
					}
				}
				break;
			}


			case 10:{
				ppp2.Set(BLOCK_SIZE*8.5f,BLOCK_SIZE*6f,0f);
				if(Rank == 0){
					num = 2;
				}
				if(Rank == 1){
					num = 4;
				}
				if(Rank == 2){
					num = 4;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 13f;
				}
				if(Rank == 3){
					num = 6;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 12f;
				}
				if(Rank == 4){
					num = 6;
					ppp2.Set(BLOCK_SIZE*10f,BLOCK_SIZE*10f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 15f;
				}
				break;
			}


			case 11:{
				ppp2.Set(BLOCK_SIZE*8f,BLOCK_SIZE*5f,0f);
				num = 2;
				if(Rank == 0){

				}else if(Rank == 1){
					PARTS_SIZE2 = 13f;
					rot.z = -30f;
					ppp2.Set(BLOCK_SIZE*8f,BLOCK_SIZE*10f,-BLOCK_SIZE*2f);
				}
				if(Rank == 2){
					PARTS_SIZE2 = 14f;
					rot.z = 20f;
					ppp2.Set(BLOCK_SIZE*8f,BLOCK_SIZE*4f,0f);
					num = 4;
				}
				if(Rank == 3){
					PARTS_SIZE2 = 10f;
					rot.z = 30f;
					ppp2.Set(BLOCK_SIZE*8f,BLOCK_SIZE*4f,0f);
					spx2 = 0.4f;
					num = 6;
				}
				if(Rank == 4){
					PARTS_SIZE2 = 14f;
					rot.z = 30f;
					ppp2.Set(BLOCK_SIZE*8f,BLOCK_SIZE*4f,0f);
					spx2 = 0.4f;
					num = 6;
				}
				break;
			}



			case 12:{
				ppp2.Set(BLOCK_SIZE*5f,BLOCK_SIZE*2f,-BLOCK_SIZE*8f);
				num = 2;
				if(Rank == 1){
					PARTS_SIZE2 = 14f;
					rot.z = 30f;
					ppp2.Set(BLOCK_SIZE*6f,-BLOCK_SIZE*2f,-BLOCK_SIZE*8f);
				}
				if(Rank == 2){
					PARTS_SIZE2 = 14f;
					rot.Set(0f,20,-20f);
					ppp2.Set(BLOCK_SIZE*5f,BLOCK_SIZE*6f,-BLOCK_SIZE*2f);
					num = 4;
				}
				if(Rank == 3){
					PARTS_SIZE2 = 12f;
					rot.Set(0f,20,-20f);
					ppp2.Set(BLOCK_SIZE*5f,BLOCK_SIZE*6f,-BLOCK_SIZE*2f);
					num = 6;
				}
				if(Rank == 4){
					PARTS_SIZE2 = 15f;
					rot.Set(0f,20,-20f);
					ppp2.Set(BLOCK_SIZE*5f,BLOCK_SIZE*6f,-BLOCK_SIZE*2f);
					num = 6;
				}
				break;
			}


			case 13:{
				ppp2.Set(-BLOCK_SIZE*5f,BLOCK_SIZE*4f,BLOCK_SIZE*0f);
				rot.z = -45f;
				num = 1+Rank;
				break;
			}


			case 14:{
				ppp2.Set(BLOCK_SIZE*7f,BLOCK_SIZE*0,-BLOCK_SIZE*4f);
				rot.z = 90f;
				if(Rank == 0){
					num = 2;
				}
				if(Rank == 1){
					num = 2;
					ppp2.Set(BLOCK_SIZE*7f,BLOCK_SIZE*0f,-BLOCK_SIZE*4f);
					PARTS_SIZE2 = 13f;
					rot.z = 20f;
				}
				if(Rank == 2){
					num = 4;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 13f;
					rot.Set(0f,20,-20f);
				}
				if(Rank == 3){
					num = 6;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 12f;
					rot.Set(0f,20,-20f);
				}
				if(Rank == 4){
					num = 6;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 15f;
					rot.Set(0f,20,-20f);
				}
				break;
			}
		
		
			case 15:{
				ppp2.Set(-BLOCK_SIZE*5f,BLOCK_SIZE*4f,BLOCK_SIZE*0f);
				rot.z = -45f;
				if(Rank == 0){
					num = 2;
				}else if(Rank == 1){
					num = 2;
					ppp2.Set(BLOCK_SIZE*8.5f,BLOCK_SIZE*6f,0f);
					PARTS_SIZE2 = 13f;
					rot.z = -45f;
				}
				if(Rank == 2){
					num = 4;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 13f;
					rot.z = -45f;
					spx2 = 1f;
				}
				if(Rank == 3){
					num = 6;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 12f;
					rot.z = -45f;
					spx2 = 1f;
				}
				if(Rank == 4){
					num = 6;
					ppp2.Set(BLOCK_SIZE*9f,BLOCK_SIZE*9f,BLOCK_SIZE*3f);
					PARTS_SIZE2 = 15f;
					rot.z = -45f;
					spx2 = 1f;
				}
				break;
			}
		
		
			case 16:{
				ppp2.Set(-BLOCK_SIZE*7f,BLOCK_SIZE*2,-BLOCK_SIZE*4f);
				rot.z = 180f;
				num = 2;
				if(Rank == 1){
					PARTS_SIZE2 = 14f;
					rot.z = 30f;
					ppp2.Set(BLOCK_SIZE*12f,-BLOCK_SIZE*2f,-BLOCK_SIZE*8f);
				}
				if(Rank == 2){
					PARTS_SIZE2 = 14f;
					rot.Set(0f,20,0f);
					ppp2.Set(BLOCK_SIZE*10f,BLOCK_SIZE*6f,-BLOCK_SIZE*2f);
					num = 4;
				}
				if(Rank == 3){
					PARTS_SIZE2 = 12f;
					rot.Set(0f,20,0f);
					ppp2.Set(BLOCK_SIZE*10f,BLOCK_SIZE*6f,-BLOCK_SIZE*2f);
					num = 6;
				}
				if(Rank == 4){
					PARTS_SIZE2 = 15f;
					rot.Set(0f,20,0f);
					ppp2.Set(BLOCK_SIZE*10f,BLOCK_SIZE*6f,-BLOCK_SIZE*2f);
					num = 6;
				}
				break;
			}
		
		
		
			case 20:{
				ppp2.Set(0,BLOCK_SIZE*-6,-BLOCK_SIZE*1f);
				num = 1+Rank;
				PARTS_SIZE2 = 10f;
				break;
			}
		
		
		
			case 21:{
				if(Rank == 0){
					PARTS_SIZE2 = 12f;
					rot.z = 0f;
					num = 2;
					ppp2.Set(-5f*BLOCK_SIZE,-7f*BLOCK_SIZE,-5*BLOCK_SIZE);
					PARTS_SIZE3 = 12f;
				}
				if(Rank == 1){
					PARTS_SIZE2 = 12f;
					rot.z = 20f;
					num = 3;
					ppp2.Set(-5f*BLOCK_SIZE,-7f*BLOCK_SIZE,-5*BLOCK_SIZE);
					PARTS_SIZE3 = 15f;
					spx2 = 1f;
				}
				if(Rank == 2){
					PARTS_SIZE2 = 12f;
					rot.z = 0f;
					num = 4;
					ppp2.Set(-5f*BLOCK_SIZE,-7f*BLOCK_SIZE,-5*BLOCK_SIZE);
					PARTS_SIZE3 = 16f;
					spx2 = 1f;
				}
				if(Rank == 3){
					PARTS_SIZE2 = 10f;
					rot.z = 0f;
					num = 6;
					ppp2.Set(-5f*BLOCK_SIZE,-7f*BLOCK_SIZE,-5*BLOCK_SIZE);
					PARTS_SIZE3 = 16f;
					spx2 = 1f;
				}
				if(Rank == 4){
					PARTS_SIZE2 = 13f;
					rot.z = 0f;
					num = 6;
					ppp2.Set(-5f*BLOCK_SIZE,-7f*BLOCK_SIZE,-5*BLOCK_SIZE);
					PARTS_SIZE3 = 16f;
					spx2 = 1f;
				}
				break;
			}
		

			case 23:{
				PARTS_SIZE2 = 10f;
				spx2 = 1f;
				if(Rank == 0){
					num = 1;
					ppp2.Set(0f*BLOCK_SIZE,-5f*BLOCK_SIZE,-10*BLOCK_SIZE);
				}
				if(Rank == 1){
					num = 2;
					ppp2.Set(10f*BLOCK_SIZE,-5f*BLOCK_SIZE,-10*BLOCK_SIZE);
				}
				if(Rank == 2){
					num = 3;
					ppp2.Set(10f*BLOCK_SIZE,-5f*BLOCK_SIZE,-10*BLOCK_SIZE);
				}
				if(Rank == 3){
					num = 4;
					ppp2.Set(10f*BLOCK_SIZE   ,-5f*BLOCK_SIZE,-10*BLOCK_SIZE);
				}
				if(Rank == 4){
					num = 5;
					ppp2.Set(10f*BLOCK_SIZE  ,-5f*BLOCK_SIZE,-10*BLOCK_SIZE);
				}

				break;
			}
		
		
			case 24:{
				siz.Set(15f,15f,1f);
				if(Data.csv_item[itemno].SUB_2 == 0){
					rot.z = -15f;
					if(Rank == 0){
						PARTS_SIZE2 = 10f;
						ppp2.Set(0.5f*BLOCK_SIZE,-10f*BLOCK_SIZE,-15f*BLOCK_SIZE);
						num = 2;
					}
					if(Rank == 1){
						PARTS_SIZE2 = 12f;
						ppp2.Set(1f*BLOCK_SIZE ,-10f*BLOCK_SIZE,-15f*BLOCK_SIZE);
						num = 2;
					}
					if(Rank == 2){
						PARTS_SIZE2 = 10f;
						ppp2.Set(0.2f*BLOCK_SIZE,-5f*BLOCK_SIZE,-15f*BLOCK_SIZE);
						num = 4;
						spx2 = 0.8f;
					}
					if(Rank == 3){
						PARTS_SIZE2 = 9f;
						ppp2.Set(0.2f*BLOCK_SIZE,-5f*BLOCK_SIZE,-15f*BLOCK_SIZE);
						num = 6;
						spx2 = 0.8f;
					}
					if(Rank == 4){
						PARTS_SIZE2 = 12f;
						ppp2.Set(0.2f*BLOCK_SIZE,-5f*BLOCK_SIZE,-15f*BLOCK_SIZE);
						num = 6;
						spx2 = 0.8f;
					}
				}else if(Data.csv_item[itemno].SUB_2 == 1){
					PARTS_SIZE2 = 11f;
					ppp2.Set(0f*BLOCK_SIZE,-6f*BLOCK_SIZE,-1f*BLOCK_SIZE);
					num = 1+Rank;
				}
				break;
			}

		}


		if(PARTS_SIZE3 == 0f){
			PARTS_SIZE3 = PARTS_SIZE2;
		}
		if(csv_item[itemno].SUB_1 == 90 && num == 2){

				Data.parts[GetPartsNo()].SetPos(itemno,ppp2,rot,siz,null,1,0);
				pos.Set(0f,-4f*BLOCK_SIZE,-2f*BLOCK_SIZE);
				siz.Set(10f,14f,1f);
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,0);

			return;
		}

		if(csv_item[itemno].SUB_1 == 12 || csv_item[itemno].SUB_1 == 14 || csv_item[itemno].SUB_1 == 15 || csv_item[itemno].SUB_1 == 16){
			if(num >= 4){
				while(c < num){
					if(c % 2 == 1){
						pos.Set(ppp2.x,ppp2.y,ppp2.z);
						siz.Set(PARTS_SIZE2,PARTS_SIZE2,1f);
					}else{
						pos.Set(-ppp2.x,ppp2.y,ppp2.z);
						siz.Set(-PARTS_SIZE2,PARTS_SIZE2,1f);
					}
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,0);
					rot.z *= -1f;
					rot.y *= -1f;
					if(c == 1){
						ppp2.Set(8f*BLOCK_SIZE,0f,-10f*BLOCK_SIZE);
						rot.z = 30f;
						rot.y = -35f;
					}
					if(c == 3){
						ppp2.Set(5f*BLOCK_SIZE,-8f*BLOCK_SIZE,-5f*BLOCK_SIZE);
						rot.z = 50f;
						rot.y = 35f;
					}
					c ++;
				}
				return;
			}
		}

		if(csv_item[itemno].SUB_1 == 11){
			if(num >= 4){
				while(c < num){
					if(c % 2 == 1){
						pos.Set(ppp2.x,ppp2.y,ppp2.z);
						siz.Set(PARTS_SIZE2,PARTS_SIZE2,1f);
					}else{
						pos.Set(-ppp2.x,ppp2.y,ppp2.z);
						siz.Set(-PARTS_SIZE2,PARTS_SIZE2,1f);
					}
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,0);
					rot.z *= -1f;
					if(c == 1){
						ppp2.Set(13f*BLOCK_SIZE,0f,-10f*BLOCK_SIZE);
						rot.z = 40f;
					}
					if(c == 3){
						ppp2.Set(-7f*BLOCK_SIZE,-12f*BLOCK_SIZE,-5f*BLOCK_SIZE);
						rot.z = 150f;
					}
					c ++;
				}
				return;
			}
		}

		if(csv_item[itemno].SUB_1 == 21){
			if(num >= 4){
				pos.Set(ppp2.x,ppp2.y,ppp2.z);
				siz.Set(PARTS_SIZE2,PARTS_SIZE3,1f);
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,0);
				rot.z *= -1f;
				pos.Set(-ppp2.x,ppp2.y,ppp2.z);
				siz.Set(-PARTS_SIZE2,PARTS_SIZE3,1f);
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,1);
				rot.z *= -1f;

				ppp2.Set(10*BLOCK_SIZE,-7f*BLOCK_SIZE,0f);
				rot.z = 20f;
				pos.Set(ppp2.x,ppp2.y,ppp2.z);
				siz.Set(PARTS_SIZE2,PARTS_SIZE3,1f);
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,2);
				rot.z *= -1f;
				pos.Set(-ppp2.x,ppp2.y,ppp2.z);
				siz.Set(-PARTS_SIZE2,PARTS_SIZE3,1f);
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,3);

				if(num >= 6){
					ppp2.Set(10*BLOCK_SIZE,-10f*BLOCK_SIZE,5f*BLOCK_SIZE);
					rot.z = 0f;
					pos.Set(ppp2.x,ppp2.y,ppp2.z);
					siz.Set(PARTS_SIZE2,PARTS_SIZE3,1f);
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,4);
					rot.z *= -1f;
					pos.Set(-ppp2.x,ppp2.y,ppp2.z);
					siz.Set(-PARTS_SIZE2,PARTS_SIZE3,1f);
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,5);
				}
				return;
			}
		}
		if(csv_item[itemno].SUB_1 == 10){
			if(num >= 4){
				while(c < num){
					if(c % 2 == 1){
						pos.Set(ppp2.x,ppp2.y,ppp2.z);
						siz.Set(PARTS_SIZE2,PARTS_SIZE2,1f);
					}else{
						pos.Set(-ppp2.x,ppp2.y,ppp2.z);
						siz.Set(-PARTS_SIZE2,PARTS_SIZE2,1f);
					}

					if(c >= 4){
						if(c%2 == 1){
							rot.z = 40f;
						}else{
							rot.z = -40f;
						}
						pos.x *= 1.3f;
						pos.y = 0f;
						pos.z = BLOCK_SIZE;
						siz.y *= -1f;
					}else if(c >= 2){
						if(c%2 == 1){
							rot.z = -20f;
						}else{
							rot.z = 20f;
						}
						pos.x *= 0.8f;
						pos.y *= -1.2f;
						pos.z = BLOCK_SIZE;
						siz.y *= -1f;
					}
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,0);
					c ++;
				}
				return;
			}
		}
		
		if(csv_item[itemno].SUB_1 == 20 || csv_item[itemno].SUB_1 == 24 && csv_item[itemno].SUB_2 == 1){
			siz.Set(PARTS_SIZE2,PARTS_SIZE2,1f);
			int parentNo = GetPartsNo();
			pos.Set(0f,ppp2.y,ppp2.z);
			Data.parts[parentNo].SetPos(itemno,pos,rot,siz,null,1,0);
			c = 1;
			rot.z = 0f;
			if(csv_item[itemno].SUB_1 == 20){
				pos.Set(0f,-0.05f,-1f*BLOCK_SIZE);
			}else{
				pos.Set(0f,-1f*BLOCK_SIZE,-1f*BLOCK_SIZE);
			}
			siz.Set(1f,1f,1f);
			while(c < num){
				int childs = GetPartsNo();
				Data.parts[childs].SetPos(itemno,pos,rot,siz,Data.parts[parentNo].gameObject.transform,2,0);
				parentNo = childs;
				c++;
			}
			return;
		}

		if(csv_item[itemno].SUB_1 == 13){
			siz.Set(12f,12f,1f);
			int parentNo = GetPartsNo();
			pos.Set(ppp2.x,ppp2.y,ppp2.z);
			Data.parts[parentNo].SetPos(itemno,pos,rot,siz,null,1,0);
			c = 1;
			pos.Set(0f,-0.05f,-1f*BLOCK_SIZE);
			siz.Set(1f,1f,1f);
			while(c < num){
				int childs = GetPartsNo();
				Data.parts[childs].SetPos(itemno,pos,rot,siz,Data.parts[parentNo].gameObject.transform,0,0);
				parentNo = childs;
				c++;
			}

			parentNo = GetPartsNo();
			siz.Set(12f,12f,1f);
			pos.Set(-ppp2.x,ppp2.y,ppp2.z);
			rot.z *= -1f;
			Data.parts[parentNo].SetPos(itemno,pos,rot,siz,null,1,0);
			c = 1;
			pos.Set(0f,-0.05f,-1f*BLOCK_SIZE);
			siz.Set(1f,1f,1f);
			while(c < num){
				int childs = GetPartsNo();
				Data.parts[childs].SetPos(itemno,pos,rot,siz,Data.parts[parentNo].gameObject.transform,0,0);
				parentNo = childs;
				c++;
			}
			return;
		}

		if(num % 2 == 1){
			siz.Set(PARTS_SIZE2,PARTS_SIZE3,1f);
			if(num > 2){
				pos.Set(0f,ppp2.y+4f*BLOCK_SIZE,ppp2.z);
				float sz = rot.z;
				rot.z = 0f;
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,0);
				rot.z = sz;
			}else{
				if(Data.csv_item[itemno].TYPE == 0){
					pos.Set(0f,ppp2.y,ppp2.z);
				}else{
					pos.Set(ppp2.x,ppp2.y,ppp2.z);
				}
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,1);
			}
			c=0;
			while(c < num-1){
				if(c % 2 == 1){
					pos.Set(ppp2.x + c/2*spx2,ppp2.y - c/2*spx2,ppp2.z);
					siz.Set(PARTS_SIZE2,PARTS_SIZE3,1f);
				}else{
					pos.Set(-ppp2.x - c/2*spx2,ppp2.y - c/2*spx2,ppp2.z);
					siz.Set(-PARTS_SIZE2,PARTS_SIZE3,1f);
				}
				Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,2+c);
				rot.z *= -1f;
				c ++;
			}
		}else{
			while(c < num){
				if(c%2 == 1){
					pos.Set(ppp2.x + c/2*spx2,ppp2.y - c/2*spx2,ppp2.z);
					siz.Set(PARTS_SIZE2,PARTS_SIZE3,1f);
				}else{
					pos.Set(-ppp2.x - c/2*spx2,ppp2.y - c/2*spx2,ppp2.z);
					siz.Set(-PARTS_SIZE2,PARTS_SIZE3,1f);
				}
				if(csv_item[itemno].SUB_1 == 24 && csv_item[itemno].SUB_2 == 0 && c % 4 != 0){
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,0,c);	
				}else{
					Data.parts[GetPartsNo()].SetPos(itemno,pos,rot,siz,null,1,c);	
				}
				rot.z *= -1f;
				c ++;
			}
		}
	}


	public static int GetSTR(int itemno){
		int ret = csv_item[itemno].STR;
		if(ret != 0){ret = (ret << 2)+Data.sd.item_Rank[itemno]*14+(((int)((itemno%(8*6*3))/(8*6)))*15);}
		return ret;
	}

	public static int GetDEF(int itemno){
		int ret = csv_item[itemno].DEF;
		if(ret != 0){ret = (ret << 2)+Data.sd.item_Rank[itemno]*14+(((int)((itemno%(8*6*3))/(8*6)))*15);}
		return ret;
	}

	public static int GetINT(int itemno){
		int ret = csv_item[itemno].INT;
		if(ret != 0){ret = (ret << 2)+Data.sd.item_Rank[itemno]*14+(((int)((itemno%(8*6*3))/(8*6)))*15);}
		return ret;
	}

	public static float GetSPD(int itemno){
		float ret = csv_item[itemno].SPD;
		if(ret != 0f){ret += (float)Data.sd.item_Rank[itemno]+(float)(((int)((itemno%(8*6*3))/(8*6))));}
		return ret;
	}

	public static int GetHP(int itemno){
		int ret = csv_item[itemno].HP;
		if(ret != 0){ret = (ret << 1)+(int)Mathf.Pow((float)Data.sd.item_Rank[itemno],2.5f);}
		return ret;
	}
	
	public static int GetMP(int itemno){
		int ret = csv_item[itemno].MP;
		if(ret != 0){ret = (ret << 1)+(int)Mathf.Pow((float)Data.sd.item_Rank[itemno],2.5f);}
		return ret;
	}

	public static IEnumerator ScreenShot(string imageName = "image.png") {
		// Path
		var imagePath = imageName;
		#if UNITY_EDITOR || UNITY_STANDALONE
		imagePath = Path.Combine(Application.persistentDataPath, imageName);

		#elif UNITY_ANDROID
		imagePath = Path.Combine(Application.persistentDataPath, imageName);

		#elif UNITY_IPHONE
		imagePath = imageName;
		#endif
		File.Delete(imagePath);

		yield return new WaitForSeconds(0.5f);
		// Screenshot
		#if UNITY_EDITOR || UNITY_STANDALONE
		Application.CaptureScreenshot(imagePath);	//the editor and desktop save a bare name in the working folder
		#else
		Application.CaptureScreenshot(imageName);
		#endif

		float latency = 0.0f;
		float latencyLimit = 2.0f;
		
		while (latency < latencyLimit){
			if (File.Exists(imagePath)) {
				break;
			}
			
			latency += Time.deltaTime;
			yield return null;
		}
		if (latency >= latencyLimit) {
			Debug.LogWarning("待機時間が上限に達しました！正常にスクリーンショットが保存できていません！");
		}
		string URL = "https://twitter.com/RentaTia";
		if(sd.etc[0x5] % 10 == 1){
			URL = "https://play.google.com/store/apps/details?id=com.rentatia.soularmorrecollect&hl=en";
		}else{
			URL = "https://play.google.com/store/apps/details?id=com.rentatia.soularmorrecollect&hl=ja";
		}

		string str = "…ボクは…\n";

		str += "…" + sd.lvup_num + " の、カタチを覚えて…\n";
		if(Data.sd.etc_int[3] == 0){
			str += "…" + sd.move_num + " 歩、一緒に旅をした…\n";
		}else{
			str += "…" + sd.move_num+" 歩、一緒に旅をして…\n";
			str += "…" + Data.sd.etc_int[3]+" 歩、一人で彷徨った…\n\n";
		}
		str += "#キメラリコレクト\n";
		SocialConnector.SocialConnector.Share(str,URL,imagePath);
	}
}
