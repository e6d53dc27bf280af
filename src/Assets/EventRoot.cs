/*
 * Runs the game's event, battle and after-battle flow as a step machine driven once per frame.
 * Update switches on `step`, with `wait` counting seconds toward fixed limits or `wait_max`, and
 * `step2` as a sub-phase guard so that one-shot actions fire only once. CheckEvent reads the
 * layer2 tile under the player and picks a row of Data.csv_ev. GoEvent then acts on that row: it
 * spawns enemies, shows text, grants items or sets `step` for a timed 'd' directive. NextEvent
 * keeps moving to row evno+1 while that row has X_CHIP == -1, so consecutive rows form a script.
 * After a win, CheckVictory and NextEvent walk steps 1, 2, 3–5, optionally 8, then 6 and 7 to pay
 * gold, report equipment, drop items and return to the field, and SetMapChipSUB rebuilds layer2
 * from layer2_old, flags and a seeded random scatter.
 */
using UnityEngine;
using System;

public class EventRoot : MonoBehaviour
{

	/// <summary>
	/// Battle backdrop object. Awake caches its SpriteRenderer and GoEvent swaps its sprite and
	/// fades it in; step 6 fades it to clear and step 7 deactivates it.
	/// </summary>
	public GameObject Battle_BackBmp;
	public SpriteRenderer	mySpriteRenderer;
	
	/// <summary>
	/// Index into Data.csv_ev of the row currently being played; NextEvent and CheckVictory look at
	/// evno + 1 to decide what follows.
	/// </summary>
	int evno = 0;
	/// <summary>
	/// Seconds spent in the current step, added at the end of each Update while step != 0 and reset
	/// to 0 whenever a step changes.
	/// </summary>
	float wait = 0;
	/// <summary>
	/// Duration limit for steps 20 and above: once wait reaches it, the block at the end of Update
	/// clears the step and calls NextEvent. GoEvent sets it from ZOOM * 0.1, so ZOOM 15 gives 1.5
	/// s.
	/// </summary>
	float wait_max = 0;
	/// <summary>
	/// Rate per second at which steps 20–23 move Data.sol.intensity; GoEvent sets it from NO * 0.1
	/// of a 'd' row.
	/// </summary>
	float direct_speed = 0;
	/// <summary>
	/// Raised in step 2 after a qualifying win and read, then cleared, in step 7 to decide whether
	/// DirectEvent(22) may fire.
	/// </summary>
	bool kyouteki = false;
	/// <summary>
	/// Current phase of the Update switch; 0 means idle and Update does nothing.
	/// </summary>
	public int step = 0;
	/// <summary>
	/// Sub-phase within a step. The value 100 tells NextEvent not to close the open message window.
	/// </summary>
	int step2 = 0;
	/// <summary>
	/// Incremented by GoEvent for every battle it starts, so during a chain it equals the number of
	/// battles begun so far.
	/// </summary>
	public int battle_num = 0;	//今のバトル
	/// <summary>
	/// Besides counting chained battles, -1 marks a return to the field that did not come from a
	/// battle (steps 11, 30 and 33), which skips the move counting in step 6 and the item step. The
	/// value 99 skips UpdateEquip and the position restore.
	/// </summary>
	public int battle_num_max = 0;	//最大
	public int mugen_town_no = 0;
	/// <summary>
	/// Set when a message or result is shown that the player must acknowledge, and cleared while
	/// the next action is not ready.
	/// </summary>
	public bool next_ok = false;
	/// <summary>
	/// 0 means no story in progress. It goes from 0 to 1 on the first text row that changes BGM;
	/// 'X' doors set it to 2, or to 3 when their mess starts with 'm'. NextEvent saves on 1 or 2
	/// and then resets it to 0.
	/// </summary>
	public byte is_story = 0;
	public byte world_lv = 0;
	/// <summary>
	/// Set on tile 392 to (layer2_old value − 448) * 2, so an old value of 455 gives 14. A nonzero
	/// value changes the battle music, the drop table and the kyouteki check.
	/// </summary>
	public byte Enemy_Rank = 0;

	void Awake ()
	{
		// The renderer is cached here because GoEvent replaces its sprite before every battle.
		mySpriteRenderer = Battle_BackBmp.GetComponent<SpriteRenderer>();
		battle_num_max = 0;
		// A zero-duration tween makes the backdrop transparent at once, so it stays invisible
		// until the first battle fades it in.
		iTween.ColorTo (Battle_BackBmp, Color.clear, 0);
	}
	
