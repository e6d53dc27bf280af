/*
 * Builds an enemy out of one block per opaque sprite pixel, derives its combat numbers from level
 * and player stats, then drives it each battle frame with a timed routine table read from
 * Data.en[ID].MV. StartID must run first: it loads the sprite, creates the shadow, fills the block
 * grid and sets the counters that Update and Move read. Update fades the enemy in, calls Move, and
 * runs the defeat sequence once block_num drops to zero. The Block* and Randam* methods scan the
 * same grid and call HitBlock or SetWeak on blocks in the WAIT step. HideBlock and ShowBlock
 * stagger the blocks' delays for the warp-style routines.
 */
using UnityEngine;
using System.Collections;

public class BlockRoot : MonoBehaviour {

	[System.NonSerialized]
	public BlockController[,] block;
	public int EnemyCount;
	public int ID;
	public int MVNO;

	[System.NonSerialized]
	public int block_num;
	[System.NonSerialized]
	public int block_max_num;
	[System.NonSerialized]
	public int wake_num;

	[System.NonSerialized]
	public int tex_w;
	[System.NonSerialized]
	public int tex_h;
	/// <summary>
	/// Used by the routine-switch loop in Move. step_count is shared by the conditions bands below
	/// 10 and from 30 up, while step_use keeps one counter per MV entry.
	/// </summary>
	public int step_count;
	public int[] step_use;
	/// <summary>
	/// 0 while fading in, 1 while active, 3 once defeated. StartID reads a value of 2 before it
	/// resets this to 0.
	/// </summary>
	public int state;
	/// <summary>
	/// Move sets this to 2 when the enemy overlaps another enemy, and clears it at the end of every
	/// Move. The REVENGE routines react to a value of 1.
	/// </summary>
	public int isHit;
	float move_ac;

	public Vector3			size;
	[System.NonSerialized]
	public int Hinshi;
	[SerializeField, Header("攻撃挙動")]
	public EnemyMove		enemy_move		= EnemyMove.CHASE01;
	public float			movespeed		= 1f;
	public float			interval		= 3f;
	public float			interval_rand	= 1f;
	public float			accel			= 1f;
	public float			shadow_len		= 2f;
	public int				BleakNumMax		=10;
	public int				BleakNumMax2	=10;
	public int				DamageNum		=10;
	public int				CoinNum			=10;


	[System.NonSerialized]
	public SpriteRenderer mySpriteRenderer;
	Vector3					original_scale	= Vector3.zero;
	float					interval_rand_time;
	/// <summary>
	/// Per-frame seconds counter. Update advances it, and most Move routines reset it as their
	/// phase timer.
	/// </summary>
	float 					time;
	/// <summary>
	/// Seconds since the current MV routine began. Routines that must finish their sequence pin it
	/// to waittime, then push it to maxtime + waittime to force a switch.
	/// </summary>
	float					move_time;
	float					effect_time;
	float					maxtime;
	float					waittime;
	/// <summary>
	/// move_vec is the velocity the routines steer. It decays by move_drag each frame and is
	/// reflected through bound＿drag at the stage edges.
	/// </summary>
	Vector3					move_vec	= Vector3.zero;
	Vector3					force_vec	= Vector3.zero;
	[System.NonSerialized]
	public float			BL_size		= 1f;
	float					move_drag	= 2f;
	/// <summary>
	/// -1 means the current routine has not started yet. Each routine uses the other values as its
	/// own phase index.
	/// </summary>
	int						move_step	= -1;
	float					bound＿drag	=0.3f;
	public byte				isbig;
	/// <summary>
	/// When 1, the root's x scale is negated and texture rows are read bottom-up. HideBlock and
	/// ShowBlock also swap their delay ordering on it.
	/// </summary>
	int LeftOn;


	Vector3 pos;
	[System.NonSerialized]
	public GameObject myShadow;

	public bool isCalc;