	void Update ()
	{
		// Nothing runs while step is 0. Each case either waits on `wait` or acts at once.
		if (step != 0) {
						// Only case 32 uses this.
						int i = 0;
						switch (step) {
						// Entered from CheckVictory after all enemies fall. While a chain still
						// has battles left (battle_num < battle_num_max), it waits 2 s and calls
						// CheckEvent to start the next one.
						case 1:
								if (step2 == 0)
										next_ok = false;

								if (wait > 2 && step2 == 0) {
												if (battle_num_max > battle_num) {
														CheckEvent();
														// The early return skips both the reset block and
														// the wait increment; GoEvent has already set step
														// 10 and wait 0 for the next battle.
														Data.sol.intensity = -0.5f;
														return;
												} else {
														// Last battle of the sequence: step2 moves to 1 so
														// the gold summary below runs 1.5 s later.
														wait = 0;
														step2++;
				
														if (Data.sd.etc [1] != 0)
																Sound.PlayBgm ("bgm_end");
														else
																Sound.PlayBgm ("field");
														
														Data.ui.SetUnderMessage_off ();
														Sound.PlaySe ("clier", -1);
														Data.effectroot.PlayEff_Clear ();
												}
								}
								
								// Builds one star line per bonus. Each category shows a filled
								// star when earned and a hollow one otherwise.
								if (wait > 1.5f && step2 == 1) {
										string LastMess = string.Empty;
				
										if (Data.Bonus_DamageCount == 0)
												LastMess = LastMess + "Miss★     ";
										else
												LastMess = LastMess + "Damage☆     ";
										
										// The time limit grows with chain length: 20 s for a
										// single fight, and 80 s when battle_num_max is 3.
										if (Data.Bonus_BattleTime < 20 + 20 * battle_num_max)
												LastMess = LastMess + "Time★     ";
										else
												LastMess = LastMess + "Time☆     ";
				
										if (Data.Bonus_UseSkill != 0)
												LastMess = LastMess + "Skill★\n";
										else
												LastMess = LastMess + "Skill☆\n";
				
										// Integer division by 16 happens before any bonus is
										// applied.
										Data.getgold = Data.getgold / 16;
										
										// Each earned bonus doubles rate and the halving then
										// gives 1, 2 or 4. One bonus yields ×1.1, two yield ×1.2
										// and three yield ×1.4: for example, getgold 500 with all
										// three bonuses becomes 500 * 14 / 10 = 700.
										if (Data.Bonus_DamageCount == 0 || Data.Bonus_UseSkill != 0 || Data.Bonus_BattleTime < (20 + 20 * battle_num_max)) {
												int	rate = 1;
												if (Data.Bonus_DamageCount == 0)
														rate = rate * 2;
												if (Data.Bonus_BattleTime < (20 + 20 * battle_num_max))
														rate = rate * 2;
												if (Data.Bonus_UseSkill != 0)
														rate = rate * 2;
												rate = rate / 2;
				
												Data.getgold = Data.getgold * (10 + rate) / 10;
												LastMess = LastMess + Data.getgold + Data.txt[21];
												LastMess = LastMess + " (×1." + rate + ") ";
										}else{
												LastMess = LastMess + Data.getgold + Data.txt[22]; 
										}

								    
										// Gold is stored unsigned, so the payout is cast before it
										// is added.
										Data.sd.gold += (uint)Data.getgold;
										Data.ui.SetCoin ();
				
										next_ok = true;
										Data.playercontroller.time = 0.5f;
										Data.ui.SetMessage (LastMess, 1083);
										// EVENT_1 makes the player acknowledge the message, and
										// NextEvent then moves step 1 to step 2.
										Data.is_state = STATE.EVENT_1;
										evno = 0;
										// step2 = 2 matches neither phase above, so nothing
										// repeats while the message waits.
										step2 = 2;
								}

								break;
						// Half a second after entering, this reports equipment changes. It shows
						// the names of slots whose e0 value is at most 100, joined by "：".
						case 2:
								// 【WIN】 クリア
								if (wait > 0.5f && step2 == 0) {										
										// UpdateEquip gets 2 before move_num reaches 11 and 1
										// afterwards; the call is skipped entirely when
										// battle_num_max is 99.
										if (battle_num_max != 99) {											
											if (Data.sd.move_num < 11)
												Data.ui.UpdateEquip (2);
											else
												Data.ui.UpdateEquip (1);
										}
				
										wait = 0;
										next_ok = true;
										Data.playercontroller.time = 0.5f;
										string LastMess = string.Empty;
										// 変化発生
										if (Data.e0[0] <= 100 || Data.e0[1] <= 100 || Data.e0[2] <= 100) {
												if (Data.e0[0] <= 100)	LastMess = LastMess + "Body";
												if (Data.e0[0] <= 100 && Data.e0[1] <= 100)	LastMess = LastMess + "：";
												else if (Data.e0[0] <= 100 && Data.e0[2] <= 100)	LastMess = LastMess + "：";
				
												if (Data.e0[1] <= 100)	LastMess = LastMess + "Arms";
												if (Data.e0[1] <= 100 && Data.e0[2] <= 100)	LastMess = LastMess + "：";
				
												if (Data.e0[2] <= 100)	LastMess = LastMess + "Parts";
												LastMess = LastMess + Data.txt[23];
												Sound.PlaySe ("item_get", -1);
										} else {
												LastMess = Data.txt[24];
										}
				
										Data.ui.SetMessage (LastMess, 999);
										Data.is_state = STATE.EVENT_1;
										evno = 0;
										step2 = 1;
										kyouteki = false;

										// Only outside etc[1] mode, and only for a single scripted
										// battle or a ranked encounter, does the win count toward
										// dungeon_num and arm kyouteki for step 7.
										if (Data.sd.etc[1] == 0) {
												if (battle_num_max == 1 || Data.eventroot.Enemy_Rank != 0) {
														kyouteki = true;
														Data.sd.dungeon_num++;
												}
										}

								}
								break;
						// Steps 3, 4 and 5 handle slot step − 3 (0, 1, 2) of e0 and equip, in the
						// same order as the Body, Arms and Parts labels of step 2.
						case 3:
						case 4:
						case 5:
								//Lvアップ
								if ((Data.ui.GetMessActhive () && wait > 1) || (Data.ui.GetMessActhive () == false && step != 3) || (step == 3 && wait > 0.5f)) {
										if (step2 == 0) {
												// Only a value of exactly 100 triggers a level-up
												// for that slot; any other value moves on to the
												// next step.
												if (Data.e0 [step - 3] == 100) {
														int itemNo = Data.sd.equip [step - 3, 0];
														Data.sd.lvup_num++;
														Data.ui.SetEquip ();
														string LastMess = Data.csv_item [itemNo].NAME;
														LastMess = LastMess + Data.txt[25];
				
														// The suffix depends on item TYPE. TYPE 0 compares
														// INT against DEF, TYPE 10 uses the parity of the
														// item number, and TYPE 20 appends one text for each
														// nonzero stat, so it can append several.
														if (Data.csv_item [itemNo].TYPE == 0) {
																if (Data.csv_item [itemNo].INT > Data.csv_item [itemNo].DEF)
																		LastMess = LastMess + Data.txt[32];
																else
																		LastMess = LastMess + Data.txt[29];
														} else if (Data.csv_item [itemNo].TYPE == 10) {
																if (itemNo % 2 == 0)
																		LastMess = LastMess + Data.txt[31];
																else
																		LastMess = LastMess + Data.txt[30];
														} else if (Data.csv_item [itemNo].TYPE == 20) {
																if (Data.csv_item [itemNo].STR != 0)
																		LastMess = LastMess + Data.txt[31];
																if (Data.csv_item [itemNo].INT != 0)
																		LastMess = LastMess + Data.txt[32];
																if (Data.csv_item [itemNo].SPD != 0)
																		LastMess = LastMess + Data.txt[29];
																if (Data.csv_item [itemNo].DEF != 0)
																		LastMess = LastMess + Data.txt[30];
														}
				
														next_ok = true;
														Data.playercontroller.time = 0.5f;
														// Item number 0 is passed as 528 in SetMessage's
														// second argument; other items pass their own
														// number.
														if (itemNo == 0)
																Data.ui.SetMessage (LastMess, 528);
														else
																Data.ui.SetMessage (LastMess, itemNo);

														Data.is_state = STATE.EVENT_1;
														evno = 0;
														// step2 = 1 then waits; NextEvent calls ZeroBar for
														// this slot and moves step forward.
														Data.playercontroller.LvUp (itemNo);
														step2 = 1;
												} else {
														step2 = 0;
														wait = 0;
														step++;

														// Leaving step 5 normally leads to step 6. The item
														// step 8 is taken instead for a chain, for tiles
														// 386, 387 and 392, or when nEnemyLast is in [128,
														// 328). battle_num_max −1 skips this test.
														if (step == 6 && battle_num_max != -1) {
																short place2 = Data.mapdata.layer2.Get (Data.PosX, Data.PosY);
																if (battle_num_max != 0 || place2 == 386 || place2 == 387 || place2 == 392) 
																		step = 8;
																else if (Data.nEnemyLast >= 128 && Data.nEnemyLast < 328)
																		step = 8;
														}

												}
										}

								}
								break;
						// After 0.2 s this sends the player back to the field. The player is
						// tweened to tile position (x*16, −y*16) at scale 7 with two extra full
						// turns, and the camera follows over 1.5 s.
						case 6:
								//前の場面に
								if (wait > 0.2f) {
										wait = 0;
										step++;
										step2 = 0;
										Data.player.transform.eulerAngles = new Vector3 (20, 0, 0);
										iTween.MoveTo (Data.player, iTween.Hash ("x", Data.PosX * 16, "y", Data.PosY * -16, "z", 0f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad));
										iTween.ScaleTo (Data.player, iTween.Hash ("x", 7f, "y", 7f, "z", 7f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad));

										iTween.RotateTo (Data.player, iTween.Hash ("z", Data.sd.player_rot + 720, "time", 1.0f));

										Data.DelAllEffect ();
										Data.nEnemyCountMAX = 0;
										// Battle counters are cleared here. battle_num_max is kept
										// until after the move counting below, because that
										// counting reads it.
										battle_num = 0;
										mugen_town_no = 0;
										Enemy_Rank = 0;

										Data.playercontroller.PowUpTime = 0;
										Data.playercontroller.time = 1.6f;
										Data.playercontroller.ResetCombo ();

										Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
										iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("x", pos.x, "y", pos.y + Data.DEF_CAM_Y, "z", Data.DEF_CAM_Z, "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad));
										Data.map.SetActive (true);
										iTween.ColorTo (Battle_BackBmp, Color.clear, 1.5f);

										Data.PlayEffectRnd (EFF_MOVE.ENCOUNT_END, 0, Vector3.zero, 0, 50, Vector3.zero, 360, 0);
										Data.PlayEffectRnd (EFF_MOVE.ENCOUNT_END, 0, Vector3.zero, 0, 40, Vector3.zero, 360, 0);

										Data.ui.SetArrowImage (3);
										CheckTown ();

										// Counts first visits to a tile. Normal play uses flag
										// PosX + PosY*MAP_X and adds to move_num. In etc[1] mode
										// the same index offset by MAP_SIZE is used, etc_int[0] is
										// raised, and UraWalk[etc[1]] keeps the best run.
										if (battle_num_max != -1) {
												if (Data.sd.etc[1] != 0) {
														if (Data.GetFlag (Data.PosX + Data.PosY * Data.MAP_X + Data.MAP_SIZE) == 0) {
																//ウラ探検家のスコア
																Data.sd.etc_int [0] += 1;
																if (Data.sd.etc_int [0] > Data.sd.UraWalk [Data.sd.etc [1]])
																		Data.sd.UraWalk [Data.sd.etc [1]] = Data.sd.etc_int [0];
																Data.SetFlag (Data.PosX + Data.PosY * Data.MAP_X + Data.MAP_SIZE);
														}

												} else {
														//移動カウント
														if (Data.GetFlag (Data.PosX + Data.PosY * Data.MAP_X) == 0) {
																Data.sd.move_num += 1;
																Data.SetFlag (Data.PosX + Data.PosY * Data.MAP_X);
														}
												}

												Data.mapdata.update_chip_this (Data.PosX, Data.PosY);
										}
				
										// Reset only now, after the -1 test above has read it.
										battle_num_max = 0;
										Data.playercontroller.PowUpRnak = 0;
										Data.playercontroller.Equip (-1);

										Data.AttackTime = 0f; 
										Data.AttackNum = 0;	//連撃ストップ
										Data.ui.SetUnderMessage_off();
										
										//ボーナス決める
										if (Data.sd.move_num >= 30 && Data.is_bonus != 1) {
												if (Data.Interstitial != -1 || Data.sd.etc[24] == 1) {
														if (((System.DateTime.Now.Ticks - Data.sd.sub_time) / System.TimeSpan.TicksPerSecond) > 60 * 4) {
																Data.is_bonus = 2;
																// CheckTown runs a second time so that the town
																// button opens for the new bonus.
																CheckTown ();
														}
												}
										}

										// Time and state are recorded before save so the saved
										// data reflects the return to the field.
										Data.sd.time = System.DateTime.Now.Ticks;
										Data.update++;
										Data.is_state = STATE.BATTLE_START;
										Data.save ();
								}
								break;
						// Waits 1.6 s, just longer than the 1.5 s tweens of step 6, then ends the
						// sequence in FIELD state with the backdrop hidden.
						case 7:
								//前の場面では止めて背景変更
								if (wait > 1.6f) {

										wait = 0;
										step = 0;
										step2 = 0;
										Data.is_state = STATE.FIELD;
										Battle_BackBmp.SetActive (false);

										// 触手の言葉
										if (kyouteki) {
				
												// The one-time DirectEvent(22) needs all of the
												// following: event_num other than 26 or 27, move_num
												// ≥ 30, the 8343/8342 flag condition, dungeon_num >
												// 4, and a last enemy in 1..327. Flag 8396 keeps it
												// from repeating.
												if (Data.sd.event_num != 26 && Data.sd.event_num != 27 && Data.sd.move_num >= 30) {
														if (Data.GetFlag (8343) != 1 || Data.GetFlag (8342) == 1) {
																if (Data.sd.dungeon_num > 4 && Data.nEnemyLast != 0 && Data.nEnemyLast < 328) {
																		if (Data.GetFlag (8396) == 0) {
																				Data.eventroot.DirectEvent (22);
																				Data.SetFlag (8396);
																				Data.save ();
																		}
																}
														}
												}
						
												kyouteki = false;
										}
				
										// nEnemyLast is cleared here and in case 30, so the drop
										// logic of step 8 sees the value from the battle just
										// ended.
										Data.nEnemyLast = 0;
								}
								break;
						// Drop step. step2 becomes 1 at once so the roll happens a single time.
						case 8:
								//アイテムゲット
								if (wait > 0.5f && step2 == 0) {
										step2 = 1;
										int item = Data.en [Data.nEnemyLast].sub1;

										//武具
										if (Data.nEnemyLast >= 256) {
												item = Data.nEnemyLast - 256;
												item += UnityEngine.Random.Range (0, 3) * 144;
												//被ったら
												if (Data.sd.item [item] >= 1) {
														if (Data.sd.item [Data.nEnemyLast - 256] < 1)
																item = Data.nEnemyLast - 256;

														if (Data.sd.item [Data.nEnemyLast - 256 + 144] < 1)
																item = Data.nEnemyLast - 256 + 144;

														if (Data.sd.item [Data.nEnemyLast - 256 + 288] < 1)
																item = Data.nEnemyLast - 256 + 288;
												}

												//ウラダンジョンの星
												if (Data.sd.etc [1] != 0 && Data.sd.item [item] >= 1 && UnityEngine.Random.Range (0, 100) < 30) {
														item = Data.nEnemyLast - 256;
														item += UnityEngine.Random.Range (0, 3) * 144 + 48;
														//被ったら
														if (Data.sd.item [item] >= 1) {
																if (Data.sd.item [Data.nEnemyLast - 256 + 48] < 1)
																		item = Data.nEnemyLast - 256 + 48;
						
																if (Data.sd.item [Data.nEnemyLast - 256 + 144 + 48] < 1)
																		item = Data.nEnemyLast - 256 + 144 + 48;
						
																if (Data.sd.item [Data.nEnemyLast - 256 + 288 + 48] < 1)
																		item = Data.nEnemyLast - 256 + 288 + 48;
														}
												}
										} else if (item != 0 && Data.sd.item [item] == 0) {
												item = Data.en [Data.nEnemyLast].sub1;
										}
										//ウラダンジョンの星
										else if (item != 0 && Data.sd.etc [1] != 0 && Data.sd.item [item] >= 1 && UnityEngine.Random.Range (0, 100) < 30) {
												//被ったらダメ
												if (Data.sd.item [item + 48] < 1) {
														item += 48;
												} else {
														item = 0;
												}
										} else {
												item = 0;
										}

										
										// Ranked encounters, and chains other than a single
										// battle, replace the drop with a random item from 444 to
										// 447.
										if (battle_num_max != 0 || Enemy_Rank != 0) {
												if (Enemy_Rank != 0)
														item = 444 + UnityEngine.Random.Range (0, 4);
												else if (battle_num_max != 1)
														item = 444 + UnityEngine.Random.Range (0, 4);
										}
					

										// Items of 432 and above are always granted even when
										// owned. Lower items require being unowned and an enemy of
										// 128 or above; anything else returns to step 6 with no
										// message.
										if ((Data.sd.item [item] < 1 && Data.nEnemyLast >= 128) || item >= 432) {
												Data.GetItem (item);
												Data.ui.SetMessage (Data.ItemGetMess (item), item);
												Data.is_state = STATE.EVENT_1;
												Data.mapdata.update_chip_this (Data.PosX, Data.PosY);
												next_ok = true;
												Data.playercontroller.time = 0.5f;
												evno = 0;
												// step2 = 2 waits for acknowledgement; NextEvent
												// turns step 8 into step 6.
												step2 = 2;
												Debug.Log ("ラスト敵アイテムGET:"+Data.nEnemyLast);
										} else {
												step = 6;
												step2 = 0;
												wait = 0;
										}
								}
								break;
						// Reached from GoEvent. The 1.3 s wait lets the encounter tweens play
						// before battle control starts.
						case 10:
								//戦闘
								if (wait > 1.3f) {
										wait = 0;
										step = 0;
										step2 = 0;
										Data.map.SetActive (false);
										Data.ui.SetArrowImage (7);
										Data.is_state = STATE.BATTLE;

										// Only one under-message source applies: the etc[1] score,
										// then mugen_town_no, then the guide text, then a
										// single-battle or chain-progress text.
										if (Data.sd.etc[1] != 0) {
												if (Data.sd.etc_int[0] == Data.sd.UraWalk[Data.sd.etc[1]])
														Data.ui.SetUnderMessage(Data.txt[162] + Data.sd.etc[1] + " ： ★Score " + Data.sd.etc_int[0]);
												else
														Data.ui.SetUnderMessage(Data.txt[162] + Data.sd.etc[1] + " ： Score " + Data.sd.etc_int[0] + "  (Best " + Data.sd.UraWalk[Data.sd.etc[1]] + ")");

										}else if (mugen_town_no != 0) {
												// mugen_town_no % 5 selects among txt[162] to
												// txt[166].
												Data.ui.SetUnderMessage(Data.txt[37] + "(" + Data.txt[162 + Data.eventroot.mugen_town_no % 5] + ")");
										}else if (battle_num_max == 0) {
												// The guide index increments until it reaches 3.
												// Values 1 and 2 show a tip; 0 only increments.
												if (Data.nGideNum < 3) {
														if (Data.nGideNum == 1)	Data.ui.SetUnderMessage (Data.txt[35]);
														if (Data.nGideNum == 2)	Data.ui.SetUnderMessage (Data.txt[36]);
														Data.nGideNum++;
												}
										} else if (battle_num_max == 1) {
												Data.ui.SetUnderMessage (Data.txt[37]);
										} else if (battle_num_max > 1) {
												Data.ui.SetUnderMessage (Data.txt[38] + battle_num + "/" + battle_num_max);
										}
					

										if (Data.sd.sp_skill >= 10000)
												Data.ui.TownOpen ();
			
										// With a time scale of 10 or more, enemies are tinted and
										// each gets RandamBreak(1500) as soon as the battle
										// starts.
										if (Time.timeScale >= 10) {
												for (int i2 = 0; i2 < Data.nEnemyCountMAX; i2++) {
														if (Data.Enemy [i2] != null){
																Data.Enemy[i2].mySpriteRenderer.material.color = new Color (10, 10, 10, 0.75f);
																Data.Enemy[i2].RandamBreak (1500);
														}
												}
										}

										Data.playercontroller.playBonus = true;
										
										
										// HP is raised to at least 1 before control is handed
										// over.
										if (Data.sd.hp <= 0)
												Data.AddHp (1);
										
								}
								break;
						// Entered and resolved in the same frame.
						case 11:
								//閉じ込められ攻撃
								int money = 0;
								// At tile (47, 61), item slots 21 to 184 are all set to 2.
								// Anywhere else the cost is GoldRate_EQ() * 8, which is 128 with
								// lvup_num 0.
								if (Data.PosX == 47 && Data.PosY == 61) {
										//全部装備解除
										for (int j = 21; j <= 184; j++) {
												Data.sd.item [j] = 2;
										}

										Data.ui.SetEquip ();
										Data.ui.UpdateEquip (0);
								} else {
										money = GoldRate_EQ () * 8;
										Data.sd.gold -= (uint)money;
										Data.ui.SetCoin ();
										Data.ui.UpdateEquip (12);
								}

								// battle_num_max −1 with step 3 runs the equipment-result steps
								// but skips the drop step on the way back to the field.
								battle_num_max = -1;
								step = 3;
								step2 = 0;
								wait = 0;
								break;
						// Steps 20–23 move Data.sol.intensity at direct_speed per second toward
						// −2, 0, 1 or 2, and 0. On arrival they force wait to wait_max so the end
						// block advances the script. At speed 1.0, 0 to −2 takes about 2 s.
						case 20:
								//イヴァント発生によるポスプロ変更
								if (Data.sol.intensity > -2.0f) {
										Data.sol.intensity -= Time.deltaTime * direct_speed;
								} else {
										wait = wait_max;	
										Data.sol.intensity = -2.0f;
								}
								break;
						case 21:
								if (Data.sol.intensity < 0) {
										Data.sol.intensity += Time.deltaTime * direct_speed;
								} else {
										wait = wait_max;	
										Data.sol.intensity = 0;	
								}
								break;
						case 22:
								//ゲームオーバ
								if (Data.csv_ev [evno].SUB == 1) {
										if (Data.sol.intensity < 1.0f) {
												Data.sol.intensity += Time.deltaTime * direct_speed;
										} else {
												wait = wait_max;
												Data.sol.intensity = 1.0f;
										}
								} else {
										if (Data.sol.intensity < 2) {
												Data.sol.intensity += Time.deltaTime * direct_speed;
										} else {
												wait = wait_max;	
												Data.sol.intensity = 2;
										}
								}
								break;
						case 23:
								//ポスプロを戻す
								if (Data.sol.intensity > 0f) {
										Data.sol.intensity -= Time.deltaTime * direct_speed;
								}else{
										wait = wait_max;
										Data.sol.intensity = 0f;
								}
								break;
						// Subtracting deltaTime cancels the increment at the bottom, so wait
						// freezes while blockLoad < 165 or ZOOM is 99. After that it counts up to
						// wait_max.
						case 24:
								//タイトルとかに飛ぶため
								if (Data.blockLoad < 165 || Data.csv_ev[evno].ZOOM == 99) {
										wait -= Time.deltaTime;
								}
								break;
						case 25:
								//タイトルに戻るとき
								if (step2 == 0) {
										step2++;
										// The row's mess without its final character names the
										// sound effect; step2 guards against replaying it.
										Sound.PlaySe (Data.csv_ev [evno].mess.Substring (0, Data.csv_ev [evno].mess.Length-1), -1);
								}
								break;
						case 26:
								//BGM止まる
								if (step2 == 0) {
										step2++;
										// NO 99 restarts the field or bgm_end music with a set
										// start time, NO 100 fades to "0", and any other NO fades
										// to the track named by mess minus its last character.
										if (Data.csv_ev [evno].NO == 99) {
												if (Data.sd.etc[1] != 0){
														Sound.SetField_Time (37.0f);
														Sound.PlayBgm ("bgm_end");
												}else{
														Sound.SetField_Time (0.0f);
														Sound.PlayBgm ("field");
												}
										}else if (Data.csv_ev [evno].NO == 100) {
												Sound.StopBgm_Fade (2.0f, "0");
										} else {
												Sound.StopBgm_Fade (1.0f, Data.csv_ev [evno].mess.Substring (0, Data.csv_ev [evno].mess.Length-1));
										}
								}
								break;
						
						case 27:
								//ゆらす
								if (wait == 0) {
										iTween.ShakePosition (Camera.main.gameObject, iTween.Hash ("y", 0.5f, "time", 0.05f));
								}
								break;
						case 28:
								//画像フロードする
								if (step2 == 0) {
										step2++;
										Data.ui.SetEventGraphic (Data.csv_ev [evno].mess.Substring (0, Data.csv_ev [evno].mess.Length-1));
								}
								break;
						case 30:
								//スタート地点に戻る
								if(battle_num_max != 99){
									Data.PosX = Data.PosX_old;
									Data.PosY = Data.PosY_old;
								}
								Data.is_state = STATE.EVENT_1;

								// Each live enemy is marked with DaedBlock, fades over 1 s and is
								// destroyed after 1 s, together with its shadow.
								for (int i2 = 0; i2 < Data.nEnemyCountMAX; i2++) {
										if (Data.Enemy [i2] != null) {
												Data.Enemy [i2].DaedBlock ();
												iTween.ColorTo (Data.Enemy [i2].gameObject, Color.clear, 1f);
												iTween.ColorTo (Data.Enemy [i2].myShadow, Color.clear, 1f);
												GameObject.Destroy (Data.Enemy [i2].gameObject, 1.0f);
												GameObject.Destroy (Data.Enemy [i2].myShadow, 1.0f);
										}
								}

								Data.nEnemyLast = 0;
								Data.nEnemyCountMAX = 0;
								battle_num_max = -1;
								mugen_town_no = 0;
								Enemy_Rank = 0;
								wait = 0;
								// Since 6 is below 20, the end block leaves it alone; step 6 runs
								// 0.2 s later.
								step = 6;
								break;
						case 31:
								//コンティニュー回復
								money = GoldRate () * 8;
								if (Data.sd.item [Data.i_INF_SHOP1] > 0) {
										int temp = Data.sd.item [Data.i_INF_SHOP1];
										if (temp > 35)
												temp = 35;
										money = money * (100-temp*2)/100;
								}
								Data.sd.gold -= (uint)money;
								Data.AddHp (9999);
								Data.AddMp (9999);
								Data.AddSp (99999);
								Data.ui.SetCoin ();
								Data.ui.SetHpBar (0);
								Data.ui.SetGem ();
								Data.ui.SetMessage (Data.txt[41], -1);
								// A new seed is stored in randam_seed before SetMapChipSUB, so the
								// rebuilt map gets a new layout that reloads will reproduce.
								UnityEngine.Random.seed = Data.sd.randam_seed = System.Environment.TickCount;
								SetMapChipSUB ();
								break;
						case 32:
								//ウラ探検家
								for (int i2 = 0; i2 < Data.MAP_SIZE; i2++) {
										if (Data.mapdata.layer2.Get (i2 % Data.MAP_X, i2 / Data.MAP_X) != 389) {
												Data.ResetFlag (Data.MAP_SIZE + i2);
										}
								}
				
								// The mode number is the old layer2 value minus 448, and the entry
								// coordinates are saved in etc[6] and etc[7] for step 33.
								i = Data.mapdata.layer2_old.Get (Data.PosX, Data.PosY) - 448;
								Data.sd.etc [1] = ((byte)i);
								Data.sd.etc_int [0] = 0;
								Data.sd.etc [6] = ((byte)Data.PosX);
								Data.sd.etc [7] = ((byte)Data.PosY);
								Sound.PlaySe ("clier", -1);
								UnityEngine.Random.seed = Data.sd.randam_seed = System.Environment.TickCount;
								SetMapChipSUB ();
								break;
						case 33:
								//ウラ探検家終了
								Data.is_state = STATE.EVENT_1;

								// Leaving etc[1] mode returns to the saved entry tile and sums all
								// 32 UraWalk bests into etc_int[3] and crystal_num. Otherwise the
								// player goes to the last town position mapx_cp/mapy_cp.
								if (Data.sd.etc [1] != 0) {
										Data.PosX = Data.sd.etc [6];
										Data.PosY = Data.sd.etc [7];
										Sound.SetField_Time (0.0f);
										Sound.StopBgm_Fade (1.0f, "field");
				
										Data.sd.etc_int[3] = 0;
										for( int j = 0; j <32;j++){
												Data.sd.etc_int[3] += Data.sd.UraWalk[j];
										}										
										
										Data.sd.crystal_num = (uint)Data.sd.etc_int[3];
				
										if (Data.sd.etc_int [0] == Data.sd.UraWalk [Data.sd.etc [1]])
												Data.ui.SetMessage (Data.txt[162] + Data.sd.etc [1] + " ： ★Score " + Data.sd.etc_int [0], -6);
										else
												Data.ui.SetMessage (Data.txt[162] + Data.sd.etc [1] + " ： Score " + Data.sd.etc_int [0] + "  (Best " + Data.sd.UraWalk [Data.sd.etc [1]] + ")", -6);
				
										// etc[1] is cleared before SetMapChipSUB so the map is
										// rebuilt in normal mode.
										Data.sd.etc [1] = 0;
										SetMapChipSUB ();
				
								} else {
										Data.PosX = Data.sd.mapx_cp;
										Data.PosY = Data.sd.mapy_cp;
								}

								// The player and camera snap straight to the tile instead of
								// tweening.
								Data.player.transform.position = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
								Data.player.transform.localScale = new Vector3 (3, 3, 3);
								Camera.main.gameObject.transform.position = new Vector3 (Data.PosX * 16, Data.PosY * -16 + Data.DEF_CAM_Y, Data.DEF_CAM_Z);
								Data.map.SetActive (true);
								Data.sd.etc [1] = 0;
								Data.sd.etc [6] = 0;
								Data.sd.etc [7] = 0;
				
				
								for (int i2 = 0; i2 < Data.nEnemyCountMAX; i2++) {
										if (Data.Enemy [i2] != null) {
												Data.Enemy [i2].DaedBlock ();
												iTween.ColorTo (Data.Enemy [i2].gameObject, Color.clear, 1f);
												iTween.ColorTo (Data.Enemy [i2].myShadow, Color.clear, 1f);
												GameObject.Destroy (Data.Enemy [i2].gameObject, 1.0f);
												GameObject.Destroy (Data.Enemy [i2].myShadow, 1.0f);
										}
								}
				
								Data.nEnemyCountMAX = 0;
								battle_num_max = -1;
								wait = 0;
								// Continues through step 6 with battle_num_max −1, so no visit is
								// counted.
								step = 6;
								break;
						case 34:
								//子供戦の終了後イヴァント処理
								if (wait >= wait_max) {
										wait = 0;
										step = 0;
										step2 = 0;
										DirectEvent (Data.csv_ev [evno].NO);
								}
								break;
						case 40:
								Data.ui.UpDownMenu ();
								// Forcing wait to wait_max ends the step in this same frame and
								// continues the script.
								wait = wait_max;
								break;
						case 41:
								Data.ui.UpDownMenu_out ();
								Data.ui.SetUnderMessage_off ();
								wait = wait_max;
								break;
						case 50:
								Sound.VolumeUp ();
								break;
						case 51:
								Sound.VolumeDown ();
								break;
						case 52:
								// Fully restores the player. It adds 10000 gold, sets items 1 to
								// 400 to EQ_EXP2[1] at rank 1, adds 60 to five stats, and moves
								// the player to (5, 52).
								Data.AddHp (9999);
								Data.AddMp (9999);
								Data.sd.gold += 10000;
								for (int m = 1; m <= 400; m++) {
										Data.sd.item [m] = Data.EQ_EXP2 [1];
										Data.sd.item_Rank [m] = 1;
								}
				
								Data.sd.maxmp += 60;
								Data.sd.maxhp += 60;
								Data.sd.str += 60;
								Data.sd.def += 60;
								Data.sd.Int += 60;
				
								Data.PosX_old = Data.PosX = Data.sd.mapx = 5;
								Data.PosY_old = Data.PosY = Data.sd.mapy = 52;
								Data.player.transform.position = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
								Data.playercontroller.Equip (-1);
								Data.ui.SetEquip ();
								Data.ui.SetEquip ();
								Data.ui.SetCoin ();
								Data.ui.SetGem ();
								Data.ui.SetSpBar ();
								Data.ui.SetHpBar (0);
								break;
						case 53:
								Data.is_bonus = 1;
								Data.sd.gold += 10000;
								break;
						case 54:
								Data.save ();
								break;
						case 55:
						case 59:
								//loadセーブ
								byte tuto= Data.sd.etc [24];
								byte tuto_2= Data.sd.etc [25];
								byte tuto3 = Data.sd.etc [26];
								// Step 59 calls ReStart(1). Step 55 clears PlayerPrefs and loads,
								// falling back to ReStart(0) when load returns null.
								if (step == 59) {
										Data.ReStart (1);
								} else {
										PlayerPrefs.DeleteAll ();
										Data.sd = Data.load ();
										if (Data.sd == null)
												Data.ReStart (0);
								}

								Data.sd.etc [24] = tuto;
								Data.sd.etc [25] = tuto_2;
								Data.sd.etc [26] = tuto3;
				
								if (Data.sd.etc [26] == 1)
										Data.SetFlag (8412);
								
								Data.SetFlag (8402);
								Data.eventroot.is_story = 2;
				
								Data.is_state = STATE.FIELD;
								Data.eventroot.DirectEvent (6);
								Data.ui.UpDownMenu_out ();
								Data.PosX_old = Data.PosX = Data.sd.mapx;
								Data.PosY_old = Data.PosY = Data.sd.mapy;
								Data.player.transform.position = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
								Camera.main.gameObject.transform.position = new Vector3 (Data.PosX * 16, Data.PosY * -16 + Data.DEF_CAM_Y, -5);
								Data.eventroot.SetMapChipSUB ();
								Data.playercontroller.Equip (-1);
								Data.ui.SetEquip ();
								Data.ui.SetEquip ();
								Data.ui.SetCoin ();
								Data.ui.SetGem ();
								Data.ui.SetSpBar ();
								Data.ui.SetHpBar (0);
								break;
						case 56:
								StartCoroutine (Data.ScreenShot ("image.png"));
								break;
						case 57:
						case 60:
								//レート
								if (step == 60) {
										Application.OpenURL ("https://play.google.com/store/apps/developer?id=RentaTia");
								} else {
										Application.OpenURL ("https://play.google.com/store/apps/details?id=com.rentatia.Chimera");
								}
								
								if (Data.is_state == STATE.EVENT_1) {
										step = 0;
										wait = 0;
										step2 = 100;
										NextEvent (-1);
								}
								break;


						case 58:
							// Cycles etc[22] from 0 to 8. A nonzero value shows a multiplier of 1
							// + 0.25 × n, so 4 shows "×2.0", and sets flag 8394; 0 clears the
							// flag.
							Data.sd.etc[22]++;
							if(Data.sd.etc[22] > 8)
								Data.sd.etc[22] = 0;
							
							
							if(Data.sd.etc[22] != 0){
								Data.SetFlag(8394);
								float s = (1f + (Data.sd.etc[22]*0.25f));
								Data.ui.SetMessage (Data.txt[46]+"(×" + s.ToString("f01") + ")", -3);
							}else{
								Data.ui.SetMessage (Data.txt[47], -3);
								Data.ResetFlag(8394);
							}
							break;

					 case 61:
								// A value ending in 0 becomes 11 and anything else becomes 10, so
								// 10 → 11, 11 → 10 and 20 → 11. The game saves before quitting.
								if (Data.sd.etc [5] % 10 == 0)
										Data.sd.etc [5] = 11;
								else
										Data.sd.etc [5] = 10;
				
								Data.save ();
								Application.Quit ();
								break;
						case 62:
								Application.Quit ();
								break;
						}

						//初期化
						if (step >= 50 && step < 70) {
								step = 0;
								wait = 0;
						} else {
								// Timed steps of 20 and above end when wait reaches wait_max, and
								// the script goes on with the next row.
								if (step >= 20 && wait >= wait_max) {
										step = 0;
										wait = 0;
										step2 = 100;
										NextEvent (-1);
								}
						}
					
					// Advanced last, so a step entered this frame first sees wait as 0.
					wait += Time.deltaTime;
		}
	}

	//禁止？
	public bool CheckEvent_WalkOk (int x, int y)
	{
		// Rejects the same tile codes that CheckEvent treats as encounters: any zone tile ≥ 448
		// plus 386, 387, 390 and 392.
		short place2 = Data.mapdata.layer2.Get (x, y);
		if (place2 >= 448 || place2 == 386 || place2 == 387 || place2 == 390 || place2 == 392) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Reacts to the tile under the player and returns false for encounter tiles and for the early
	/// exits below, otherwise true. num is a 0–99 roll used for weighted enemy selection.
	/// </summary>
	public bool CheckEvent ()
	{
		int num = UnityEngine.Random.Range (0, 100);
		int flag = 0;
		Data.nEnemyCount = 0;
		
		//OBJイヴァント
		short place2 = Data.mapdata.layer2.Get (Data.PosX, Data.PosY);
		// For these tiles, rows are matched by X_CHIP and Y_PER as coordinates. For 'e' rows,
		// Y_PER is instead a weight.
		if (place2 == 388 || place2 == 389) {
			for (int i = 0; i < Data.csv_ev.Length; i++) {
				if (Data.csv_ev [i].TYPE == 'K' || Data.csv_ev [i].TYPE == 'H') {
					if (Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
						this.GoEvent (i);
						break;
					}
				}
			}
			//看板とUVO
			if (Data.GetFlag (Data.PosX + Data.PosY * Data.MAP_X) == 0) {
				Data.playercontroller.time = 0.8f;
			}

		}
				//ウラっぽい扉ならば調べる
				else if (place2 == 391 || place2 == 393) {
						for (int i = 0; i < Data.csv_ev.Length; i++) {
								if (Data.csv_ev [i].TYPE == 'X' && Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
										if (!CheckFlag (i)) {
												// ZOOM holds the event_num required to open the
												// door; the message shows the difference, for
												// example 3 when ZOOM is 8 and event_num is 5.
												if (Data.csv_ev [i].ZOOM > Data.sd.event_num) {
														float f = Data.csv_ev [i].ZOOM - Data.sd.event_num;
														Data.ui.SetMessage (Data.txt[48] + f + Data.txt[49], -1);
														return false;
												} else {
														Sound.StopBgm_Fade (1.0f, "bgm_kioku");
														Data.ui.TownClose ();
														if (Data.csv_ev [i].mess [0] == 'm')
																is_story = 3;
														else
																is_story = 2;

														SetEventFlag (i);
														Data.mapdata.update_chip_this (Data.PosX, Data.PosY);
														DirectEvent (Data.csv_ev [i].NO);
														break;
												}
										}
								}
						}
				}
		else if (place2 == 419) {
						for (int i = 0; i < Data.csv_ev.Length; i++) {
								if (Data.csv_ev [i].TYPE == 'B' && Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
										this.GoEvent (i);
										break;
								}
						}
				} else if (place2 == 417) {
						for (int i = 0; i < Data.csv_ev.Length; i++) {
								if (Data.csv_ev [i].TYPE == 'b' && Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
										this.GoEvent (i);
										break;
								}
						}
				}
				//ウラだと飛べない
				else if (place2 == 385 || (place2 >= 325 && place2 <= 336)) {
						if (Data.sd.etc [1] != 0)
								return false;

						for (int i = 0; i < Data.csv_ev.Length; i++) {
								if (Data.csv_ev [i].TYPE == 't' && Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
										if (!CheckFlag (i)) {
												this.SetEventFlag (i);
												this.GoEvent (i);
												Data.ui.TownClose ();
												break;
										}
								}
						}
						// Codes 325–332 fade the BGM to "0" and return. 333–336 and 385 keep the
						// music and fall through to return true.
						if (place2 != 385) {
								if (place2 < 333 || place2 > 336) {
										Sound.StopBgm_Fade (1.0f, "0");
										//テレポートならBGM残す
										return false;
								}
						}
				}
				//街のイヴァント
				else if (place2 == 322 || place2 == 353 || place2 == 354 || place2 == 417 || place2 == 418 || place2 == 420 || place2 == 421 || place2 == 422 || place2 == 423 || place2 == 424) {

				// pp starts as the tile's zone number and is reused below as a price or an amount.
				int pp = Data.mapdata.layer2_old.Get (Data.PosX, Data.PosY) - 448;
						if (place2 != 322 && place2 != 353 && place2 != 354) {
								Data.mapdata.update_chip_this (Data.PosX, Data.PosY);
						}
			
						if (place2 == 418 || place2 == 423 || place2 == 424) {
								if (Data.sd.move_num >= 30 && Data.is_bonus != 1) {
										if (Data.Interstitial != -1 || Data.sd.etc [24] == 1) {
												if (((System.DateTime.Now.Ticks - Data.sd.sub_time) / System.TimeSpan.TicksPerSecond) > 60 * 4) {
														Data.is_bonus = 2;
														CheckTown ();
												}
										}
								}
						}
			
						//ショップ
						if (place2 == 322) {
								// The purchase needs gold strictly greater than the price.
								pp = GoldRate_EQ () * 8;
								if (Data.sd.gold > pp) {
										Data.eventroot.DirectEvent (12);
								} else {
										Data.ui.SetMessage (Data.txt[51]+pp+Data.txt[52], -1);
								}
						} else if (place2 == 353) {
								Data.ui.SetLR (true);
								Data.ui.SetMessage (Data.txt[53], -1);
						} else if (place2 == 354) {
								//壁貼りボス検査
								bool boss = true;
								int place3 = 0;
								// The boss opens only when every other tile with the same zone
								// number is visited in either flag range. Any other unvisited tile
								// sets boss to false.
								for (int i = 0; i < Data.MAP_SIZE; i++) {
										place3 = Data.mapdata.layer2_old.Get (i % Data.MAP_X, i / Data.MAP_X) - 448;
										if (place3 == pp && Data.GetFlag (i) == 0 && Data.GetFlag (i + Data.MAP_SIZE) == 0) {
												if (Data.PosX != i % Data.MAP_X || Data.PosY != i / Data.MAP_X) {
														boss = false;
														break;
												}
										}
								}


								if (boss == true) {
										// HP must be above 15% of maximum.
										if (Data.sd.hp > Data.sd.maxhp * 0.15f) {
												if (Data.sd.etc [0] != 0 || Data.GetFlag (8347) == 1)
														Data.eventroot.DirectEvent (33);
												else
														//イヴァントへ
														Data.eventroot.DirectEvent (9);
										} else {
												Data.ui.SetMessage (Data.txt[7], -1);
										}

								} else {
										Data.ui.SetMessage (Data.txt[54], -1);
								}
						} else if (place2 == 418) {
								Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
								if (place2 == 418)
										pp = GoldRate () * 4 * (100 + Data.sd.item [Data.i_MAP_BOX] * 2) / 100;

								Data.sd.gold += (uint)pp;
								Data.ui.SetCoin ();
								Sound.PlaySe ("money", -1);
								string mess = Data.txt[55] + pp + Data.txt[56];
								Data.ui.SetMessage (mess, -1);
								StartCoroutine (Data.EffectSetRnd (EFF_MOVE.GOLD_GET, 0, pos, 0, 3, Vector3.one * 10, 360, 0, 10, 30, 0));
								Data.playercontroller.time = 0.75f;
						} else if (place2 == 424) {
								Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
								Data.effectroot.PlayEff_Bounsu (pos, place2);

								// Heals a sixth of max HP plus 2 per i_MAP_HP count.
								pp = Data.sd.maxhp / 6;
								if (Data.sd.item [Data.i_MAP_HP] != 0)
										pp += Data.sd.item [Data.i_MAP_HP] * 2;

								Data.AddHp (pp);

								string mess = Data.txt[57] + pp + Data.txt[58];
								Data.ui.SetMessage (mess, -1);
								Data.playercontroller.time = 0.75f;
								Sound.PlaySe ("heal", -1);
						} else if (place2 == 423) {
								Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
								Data.effectroot.PlayEff_Bounsu (pos, place2);

								// Restores a quarter of max MP plus 2 per i_MAP_MP count.
								pp = Data.sd.maxmp / 4;
								if (Data.sd.item [Data.i_MAP_MP] != 0)
										pp += Data.sd.item [Data.i_MAP_MP] * 2;

								Data.AddMp (pp);
								string mess = Data.txt[59] + pp + Data.txt[60];
								Data.ui.SetMessage (mess, -1);
								Data.playercontroller.time = 0.75f;
								Sound.PlaySe ("heal", -1);
						}

				}



				//バトルエンカウント処理  
				if ((place2 >= 448) || place2 == 386 || place2 == 387 || place2 == 390 || place2 == 392) {
						// Bonus trackers reset only at the start of a fresh sequence, so they span
						// every battle of a chain.
						if (battle_num_max == 0) {
								Data.getgold = 0;
								Data.Bonus_BattleTime = 0f;
								Data.Bonus_DamageCount = 0;
								Data.Bonus_UseSkill = 0;
						}
			
						//多重マップ
						if (place2 == 390) {
								place2 = Data.mapdata.layer2_old.Get (Data.PosX, Data.PosY);
								place2 = (short)UnityEngine.Random.Range (449, place2);
				
								battle_num_max = 0;
								for (int i = 0; i < Data.csv_ev.Length; i++) {
										if (CheckFlag (i))
												continue;

										if (Data.csv_ev [i].TYPE == 'e') {
												if ((place2 - 448) == Data.csv_ev [i].X_CHIP) {
														battle_num_max++;
												}
										}
								}
						}

						Enemy_Rank = 0;
						//UPLOW
						if (place2 == 392) {
								place2 = Data.mapdata.layer2_old.Get (Data.PosX, Data.PosY);
								// For example, old value 455 gives Enemy_Rank 14 and a random zone
								// below 455. The roll rises by 100, so only rows whose cumulative
								// Y_PER exceeds num can be chosen.
								Enemy_Rank = ((byte)((place2 - 448) * 2));
								place2 = (short)UnityEngine.Random.Range (449, place2);
								mugen_town_no = UnityEngine.Random.Range (1, 5);
								num += 100;
						}
								
						//BMPのユキ
						if (place2 == 386) {
								place2 = Data.mapdata.layer2_old.Get (Data.PosX, Data.PosY);
								num += 100;
						}

			
						//世界の秘境
						world_lv = 0;
						// Forced single battle with num 101, three zones above the stored one.
						// Zone indexes of 19 and above wrap and raise world_lv: 465 + 3 = 468 is
						// index 20, which becomes 450.
						if (place2 == 387) {
								battle_num_max = 1;
								place2 = Data.mapdata.layer2_old.Get (Data.PosX, Data.PosY);
								place2 += 3;
								num = 101;

								//ワールド敵のレベル上昇
								if ((place2 - 448) >= 19) {
										place2 = ((short)(448 + ((place2 - 448) % 19) + 1));
										world_lv++;
								}
						}

						// In etc[1] mode there is a 1-in-8 chance of mugen_town_no 1–3; both
						// branches do the same.
						if (Data.sd.etc [1] != 0 && UnityEngine.Random.Range (0, 8) == 0) {
								if (num >= 100) {
										mugen_town_no = UnityEngine.Random.Range (1, 4);
								} else {
										mugen_town_no = UnityEngine.Random.Range (1, 4);
								}
						}


						// In zone 449 before eight moves, num 0 picks the first row with positive
						// weight, and move 7 uses 80.
						if (place2 == 449 && Data.sd.move_num < 8) {
								if (Data.sd.move_num == 7) {
										num = 80;	
								} else {
										num = 0;
								}
						}

						for (int i = 0; i < Data.csv_ev.Length; i++) {
				
								if (CheckFlag (i))
										continue;

								if (Data.csv_ev [i].TYPE == 'e') {
										if ((place2 - 448) == Data.csv_ev [i].X_CHIP) {
					
												//雑魚キャラならば
												if (battle_num_max <= 1) {
														flag += Data.csv_ev [i].Y_PER;
														if (flag > num) {
																this.GoEvent (i);
																break;
														}
												} else {
														//ソレ以外なら
														if (flag == battle_num) {
																this.GoEvent (i);
																break;
														}
														flag++;	
												}
										}
								}
						}
			
						// Returns false on any encounter tile, even when no row was chosen.
						return false;
				}

				return true;
	}
	
	//ミニゲーム用のイヴァント
	public void MugenBatlle (int batle_No)
	{
		// The argument is replaced. The index is (mugen_town_no * 15 + 0..29) % 120 among
		// unflagged 'e' rows with X_CHIP != -1; mugen_town_no 2 with a roll of 7 picks the 37th.
		int flag = 0;

		batle_No = (mugen_town_no*15 + UnityEngine.Random.Range(0,30) ) % 120;
		for (int i = 0; i < Data.csv_ev.Length; i++) {
			
			if (Data.csv_ev [i].X_CHIP == -1 || CheckFlag (i))
				continue;

			if (Data.csv_ev [i].TYPE == 'e') {
				if (flag == batle_No) {
					this.GoEvent (i);
					break;			
				}
				flag ++;	
			}
		}
	}
	
	//バトルに飛ぶ
	public void GoEvent (int no)
	{
		// pos is the world position of the player's tile, used for enemies, camera and effects.
		evno = no;
		Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
		next_ok = false;
		
		//戦闘
		if (Data.csv_ev [no].TYPE == 'e') {
			
			float f = Data.csv_ev [no].ZOOM;
			Data.playercontroller.PowUpRnak = 0;
			
			//試練戦闘
			if (Data.csv_ev [no].OBJ [0] == 328) {
				
			}
			//大穴大戦闘
			else if (Data.csv_ev [no].OBJ [0] == 329) {
				
			}
			//邪竜
			else if (Data.csv_ev [no].OBJ [0] == 330) {
				Sound.StopBgm_Fade (1.0f, "bgm_kowai");
			}
			//邪神
			else if (Data.csv_ev [no].OBJ [0] == 331) {
				Sound.StopBgm_Fade (1.0f, "bgm_kowai");
			} else if (Data.sd.etc[1] != 0){
				Sound.StopBgm_Fade (1.0f, "battle03");
			}  else if (battle_num_max == 1) {
				Sound.StopBgm_Fade (1.0f, "battle04");
			} else if (battle_num_max != 0) {
				Sound.StopBgm_Fade (1.0f, "battle03");
			} else if (Data.eventroot.Enemy_Rank != 0) {
				Sound.StopBgm_Fade (1.0f, "battle03");
			} else if (Data.csv_ev [no].OBJ [0] >= 256) {
				Sound.StopBgm_Fade (1.0f, "battle02");
			} else {
				Sound.StopBgm_Fade (1.0f, "battle01");
			}
			
			
			if (Data.csv_ev [no].OBJ.Length >= 1) {
				// 裏大戦闘 仲間敵をまとめて
				if (Data.csv_ev [no].OBJ [0] >= 256) {
					for (int i = 0; i < Data.csv_ev[no].OBJ.Length; i++) {
						GameObject obj = UnityEngine.Object.Instantiate (Resources.Load ("Enemys/mon0"), pos + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
						Data.Enemy [Data.nEnemyCount] = obj.GetComponent<BlockRoot> ();
						Data.Enemy [Data.nEnemyCount].StartID (Data.csv_ev [no].OBJ [i], Data.nEnemyCount);
						Data.nEnemyCount++;
					}
				}
				//裏中戦闘
				else if (Data.csv_ev [no].OBJ [0] >= 128) {
					// Random.Range(1, 3) yields 1 or 2, so 2 or 3 enemies appear. With 3, the
					// later ones use id − 128: OBJ[0] 150 gives 150, 22, 22.
					int loop = UnityEngine.Random.Range (1, 3);
					int id = 0;
					for (int i = 0; i <= loop; i++) {
						id = Data.csv_ev [no].OBJ [0];
						if (i != 0 && loop > 1) {
							id = id - 128;
						}
						GameObject obj = UnityEngine.Object.Instantiate (Resources.Load ("Enemys/mon0"), pos + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
						Data.Enemy [Data.nEnemyCount] = obj.GetComponent<BlockRoot> ();
						Data.Enemy [Data.nEnemyCount].StartID (id, Data.nEnemyCount);
						Data.nEnemyCount++;
					}
				}
				//基礎
				else {
					// Two or three enemies: the first uses a random OBJ entry and the rest share a
					// second random entry.
					int loop = UnityEngine.Random.Range (1, 3);
					int id = UnityEngine.Random.Range (0, Data.csv_ev [no].OBJ.Length);
					int id2 = UnityEngine.Random.Range (0, Data.csv_ev [no].OBJ.Length);
					int obj_id = 0;
					for (int i = 0; i <= loop; i++) {
						
						if (i == 0 || i == 3) {
							obj_id = Data.csv_ev [no].OBJ [id];
						} else {
							obj_id = Data.csv_ev [no].OBJ [id2];
						}
						
						GameObject obj = UnityEngine.Object.Instantiate (Resources.Load ("Enemys/mon0"), pos + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
						Data.Enemy [Data.nEnemyCount] = obj.GetComponent<BlockRoot> ();
						Data.Enemy [Data.nEnemyCount].StartID (obj_id, Data.nEnemyCount);
						Data.nEnemyCount++;
					}
				}
			}
			
			// f is 60–65, or 80 for 330/331. f2 = f / 30 scales the enemy spread, and the camera z
			// is f × −0.1, about −6.
			f = 60 + UnityEngine.Random.Range (0f, 5f);
			
			if (Data.csv_ev [no].OBJ [0] == 330 || Data.csv_ev [no].OBJ [0] == 331) {
				f = 80;
			}

			float f2 = f / 30f;
			// Four enemies can only come from the 256 branch, which spawns one enemy per OBJ
			// entry.
			if (Data.nEnemyCount == 1) {
			} else if (Data.nEnemyCount == 2) {
				Data.Enemy [0].transform.position += new Vector3 (-0.7f, +0.18f, 0) * f2;
				Data.Enemy [1].transform.position += new Vector3 (0.7f, +0.18f, 0) * f2;
			} else if (Data.nEnemyCount == 3) {
				float f1 = 0.18f;
				float f3 = -1f;
				if (UnityEngine.Random.Range (0, 2) == 0) {
					f1 = -1;
					f3 = 0.18f;
				}

				Data.Enemy [0].transform.position += new Vector3 (0, f1, 0) * f2;
				Data.Enemy [1].transform.position += new Vector3 (-0.8f, f3, 0) * f2;
				Data.Enemy [2].transform.position += new Vector3 (0.8f, f3, 0) * f2;

			} else if (Data.nEnemyCount == 4) {
				Data.Enemy [1].transform.position += new Vector3 (-1f, +0.18f, 0) * f2;
				Data.Enemy [2].transform.position += new Vector3 (1f, +0.18f, 0) * f2;
				Data.Enemy [0].transform.position += new Vector3 (-1f, -1f, 0) * f2;
				Data.Enemy [3].transform.position += new Vector3 (1f, -1f, 0) * f2;
			}
			
			Data.nEnemyCountMAX = Data.nEnemyCount;
			
			iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("x", pos.x, "y", pos.y - 0.75f, "z", f * -0.1f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad));
			Data.playercontroller.force_vec = Data.playercontroller.move_vec = Vector3.zero;
			Data.playercontroller.time = 1.5f;
			iTween.RotateTo (Data.player, iTween.Hash ("z", 0, "time", 1f, "delay", 0.55f));
			iTween.MoveTo (Data.player, iTween.Hash ("x", pos.x, "y", pos.y - 2 * f2, "z", 0, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.ScaleTo (Data.player, iTween.Hash ("x", 0.4f, "y", 0.4f, "z", 0.4f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad));
			
			wait = 0;
			// Step 10 hands control to battle after 1.3 s.
			step = 10;
			battle_num ++;
			Data.is_state = STATE.BATTLE_START;
			
			
			//背景スプライト
			int place = (1 + Data.mapdata.layer.Get (Data.PosX, Data.PosY) % 32) / 2;
			if (battle_num_max > 0) {
				//何かのイヴァント対応
				place = 10;
			} else {
				//試練、大穴で 森
				if (Data.csv_ev [no].OBJ [0] == 328) {
					place = 9;
				} 
				//中敵のとき
				else if (Data.csv_ev [no].OBJ [0] == 329) {
					place = 9;
				}
				//邪竜城
				else if (Data.csv_ev [no].OBJ [0] == 330) {
					place = 14;
				} else if (Data.csv_ev [no].OBJ [0] == 331) {
					place = 14;
				}
			}
			
			string spriteName = place.ToString ();
			spriteName = "BG_Battle/BG_" + spriteName.PadLeft (2, '0');
			mySpriteRenderer.sprite = Resources.Load<Sprite> (spriteName);
			
			// A random sign flips the backdrop horizontally for variety.
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Battle_BackBmp.transform.localScale = new Vector3 (1.1f, 1.1f, 1);
			} else {
				Battle_BackBmp.transform.localScale = new Vector3 (-1.1f, 1.1f, 1);
			}
			
			iTween.MoveTo (Battle_BackBmp, iTween.Hash ("x", 0, "y", -0.4, "z", 5.5f, "isLocal", true, "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad));
			
			Battle_BackBmp.SetActive (true);
			if (Data.sd.etc[1] != 0) {
				iTween.ColorTo (Battle_BackBmp, Color.gray, 1.5f);
			} else {
				iTween.ColorTo (Battle_BackBmp, Color.white, 1.5f);
			}

			//集中線
			Data.PlayEffectRnd (EFF_MOVE.ENCOUNT, 0, Vector3.zero, 0, -1, Vector3.zero, 360, 0);
			Data.PlayEffectRnd (EFF_MOVE.ENCOUNT, 0, Vector3.zero, 0, 4, Vector3.zero, 360, 0);
			Data.PlayEffectRnd (EFF_MOVE.ENCOUNT_END, 0, Vector3.zero, 0, 50, Vector3.zero, 360, 0);
			
			Data.ui.CloseEtcMove ();
			Data.ui.TownClose ();
		}
		//アイテム
		else if (Data.csv_ev [no].TYPE == 'i' || Data.csv_ev [no].TYPE == 'B' || Data.csv_ev [no].TYPE == 'b') {
			int num = Data.csv_ev [no].NO;
			next_ok = true;
			Data.playercontroller.time = 1.5f;
			
			Data.GetItem (num);
			Data.ui.SetMessage (Data.ItemGetMess (num), num);
			if (Data.csv_ev [no].TYPE == 'B' || Data.csv_ev [no].TYPE == 'b') {
				// Box rows set evno to 2, so the following NextEvent looks at row 3.
				evno = 2;
			}
			
			Data.is_state = STATE.EVENT_1;
			Data.mapdata.update_chip_this (Data.PosX, Data.PosY);
		} else if (Data.csv_ev [no].TYPE == 't') {
			//テキストイヴァント

			string mess = Data.csv_ev [no].mess;
			// "==" in table text marks a line break.
			mess = mess.Replace ("==", "\n");
			
			//会話ウインドウの時
			if (Data.csv_ev [no].X_CHIP != -1)
				Data.mapdata.update_chip_this (Data.PosX, Data.PosY);

			int	res = 0;

			// "s0" and "s1" are replaced by a price text. "s0" uses the same discounted formula as
			// step 31.
			if (mess [0] == 's') {
				switch (mess [1]) {
				case '0':
						res = GoldRate () * 8;
						if (Data.sd.item [Data.i_INF_SHOP1] > 0) {
								int temp = Data.sd.item [Data.i_INF_SHOP1];
								if (temp > 35)
										temp = 35;
								res = res * (100-temp*2)/100;
						}

						mess = res + Data.txt[61];
						break;
				case '1':
						res = GoldRate_EQ () * 8;
						mess = res + Data.txt[62];
						break;
				}
			}
			
			// "g_" shows the evno row's text minus its last character and then holds in step 24
			// for 2 s, plus however long blockLoad stays under 165.
			if (mess [0] == 'g' && mess [1] == '_') {
				next_ok = false;
				Data.ui.nestFace = Data.csv_ev [evno].NO;
				Data.ui.SetMessage (Data.csv_ev [evno].mess.Substring (0, Data.csv_ev [evno].mess.Length-1), 0);
				step = 24;
				wait = 0;
				step2 = 0;
				wait_max = 2f;
			} else if (mess [0] == 'c' && mess [1] == '0') {
				Data.ui.SetMessage (null, 0);
				NextEvent (-1);
			} else {
				Data.ui.MessageSlow = false;

				//主人公目線なら
				if (Data.eventroot.is_story == 3) {
					Data.ui.MessColorType = 1;
				}else{
					Data.ui.MessColorType = 0;
				}
				
				//文字がゆれる
				if (Data.csv_ev [no].ZOOM == 3) {
					Data.ui.nestFace = Data.csv_ev [evno].NO;
					Data.ui.SetMessage (mess, 0);
					Data.ui.MessageQuake ();
				}else if (Data.csv_ev [no].ZOOM == 2) {
					Data.ui.MessageSlow = true;
					Data.ui.nestFace = Data.csv_ev [evno].NO;
					Data.ui.SetMessage (mess, 0);
				// 意見描写
				} else if (Data.csv_ev [no].ZOOM == 1) {
					Data.ui.SetMessage (mess, -2);
				} else if (Data.csv_ev [no].ZOOM != 0) {
					Data.ui.nestFace = 0;
					Data.ui.SetMessage (mess, 0);
					Data.ui.MessageSlow = true;
					step = 24;
					wait = 0;
					step2 = 0;
					wait_max = Data.csv_ev [no].ZOOM * 0.1f;
					next_ok = false;
					
					// ZOOM 99 flags the tile in both ranges and flag 8346, saves, and quits.
					if (Data.csv_ev [no].ZOOM == 99) {
						Data.SetFlag (Data.PosX + Data.PosY * Data.MAP_X);
						Data.SetFlag (Data.PosX + Data.PosY * Data.MAP_X + Data.MAP_SIZE);
						Data.SetFlag (8346);
						Data.save ();
						Application.Quit ();
					}
				}else{
					Data.ui.nestFace = Data.csv_ev [evno].NO;
					Data.ui.SetMessage (mess, 0);
				}
			}
			//BGM変更処理
			if (Data.csv_ev [no].SUB != 0) {
				Data.ui.CloseEtcMove ();
				if (Data.csv_ev [no].SUB == 1) {
					Sound.StopBgm_Fade (1.0f, "bgm_hutuu");
				} else if (Data.csv_ev [no].SUB == 2) {
					Sound.StopBgm_Fade (1.0f, "bgm_kioku");
				} else if (Data.csv_ev [no].SUB == 3) {
					Sound.StopBgm_Fade (1.0f, "bgm_kowai");
				} else if (Data.csv_ev [no].SUB == 4) {
					Sound.StopBgm_Fade (1.0f, "battle01");
				} else if (Data.csv_ev [no].SUB == 5) {
					Sound.StopBgm_Fade (1.0f, "battle05");
				} else if (Data.csv_ev [no].SUB == 6) {
					Sound.StopBgm_Fade (1.0f, "battle03");
				} else if (Data.csv_ev [no].SUB == 8) {
					Sound.StopBgm_Fade (1.0f, "bgm_scary");
				} else if (Data.csv_ev [no].SUB == 9) {
					Sound.StopBgm_Fade (1.0f, "bgm_imouto");
				} else if (Data.csv_ev [no].SUB == 10) {
					Sound.StopBgm_Fade (1.0f, "0");
				} else if (Data.csv_ev [no].SUB == 7) {
					if (Data.sd.etc[1] != 0)
						Sound.StopBgm_Fade (1.0f, "bgm_end");
					else
						Sound.StopBgm_Fade (1.0f, "field");
				}
				
				//話の最初のイベントなら
				if (is_story == 0) {
					is_story = 1;
					Data.sd.event_num ++;
				}
			}
			
			// Any open menu is closed before the event takes over.
			if (Data.is_state == STATE.MENU_1){
				Data.ui.MenuNo_next = -2;
				Data.ui.CloseWindow();
			}

			Data.is_state = STATE.EVENT_1;
		} else if (Data.csv_ev [no].TYPE == 'H') {
			string mess = Data.csv_ev [no].mess;
			mess = mess.Replace ("==", "\n");
			int	num = Data.csv_ev [no].NO;
			// NO − 1146 becomes SetMessage's second argument.
			Data.ui.SetMessage (mess, num-1146);
		} else if (Data.csv_ev [no].TYPE == 'K' || Data.csv_ev [no].TYPE == 'H') {
			string mess = Data.csv_ev [no].mess;
			mess = mess.Replace ("==", "\n");
			
			if (Data.csv_ev [no].TYPE == 'H') {
				Data.ui.SetMessage (mess, -5);
			} else {
				// 'K' rows show with −4.
				Data.ui.SetMessage (mess, -4);
			}
		//ゲームイベント
		} else if (Data.csv_ev [no].TYPE == 'd') {
			// Y_PER becomes the step to run, ZOOM its duration and NO its speed. A row with 20,
			// 15, 10 darkens at 1.0 per second and holds until 1.5 s pass.
			step = Data.csv_ev [no].Y_PER;			
			wait_max = Data.csv_ev [no].ZOOM * 0.1f;
			direct_speed = Data.csv_ev [no].NO * 0.1f;
			wait = 0;
			step2 = 0;
			if (step == 26) {
				Data.ui.Face = -2;
			}
			SetEventFlag (no);
		//システム イヴァント
		} else if (Data.csv_ev [no].TYPE == '0') {
			// NO 1 resumes battle. NO 2 closes the message and returns to the field if no step is
			// running. Any other NO goes to step 6 with wait already at 1, so the return begins
			// next frame.
			if (Data.csv_ev [no].NO == 1) {
				Data.is_state = STATE.BATTLE;
			} else if (Data.csv_ev [no].NO == 2) {
				Data.ui.SetMessage (null, 0);
				if (step == 0) {
					Data.is_state = STATE.FIELD;
					if (Data.sd.etc[1] != 0) {
						Sound.SetField_Time (37.0f);
						Sound.PlayBgm ("bgm_end");
					} else {
						Sound.StopBgm_Fade (1.0f, "field");
					}
				}
			} else {
				Data.ui.SetMessage (null, 0);
				wait = 1;
				step = 6;
			}
			SetEventFlag (no);
			// NO 5 rows keep the current layer2 instead of rebuilding it.
			if (Data.csv_ev [no].NO != 5)
				SetMapChipSUB ();

			is_story = 0;
			CheckTown ();
			Data.save ();
		} else {
			Data.ui.SetMessage (null, 0);
		}
	}
	
	public void CheckVictory ()
	{
		// Called once per fallen enemy. When the count reaches 0, the next phase is chosen from
		// the current row and the one after it.
		Time.timeScale = 1;
		Data.nEnemyCount--;
		
		if (Data.nEnemyCount <= 0) {
			Data.nEnemyCount = 0;
			
			//中ボス敵の制限解除
			if (Data.csv_ev [evno].TYPE == 'e' && Data.csv_ev [evno].NO == 99) {
				step = 24;
				wait = 0;
				step2 = 0;
				wait_max = 2.0f;
				Data.ui.SetUnderMessage_off ();
			} else {
				// A scripted row after the battle means the script continues after 3 s, with music
				// fading unless world_lv is 24. Otherwise step 1 pays the reward.
				if (Data.csv_ev [evno + 1].X_CHIP == -1) {
					if (world_lv != 24) {
						Sound.StopBgm_Fade (2.5f, "0");
					}
					step = 24;
					wait = 0;
					step2 = 0;
					wait_max = 3.0f;
					Data.ui.SetUnderMessage_off ();
				} else {
					wait = 0;
					step = 1;
					Data.AttackTime = 0;
					//連撃ストップ
					if (Data.AttackNum > 0)
						Data.ui.SetUnderMessage (Data.AttackNum + Data.txt[63]);
					Data.AttackNum = 0;
					
					//ストップ解除
					Data.ui.SetUnderMessage (Data.txt[64]);
					// TimeScale_time is set to 0.9 when the final enemy falls.
					Data.playercontroller.TimeScale_time = 0.9f;
				}
			}
		} else {
			Data.AttackTime = 0;
			//連撃ストップ
			if (Data.AttackNum > 0)
				Data.ui.SetUnderMessage (Data.AttackNum + Data.txt[65]);
			
			Data.ui.SetUnderMessage (Data.txt[66]);
		}
	}
	
	public void NextEvent (int ev_pos=-1)
	{
		// ev_pos −1 keeps the current evno.
		if (ev_pos != -1)
				evno = ev_pos;
		
		if (step == 0) {
			//テキストタイトル　じゃない時
			if (step2 != 100) {
				if (Data.csv_ev [evno + 1].TYPE != 't' || Data.csv_ev [evno + 1].X_CHIP != -1) {
					// イヴァント起動テキストの時
					if (Data.csv_ev [evno + 1].TYPE == 'd') {
						Data.ui.SetMessage (null, -1);
					} else {
						Data.ui.SetMessage (null, 0);
					}
				}
			}
			
			step2 = 0;
			//次のが特殊ならば（ウインドウ等）
			if (Data.csv_ev [evno + 1].X_CHIP == -1) {
				GoEvent (evno + 1);
			} else {
				//バトルじゃなければ終了
				if (battle_num == 0) {
					Data.is_state = STATE.FIELD;
					
					if (Data.sd.etc[1] != 0)
						Sound.StopBgm_Fade (1.0f, "bgm_end");
					else
						Sound.StopBgm_Fade (1.0f, "field");
					
					if(is_story == 1) {
						Data.save ();
						Data.ui.SetMessage (Data.txt[67], -1);
					}
					if (is_story == 2)
						Data.save ();
					is_story = 0;
				} else {
					CheckVictory ();
				}
			}
		} else {
			//step1～5
			if (step == 1 || step == 2 || step == 3 || step == 4 || step == 5 || step == 8) {

				// Step 5 goes to 6 when battle_num_max is −1, to 8 for chains or enemies 128–327,
				// and otherwise to 6.
				if (step == 5){
					if(battle_num_max == -1){
						step++;
					}else{
						if (battle_num_max != 0)
							step = 8;
						else if (Data.nEnemyLast >= 128 && Data.nEnemyLast < 328)
							step = 8;
						else
							step++;
					}
				} else {
					// ZeroBar gets the slot of the result just shown, and step 8 returns to 6.
					if(step != 8)
						Data.ui.ZeroBar ((byte)(step-3));

					if (step == 8)
						step = 6;
					else
						step++;
				}
				wait = 0;
				step2 = 0;
				Data.ui.SetMessage (null, 0);
			} else if (Data.csv_ev [evno + 1].X_CHIP == -1) {
				GoEvent (evno + 1);
			}
		}
	}
	/// <summary>
	/// Both signs set the same flag: SET_FLAG −5 sets EVENT_FLAG + 5. CheckFlag tests only positive
	/// SET_FLAG, so a negative value records the flag but leaves the row repeatable.
	/// </summary>
	public void SetEventFlag (int no)
	{
		if (Data.csv_ev [no].SET_FLAG != 0) {
			if (Data.csv_ev [no].SET_FLAG < 0)
				Data.SetFlag (Data.EVENT_FLAG - Data.csv_ev [no].SET_FLAG);
			else
				Data.SetFlag (Data.EVENT_FLAG + Data.csv_ev [no].SET_FLAG);
		}
	}
	
	/// <summary>
	/// True means the row is unavailable. Its positive SET_FLAG is already set, its positive
	/// GET_FLAG is not yet set, or its negative GET_FLAG is set. A value of 0 is ignored.
	/// </summary>
	public bool CheckFlag (int no)
	{
		//セットするフラグがあるのに、なっていたら
		//取得するフラグがあるのに、なってなかったら
		if ((Data.csv_ev [no].SET_FLAG > 0 && Data.GetFlag (Data.EVENT_FLAG + Data.csv_ev [no].SET_FLAG) == 1) ||
			(Data.csv_ev [no].GET_FLAG > 0 && Data.GetFlag (Data.EVENT_FLAG + Data.csv_ev [no].GET_FLAG) == 0) ||
			(Data.csv_ev [no].GET_FLAG < 0 && Data.GetFlag (Data.EVENT_FLAG - Data.csv_ev [no].GET_FLAG) == 1)) {
			return true;
		}
		return false;
	}
	
	//はいを押した時
	public void YESEvent ()
	{
		// step2 100 keeps the window open while the script moves on to the next row.
		step = 0;
		step2 = 100;
		wait = 0;
		NextEvent (-1);
	}
	//いいえを押した時
	public void NOEvent ()
	{
		// Jumps to the 'N' block whose number is the current row's NO.
		DirectEvent (Data.csv_ev [evno].NO);
	}
	
	/// <summary>
	/// Plays the row after the first 'N' row whose Y_PER equals event_no; if none matches, nothing
	/// happens.
	/// </summary>
	public void DirectEvent (int event_no)
	{
		//イヴァント発生
		for (int i = 0; i < Data.csv_ev.Length; i++) {
			if (Data.csv_ev [i].TYPE == 'N') {
				if (Data.csv_ev [i].Y_PER == event_no) {
					evno = i;
					GoEvent (evno + 1);
					Data.is_state = STATE.EVENT_1;
					break;
				}
			}
		}
	}
	
	//クエストメニューを使えるか
	public void CheckTown ()
	{
		// Both flags are cleared first so that an early return leaves no shop or quest marked.
		Data.is_shop = false;
		Data.is_quest = false;
		
		if (Data.sd.etc[1] != 0 || Data.is_state == STATE.EVENT_1) {
			Data.ui.TownClose ();
			return;
		}

		// Marks a shop or quest when an unflagged 'S' or 'Q' row sits on the player's tile.
		for (int i = 0; i < Data.csv_ev.Length; i++) {
			if (Data.csv_ev [i].TYPE != 'S' && Data.csv_ev [i].TYPE != 'Q')
				continue;
			
			if (CheckFlag (i))
				continue;

			//en No2が現在の座標なら
			if (Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
				if (Data.csv_ev [i].TYPE == 'S') {
					Data.is_shop = true;
				}
				if (Data.csv_ev [i].TYPE == 'Q') {
					Data.is_quest = true;		
				}
			}
		}
		
		//街の表示
		if (Data.is_shop || Data.is_quest) {
			Data.ui.TownOpen ();
			// Records this town tile; step 33 returns here when not leaving etc[1] mode.
			Data.sd.mapx_cp = Data.PosX;
			Data.sd.mapy_cp = Data.PosY;
		} else {
			if (Data.is_bonus != 0) {
				Data.ui.TownOpen ();
			} else {
				Data.ui.TownClose ();
			}
		}
	}
	
	public void SetMapChipSUB ()
	{
		// These locals shadow Data.PosX and Data.PosY, so the player's position is untouched.
		int PosX = 0;
		int PosY = 0;


		//実行順に元の値にリセット
		UnityEngine.Random.seed = Data.sd.randam_seed;
		for (PosX = 0; PosX < Data.MAP_X; PosX++) {
			for (PosY = 0; PosY < Data.MAP_Y; PosY++) {
				// layer2 restarts as a copy of layer2_old before overlays are applied.
				Data.mapdata.layer2.Set (PosX, PosY, Data.mapdata.layer2_old.Get (PosX, PosY));
			}
		}
		
		// In etc[1] mode only unowned 'b' boxes are placed, as 417.
		if (Data.sd.etc[1] != 0) {

			//宝箱
			for (int i = 0; i < Data.csv_ev.Length; i++) {
				if (Data.csv_ev [i].TYPE != 'b')
					continue;
				
				//イベント例外
				if (Data.csv_ev [i].TYPE == 'b' && Data.sd.item [Data.csv_ev [i].NO] < 1) {
					Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 417);				
				}				
			}


		}else {

			for (int i = 0; i < Data.csv_ev.Length; i++) {
				if (Data.csv_ev [i].TYPE != 'X' && Data.csv_ev [i].TYPE != 'K' && Data.csv_ev [i].TYPE != 'H' && Data.csv_ev [i].TYPE != 'B' && Data.csv_ev [i].TYPE != 't' && Data.csv_ev [i].TYPE != 'W' && Data.csv_ev [i].TYPE != 'C' && Data.csv_ev [i].TYPE != 'S' && Data.csv_ev [i].TYPE != 'T' && Data.csv_ev [i].TYPE != 'E')
					continue;
				
				// Flagged rows place nothing, so completed objects stay removed.
				if (CheckFlag (i))
					continue;
				
				//カベ破って壊し
				if (Data.csv_ev [i].TYPE == 'E') {
					// 'E' places 387 unless the tile is already visited.
					if(Data.GetFlag(Data.csv_ev [i].X_CHIP + Data.csv_ev [i].Y_PER * Data.MAP_X) != 1){
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 387);
					}
				//坑
				} else if (Data.csv_ev [i].TYPE == 'T') {
					Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 322);					
				//宿
				} else if (Data.csv_ev [i].TYPE == 'S') {
					// Inns overwrite only zone tiles of 448 or above, or empty tiles.
					if (Data.mapdata.layer2.Get (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER) >= 448 || Data.mapdata.layer2.Get (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER) == 0) {
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 321);
					}
				//左右の矢印
				} else if (Data.csv_ev [i].TYPE == 'W') {
					Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 353);
				//貼り紙
				} else if (Data.csv_ev [i].TYPE == 'C') {
					// The poster is tied to EVENT_FLAG + zone + 100 and disappears once that flag
					// is set.
					int no = Data.mapdata.layer2_old.Get (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER) - 448;
					if (Data.GetFlag (Data.EVENT_FLAG + no + 100) == 0) {
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 354);	
					}
				}
				//イベントボス敵
				else if (Data.csv_ev [i].TYPE == 'K') {
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 388);
				//UVO
				} else if (Data.csv_ev [i].TYPE == 'H') {
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 389);					
				//ウラボス戦闘看板多重ドアのモンスターも
				} else if (Data.csv_ev [i].TYPE == 'X') {
					if (Data.csv_ev [i].mess [0] == 'm')
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 393);	
					else
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 391);					
				//リーダーと宝箱にもう2回目のカチっとを防止
				} else if (Data.csv_ev [i].TYPE == 'B') {
					if(Data.GetFlag(Data.csv_ev [i].X_CHIP + Data.csv_ev [i].Y_PER * Data.MAP_X) != 1){
						Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 419);
					}
				} else if (Data.csv_ev [i].TYPE == 't') {
					//動くイヴァントオブジェクト
					if (Data.csv_ev [i].GET_FLAG > 0 && Data.csv_ev [i].SET_FLAG > 0) {
						//セットするフラグがあるのに、なっていたら
						if (Data.GetFlag (Data.EVENT_FLAG + Data.csv_ev [i].GET_FLAG) == 1) {
							Data.ResetFlag (Data.csv_ev [i].X_CHIP + Data.csv_ev [i].Y_PER * Data.MAP_X);
						}
					}
					
					if (Data.csv_ev [i].SUB != 0) {
						//坑
						//瞬間移動にも反応させる
						if (Data.mapdata.layer2.Get (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER) >= 448 || Data.mapdata.layer2.Get (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER) == 0) {
							if(Data.GetFlag(Data.csv_ev [i].X_CHIP + Data.csv_ev [i].Y_PER * Data.MAP_X) != 1){
								Data.mapdata.layer2.Set (Data.csv_ev [i].X_CHIP, Data.csv_ev [i].Y_PER, 385);	
							}
						}
					}
				}
				
				
			}

		}

		//モンスターセット
		if (Data.sd.etc[1] == 0) {
			// First scatter of 640 or so positions from a 0–2 start, stepping by 2. For i = 130: x
			// = 2, y = (130 + 2 * 3) % 64 = 8. It skips base layers with (layer − 1) % 32 of 18 or
			// more, and the corner x ≤ 7, y ≥ 55.
			for (int i = UnityEngine.Random.Range (0, 3); i < 1280; i += 2) {
				PosX = i % 64;
				PosY = (i + (i / 64) * 3) % 64;
				//地下竪穴のエンカウント率を高く
				if ((Data.mapdata.layer.Get (PosX, PosY) - 1) % 32 < 18) {
					//offset以外だったら
					if (PosX <= 7 && PosY >= 55)  {
					}else{
						
						//雑魚フィールドならば
						if (Data.mapdata.layer2.Get (PosX, PosY) >= (448 - 1) && Data.mapdata.layer2.Get (PosX, PosY) < (471 - 1)) {
							
							// On unvisited zone tiles the roll places 424 below 150, 423 below 300
							// and 418 below 600. Below 800, tile 390 is placed only where the old
							// value is at least 451; otherwise the tile is left as is.
							int ran = UnityEngine.Random.Range (0, 1000);
							
							if (Data.GetFlag (PosX + PosY * Data.MAP_X) == 0) {
								//ハマった時用の回復場所
								if (ran < (150)) {
									Data.mapdata.layer2.Set (PosX, PosY, 424);
								} else if (ran < (300)) {
									Data.mapdata.layer2.Set (PosX, PosY, 423);
								//ジャム肉と救急箱
								}else if (ran < (600)) {
									Data.mapdata.layer2.Set (PosX, PosY, 418);
								//多重マップ
								} else  if (ran < (800) && Data.mapdata.layer2_old.Get(PosX,PosY) >= 451) {
									Data.mapdata.layer2.Set (PosX, PosY, 390);
								}
							}
						}
					}
				}
			}
		}


		int enc = 0;
		//モンスターセット
		if (Data.sd.etc[1] == 0) {
			// Second pass over 2048 indexes with a jitter of 0 or 1 cell. Zone tiles up to 450
			// become 386, and among higher zones every fourth counted tile becomes 392 while the
			// rest become 386.
			for (int i = UnityEngine.Random.Range (0, 3); i < 2048; i += 2) {
				PosX = (i) % 64 + UnityEngine.Random.Range (0, 2);
				PosY = ((i + (i / 64) * 2) % 64) + UnityEngine.Random.Range (0, 2);
				//地下竪穴のエンカウント率を高く
				if ((Data.mapdata.layer.Get (PosX, PosY) - 1) % 32 < 18) {
					//offset以外だったら
					if (PosX <= 7 && PosY >= 55) {
					} else {
						
						//雑魚フィールドならば
						if (Data.mapdata.layer2.Get (PosX, PosY) >= (448 - 1) && Data.mapdata.layer2.Get (PosX, PosY) < (471 - 1) && Data.GetFlag (PosX + PosY * Data.MAP_X) == 0) {
							if (Data.mapdata.layer2.Get (PosX, PosY) <= (448 - 1) + 3) {
								Data.mapdata.layer2.Set (PosX, PosY, 386);
							} else {
								enc++;

								int seed = UnityEngine.Random.Range(0,100);			
								if((enc%4) == 0) {						
									Data.mapdata.layer2.Set (PosX, PosY, 392);
								} else {
									Data.mapdata.layer2.Set (PosX, PosY, 386);
								}
							}
						}
					}

				}
			}
		}else{
			// The etc[1] version checks the second flag range and has no corner exclusion.
			for (int i = UnityEngine.Random.Range (0, 3); i < 2048; i += 2) {
				PosX = (i) % 64 + UnityEngine.Random.Range (0, 2);
				PosY = ((i + (i / 64) * 2) % 64) + UnityEngine.Random.Range (0, 2);
				//地下竪穴のエンカウント率を高く
				if ((Data.mapdata.layer.Get (PosX, PosY) - 1) % 32 < 18) {
					//雑魚フィールドならば
					if (Data.mapdata.layer2.Get (PosX, PosY) >= (448 - 1) && Data.mapdata.layer2.Get (PosX, PosY) < (471 - 1)) {
						if(Data.GetFlag(Data.MAP_SIZE+PosX + PosY * Data.MAP_X) == 0){
							if (Data.mapdata.layer2.Get (PosX, PosY) <= (448 - 1) + 3) {
								Data.mapdata.layer2.Set (PosX, PosY, 386);
							} else {
								enc++;
								int seed = UnityEngine.Random.Range(0,100);			
								if((enc%4) == 0) {						
									Data.mapdata.layer2.Set (PosX, PosY, 392);
								} else {
									Data.mapdata.layer2.Set (PosX, PosY, 386);
								}

							}
						}
					}
				}
			}
		}
		
		//ウラやったら入口ふさげ
		if (Data.sd.etc[1] != 0) {
			// In etc[1] mode, a 3×3 block at x 6–8, y 50–52 is set to 0.
			Data.mapdata.layer2.Set (6, 50, 0);
			Data.mapdata.layer2.Set (7, 50, 0);
			Data.mapdata.layer2.Set (8, 50, 0);

			Data.mapdata.layer2.Set (6, 51, 0);
			Data.mapdata.layer2.Set (7, 51, 0);
			Data.mapdata.layer2.Set (8, 51, 0);

			Data.mapdata.layer2.Set (6, 52, 0);
			Data.mapdata.layer2.Set (7, 52, 0);
			Data.mapdata.layer2.Set (8, 52, 0);
		}

		// update_chip runs last, after every overlay is in place.
		Data.mapdata.update_chip ();
	}

	public int GoldRate ()
	{
		// i = event_num / 2 + 1 + 15 * etc[0], and the result is 1 + i + floor((1 + i)^1.6). For
		// event_num 10 and etc[0] 0, i = 6 and 7^1.6 ≈ 22.5, giving 29.
		int i = (int)(Data.sd.event_num / 2) + 1 + Data.sd.etc [0] * 15;
		return 1 + i + (int)Mathf.Pow (1 + i, 1.6f);
	}

	public int GoldRate_EQ ()
	{
		// For lvup_num 0, i = 4 and 5^1.5 ≈ 11.2, so the result is 1 + 4 + 11 = 16.
		int i = (int)(Data.sd.lvup_num / 6) + 4;
		return 1 + i + (int)Mathf.Pow (1 + i, 1.5f);
	}

	public	void	InnEvent()
	{
		// A pending bonus is paid out first; shop or quest pricing applies only when none is
		// pending.
		if (Data.is_bonus != 0) {

			//宿屋
			if (Data.is_bonus == 3) {
				// Type 3 restores HP, MP and SP fully and records the inn time.
				Data.sd.inn_time = System.DateTime.Now.Ticks;
				Data.effectroot.PlayEff_Bounsu (Data.playercontroller.pos, 423);

				Data.AddHp (9999);
				Data.AddMp (9999);
				Data.AddSp (99999);

				if (Data.sd.etc [24] != 1) {
					Data.Interstitial = 1;
				}

				Data.ui.SetMessage (Data.txt[68], -3);
		
			//猫の色なら
			} else if (Data.is_bonus == 1) {
				Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
				long cat_time = 300;
				// One payout unit per 300 s since neko_time, plus one. The amount is units ×
				// GoldRate × (100 + 5 per i_BONUS1) / 1500 + 1, clamped to 100–500000: 5 units at
				// rate 29 gives 10, which is raised to 100.
				long cat_cnt = (((System.DateTime.Now.Ticks - Data.sd.neko_time) / System.TimeSpan.TicksPerSecond)/cat_time+1);
				long num = cat_cnt * GoldRate () * (100 + Data.sd.item [Data.i_BONUS1] * 5) / 1500 + 1;	

				if(num > 500000){
					num =  500000;	
				}

				if(num < 100){
					num = 100;
				}
				
				Data.sd.etc_int[1] += 12;
				Data.sd.neko_time = System.DateTime.Now.Ticks;
				Data.sd.gold += (uint)num;
				Data.ui.SetCoin ();
				Sound.PlaySe ("money", -1);
				StartCoroutine (Data.EffectSetRnd (EFF_MOVE.GOLD_GET, 0, pos, 0, 3, Vector3.one * 10, 360, 0, 10, 30, 0));
				Data.playercontroller.time = 0.75f;
				
				Data.ui.SetMessage (Data.txt[69] + num + Data.txt[70], -3);
		
				
			//普通の宿屋
			} else {
				Vector3 pos = new Vector3 (Data.PosX * 16, Data.PosY * -16, 0);
				// Type 2 pays GoldRate × 6, raised 5% per i_BONUS2 count. Resetting sub_time
				// restarts the 240 s wait of the bonus check.
				int num = GoldRate () * 6  * (100 + Data.sd.item [Data.i_BONUS2] * 5) / 100;
				Data.sd.sub_time = System.DateTime.Now.Ticks;
				Data.sd.gold += (uint)num;
				Data.ui.SetCoin ();
				Sound.PlaySe ("money", -1);
				StartCoroutine (Data.EffectSetRnd (EFF_MOVE.GOLD_GET, 0, pos, 0, 3, Vector3.one * 10, 360, 0, 10, 30, 0));
				Data.playercontroller.time = 0.75f;
				if (Data.sd.etc [24] != 1) {
					Data.Interstitial = 1;
				}
				
				Data.ui.SetMessage (Data.txt[71] + num + Data.txt[72], -3);
			}
			
			// The bonus is consumed before the town button state is recomputed and saved.
			Data.is_bonus = 0;
			
			if (Data.is_shop || Data.is_quest) {
				Data.ui.TownOpen ();
			} else {
				Data.ui.TownClose ();
			}
			
			Data.save ();
		} else if (Data.is_shop || Data.is_quest) {
			// Same discounted price as step 31. DirectEvent(2) runs only when gold is at least the
			// price.
			int  price = GoldRate ()*8;
			if (Data.sd.item [Data.i_INF_SHOP1] > 0) {
				int temp = Data.sd.item [Data.i_INF_SHOP1];
				if (temp > 35)
					temp = 35;
				price = price * (100-temp*2)/100;
			}

			if (price > Data.sd.gold) {
				Data.ui.SetMessage (Data.txt[74]+price+Data.txt[75], -1);
			} else {
				Data.eventroot.DirectEvent (2);
			}
		}
	}
	
	/// <summary>
	/// Returns the first unflagged 'S' row on the player's tile, or −1.
	/// </summary>
	public int GetTownEvent (int type)
	{
		//宿のイヴァントを読み込む事を優先する
		for (int i = 0; i < Data.csv_ev.Length; i++) {
			if (Data.csv_ev [i].TYPE != 'S')
				continue;
			
			if (CheckFlag (i))
				continue;
			//en No2が現在の座標なら
			if (Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// True only for an unflagged 'Q' row on the player's tile.
	/// </summary>
	public bool	GetTalkEvent(int i)
	{

		if (Data.csv_ev [i].TYPE != 'Q')
			return false;

		if (CheckFlag (i))
			return false;

		if (Data.csv_ev [i].X_CHIP == Data.PosX && Data.csv_ev [i].Y_PER == Data.PosY) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True for an unflagged 'K' row when etc[0] is nonzero or the row's own tile is visited; the
	/// player's position is not checked.
	/// </summary>
	public bool GetKanbanEvent (int i)
	{
		if (Data.csv_ev [i].TYPE != 'K')
			return false;
		
		if (CheckFlag (i))
			return false;

		if (Data.sd.etc[0] != 0 || Data.GetFlag (Data.csv_ev[i].X_CHIP + Data.csv_ev[i].Y_PER*Data.MAP_X) == 1) {
			return true;
		}
		
		return false;
	}
}