	/// <summary>
	/// Call once after spawning and before the first Update. The id picks the Data.en entry, and
	/// nEnemyCount is passed on to Data.EffectSet. The method sets every field that Update and Move
	/// depend on, including the sprite, the block grid, the shadow and the first MV routine.
	/// </summary>
	public void StartID( int id, int nEnemyCount ) {
		EnemyCount		= nEnemyCount;
		ID				= id;
		mySpriteRenderer = GetComponent<SpriteRenderer>();

		// Example: base LV 5 with world_lv 3 gives 27, and etc[0] = 2 then gives 35. An etc[0] of
		// 9 or more adds a flat 36. A non-zero Enemy_Rank replaces the result outright.
		int LV	= Data.en[ID].LV;
		if(Data.eventroot.world_lv!=0 && Data.eventroot.world_lv != 24 ) LV +=22;
		if (Data.sd.etc[0] != 0) {
			if (Data.sd.etc[0] < 9)
				LV += Data.sd.etc[0] * 4;
			else
				LV += 36;
		}
		if (Data.eventroot.Enemy_Rank != 0) {
			LV = Data.eventroot.Enemy_Rank;
			LeftOn=1;
		}
			
		Debug.Log("ID" + ID);
		string FileName		= ID.ToString ();
		float WSize = Data.en [ID].SIZE * 1.2f;
		if ( Data.sd.etc[1] != 0) {
			// Example: etc_int[0] = 7 adds 1 + 3 = 4 levels, by integer division.
			LV +=1+ Data.sd.etc_int[0]/2;
			LeftOn =1;
		}

		if (Data.sd.etc [1] != 0 || Data.eventroot.Enemy_Rank != 0) {
			if (Data.eventroot.mugen_town_no % 5 == 2) {
			if (ID >= 257)
				WSize *= 0.75f;
			else if (ID >= 128)
				WSize *= 0.8f;
			else
				WSize *= 0.9f;
				
			} else if (Data.eventroot.mugen_town_no % 5 == 4) {
				if (ID >= 257)
					ID = Random.Range (257, 257 + 22);
				else
					ID = Random.Range (128, 128 + 35);
			}
		}
		// Picks the starting MV entry. waittime here is a plain 0–2 s random value; the routine's
		// own waittime is only used when Move switches routines.
		MVNO = Random.Range (0, 100) % Data.en [ID].MV.Length;
		move_time = 0f;
		move_step = -1;
		effect_time = 0f;
		enemy_move = (EnemyMove)Data.en [ID].MV [MVNO].type;
		movespeed = Data.en [ID].MV [MVNO].speed * 0.06f;

		maxtime = Data.en [ID].MV [MVNO].maxtime * 0.2f;
		waittime = Random.Range (0f, 2f);

		// Example with LV 10 and DEF 10: 10^1.05 ≈ 11.22, times 15 is about 168.3, plus 10 gives
		// ArmerRate ≈ 178.3. With Str 100, BleakNumMax = 2 + (int)(2000 / 178.3) = 13, before the
		// block-count scaling further down.
		float ArmerRate = 10+ Mathf.Pow( LV, 1.05f ) *15 *Data.en[ID].DEF/10;
		BleakNumMax = 2 + (int)( 20 * Data.playercontroller.Str / ArmerRate );
		BleakNumMax2 = 2 + (int)( 20 * Data.playercontroller.Int / ArmerRate );
		// Integer arithmetic. Example: STR 20 and LV 10 give 200 / 20 = 10, and Def 40 subtracts
		// 2, so DamageNum = 9. Values below 1 are raised to 1 just after.
		DamageNum   = 1 + Data.en[ID].STR * LV / 20 - Data.playercontroller.Def / 20;
		// Example: LV 10 gives 13^1.5 ≈ 46.9, truncated to 46, so (1 + 46) * 10 = 470. Each point
		// of the i_DOT_GOLD item then adds 1/40 of that.
		CoinNum			= ((1+(int) Mathf.Pow( (3+LV ), 1.5f )) *10);
		CoinNum = CoinNum * (40 + Data.sd.item [Data.i_DOT_GOLD]) / 40;
		if (DamageNum <= 0)
			DamageNum = 1;
		if (Data.sd.etc [1] != 0) 
			DamageNum +=  Data.sd.etc_int [0] / 2;
		
		step_use = new int[Data.en[ID].MV.Length]; 
		// Zero-pads the ID to three digits, so ID 7 loads "Enemys/m007".
		FileName		= "Enemys/m" + FileName.PadLeft (3, '0');
		Debug.Log(FileName);
		mySpriteRenderer.sprite	= Resources.Load<Sprite>(FileName);
		
		Texture2D texture2D				= mySpriteRenderer.sprite.texture;
		tex_w				= texture2D.width;
		tex_h				= texture2D.height;
		
		// The grid has one cell per texture pixel, so the sprite's dimensions decide how many
		// blocks an enemy can have.
		block					= new BlockController[ tex_w, tex_h ];
		
		original_scale	=	transform.localScale * WSize / 10;
		transform.localScale	= original_scale;
		if ( LeftOn == 1 ) {
			original_scale.x	*= -1;
			transform.localScale	= original_scale;
		}
		BL_size			=	transform.localScale.x / 10;
		size     = new Vector3 ( tex_w, tex_h, 0 ) * 0.1f * BL_size * 0.5f;
		
		// Shifts the grid origin so the block grid is centred on the root, then adds half a block
		// so each block sits on its pixel centre.
		Vector3 offset		= transform.position - size ;
		offset.x		+= 0.05f * BL_size;
		offset.y		+= 0.05f * BL_size;


		myShadow = (GameObject) Instantiate ( Data.ShadowPrefab );


		myShadow.GetComponent<SpriteRenderer>().sprite = mySpriteRenderer.sprite;
		// isbig is 1 for IDs from 256 up, and 2 when the mugen_town_no % 5 == 3 case also applies.
		// Move's edge clamp checks for exactly 1, while HideBlock, ShowBlock and the warp code
		// only check for non-zero.
		if( ID >= 256 )
			isbig		= 1;
		if ( Data.sd.etc [1] != 0 || Data.eventroot.Enemy_Rank != 0) {
			if (Data.eventroot.mugen_town_no % 5 == 3){
				isbig++;
			}
		} 

		block_num	= 0;
		Color color;
		// Only pixels with alpha above 0.5 become blocks. Each block gets this root as owner and
		// its pixel colour made fully opaque, starts in the DELAY step, and is parented to this
		// transform so it follows the enemy's moves and scale.
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++ ) {
				if ( LeftOn == 1) {
					color 					= texture2D.GetPixel (x, tex_h -1 - y );
				} else {
					color 					= texture2D.GetPixel (x, y );
				}
				
				if (color.a > 0.5F) {
					BlockController	newBlock		= Data.GetBlockController();
					if (newBlock!= null) {
						newBlock.block_root			= this;
						
						color.a					= 1;
						newBlock.setBlock(offset, x, y, color);
						block[x,y]				= newBlock;
						block[x,y].step			= Block.STEP.DELAY;
						block_num++;
						
						if (block[x, y].type == Block.TYPE.WAKEPOINT)
							wake_num++;
						
						newBlock.transform.parent	= this.gameObject.transform;
						block[x, y].origin_scale			= block[x, y].transform.localScale;
					}
				}
			}
		}
		block_max_num = block_num;
		if (wake_num == 0)
			wake_num = -1;
		
		if (state == 2) {
			mySpriteRenderer.color = new Color( 1, 1, 1, 1 );
		} else {
			int C = 0;
			for (int x = 0; x < tex_w; x++) {
				for (int y = 0; y < tex_h; y++) {
					if (block [x, y] != null) {
						//			z分 + 出るタイミング          + ぐちょぐちょタイム
						block [x, y].delay = 0.5f + (float)C / block_num + Random.Range (0, 0.5f);
						C++;
					}
				}
			}
			// The sprite stays hidden here while Update fades it in. AnimeSet starts the looping
			// idle tween after its own random wait.
			mySpriteRenderer.color = new Color (1, 1, 1, 0);
			StartCoroutine ("AnimeSet");
		}

		if (size.x < 0)
			size.x *= -1;
		if (size.y < 0)
			size.y *= -1;
		
		isHit			= 0;
		Hinshi			= 0;
		state			= 0;
		// Scales the break counts by block count against a per-tier reference of 80, 180 or 400.
		// Example: BleakNumMax 13 with 160 blocks and ID below 128 gives 13 * 160 / 80 = 26, and
		// the result is never below 3.
		int VALUE		= 80;
		if ( ID >= 256 )
			VALUE = 400;
		else if ( ID >= 128 )
			VALUE = 180;
		
		BleakNumMax 	= BleakNumMax  * block_max_num / VALUE;

		if (BleakNumMax < 3) BleakNumMax = 3;
		BleakNumMax2 	= BleakNumMax2  * block_max_num / VALUE;
		if (BleakNumMax2 < 3) BleakNumMax2 = 3;
		VALUE			= 60;
		if ( ID >= 256 )
			VALUE = 250;
		else if ( ID >= 128 )
			VALUE = 90;

		 // Integer division, done left to right. Example: 470 * 60 / 160 = 176, then / 10 = 17,
		 // with a floor of 1.
		 CoinNum		= CoinNum * VALUE / block_max_num / 10;
		if ( CoinNum < 1 )
			CoinNum = 1;
		
		if ( EnemyCount == 0 )
			Data.nEnemyLast = ID;

		// Enemy_Rank is set down to 1 after this enemy has used it, and the coin reward is
		// doubled.
		if (Data.eventroot.Enemy_Rank != 0) {
			Data.eventroot.Enemy_Rank = 1;
			CoinNum *= 2;
		}

		// In ordinary battles, sprites from ID 128 up get one random WAKEPOINT block. RandamWeak
		// itself does nothing once fewer than half the blocks remain.
		if (ID >= 128 && Data.sd.etc[1] == 0 && Data.eventroot.Enemy_Rank == 0 && Data.eventroot.battle_num_max != 1) {
			RandamWeak (1, Block.TYPE.WAKEPOINT);
		}


		Debug.Log (Data.en[ID].NAME + " LV:" + LV + " 全■:" + block_num + "\n" +
		           "破壊:" + BleakNumMax + "\u3000Dam:" + DamageNum + "\u3000金:" + CoinNum);
	}
	
	/// <summary>
	/// Colour channels above 1, such as the 10 set at defeat, shrink by about 4 per second as a
	/// factor, and Mathf.Max keeps each channel at 1 or higher. Alpha is held at 1 or higher the
	/// same way.
	/// </summary>
	void Update() {
		Color color				= mySpriteRenderer.material.color;
		color.r = Mathf.Max(  1, color.r * ( 1f - 4f * Time.deltaTime ) );
		color.g = Mathf.Max(  1, color.g * ( 1f - 4f * Time.deltaTime ) );
		color.b = Mathf.Max(  1, color.b * ( 1f - 4f * Time.deltaTime ) );
		color.a = Mathf.Max(  1, color.a - 1.5f * Time.deltaTime );
		mySpriteRenderer.material.color = color;

		if (Data.is_state == STATE.BATTLE) {
			time		+= Time.deltaTime;
			// The shadow's world z always works out to 0.5, because the root's z is cancelled. It
			// sits 0.2 * shadow_len + 0.1 below the root, lifted by 0.2 per unit of z, and grows
			// 10% per unit of z. Example: shadow_len 2 at z 0 gives an offset of -0.5.
			myShadow.transform.position = transform.position + new Vector3 (0, -0.2f * shadow_len -0.1f + transform.position.z * 0.2f, -transform.position.z + 0.5f);
			Vector3 shadScale = transform.localScale;
			shadScale.x *= 1.2f;
			shadScale *= 1 + transform.position.z * 0.1f;
			myShadow.transform.localScale = shadScale;
			myShadow.transform.eulerAngles = new Vector3 (30, 0, transform.eulerAngles.z);
			// Fade-in: over the first second the sprite alpha rises to 0.2. time is then clamped
			// at 1 on the switch to state 1, so routine timers start from 1.
			if (state == 0) {
				if (time > 1) {
					state			= 1;
					time			= 1;
				}
				mySpriteRenderer.color	= new Color( 1, 1, 1, time * 0.2f );		
				Move();
			}
            
			if (state == 1) {
				Move();			
				
				// Defeat runs once, because state becomes 3 and this branch only runs in state 1.
				// DaedBlock must come before Destroy so the blocks are unparented and do not die
				// with the root. IDs from 328 up fade over 5 s instead of 1 s, and ID 328 also
				// glides to the point that Move uses as home.
				if (block_num <= 0) {
					// 倒したっ！
					if(Data.nEnemyCount!=1)	Data.QuakeCamera (0.3f);
					Data.eventroot.CheckVictory ();
					DaedBlock ();
					
					if (ID >= 328) {	   					// UFO
						iTween.ColorTo ( this.gameObject, Color.clear, 5 );
						iTween.ColorTo ( this.myShadow, Color.clear, 5 );
						Destroy ( this.gameObject, 5 );
						Destroy ( this.myShadow, 5 );
						if (ID == 328) {   				// ストーリー
							Vector3 move = new Vector3( Data.PosX * 16, Data.PosY * -16 + 0.5f, 0);
							iTween.MoveTo ( this.gameObject, iTween.Hash( "x", move.x, "y", move.y, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic ));
							
						}
					} else {
						iTween.ColorTo ( this.gameObject, Color.clear, 1 );
						iTween.ColorTo ( this.myShadow, Color.clear, 1 );
						
						Destroy ( this.gameObject, 1 );
						Destroy ( this.myShadow, 1 );
					}
					// This over-bright colour is what Update's per-frame decay then eases back
					// down.
					mySpriteRenderer.material.color = new Color ( 10, 10, 10, 0.75f );
					Data.AddSp ( 300 );
					
					state						= 3;
					// 点滅★
					Data.effectroot.PlayEff_Break ( transform.position );
					Sound.PlaySe ("hit_crithical", -1 );
					// The defeat counter is not increased when battle_num_max is 99.
					if(Data.eventroot.battle_num_max != 99)
					Data.sd.break_num++;
				}
				
				// Runs once per enemy. Example: with 200 starting blocks, BigBlock fires the first
				// frame block_num is 19 or less.
				if ( Hinshi == 0) {
					if( block_max_num * 0.1f > block_num ) {
						Hinshi					= 1;
						BigBlock ();
					}
				}
			}
		}
	}
	/// <summary>
	/// Hits WAIT blocks lying within 0.5 of the line from block (x, y) along the player's move
	/// direction, measured by Data.LineDistance. The block at (x, y) itself and WAKEPOINT, NOBREAK
	/// and BOM blocks are skipped. Indices must also be below Data.BLOCK_NUM_X and BLOCK_NUM_Y.
	/// </summary>
	public void BlockBreakLine(int x, int y, int w,  int h) {
		Vector2 line1 = block [x, y].gameObject.transform.position;
		Vector2 line2 = line1 + ((Vector2)Data.playercontroller.move_vec).normalized * 0.5f;

		for (int bx = 0; bx < tex_w; bx++) {
			for (int by = 0; by < tex_h; by++) {
				if (bx >= 0 && by >= 0 && bx < Data.BLOCK_NUM_X && by < Data.BLOCK_NUM_Y) {
					if (bx != x || by != y) {
						if (block [bx, by] != null) {
							if (block [bx, by].step == Block.STEP.WAIT) {
								if (block [bx, by].type != Block.TYPE.WAKEPOINT) {
									if (block [bx, by].type != Block.TYPE.NOBREAK) {
										if (block [bx, by].type != Block.TYPE.BOM) {
											if (Data.LineDistance (line1, line2, block [bx, by].gameObject.transform.position) < 0.5f)
												block [bx, by].HitBlock (1);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Covers a rectangle that includes the lower bound and excludes the upper one. Example: w = 2
	/// covers columns x-2 to x+1. The centre block and WAKEPOINT, NOBREAK and BOM blocks are
	/// skipped, and the indices are checked against the grid size, so edges near the border are
	/// safe.
	/// </summary>
	public void BlockBreak2(int x, int y, int w,  int h) {
		for (int bx = x-w; bx < x+w; bx++) {
			for (int by = y-h; by < y+h; by++) {
				if (bx >= 0 && by >= 0 && bx < tex_w && by < tex_h) {
					if (bx != x || by != y) {
						if (block [bx, by] != null) {
							if (block [bx, by].step == Block.STEP.WAIT) {
								if (block [bx, by].type != Block.TYPE.WAKEPOINT) {
									if (block [bx, by].type != Block.TYPE.NOBREAK) {
										if (block [bx, by].type != Block.TYPE.BOM) {
											block [bx, by].HitBlock (0);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Hits WAIT blocks inside radius r of pos, after a cheap box test that also requires |dz| &lt;
	/// 0.5. It stops after breakNum hits and returns how many were hit. Because the count is
	/// checked after each hit, a breakNum of 0 or less still hits one block if any is in range.
	/// WAKEPOINT blocks are not excluded here.
	/// </summary>
	public int BlockBreak(Vector3 pos, float r, int breakNum) {
		int num		= 0;

		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if (block [x, y] != null) {
						if (block [x, y].step == Block.STEP.WAIT) {
							if (block [x, y].type != Block.TYPE.NOBREAK) {
								if (block [x, y].type != Block.TYPE.BOM) {

									Vector3 len = pos - block [x, y].transform.position;
									if (Mathf.Abs (len.x) < r && Mathf.Abs (len.y) < r && Mathf.Abs (len.z) < 0.5f) {
										if (len.sqrMagnitude < r * r ) {
											block [x, y].HitBlock (2);
									 
											breakNum--;
											num++;
											if (breakNum <= 0)
												return num;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Like the overload above, but it uses the line distance with no z test, and BOM blocks are
	/// not excluded. It returns the hit count, capped by breakNum.
	/// </summary>
	public int BlockBreakLine(Vector2 line1, Vector2 line2, float r, int breakNum) {
		int num		= 0;
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if (block [x, y] != null) {
						if (block [x, y].step == Block.STEP.WAIT) {
							if (block [x, y].type != Block.TYPE.NOBREAK) {
								if( r > Data.LineDistance(line1, line2, block [x, y].transform.position) ) {
										block [x, y].HitBlock (2);
										
										breakNum--;
										num++;
										if (breakNum <= 0)
											return num;
									}
								}
							}
						}
					}
				}
			}
		return num;
	}


	/// <summary>
	/// Spreads BreakNum hits evenly over the non-DEAD blocks in scan order. Example: 100 blocks and
	/// 8 breaks give d = 12.5, so the counts hit are 0, 13, 25, 38, 50, 63, 75 and 88. If BreakNum
	/// exceeds block_num, d is clamped to 1 and every block is hit.
	/// </summary>
	public void RandamBreak(int BreakNum) {
		if (block_num <= 0 || BreakNum <=0 )
			return;
		float d		=	block_num / (float)BreakNum;
		int C = 0;
		if ( d < 1 )
			d = 1;
		float next	= 0;
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if (block [x, y] != null) {
						if (block [x, y].step != Block.STEP.DEAD) {
							if (C >= next) {
								block [x, y].HitBlock (1);
								next	+= d;
							}
							C++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks up to BNum blocks as btype, starting at a random scan index and stepping d = block_num
	/// / BNum. Because the scan counter only rises, a pick that wraps below it is not reached in
	/// this pass. Example: 100 blocks, BNum 3, start 10 picks 10, 43 and 76.
	/// </summary>
	public void RandamWeak(int BNum,Block.TYPE btype) {
		if (block_num <= 0 || BNum <=0 )
			return;
		if ( block_max_num * 0.5f > block_num ) return;

		int d		=	block_num / BNum;
		int c		=	0;
		int r		=	Random.Range (0, block_num );
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if ( block [x, y] != null )	{
					if (c == r ){
								block [x, y].SetWeak (btype);
						r			=	(r + d ) % block_num; 

							}
							c++;
						}
					}
				}
			}
		if ( btype == Block.TYPE.NOBREAK ) {
			block_num -= BNum;
		}
	}
	
	/// <summary>
	/// Scans starting from the grid centre and wrapping around. Example: tex_w 20 maps x = 0 to
	/// column 10 and x = 10 to column 0. It returns the first WAIT block that is neither BOM nor
	/// NOBREAK, or the root's position when none is found.
	/// </summary>
	public	Vector3	TargetBreak () {
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				int X = (x + tex_w/2) % tex_w;
				int Y = (y + tex_h/2) % tex_h;
				if (X >= 0 && Y >= 0 && X < Data.BLOCK_NUM_X && Y < Data.BLOCK_NUM_Y) {
					if (block [X, Y] != null) {
						if ( block[X,Y].type == Block.TYPE.BOM )continue;
						if ( block[X,Y].type == Block.TYPE.NOBREAK )continue;
						if (block [X, Y].step == Block.STEP.WAIT)
							return block [X, Y].transform.position;
					} 
				}
			}
		}
		return transform.position;
	}
	
	/// <summary>
	/// Records each remaining parented block's current scale as origin_scale and sets its colorType
	/// to 1. NOBREAK and BOM blocks are skipped.
	/// </summary>
	public	void	BigBlock () {
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				if (block [x, y] != null && block[x,y].transform.parent != null && x >=0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y ) {
						if ( block[ x, y ].type == Block.TYPE.NOBREAK )	continue;
						if ( block[ x, y ].type == Block.TYPE.BOM )			continue;
						block[ x, y ].origin_scale	= block[ x, y ].gameObject.transform.localScale;
						block[ x, y ].colorType		= 1; 
				}
			}
			
		}
	}
	
	/// <summary>
	/// Moves WAIT blocks to HIDE with staggered delays. TIMING is 0.0025 for a 24-row sprite and
	/// halves when isbig is non-zero. For the non-warp routines, the delay grows with the square of
	/// the distance from one edge. Example: 24 rows with LeftOn 0 gives y = 0 a delay of 0.0025 *
	/// 576 = 1.44 s, and y = 23 a delay of 0.0025 s.
	/// </summary>
	public	void	HideBlock () {
		int c	= 0;
		float TIMING = 24 / (float)tex_h * 0.0025f;
		if ( isbig != 0)
			TIMING *= 0.5f;
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if (block [x, y] != null) {
						if (block [x, y].step == Block.STEP.WAIT) {
							block [x, y].time	= 0;
							block [x, y].step = Block.STEP.HIDE;
							if( enemy_move == EnemyMove.WARP ||enemy_move == EnemyMove.WARP2 ) {
							block [x, y].delay = Random.Range(0.2f, 1f );
							} else {
								if( LeftOn == 1)
									block [x, y].delay = TIMING * (y * y) + Random.Range(0, 0.2f);

								else
									block [x, y].delay = TIMING * ((tex_h -y) * (tex_h -y)) + Random.Range(0, 0.2f);
							}
						}
						c++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Moves HIDE blocks back to SHOW. The squared delay uses the opposite edge from HideBlock for
	/// the same LeftOn, so blocks reappear in the reverse order from how they vanished.
	/// </summary>
	public	void	ShowBlock () {
		int c	= 0;
		float TIMING = 24 / (float)tex_h * 0.0025f;
		if ( isbig != 0)
			TIMING *= 0.5f;
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if (block [x, y] != null) {
						if (block [x, y].step == Block.STEP.HIDE) {
							block [x, y].time	= 0;
							block [x, y].step = Block.STEP.SHOW;
							if( enemy_move == EnemyMove.WARP ||enemy_move == EnemyMove.WARP2 ) {
							block [x, y].delay = Random.Range(0.2f, 1f );
							} else {
									if( LeftOn == 0)
								block [x, y].delay = TIMING * (y * y) + Random.Range(0, 0.2f);

									else
								block [x, y].delay = TIMING * ((tex_h -y) * (tex_h -y)) + Random.Range(0, 0.2f);
								}
						}
						c++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unparents every block so that destroying the root leaves them in place. BOM and NOBREAK
	/// blocks are also Reset.
	/// </summary>
	public void DaedBlock() {
		for (int x = 0; x < tex_w; x++) {
			for (int y = 0; y < tex_h; y++) {
				if (x >= 0 && y >= 0 && x < Data.BLOCK_NUM_X && y < Data.BLOCK_NUM_Y) {
					if (block [x, y] !=  null) {
									block [x, y].transform.parent = null;
									if ( block[ x, y ].type == Block.TYPE.BOM ||block[ x, y ].type == Block.TYPE.NOBREAK )
										block[ x, y ].Reset ();
					}
				}
			}
		}
	}
	/// <summary>
	/// Starts a looping iTween idle animation after a random 0–2 s wait. It is chosen by ANIME %
	/// 20; ANIME / 20 separately picks the facing rule at the end of Move.
	/// </summary>
	IEnumerator AnimeSet() {
		float Delay	= Random.Range( 0f, 2f );
		yield return new WaitForSeconds( Delay );
		switch ( (EnemyAnime)(Data.en[ID].ANIME % 20) ) {
		case EnemyAnime.ROLLING:
			iTween.RotateAdd( this.gameObject, iTween.Hash( "z", 360, 
			                                               "time", 2, "easetype",
			                                               iTween.EaseType.linear,
			                                               "looptype", iTween.LoopType.loop ));
			break;
		case EnemyAnime.ROLLING_H:
			iTween.RotateAdd( this.gameObject, iTween.Hash( "z", -360, 
			                                               "time", 3, "easetype",
			                                               iTween.EaseType.linear,
			                                               "looptype", iTween.LoopType.loop));
			break;
		case EnemyAnime.SIZE_XY:
			iTween.ScaleAdd( this.gameObject, iTween.Hash( "x", 1, "y", -1, 
			                                              "time", 1, "easetype",
			                                              iTween.EaseType.easeInOutQuad,
			                                              "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.SIZE_X:
			iTween.ScaleAdd( this.gameObject, iTween.Hash( "x", 2, 
			                                              "time", 1, "easetype",
			                                              iTween.EaseType.easeInOutQuad,
			                                              "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.SIZE_Y:
			iTween.ScaleAdd( this.gameObject, iTween.Hash( "y", -1, 
			                                              "time", 1, "easetype",
			                                              iTween.EaseType.easeInOutQuad,
			                                              "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.MOVE_X:
			iTween.MoveAdd( this.gameObject, iTween.Hash( 
			                                             "x", 1, "time", 1, "easetype",
			                                             iTween.EaseType.easeInOutQuad,
			                                             "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.MOVE_Y:
			iTween.MoveAdd( this.gameObject, iTween.Hash( 
			                                             "y", 1, "time", 1, "easetype",
			                                             iTween.EaseType.easeInOutQuad,
			                                             "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.JUMP:
			iTween.MoveAdd( this.gameObject, iTween.Hash( 
			                                             "z", -1, "time", 1, "easetype",
			                                             iTween.EaseType.easeInBounce,
			                                             "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.ROLLING2:
			iTween.RotateAdd( this.gameObject, iTween.Hash( "z", 360, 
			                                               "time", 4, "easetype",
			                                               iTween.EaseType.linear,
			                                               "looptype", iTween.LoopType.loop ));
			break;
		case EnemyAnime.ROLLING_H2:
			iTween.RotateAdd( this.gameObject, iTween.Hash( "z", -360, 
			                                               "time", 6, "easetype",
			                                               iTween.EaseType.linear,
			                                               "looptype", iTween.LoopType.loop));
			break;
		case EnemyAnime.SIZE_XY2:
			iTween.ScaleAdd( this.gameObject, iTween.Hash( "x", 6, "y", -3, 
			                                              "time", 1.5f, "easetype",
			                                              iTween.EaseType.easeInOutQuad,
			                                              "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.SIZE_X2:
			iTween.ScaleAdd( this.gameObject, iTween.Hash( "x", 8, 
			                                              "time", 1, "easetype",
			                                              iTween.EaseType.easeInOutQuad,
			                                              "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.SIZE_Y2:
			iTween.ScaleAdd( this.gameObject, iTween.Hash( "x", 8, "y", 8, 
			                                              "time", 2, "easetype",
			                                              iTween.EaseType.easeInOutQuad,
			                                              "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.MOVE_X2:
			iTween.MoveAdd( this.gameObject, iTween.Hash( 
			                                             "x", 2, "time", 2, "easetype",
			                                             iTween.EaseType.easeInOutQuad,
			                                             "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.MOVE_Y2:
			iTween.MoveAdd( this.gameObject, iTween.Hash( 
			                                             "y", 2, "time", 2, "easetype",
			                                             iTween.EaseType.easeInOutQuad,
			                                             "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.JUMP2:
			iTween.MoveAdd( this.gameObject, iTween.Hash( 
			                                             "z", -2, "time", 2, "easetype",
			                                             iTween.EaseType.easeInBounce,
			                                             "looptype", iTween.LoopType.pingPong));
			break;
		case EnemyAnime.STOP:
			break;

		}

	}

	/// <summary>
	/// Runs once per frame from Update while the battle is on. It checks the stage edges and pushes
	/// overlapping enemies apart, switches MV routines on timeout, runs the current routine, may
	/// fire an attack effect, then moves the root by its velocity. move is a fixed point derived
	/// from Data.PosX and PosY that routines use as home. pos1 points from the player to this
	/// enemy, and dist is its squared length.
	/// </summary>
	public void Move () {
		if ( Data.is_state == STATE.BATTLE_START ) return;
		pos					= transform.position;
		
		Vector3 move	= new Vector3( Data.PosX * 16, Data.PosY * -16 + 0.5f, 0);
		Vector3 pos1		= pos - Data.playercontroller.pos;
		
		float dist			= pos1.sqrMagnitude;
		if( Mathf.Abs(pos1.x) < Data.hitsize + size.x && Mathf.Abs(pos1.y) < Data.hitsize + size.y && Mathf.Abs(pos1.z) < 0.5f)	isCalc = true;
		else																															isCalc = false;
		
		// pos1 is flattened to the XY plane and normalised. Adding it moves away from the player,
		// and subtracting it moves toward the player.
		pos1.z = 0;
		pos1				= pos1.normalized;
		move_time			+= Time.deltaTime;
		effect_time			+= Time.deltaTime;
		int	SpeedFlag_x		= 1;
		int	SpeedFlag_y		= 1;

		// Keeps the root inside the stage with a 1% margin and flags the axis for reflection. This
		// is skipped when eventroot.step is 10, and when isbig is 1 with an enemy_move value of 50
		// or more.
		if (Data.eventroot.step != 10) {
			if ( isbig != 1 || (int)enemy_move < 50 ) {
				if (pos.y						> Data.STAGE_UP   - size.y * 0.5f ) {
					SpeedFlag_y					= -1;
					pos.y						= Data.STAGE_UP   - size.y * 0.51f ;
				}
			
				if (pos.y						< Data.STAGE_DOWN + size.y * 0.5f ) {
					SpeedFlag_y					= -1;
					pos.y						= Data.STAGE_DOWN + size.y * 0.51f ;
				}
			
				if (pos.x						>Data.STAGE_RIGHT - size.x	* 0.5f  ) {
					SpeedFlag_x					= -1;
					pos.x						=Data.STAGE_RIGHT - size.x	* 0.51f ;
				}

				if (pos.x						<Data.STAGE_LEFT  + size.x	* 0.5f  ) {
					SpeedFlag_x					= -1;
					pos.x						=Data.STAGE_LEFT	+ size.x	* 0.51f ;
				}
			}
		}

		// Overlapping enemies within 75% of their combined sizes, and within 0.5 in z, push apart
		// at 2 units per second. The overlap sets isHit to 2, which RIGHTREFT and UPDOWN use to
		// turn around.
		for ( int i = 0; i < Data.nEnemyCountMAX; i++ )
		{
			if ( Data.Enemy[ i ] != null && Data.Enemy[ i ] != this )
			{

				Vector3 ene			= pos - Data.Enemy[ i ].gameObject.transform.position;

				if ( Mathf.Abs(ene.x) < ( size.x + Data.Enemy[ i ].size.x ) * 0.75f && Mathf.Abs( ene.y ) < ( size.y + Data.Enemy[ i ].size.y ) *0.75f && Mathf.Abs(ene.z ) < 0.5f)
				{
					ene.z = 0;
					pos				+= ene.normalized * Time.deltaTime * 2;
					isHit			= 2;
				} 
			}
		}
		// 次の挙動に変更
		if (maxtime + waittime < move_time) {
			for(int i=0; i< Data.en [ID].MV.Length; i++){
				MVNO = (MVNO + (i == 0 ? 0 : 1)) % Data.en [ID].MV.Length;
				if ( Data.en [ID].MV[MVNO].conditions < 10) {// 常にout
					if( i != 0 && step_count == 0 ) break;
					if ( Data.en[ID].MV[MVNO].conditions >= step_count ) {
						step_count = 0;
						continue;
					}
					Debug.Log("今のまま："+ MVNO);
					step_count ++;
					break;					
				} else if ( Data.en [ID].MV[MVNO].conditions < 20) {// 1回だけ
					 if(Data.en [ID].MV[MVNO].conditions - 10 >= step_use[MVNO]) {
						step_use[MVNO] =0;
						break;
					} step_use[MVNO]++;
				} else if (Data.en [ID].MV[MVNO].conditions < 30) {// 確率
					if( (Data.en [ID].MV[MVNO].conditions - 20) * 10 <= Random.Range (0, 100)) {
						break;
					}
				} else { // 連続攻撃
					//　★何も実行しなかったときに、カウントを初期化する　多分
					if( i != 0 && step_count == 0 ) break;
					if (2 >= step_count) {
						step_count = 0;
						continue;
					}
					step_count ++;
					break;
				}
					
				
			}
			// Loads the chosen entry's parameters. waittime now adds the entry's own waittime *
			// 0.2 to a random 0–2 s.
			move_time			= 0;
			move_step			= -1;
			effect_time			= 0;
			enemy_move 			= (EnemyMove)Data.en [ID].MV [MVNO].type;
			movespeed			= Data.en [ID].MV [MVNO].speed	 * 0.06f;
			
			maxtime				= Data.en [ID].MV [MVNO].maxtime * 0.2f;
			waittime			= Data.en [ID].MV [MVNO].waittime* 0.2f + Random.Range (0f, 2f);
			Debug.Log("ルーチン："+ MVNO);
		}

		// 挙動
		bool write	= false;
		float write_delay = 0;
		float delay = 0;
		// Routines run only after waittime has passed. Several of them pin move_time to waittime
		// so they cannot time out mid-sequence, and set it to maxtime + waittime when done to
		// force a switch on the next frame.
		if (waittime < move_time) {
			switch ( enemy_move ) {
			// For these routines, MV.maxtime counts jumps rather than seconds. Each jump rises
			// toward the camera, 3 units lower for JUMP5, then falls back to z 0 after 0.5 +
			// movespeed. JUMP1 stays in place, JUMP2 and JUMP5 land on the player, JUMP3 lands
			// near home, and the last jump returns home. A write_delay of 0.5 is used when
			// conditions is 50.
			case EnemyMove.BOSS_JUMP1: case EnemyMove.BOSS_JUMP2: 
			case EnemyMove.BOSS_JUMP3: case EnemyMove.BOSS_JUMP5:
				move_time			= waittime;
				delay = 2.5f + movespeed * 1.5f;
				if (move_step < Data.en [ID].MV [MVNO].maxtime && time > delay ) {
					if ( move_step == -1 ) 			move_step		= 0;
					move_step++;
					time				= 0;
					write				= true;
					if(Data.en[ID].MV[MVNO].conditions == 50 )
						write_delay = 0.5f;
					else
					write_delay		= movespeed * 1.5f;
					float DIESTANCE = Camera.main.gameObject.transform.position.z + 2;
					if ( enemy_move == EnemyMove.BOSS_JUMP5 )	DIESTANCE -= 3;
					if ( move_step == Data.en [ID].MV [MVNO].maxtime ) {
						iTween.MoveTo( this.gameObject, iTween.Hash( "z", DIESTANCE,
						                                            "x", move.x, "y", move.y,
						                                            "time", 0.5f + movespeed, "easetype", iTween.EaseType.easeOutCubic ));
					} else if ( enemy_move == EnemyMove.BOSS_JUMP1 ) {
						iTween.MoveTo( this.gameObject, iTween.Hash( "z", DIESTANCE,
						                                            "time", 0.5f + movespeed, "easetype", iTween.EaseType.easeOutCubic ));
					} else if ( enemy_move == EnemyMove.BOSS_JUMP2 ||enemy_move == EnemyMove.BOSS_JUMP5 ) {
						iTween.MoveTo( this.gameObject, iTween.Hash( "z", DIESTANCE,
						                                            "x", Data.playercontroller.pos.x, "y", Data.playercontroller.pos.y,
						                                            "time", 0.5f + movespeed, "easetype", iTween.EaseType.easeOutCubic ));
					} else if ( enemy_move == EnemyMove.BOSS_JUMP3 ) {
						iTween.MoveTo( this.gameObject, iTween.Hash( "z", DIESTANCE,
						                                            "x", move.x + Random.Range(-2f, 2f), "y", move.y + Random.Range(-2f, 2f),
						                                            "time", 0.5f + movespeed, "easetype", iTween.EaseType.easeOutCubic ));
					}
					iTween.MoveTo( this.gameObject, iTween.Hash( "z", 0, 
					                                            "delay", 0.5f + movespeed, "easetype", iTween.EaseType.easeInCubic,
					                                            "time", 0.5f + movespeed * 0.5f) );
				}
				
				if ( move_step >= Data.en [ID].MV [MVNO].maxtime && time > delay + 0.6f) {
					move_step			= 0;
					time				= 0;
					move_time = maxtime + waittime;
				}
				break;
			// The first step rises to just above home without firing. Middle steps fire at once,
			// and the last step returns home at z 0 without firing.
			case EnemyMove.BOSS_JUMP4:
				move_time			= waittime;
				delay = 1 + movespeed * 1.5f;
				if (move_step < Data.en [ID].MV [MVNO].maxtime && time > delay ) {
					if ( move_step == -1 ) 			move_step		= 0;
					move_step++;
					time				= 0;
					write				= true;
					write_delay		= movespeed * 1.5f;
					float DIESTANCE = Camera.main.gameObject.transform.position.z + 2;
					if ( move_step == 1 ) {
						iTween.MoveTo( this.gameObject, iTween.Hash( "z", DIESTANCE, "y", move.y+ 1.5f,
						                                            "time", 0.5f + movespeed, "easetype", iTween.EaseType.easeOutCubic ));
						write = false;
					} else {
						write_delay = 0;
					}
					if ( move_step == Data.en [ID].MV [MVNO].maxtime ) {
						iTween.MoveTo( this.gameObject, iTween.Hash( "z", 0, 
						                                            "x", move.x, "y", move.y,
						                                            "time", 0.5f + movespeed, "easetype", iTween.EaseType.easeInOutCubic ));
						write = false;
					}
				}
				
				if ( move_step >= Data.en [ID].MV [MVNO].maxtime && time > delay + 0.6f) {
					move_step			= 0;
					time				= 0;
					move_time = maxtime + waittime;
				}
				break;
			// Takes one step every 3 s. By default the target is delay units toward the player,
			// while BACK2 moves away and MOVE3 circles home at a random 45–315° offset. BACK1,
			// OUT1 and OUT2 move only on step 1, without firing, and hold position after that.
			// ROLL only spins and BOUND1 only shakes.
			case EnemyMove.BOSS_MOVE1: case EnemyMove.BOSS_MOVE2: case EnemyMove.BOSS_MOVE3:
			case EnemyMove.BOSS_BACK1: case EnemyMove.BOSS_BACK2: case EnemyMove.BOSS_OUT1: case EnemyMove.BOSS_OUT2:
			case EnemyMove.BOSS_BOUND1: case EnemyMove.BOSS_BOUND2: case EnemyMove.BOSS_ROLL:
			case EnemyMove.BOSS_MOVE5:
			case EnemyMove.BOSS_STOP: 
				move_time			= waittime;
				if (move_step < Data.en [ID].MV [MVNO].maxtime && time > 3f ) {
					if ( move_step == -1 ) 			move_step		= 0;
					move_step++;
					time				= 0;
					write				= true;
					delay = 0.5f + movespeed; 
					Vector3 endcor = pos - pos1 * delay;
					Vector3 movecor = (pos - move).normalized;
					if ( move_step == 1 )	movecor = Quaternion.Euler (0, 0, Random.Range (0f, 360f)) * Vector3.one* delay;
					
					if ( enemy_move == EnemyMove.BOSS_STOP ) {
					} else if ( enemy_move == EnemyMove.BOSS_MOVE3 ) {
						endcor = move - Quaternion.Euler( 0, 0, Random.Range(45f, 315f) ) * movecor;
					} else if ( enemy_move == EnemyMove.BOSS_BACK2 ) {
						endcor = pos + pos1 * delay;
					} else if ( enemy_move == EnemyMove.BOSS_BACK1 || enemy_move == EnemyMove.BOSS_OUT1 || enemy_move == EnemyMove.BOSS_OUT2) {
						if ( move_step == 1 ) {
							if ( enemy_move == EnemyMove.BOSS_OUT1 ) {
								endcor.x	= move.x;
								endcor.y	= move.y+1;
							} else if ( enemy_move == EnemyMove.BOSS_OUT2 ) {
								endcor.x	= move.x;
								endcor.y	= move.y-2.5f;
							} else {
								endcor		= pos + pos1 * delay;
							}
							write = false;
						} else {
							endcor = pos;
						}
					} else {
						endcor = pos - pos1 * delay;
					}
					if ( enemy_move == EnemyMove.BOSS_STOP ) {
					} else if ( enemy_move == EnemyMove.BOSS_ROLL ) {
						iTween.RotateAdd( this.gameObject, iTween.Hash( "z", -360, "delay", 0.75f, "time", 0.8f, "easetype", iTween.EaseType.easeInOutQuad ));
					} else if ( enemy_move == EnemyMove.BOSS_BOUND1 ) {
						iTween.ShakeScale(  this.gameObject, iTween.Hash( "x", 2, "y", 2 ));
					} else if ( enemy_move == EnemyMove.BOSS_BOUND2 ) {
						iTween.ShakeScale(  this.gameObject, iTween.Hash( "delay", 1.2f, "x", 2, "y", 2 ));
						iTween.MoveTo ( this.gameObject, iTween.Hash( "x", endcor.x, "y", endcor.y,
						                                             "delay", 0.75f, "time", 1, "easetype",iTween.EaseType.easeOutBounce ));
					} else {
						iTween.MoveTo ( this.gameObject, iTween.Hash( "x", endcor.x, "y", endcor.y,
					                                             "time", 1, "easetype",iTween.EaseType.easeInOutBack ));
					}
					// MOVE1 and BACK2 return home after every step, and any routine returns home
					// after its last step. Otherwise time is set to 1, so the next step comes 2 s
					// later instead of 3.
					if ( enemy_move == EnemyMove.BOSS_MOVE1 ||enemy_move == EnemyMove.BOSS_BACK2 ) {
						iTween.MoveTo ( this.gameObject, iTween.Hash( "x", move.x, "y", move.y,
						                                             "delay", 1.5f, "time", 1f, "easetype",iTween.EaseType.easeInOutCubic ));
					} else if ( move_step == Data.en [ID].MV [MVNO].maxtime ) {
						iTween.MoveTo ( this.gameObject, iTween.Hash( "x", move.x, "y", move.y,
						                                             "delay", 2f, "time", 1.5f, "easetype",iTween.EaseType.easeInOutCubic ));
					} else {
						time = 1;
					}
				}
				if ( move_step >= Data.en [ID].MV [MVNO].maxtime && time > 3.1f) {
					move_step			= 0;
					time				= 0;
					move_time			= maxtime + waittime;
				}
				break;
			// A low drag of 0.5 with full bounce. Each hit sends the enemy away from the player at
			// 1.5 * movespeed.
			case EnemyMove.REVENGE3:
				move_time			= waittime;
				move_drag			= 0.5f;
				bound＿drag			= 1;
				if (isHit == 1) {
					move_vec	= pos1 * 1.5f * movespeed;
					isHit		= 0;
				}
				break;

			// After a hit, once time is over 2, the enemy jumps away. One second later it reverses
			// toward the player at 0.75 * movespeed and fires.
			case EnemyMove.REVENGE2: 
				move_time			= waittime;
				if ( move_step == 1 && time > 1.0f ) {
					move_step		= 0;
					move_vec		= pos1 * -0.75f * movespeed;
					time			= 0;
					write			= true;
				}
				if ( isHit == 1 && time > 2.0f ) {
					move_step		= 1;
					time			= 0;
					move_vec		= pos1 * 1f * movespeed;
				}
				isHit				= 0;
				break;
			case EnemyMove.REVENGE: 
				move_time			= waittime;
				// Setting time to -2 adds a 2 s cooldown on top of the time > 0 check before the
				// next shake-and-fire.
				if ( isHit == 1 ) {
					if ( time > 0 ) {
						iTween.ShakeScale( this.gameObject, iTween.Hash( "x", 2, "y", 2 ));
						write 	 	= true;
						time 		= -2;
					}
					isHit			= 0;
				}
				break;

			case EnemyMove.STOP: 
				// Fires once per routine when e_timing is 0. A move_step of 10 latches the shot so
				// it is not repeated.
				if (Data.en [ID].MV [MVNO].e_timing == 0 && move_step != 10 )  {// 常にout
					write = true;
					move_step = 10;
				}
				break;
			case EnemyMove.CHASE01:
				move_drag		= 0.5f;
				bound＿drag		= 1;
				if (Data.en [ID].MV [MVNO].e_timing == 0 && move_step < 1 && time > 3f ) {
					write				= true;
					move_step = 1;

				}
				// dist is squared, so the pull is constant beyond about 3.16 units, since 10 is
				// 3.16 squared. Inside that range the factor (dist - 10) is negative and pushes
				// the enemy back out. These changes are per frame, not scaled by deltaTime.
				if (10<dist) {
					move_vec		-= pos1 * 0.02f * movespeed;
				} else {
					move_vec		-= pos1 * 0.01f * movespeed * (dist-10);
				} 
				
				
				break;
			case EnemyMove.CHASE02:
				// Fires after 3 s, then dashes at the player 0.75 s later. Setting move_time to
				// maxtime leaves about waittime seconds before the routine switches.
				if ( move_step < 1 && time > 3f ) {
					write				= true;
					move_step = 1;
					time = 0;
				}
				if (move_step == 1 &&  time > 0.75f ) {
					move_vec		= pos1 * -1.5f * movespeed;
					move_step		= 0;
					time	 		= 0;
					move_time		= maxtime;
				}
				break;
				
			case EnemyMove.FREEMOVE:
				if (time > 3f ) {
					// Every 3 s the enemy moves in a random direction. The (1, 1, 0) base gives a
					// speed of about 2.83 * movespeed.
					move_vec		= Vector3.one *  movespeed * 2;
					move_vec.z		= 0;
					move_vec		= Quaternion.Euler (0, 0, Random.Range (0f, 360f)) *move_vec;
					
					move_drag		= 0.5f;
					bound＿drag		=1;
					time = 0;
				}
				break;
			case EnemyMove.RANAWAY:
				move_drag		= 0.5f;
				bound＿drag		= 1;
				move_vec		+= pos1 * 0.02f * movespeed;
				break;
			case EnemyMove.RANAWAY2:
				if (time > 3 ) {
					move_vec		= pos1 * 5 * movespeed;
					move_drag		= 0.5f;
					bound＿drag		= 1;
					time = 0;
				}
				break;
			// After 3 s the enemy rises toward the camera over 1 s, and JUMP also moves over the
			// player. It then drops to z 0 over 0.75 s, fires, and forces a routine switch.
			case EnemyMove.JUMP: case EnemyMove.JUMP2:
				move_time			= waittime;
				if (move_step < 1 && time > 3f ) {
					move_step		= 1;
					time			= 0;
					float DIESTANCE = Camera.main.gameObject.transform.position.z + 2;
					if (enemy_move == EnemyMove.JUMP) { 
						iTween.MoveTo(  this.gameObject, iTween.Hash( 
							"x", Data.playercontroller.pos.x, "y", Data.playercontroller.pos.y,
						   "z", DIESTANCE, "time"	, 1, "easetype",iTween.EaseType.easeOutCubic ));
															
					} else {
						iTween.MoveTo(  this.gameObject, iTween.Hash( 
						                                             "z", DIESTANCE, "time"	, 1, "easetype",iTween.EaseType.easeOutCubic ));
					}
				}
				if ( move_step == 1 && time > 1f ) {
					move_step		= 0;
					time			= 0;
					iTween.MoveTo( this.gameObject, iTween.Hash( "z", 0, 
					                                            "time", 0.75f, "easetype", iTween.EaseType.easeInCubic) );
					write			= true;
					
					move_time = maxtime + waittime;
				}
				break;
			case EnemyMove.FLYING: case EnemyMove.FLYING2:
				// FLYING drifts toward the player at movespeed for the whole routine. Both
				// variants rise over 2 s, come down after 3 s, fire and force a switch.
				if (enemy_move == EnemyMove.FLYING) { 
					move_vec		= pos1 * -1 * movespeed;
				}
				move_time			= waittime;
				if (move_step < 1 && time > 3f ) {
					move_step		= 1;
					time			= 0;
					float DIESTANCE = Camera.main.gameObject.transform.position.z + 2.5f;
					iTween.MoveTo(  this.gameObject, iTween.Hash( 
					                                             "z", DIESTANCE, "time"	, 2, "easetype",iTween.EaseType.easeInOutQuad ));
				}
				if ( move_step == 1 && time > 3f ) {
					move_step		= 0;
					time			= 0;
					iTween.MoveTo( this.gameObject, iTween.Hash( "z", 0, 
					                                            "time"	, 2, "easetype", iTween.EaseType.easeInOutQuad) );
					write			= true;
					
					move_time = maxtime + waittime;
				}
				break;

			// Three phases. First the shadow and sprite fade and HideBlock runs. After 3 s, WARP
			// and MOGURI jump to a random stage point, inset when isbig is non-zero, then
			// ShowBlock runs. After a further 0.6 s the routine ends. The shot fires on hiding
			// when conditions is 50, otherwise on reappearing. shadow_len stays 0.5 after this
			// routine.
			case EnemyMove.WARP: case EnemyMove.MOGURI: case EnemyMove.MOGURI2: case EnemyMove.WARP2:
				shadow_len =0.5f;
				move_time			= waittime;
				if (move_step < 1 && time > 3f ) {
					iTween.ColorTo( myShadow, Color.clear, 1 );
					iTween.ValueTo(this.gameObject, iTween.Hash(
						"from",0.2f, "to", 0.0f, "time", 0.6f,
						"onupdate", "itSpriteAlfa", "easetype", iTween.EaseType.linear));
					HideBlock ();
					move_step			= 1;
					time				= 0;
					if(Data.en[ID].MV[MVNO].conditions == 50 )
						write = true;
				}
				if ( move_step == 1 && time > 3f ) {
					if ( enemy_move == EnemyMove.MOGURI || enemy_move == EnemyMove.WARP ){
						if ( isbig != 0 )
							pos = new Vector3 ( Random.Range ( Data.STAGE_LEFT+1, Data.STAGE_RIGHT-1 ), Random.Range ( Data.STAGE_UP -2, Data.STAGE_DOWN +2 ), 0 );
						else
							pos = new Vector3 ( Random.Range ( Data.STAGE_LEFT, Data.STAGE_RIGHT ), Random.Range ( Data.STAGE_UP, Data.STAGE_DOWN ), 0 );
					}
					if ( isbig != 0 ) {
						// A big enemy's shadow alpha follows its remaining blocks, from 0.35 at
						// full down to a floor of 0.3.
						float shadow_alpha = (0.35f * block_num / block_max_num);
						if (shadow_alpha < 0.3f)
							shadow_alpha = 0.3f;
						iTween.ColorTo (myShadow, new Color (0, 0, 0, shadow_alpha), 1);
					} else
					iTween.ColorTo( myShadow, new Color( 0, 0, 0, 1), 1 );
					iTween.ValueTo(this.gameObject, iTween.Hash(
						"from",0.0f, "to", 0.2f, "time", 0.6f,
						"onupdate", "itSpriteAlfa", "easetype", iTween.EaseType.linear));
					ShowBlock ();
					move_step = 2;
					time		= 0;
				}
				if ( move_step == 2 && time > 0.6f ) {
					move_step			= 0;
					time				= 0;
					if(Data.en[ID].MV[MVNO].conditions != 50 )
						write = true;
					
					move_time = maxtime + waittime;
				}
				break;
			case EnemyMove.BOUND:
				// Picks one random direction at 2 * movespeed. With no drag and a bound＿drag of 1
				// it keeps its speed through every wall bounce.
				if ( move_step == -1 ) {
					move_vec.x		= Random.Range ( -1f, 1f ) ;
					move_vec.y		= Random.Range ( -1f, 1f ) ;
					move_vec		= move_vec.normalized * 2 * movespeed;
					move_drag			= 0f;
					bound＿drag		= 1;
					move_step		= 0;
					
				}
				break;
				
			case EnemyMove.RIGHTREFT:
				if ( move_step == -1 ) {
					move_step		= Random.Range ( 0, 2);
				}
				// Accelerates left or right and flips after at least 1 s when touching a stage
				// edge or another enemy this frame.
				if ( time > 1f ) {
					if ( SpeedFlag_x == -1 ||SpeedFlag_y == -1 ||isHit == 2 ) {
						move_step		= (move_step + 1) %2;
						time			= 0;
					}
				}
				if ( move_step == 0) {
					move_vec.x 			+= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 1) {
					move_vec.x 			-= movespeed * Time.deltaTime * 4;
				}
				break;
				
			case EnemyMove.UPDOWN:
				if ( move_step == -1 ) {
					move_step		= Random.Range ( 0, 2);
				}
				if ( time > 1f ) {
					if ( SpeedFlag_x == -1||SpeedFlag_y == -1 ||isHit == 2 ) {
						move_step		= (move_step + 1) %2;
						time			= 0;
					}
				}
				if ( move_step == 0) {
					move_vec.y 			+= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 1) {
					move_vec.y 			-= movespeed * Time.deltaTime * 4;
				}
				break;
				
			case EnemyMove.WALLWALK:
				if ( move_step == -1 ) {
					// Steps 0–3 cycle through +x, -y, -x and +y, and steps 4–7 through -y, +x, +y
					// and -x. Each edge contact advances to the next direction within the same set
					// of four.
					move_step		= Random.Range ( 0, 8);
				}
				if ( SpeedFlag_x == -1||SpeedFlag_y == -1 ) {
					if(move_step >= 4)
						move_step		= 4 + (move_step + 1) %4;
					else
						move_step		= (move_step + 1) %4;
					
				}
				if ( move_step == 0) {
					move_vec.x 			+= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 1) {
					move_vec.y 			-= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 2) {
					move_vec.x 			-= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 3) {
					move_vec.y 			+= movespeed * Time.deltaTime * 4;
				}
				
				if ( move_step == 4) {
					move_vec.y 			-= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 5) {
					move_vec.x 			+= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 6) {
					move_vec.y 			+= movespeed * Time.deltaTime * 4;
				}
				if ( move_step == 7) {
					move_vec.x 			-= movespeed * Time.deltaTime * 4;
				}
				 break;
				
			default:
				break;
			}
			
			// A positive e_timing fires repeatedly every e_timing * 0.5 s for as long as the
			// routine's behaviour runs.
			if (0 < Data.en [ID].MV [MVNO].e_timing && Data.en [ID].MV [MVNO].e_timing*0.5f < effect_time	) {
				write				= true;
				effect_time			= 0;
			}
		}
		
		// An e_type of 255 means the routine has no effect. Effect numbers are scaled here: sub2 *
		// 0.1 for scale, or 1 when sub2 is 0; e_rot * 10 for rotation; e_int * 0.05 for the shot
		// interval. Enemy_Rank or etc[1] adds one shot, raises rot to 50 or by 15, and slows the
		// interval by 0.25.
		if (write && Data.en [ID].MV [MVNO].e_type != 255 ) {
			float angle = Mathf.Atan2 (pos1.y, pos1.x) * Mathf.Rad2Deg;
			float scale	  = Data.en [ID].MV [MVNO].sub2 * 0.1f;
			int num	  = Data.en [ID].MV [MVNO].e_num;
			float rot = Data.en [ID].MV [MVNO].e_rot * 10;
			float shot_interval	  = Data.en [ID].MV [MVNO].e_int * 0.05f;
			if ( Data.en [ID].MV [MVNO].sub2 == 0 )
				scale = 1;
			float width =  Data.en [ID].MV [MVNO].sub3 * 0.1f;
			
			if ( Data.eventroot.Enemy_Rank != 0 ) {
					num ++;
					if (Data.en [ID].MV [MVNO].e_rot == 0)
						rot = 50;
					else 
						rot += 15;

				shot_interval	+= 0.25f;

			} else if ( Data.sd.etc [1] != 0 ) {
				// エンチャん
					num ++;
					if (Data.en [ID].MV [MVNO].e_rot == 0)
						rot = 50;
					else 
						rot += 15;
				shot_interval	+= 0.25f;
			}
			
			StartCoroutine(Data.EffectSet((EFF_MOVE)Data.en [ID].MV [MVNO].e_type, EnemyCount, pos, angle,scale, num, rot, shot_interval, write_delay,width));
		}
		
		// Reflects the flagged axes of move_vec and scales by bound＿drag, but only when move_vec
		// is at least as large as force_vec.
		if (SpeedFlag_y == -1 ||SpeedFlag_x == -1) {
			if (move_vec.sqrMagnitude >= force_vec.sqrMagnitude) {
				Vector2 MoVec = move_vec;
				MoVec.x 				*= SpeedFlag_x;
				MoVec.y					*= SpeedFlag_y;
				move_vec				= MoVec  * bound＿drag;
			}
			SpeedFlag_x				= 1;
			SpeedFlag_y				= 1;
		}
		
		// Drag is applied per frame as a factor. Example: a move_drag of 2 at 60 fps keeps about
		// 96.7% of the velocity each frame.
		pos		+= move_vec * Time.deltaTime;
		move_vec = move_vec * (1 - move_drag * Time.deltaTime);

		pos		+= force_vec * Time.deltaTime;
		force_vec = force_vec * (1 - 1 * Time.deltaTime);
		transform.position = pos;
		isHit				= 0;

		// ANIME / 20 picks the facing rule. 1 turns toward the player and 2 turns along the
		// velocity, with a -90° offset. With t = deltaTime the turn is slow and eased.
		switch (Data.en[ID].ANIME / 20) {
		case 1:
			{
				float angle = Mathf.Atan2((Data.playercontroller.pos - pos).y, (Data.playercontroller.pos - pos).x) * Mathf.Rad2Deg -90;
				float dir = Mathf.LerpAngle(transform.eulerAngles.z, angle, 1f * Time.deltaTime);
				transform.eulerAngles = new Vector3(0, 0, dir);
			}
			break;
		case 2:
			{
				float angle = Mathf.Atan2(move_vec.y, move_vec.x) * Mathf.Rad2Deg -90;
				float dir = Mathf.LerpAngle(transform.eulerAngles.z, angle, 1f * Time.deltaTime);
				transform.eulerAngles = new Vector3(0, 0, dir);
			}
			break;
		}
	}


	
	/// <summary>
	/// Named as the iTween ValueTo onupdate callback by the warp routines. It changes only the
	/// sprite's alpha.
	/// </summary>
	void itSpriteAlfa(float value) {
		mySpriteRenderer.color = new Color( mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, value );
	}
	
}
