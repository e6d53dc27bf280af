/*
 * Drives the player piece in two modes picked by Data.is_state: in STATE.INIT a swipe steps it one
 * tile on a 16-unit grid, and in battle a drag and release launches it across the screen, where it
 * bounces off the viewport edges and slows by drag. Input arrives through ClickAreaDown and
 * ClickAreaUp, which Update turns into a per-frame press phase before anything else reads it.
 * Update also runs time scaling, HP/MP refill, enemy targeting, tap skills and timers, while
 * EnemyEffect, CalcComb, HitCombo, DamageCombo and damage handle effects, combos and hits. Equip
 * and LvUp write stats into Data.sd, and CalcStatus adds the three equipped slots to them; Start
 * calls Equip(-1) so the totals exist before the first Update.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    public int chip_E = 10; // 最大運んでいるチップ数
    public int chip_S = 0;
    [System.NonSerialized]
    public GameObject myShadow = null; // 最初に生成したときのリンクを置くところ
    /// <summary>
    /// The inspector value is replaced by CalcStatus, which Start reaches through Equip(-1); it is
    /// the launch speed, doubled under PowUpType 4 or an active type 3.
    /// </summary>
    public float speed = 10f; // 初期速度
    /// <summary>
    /// Set only by CalcStatus to 1.25 * (1 + 0.3 per UP_COIN item), e.g. 2 items give 2.0.
    /// </summary>
    public float magnet = 1f;
    /// <summary>
    /// Multiplies the reflected velocity on a wall bounce; at 1 a bounce keeps full speed unless
    /// WeaponType bit 8 halves it.
    /// </summary>
    private float bound_drag = 1f; // 物に当たったときの減速
    /// <summary>
    /// Per-second decay of move_vec in battle: each frame keeps 1 - move_drag * deltaTime, e.g.
    /// 0.984 at 60 fps; Equip resets it to 1.
    /// </summary>
    private float move_drag = 1f; // 操作中の減速
    private float g_speed = 0f; // 下方向の落下速度
    /// <summary>
    /// Compared as a square: move_vec stops below 2 units/s, or below about 1.41 (sqrMagnitude 2)
    /// in the gravity variant.
    /// </summary>
    private float minspeed = 2f; // 停止判定に使う最低速度
    /// <summary>
    /// While the pointer is held in battle, each frame keeps 1 - min(20 * deltaTime, 1) of
    /// move_vec, e.g. 0.68 at 60 fps, and nothing at 20 fps or slower.
    /// </summary>
    private float stop_drag = 20f; // 停止ボタンを使った時の減速

    /// <summary>
    /// Update consumes it once Data.Bonus_BattleTime passes 0.5 s and Data.sd.etc[27] is positive,
    /// dropping presents and clearing it.
    /// </summary>
    public bool playBonus = false; // ボーナスのエフェクト用

    // ステータスなど
    public int Str = 10; 
    public int Def = 10;
    public int Int = 10;
    /// <summary>
    /// MAXHP and MAXMP, like Str, Def and Int, are recomputed by CalcStatus from Data.sd values
    /// plus all three equipped slots; LvUp refreshes only these two. CalcStatus also cuts the
    /// current hp and mp down to them.
    /// </summary>
    public int MAXHP; // 体力最大数値	
    public int MAXMP; // m力最大数値		
    /// <summary>
    /// Added to every equip_pos passed to Data.SetParts and to the rank EnemyEffect uses; Start
    /// sets it to 0.
    /// </summary>
    public int PowUpRnak;
    public int PowUpItem;
    /// <summary>
    /// Seconds left on the power-up in PowUpType; Update counts it down, and when a type 4 runs out
    /// move_vec drops to 30%.
    /// </summary>
    public float PowUpTime;
    /// <summary>
    /// Values used here: 1 blocks damage, 2 sets item_HitUp to 10, 3 doubles launch speed, 4 does
    /// all of these and also suspends move drag. Update sets it to 0 on the first frame that begins
    /// with PowUpTime already at or below 0.
    /// </summary>
    public int PowUpType;

    // タイマー
    public float time = 0;
    /// <summary>
    /// Throttle for the aim arrow effect: re-armed to 0.03 s per emission, counted down while
    /// aiming, and zeroed when the piece stops without a held press.
    /// </summary>
    public float teme_time = 0;    
    /// <summary>
    /// Blocks tap skills while positive; skills set it to between 0.4 and 5 s.
    /// </summary>
    public float skill_time = 0; // スキル（すり抜け等）使用時間
    /// <summary>
    /// Gates both paying for a skill and the id2 follow-up effect; set from Data.SkillInter() when
    /// that effect fires.
    /// </summary>
    public float skill_time2 = 0; // スキル（x回復等）使用時間
    public float damage_time = 0; // ダメージ時間
    /// <summary>
    /// Set to 1.5 s (plus 0.1 per REA_TIME item) by damage; while positive further damage is
    /// ignored.
    /// </summary>
    public float muteki_time = 0; // 無敵時間
    /// <summary>
    /// Accumulates scaled frame time in every state; each time it passes 10 s it resets and
    /// Data.sd.etc_int[1] is incremented.
    /// </summary>
    public float battle_time = 0;
    /// <summary>
    /// Seconds left of the slow-down that damage starts; Update sets Time.timeScale to 1 minus the
    /// remainder until it runs out.
    /// </summary>
    public float TimeScale_time = 0;

    // コンボフラグ
    public float fComboTime = 0f;
    /// <summary>
    /// Hits in the current combo; HitCombo raises it, ResetCombo clears it, and item_HitUp grows
    /// with it from 3 hits.
    /// </summary>
    public int nComboNum = 0;
    /// <summary>
    /// 1 lets the next HitCombo count; set on launch, wall bounce and skill use and cleared by that
    /// HitCombo, so each action adds at most one hit.
    /// </summary>
    public int doComboOk = 0;

    /// <summary>
    /// Cooldown written into time after a launch; Equip resets it to 0.35 s.
    /// </summary>
    private float waittime = 0.35f;

    /// <summary>
    /// Reset to 0 on each launch, bounce and charge skill; this class never increments it.
    /// </summary>
    public int BleakNum = 10; // ブロック破壊数
    /// <summary>
    /// 1 or -1: Update sets -1 on touching a side, multiplies the velocity component by it to
    /// reflect, then restores 1 in the same frame.
    /// </summary>
    public int isHitX = 1; // 壁反射フラグ（x）
    public int isHitY = 1; // 壁反射フラグ（y）

    /// <summary>
    /// Copied into Data.hitsize each battle frame while attacking; Equip sets it from the slot-1
    /// item as 0.65 + GOLD * 0.015.
    /// </summary>
    public float hit_size = 1f; // ブロック破壊半径

    /// <summary>
    /// Kept in screen pixels from Input.mousePosition, not world units; drag vectors and the
    /// 40-pixel tap threshold are measured against it.
    /// </summary>
    public Vector3 mouse_down_pos = Vector3.zero; // 最初にクリックを行った位置
    public Vector3 old_pos = Vector3.zero;
    public Vector3 pos = Vector3.zero; // 世界マップ内での現在の自分の位置
    /// <summary>
    /// Velocity from player input in world units per second, clamped to 50 and decayed by
    /// move_drag.
    /// </summary>
    public Vector3 move_vec = Vector3.zero; // 動く方向+移動量
    /// <summary>
    /// Velocity applied on top of move_vec and decayed at 5 per second; the gravity variant writes
    /// g_speed into its y.
    /// </summary>
    public Vector3 force_vec = Vector3.zero; // 弾かれる方向+移動量
    /// <summary>
    /// Scratch vector: holds distances during the nearest-enemy search, then the chosen target
    /// point.
    /// </summary>
    public Vector3 len = Vector3.zero; // 移動方法計算用ベクトル

    private SpriteRenderer BodyRoot;

    /// <summary>
    /// True from launch or bounce until move_vec falls under the stop threshold; it widens
    /// Data.hitsize from 0.15 to hit_size.
    /// </summary>
    public bool isAttack = false; // ダメージを相手に与える

    /// <summary>
    /// Press phase: ClickAreaDown writes 1, Update advances 1 to 2, ClickAreaUp writes 3, Update
    /// advances 3 to 0, so Update sees 1 on the press frame, 2 while held and 3 on the release
    /// frame.
    /// </summary>
    public byte isClickArea = 0;
    /// <summary>
    /// Bit flags from the slot-1 item's ETC: 4 halves move drag, 8 halves bounce speed, 16 removes
    /// move drag.
    /// </summary>
    public byte WeaponType = 0;

    // Use this for initialization
    void Start() {

        // まず、タイマー初期化
        teme_time = 0f;

        // キャラクター内のsprite rendererを先に取得    
        BodyRoot = gameObject.transform.FindChild("body").GetComponent<SpriteRenderer>();

        // 影用スプライトを生成
        myShadow = GameObject.Instantiate(Data.ShadowPrefab) as GameObject;
        // The body sprite is copied once; later sprite changes on the body do not reach the
        // shadow.
        myShadow.GetComponent<SpriteRenderer>().sprite = BodyRoot.sprite;

        // GetComponent<TrailRenderer> must find a component on this object or these lines throw.
        GetComponent<TrailRenderer>().sortingLayerName = "Stage";
        GetComponent<TrailRenderer>().sortingOrder = 2;

        PowUpRnak =0;

        PowUpItem = -1;


        // -1 re-applies every stored slot without changing equipment and runs CalcStatus, so
        // MAXHP, MAXMP and speed are set before Update's refill and launch code read them.
        Equip(-1);
    }
	


    /// <summary>
    /// The handlers only store a phase for Update to read and advance; if both arrive before one
    /// Update, only the release value 3 is seen.
    /// </summary>
    public void ClickAreaDown() {
        isClickArea = 1;
    }
    public void ClickAreaUp() {
        isClickArea = 3;
    }

    // Update is called once per frame
    void Update() {
        // Snapshot the phase before advancing it so every check in this frame sees the same value.
        byte sw_mouse = isClickArea;
        if (isClickArea == 1) isClickArea = 2;
        if (isClickArea == 3) isClickArea = 0;


        // The shadow sits at (+0.1, -0.2) from the body with z flattened to 0, at half scale,
        // tilted 45 degrees on x and turned with the player's z.
        myShadow.transform.position = BodyRoot.gameObject.transform.position + new Vector3(0.1f, -0.2f, -BodyRoot.gameObject.transform.position.z);
        myShadow.transform.localScale = BodyRoot.gameObject.transform.localScale * 0.5f;
        myShadow.transform.eulerAngles = new Vector3(45f, 0f, transform.eulerAngles.z);

        // Time scale priority: damage recovery first, then the battle speed-up, else 1; flag 8394
        // overrides all three, and the Ctrl and Shift keys below override again.
        if (TimeScale_time > 0) {
            TimeScale_time -= Time.deltaTime;
            // After damage sets TimeScale_time to 0.7, the following frames run at 1 minus the
            // remainder, rising from about 0.3 to 1 over 0.7 s.
            if (TimeScale_time <= 0) Time.timeScale = 1f;
            else                     Time.timeScale = 1f - TimeScale_time;
        } else 

        if ((Data.sd.etc[1] != 0 || Data.eventroot.Enemy_Rank != 0) && Data.is_state == STATE.BATTLE) {
            // Example: mugen_town_no 7 (7 % 5 == 2) and battle_num 10 give 1.4 + 0.2 = 1.6; the
            // result is capped at 3.
            if (Data.eventroot.mugen_town_no%5 == 2) Time.timeScale = 1.4f;
            else                                     Time.timeScale = 1f;
            Time.timeScale += Data.eventroot.battle_num * 0.02f;
            if (Time.timeScale > 3f)  Time.timeScale = 3f;
        } else {
            Time.timeScale = 1f;
        }
        if (Data.GetFlag(8394) == 1) {
            // E.g. Data.sd.etc[22] of 2 gives 1.5.
            Time.timeScale = 1f + Data.sd.etc[22] * 0.25f;
        }

        if (Data.is_state == STATE.INIT) {

            // 時間が一定数たったら体力自動回復
            long nowsec = System.DateTime.Now.Ticks;
            // Seconds per refill point: 900 / (TIME_HP items + 3), e.g. 300 s with none and 180 s
            // with two; the divisor cannot be 0 while the count is non-negative.
            int logsec = 900 / ((Data.sd.item[Data.i_TIME_HP]) + 3);
            // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since
            // Data.sd.time; it uses the wall clock, so timeScale has no effect.
            if ((nowsec - Data.sd.time) / (10 * 1000 * 1000) > logsec) {

                // Points granted are elapsed seconds / logsec, e.g. 650 s at 300 s per point gives
                // 2; HP refills only when Data.sd.etc[1] is 0, MP always. The stamp then moves to
                // now, dropping the remainder.
                if (Data.sd.hp < MAXHP && Data.sd.etc[1] == 0) Data.AddHp((int)((nowsec - Data.sd.time) / (10 * 1000 * 1000) / logsec));
                if (Data.sd.mp < MAXMP) Data.AddMp((int)((nowsec - Data.sd.time) / (10 * 1000 * 1000) / logsec));
                Data.sd.time = nowsec;
            }

            // お風呂招き猫イベント。
            if (Data.sd.event_num != 26 && Data.sd.event_num != 27) {
                // お風呂を経験していないが、歩数は経験済み
                if (Data.sd.move_num >= 30) { // 30歩
                    // Sets is_bonus to 1 after 30 recorded steps and more than an hour since
                    // Data.sd.neko_time, only while is_bonus is 0 and the flag and event_num
                    // conditions hold.
                    if (Data.GetFlag(8343) != 1 || Data.GetFlag(8342) == 1) {
                        if (Data.is_bonus == 0) {
                            if ((System.DateTime.Now.Ticks - Data.sd.neko_time) / (10 * 1000 * 1000) > 3600) { // 1時間
                                Data.is_bonus = 1;
                            }
                        }
                    }
                }
            }
        }
        // 戦闘した時間が一定数たったら敵づよくなる
        battle_time += Time.deltaTime;
        if (battle_time > 10f) {
            battle_time = 0;
            Data.sd.etc_int[1]++;
        }
        // 前回の位置を記録
        pos = transform.position;
        old_pos = pos;

        //現在位置を取得
        Vector3 mainCam = Camera.main.transform.position;
        // Cell index from world position with 16-unit cells centred on multiples of 16, e.g. x =
        // 23 gives (23 + 8) / 16 = 1; the int cast truncates toward zero.
        Data.camPosX = (int)((mainCam.x + 8.0f) / 16.0f);
        Data.camPosY = (int)((mainCam.y - 8.0f) / 16.0f);

        // Shared cooldown: map steps set 0.25 s, launches set waittime, event advances set 1 or 2
        // s; input handling below waits until it reaches 0.
        if (time > 0) time -= Time.deltaTime;
        CalcComb();



        // Delete recolours every live enemy and calls RandamBreak with 50 plus its BleakNumMax.
        if (Input.GetKeyDown(KeyCode.Delete)) {
            for (int ix = 0; ix < Data.nEnemyCountMAX; ix++) {
                if (Data.Enemy[ix] != null) {
                    Data.Enemy[ix].mySpriteRenderer.material.color = new Color(10f, 10f, 10f, 0.75f);
                    Data.Enemy[ix].RandamBreak(50 + Data.Enemy[ix].BleakNumMax);
                }
            }
        }

        // While Ctrl is held the game runs at 10x, and in STATE.EVENT_1 events advance every 2 s
        // without a click; the early return skips all movement.
        if (Input.GetKey(KeyCode.LeftControl)) { // 動作確認用
            Time.timeScale = 10f;
            if (Data.is_state == STATE.EVENT_1) {
                damage_time = 0.0f;
                if (Data.eventroot.step != 24) {
                    if (Data.eventroot.next_ok && time <= 0)
                    {
                        Data.eventroot.NextEvent();
                        time = 2.0f;
                        Sound.PlaySe("yes");
                    }
                }
                return;
            }
        } else
        if (Input.GetKey(KeyCode.LeftShift)) {
            // Shift slows to 0.2x and calls Data.LoadEff_CSV on every frame it is held; Tab calls
            // it once per press.
            Time.timeScale = 0.2f;

            Data.LoadEff_CSV();

        }

        if (Input.GetKeyDown(KeyCode.Tab)) {
            Data.LoadEff_CSV();
        }

        // 何かおしたら、その位置
        if (sw_mouse == 1) {
            // マウスボタンを押した場合は、誘導エフェクトを最初の位置に出します
            Vector3 tapPos = Input.mousePosition;
            // ScreenToWorldPoint needs a depth, so the tap effect is placed 10 units in front of
            // the camera.
            tapPos.z = 10f;
            tapPos = Camera.main.ScreenToWorldPoint(tapPos);
            // The raw screen position is kept; all later drag math works in pixels.
            mouse_down_pos = Input.mousePosition;
            Data.PlayEffectRnd(EFF_MOVE.TAP, 0, tapPos, 0f, 1f,  Vector3.zero, 360f, 0.0f);
        }
        // In events, damage_time is cut off and clicks advance the script when
        // Data.eventroot.next_ok is set, except at step 24; the 1 s cooldown stops one click from
        // skipping several steps.
        if (Data.is_state == STATE.EVENT_1) {
            damage_time = 0.0f;

            if (Data.eventroot.step != 24) {
                if (Data.eventroot.next_ok && Input.GetMouseButtonDown(0) && time <= 0)
                {
                    Data.eventroot.NextEvent();
                    time = 1.0f;
                    Sound.PlaySe("yes");
                }
            }
            return;
        }


        // Relies on enum order: every state at or after STATE.MENU_1 skips movement.
        if (Data.is_state >= STATE.MENU_1) return;
        if (Data.GetFlag(8393) == 1) return;
        // 操作
        if (Data.is_state == STATE.INIT) {
            // Map mode keeps no velocity; steps are tweened instead.
            move_vec = Vector3.zero; // いったん戻して

            // Tile coordinates from world position, with y negated because rows grow downward,
            // e.g. y = -20 gives -(int)(-1.75) = 1, matching MoveTo's y of -movey * 16.
            Data.PosX = (int)((pos.x + 8) / 16);
            Data.PosY = -(int)((pos.y - 8) / 16);
            // Moves Data.sol.intensity toward 0 at 2 per second from either sign; battle start and
            // the no-damage path repeat this.
            if (Data.sol.intensity > 0) {
                Data.sol.intensity -= Time.deltaTime * 2.0f;
                if (Data.sol.intensity < 0) Data.sol.intensity = 0;
            } 
            if (Data.sol.intensity < 0) {
                Data.sol.intensity += Time.deltaTime * 2.0f;
                if (Data.sol.intensity > 0) Data.sol.intensity = 0;
            }

            // Shows message 121 once, the first time map mode runs with nGideNum at 0.
            if (Data.nGideNum == 0) {
                Data.ui.SetMessage(Data.txt[121],-3);
                Data.nGideNum++;
            }

            if (time > 0) {
                Data.MoveTime += Time.deltaTime * 20;
            }

            // Steps fire on hold frames, not on release: once the swipe passes the threshold a
            // step starts, and because mouse_down_pos stays put, holding keeps stepping the same
            // way every 0.25 s.
            if (time <= 0 && sw_mouse == 2) {

                Vector3 mp = Input.mousePosition;
                int dx = (int)mp.x - (int)mouse_down_pos.x;
                int dy = (int)mp.y - (int)mouse_down_pos.y;

                // Data.sd.etc[17] equal to 1 reverses swipe direction; Data.sd.etc[16] does the
                // same for battle drags.
                if (Data.sd.etc[17] == 1) {
                    dx = -dx;
                    dy = -dy;
                }

                // Swipes whose axes differ by 10 pixels or less do nothing, so near-diagonals and
                // ties never step and at most one axis branch runs.
                if (Mathf.Abs(Mathf.Abs(dx)-Mathf.Abs(dy)) > 10) {
                    byte moveDir = 0;
                    int movex=0;
                    int movey=0;




                    // Each direction sets the cooldown and facing even if the step is refused, so
                    // a refused step shakes again every 0.25 s while held.
                    if (Mathf.Abs(dx) > Mathf.Abs(dy)) {
                        // xの方が大きいならば、x移動
                        if (dx > 0) {
                            // 右
                            time = 0.25f;
                            // player_rot and the tween use 0 for up, 90 left, 180 down and 270
                            // right, matching a sprite that faces +y at rotation 0.
                            Data.sd.player_rot = 270f;
                            iTween.RotateTo(
                                gameObject,
                                iTween.Hash("z", 270, "time", 0.5f)
                            );
                            // 右なので、
                            if ((Data.mapdata.layer.Get(Data.PosX + 1, Data.PosY) - 1) % 32 < 18) {
                                moveDir = 1;
                                movex = Data.PosX + 1; movey = Data.PosY;
                            } else {
                                iTween.ShakePosition(gameObject, iTween.Hash("x", 3, "time", 0.4f));
                            }
                        }
                        if (dx < 0) {
                            // 左
                            time = 0.25f;
                            Data.sd.player_rot = 90f;
                            iTween.RotateTo(
                                gameObject,
                                iTween.Hash("z", 90, "time", 0.5f)
                            );
                            // The neighbouring Data.mapdata.layer value passes when (value - 1) %
                            // 32 is below 18, e.g. 19 gives 18 and is refused with a shake; in C#
                            // a value of 0 or less gives a negative remainder and passes.
                            if ((Data.mapdata.layer.Get(Data.PosX - 1, Data.PosY) - 1) % 32 < 18) {
                                moveDir = 2;
                                movex = Data.PosX - 1; movey = Data.PosY;
                            } else {
                                iTween.ShakePosition(gameObject, iTween.Hash("x", 3, "time", 0.4f));
                            }
                        }
                    }
                    if (Mathf.Abs(dx) < Mathf.Abs(dy)) {
                        // yの方が大きいならば、y移動
                        if (dy > 0) {
                            time = 0.25f;
                            Data.sd.player_rot = 0f;
                            iTween.RotateTo(
                                gameObject,
                                iTween.Hash("z", 0, "time", 0.5f)
                            );

                            // 上
                            if ((Data.mapdata.layer.Get(Data.PosX, Data.PosY - 1) - 1) % 32 < 18) {
                                moveDir = 3;
                                movex = Data.PosX; movey = Data.PosY - 1;
                            } else {
                                iTween.ShakePosition(gameObject, iTween.Hash("y", 3, "time", 0.4f));
                            }
                        }
                        if (dy < 0) {
                            time = 0.25f;
                            Data.sd.player_rot = 180f;
                            iTween.RotateTo(
                                gameObject,
                                iTween.Hash("z", 180, "time", 0.5f)
                            );

                            // 下
                            if ((Data.mapdata.layer.Get(Data.PosX, Data.PosY + 1) - 1) % 32 < 18) {
                                moveDir = 4;
                                movex = Data.PosX; movey = Data.PosY + 1;
                            } else {
                                iTween.ShakePosition(gameObject, iTween.Hash("y", 3, "time", 0.4f));
                            }
                        }
                    }
                    if (moveDir != 0) {
                        Data.ui.SetMessage(null, -1000);
                    }

                    // Any accepted direction plays the step sound, resets the camera offset and
                    // closes panels; is_bonus values 2 and 3 are cleared before the move is
                    // checked.
                    if (moveDir != 0) {

                        Data.DEF_CAM_Y = -5.0f;
                        Sound.PlaySe("attack");
                        Data.ui.SetLR(false);
                        Data.ui.CloseEtcMove();

                        // Flags below are indexed by movex + movey * MAP_X, shifted by MAP_SIZE
                        // when Data.sd.etc[1] is non-zero so the two maps keep separate marks; a 0
                        // flag sends the step through the event checks, a set flag moves directly.
                        if (Data.is_bonus == 2 || Data.is_bonus == 3) Data.is_bonus = 0;

                        // 移動可能なら移動してチェック
                        if ((Data.sd.etc[1] == 0 && Data.GetFlag(movex + movey * Data.MAP_X) == 0) ||
                            (Data.sd.etc[1] != 0 && Data.GetFlag(Data.MAP_SIZE + movex + movey * Data.MAP_X) == 0)) {

                            // Eventのイベント歩行不可チェック
                            if (Data.eventroot.CheckEvent_WalkOk(movex, movey) == false && Data.sd.hp < Data.sd.maxhp * 0.15f && Data.sd.etc[1] == 0) { // だめーじでてるときは
                                // An unmarked tile whose CheckEvent_WalkOk is false is refused
                                // while HP is under 15% of maxhp on the etc[1] == 0 map, e.g. 14
                                // of 100; the shake axis follows the move axis.
                                moveDir = 0;
                                Data.ui.SetMessage(Data.txt[122], -1);
                                if (movex == Data.PosX) iTween.ShakePosition(gameObject, iTween.Hash("y", 3, "time", 0.4f));
                                if (movey == Data.PosY) iTween.ShakePosition(gameObject, iTween.Hash("x", 3, "time", 0.4f));

                                // 画面を動けないとき歩数が30歩を超えていて、広告再生回数以下なら猫のボーナスクエスト
                                if (Data.sd.move_num >= 30) { // 30歩
                                    // Needs 30 recorded steps, is_bonus not already 1,
                                    // Data.Interstitial not -1, and more than 1800 s since
                                    // Data.sd.inn_time; it then sets is_bonus to 3 and calls
                                    // CheckTown.
                                    if (Data.is_bonus != 1 && Data.Interstitial != -1) {
                                        if ((System.DateTime.Now.Ticks - Data.sd.inn_time) / (10 * 1000 * 1000) > 1800) { // 30分
                                            Data.is_bonus = 3;
                                            Data.eventroot.CheckTown();
                                        }
                                    }
                                }
                            } else {
                                // The new tile is committed before CheckEvent so it sees the
                                // destination; the old tile is kept for rollback.
                                Data.update++;

                                Data.PosX_old = Data.PosX;
                                Data.PosY_old = Data.PosY;
                                Data.PosX = movex;
                                Data.PosY = movey;

                                // ●マップ移動判定
                                if (Data.eventroot.CheckEvent() == true) {
                                    // 移動確認イベントがあるならば 

                                    // ●移動状態の保存
                                    if (Data.sd.etc[1] != 0) { // 今は裏Mapをやっている？
                                        Data.SetFlag(movex + movey * Data.MAP_X + Data.MAP_SIZE); // ありなら、イベント移動検査に引っかかった。  
                                    } else {
                                        // move_num grows once per newly marked tile on this map;
                                        // the other map marks tiles without counting.
                                        if (Data.GetFlag(movex + movey * Data.MAP_X) == 0) {
                                            Data.sd.move_num++; // 歩数記録
                                            Data.SetFlag(movex + movey * Data.MAP_X); // ありなら、イベント移動検査に引っかかった。  
                                        }

                                    }
                                } else if (Data.is_state == STATE.INIT) {
                                    // 移動でき無い処理 : 移動イベントないなら移動できない処理をする
                                    Data.PosX = Data.PosX_old;
                                    Data.PosY = Data.PosY_old;
                                    // After rollback, movex equals PosX only for vertical moves,
                                    // so the shake axis follows the move, and moveDir 0 skips the
                                    // tween. If CheckEvent left a state other than INIT, no
                                    // rollback happens.
                                    if (movex == Data.PosX) iTween.ShakePosition(gameObject, iTween.Hash("y", 3, "time", 0.4f));
                                    if (movey == Data.PosY) iTween.ShakePosition(gameObject, iTween.Hash("x", 3, "time", 0.4f));
                                    moveDir = 0;
                                }
                            }
                        } else {
                            // A marked tile is entered without event checks; only the listed
                            // layer2 values call CheckEvent, and movex/movey are re-read
                            // afterwards so any position CheckEvent sets is where the tween goes.
                            Data.PosX = movex;
                            Data.PosY = movey;

                            if (Data.mapdata.layer2.Get(Data.PosX, Data.PosY) == 389 ||
                                Data.mapdata.layer2.Get(Data.PosX, Data.PosY) == 388 ||
                                Data.mapdata.layer2.Get(Data.PosX, Data.PosY) == 390 ||
                                Data.mapdata.layer2.Get(Data.PosX, Data.PosY) == 322 ||
                                Data.mapdata.layer2.Get(Data.PosX, Data.PosY) == 353 ||
                                Data.mapdata.layer2.Get(Data.PosX, Data.PosY) == 354) {
                                Data.eventroot.CheckEvent();

                                //ポジションの修正
                                movex = Data.PosX;
                                movey = Data.PosY;
                            }

                        }
                        if (moveDir != 0) {
                            // 移動実行               
                            if (Data.is_state == STATE.INIT || Data.is_state == STATE.EVENT_1) {
                                Data.PosX = movex;
                                Data.PosY = movey;
                                iTween.MoveTo(
                                    gameObject,
                                    iTween.Hash("z", 0,"x", movex*16f, "y", -movey*16f, "time", 0.25f, "easetype", iTween.EaseType.easeInOutQuad)
                             );
                                // Saves after each tweened step in INIT unless
                                // Data.eventroot.is_story is 1.
                                if (Data.eventroot.is_story != 1 && Data.is_state == STATE.INIT) {
                                    Data.save();
                                }
                            }
                        }
                        // CheckTown runs for every accepted direction, moved or not, unless a
                        // battle has started.
                        if (Data.is_state != STATE.BATTLE && Data.is_state != STATE.BATTLE_START) {
                            Data.eventroot.CheckTown();
                        }
                    }
                }
            }

            return; // 以下は戦闘状態のみ
        }
        // The battle intro only eases Data.sol.intensity; no physics or input run until the state
        // changes.
        if (Data.is_state == STATE.BATTLE_START) {

            if (Data.sol.intensity > 0) {
                Data.sol.intensity -= Time.deltaTime * 2.0f;
                if (Data.sol.intensity < 0) Data.sol.intensity = 0;
            }
            if (Data.sol.intensity < 0) {
                Data.sol.intensity += Time.deltaTime * 2.0f;
                if (Data.sol.intensity > 0) Data.sol.intensity = 0;
            }
            return; // 最初の一秒はボスVWall表示
        }
        // 戦闘状態

        // ●戦闘ボーナス状態
        Data.Bonus_BattleTime += Time.deltaTime;
        // The present drop needs 0.5 s of battle, playBonus, and a positive Data.sd.etc[27], which
        // it decrements.
        if (Data.Bonus_BattleTime > 0.5f && playBonus == true && Data.sd.etc[27] > 0) {
            playBonus = false;
            Data.sd.etc[27]--;

            // プレゼントを降らせよう
            var way_base = Random.Range(0, 3);
            // Eight presents on edges chosen by (i + way_base) % 4: 0 left, 1 right, 2 top, 3
            // bottom; way_base starts at 0 to 2 and is redrawn as 0 or 1 after each, e.g. 1 then 0
            // puts the first two on the right. The first is a power bonus, the next three skill,
            // the rest speed at 1.2 scale.
            for (int i = 0; i < 8; i++) {
                Vector3 targetPos = Vector3.zero;
                if ((i + way_base) % 4 == 0) {
                    targetPos = new Vector3(Data.STAGE_LEFT, Random.Range(Data.STAGE_UP, Data.STAGE_DOWN), 0);
                }
                if ((i + way_base) % 4 == 1) {
                    targetPos = new Vector3(Data.STAGE_RIGHT, Random.Range(Data.STAGE_UP, Data.STAGE_DOWN), 0);
                }
                if ((i + way_base) % 4 == 2) {
                    targetPos = new Vector3(Random.Range(Data.STAGE_LEFT, Data.STAGE_RIGHT), Data.STAGE_UP, 0);
                }
                if ((i + way_base) % 4 == 3) {
                    targetPos = new Vector3(Random.Range(Data.STAGE_LEFT, Data.STAGE_RIGHT), Data.STAGE_DOWN, 0);
                }

                Vector3 camToTarget = targetPos - Camera.main.gameObject.transform.position;
                // The effect angle is the direction from the camera to the edge point, in degrees.
                float mold = Mathf.Atan2(camToTarget.y, camToTarget.x) * Mathf.Rad2Deg;
                way_base = Random.Range(0, 2);

                if (i == 0) {
                    Data.PlayEffectDot(EFF_MOVE.BORNUS_POWER, 0, targetPos, mold, 1f);
                } else if (i <= 3) {
                    Data.PlayEffectDot(EFF_MOVE.BORNUS_SKILL, 0, targetPos, mold, 1f);
                } else {
                    Data.PlayEffectDot(EFF_MOVE.BORNUS_SPEED, 0, targetPos, mold, 1.2f);
                }
                Data.PlayEffectDot(EFF_MOVE.CAT_BORNUS2, 0, targetPos, mold, 1f);

            }
            Sound.PlaySe("cat2");
        }



        // item_HitUp is rebuilt each frame: 10 under power-up 2 or 4, else the HP_STR item count
        // when HP is at or under 30% of maxhp, else 0.
        if (PowUpTime > 0 && (PowUpType == 4 || PowUpType == 2)) {
            Data.item_HitUp = 10;
        } else {
            if (Data.sd.item[Data.i_HP_STR] > 0) {
                Data.item_HitUp = 0;
                if (Data.sd.item[Data.i_HP_STR] > 0 && Data.sd.maxhp * 0.3 >= Data.sd.hp) {
                    Data.item_HitUp = Data.sd.item[Data.i_HP_STR];
                }
            } else {
                Data.item_HitUp = 0;
            }
        }
        
        // Combo bonus from 3 hits with HIT_POW items, in integer math: 7 hits and 2 items add 7/3
        // + 7*2*20/100 = 2 + 2 = 4.
        if (nComboNum >= 3 && Data.sd.item[Data.i_HIT_POW] > 0) {
            Data.item_HitUp += (nComboNum/3) + (nComboNum * Data.sd.item[Data.i_HIT_POW] * 20 / 100);
        }
        // Power-up 4 with BST_POW items adds 1 + items/2, e.g. 3 items add 2.
        if (PowUpTime > 0 && PowUpType == 4 && Data.sd.item[Data.i_BST_POW] > 0) {
            Data.item_HitUp += (1 + Data.sd.item[Data.i_BST_POW] / 2);
        }
        // カメラ（中心）から枠までのベクトルを計算
        Vector2 min = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, 0.13f, -Camera.main.transform.position.z));
        Vector2 max = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0.82f, -Camera.main.transform.position.z));
        Data.STAGE_UP = max.y;
        Data.STAGE_DOWN = min.y;
        Data.STAGE_RIGHT = max.x;
        Data.STAGE_LEFT = min.x;

        // 跳ね返り移動処理
        if (isHitY == -1) {
            // isHitY is restored to 1 before Update ends, so -1 here comes only from a write made
            // outside this method between frames; the fall speed is then reversed at 90%.
            g_speed = -g_speed * 0.9f;
        }

        // 画面外に到達したら方向転換
        if (pos.y > Data.STAGE_UP) {
            isHitY = -1;
            pos.y = Data.STAGE_UP;
            g_speed = 0;
        }
        if (pos.y < Data.STAGE_DOWN) {
            isHitY = -1;
            pos.y = Data.STAGE_DOWN;
            g_speed = -g_speed * 0.4f;
        }

        if (pos.x > Data.STAGE_RIGHT) {
            isHitX = -1;
            pos.x = Data.STAGE_RIGHT;
        }
        if (pos.x < Data.STAGE_LEFT) {
            isHitX = -1;
            pos.x = Data.STAGE_LEFT;
        }

        // A touch on either axis starts an attack and allows one combo hit; velocity is reflected
        // only while move_vec is moving and stronger than force_vec, so a push-dominated touch
        // only clamps.
        if (isHitX == -1 || isHitY == -1) {
            BleakNum = 0;
            isAttack = true;
            doComboOk = 1;

            if (move_vec.sqrMagnitude > 0 && move_vec.sqrMagnitude > force_vec.sqrMagnitude) {
                //次のフレームでは、方向が逆になる
                Vector2 bounced = move_vec;
                bounced.x *= isHitX;
                bounced.y *= isHitY;
                //次のフレームでは、方向が逆になる

                if (!(PowUpTime > 0 && PowUpType == 4) &&  (Data.playercontroller.WeaponType & (8)) == 8) {
                    move_vec = bounced * bound_drag * 0.5f;
                } else {
                    move_vec = bounced * bound_drag; //跳ね返り
                }
                Data.PlayEffectDot(EFF_MOVE.HIT_WALL, 0, pos, 0f, 0.3f);
                Sound.PlaySe("bound");
            }

            isHitX = 1;
            isHitY = 1;
        }




        // The gravity variant (mugen_town_no % 5 == 3 while etc[1] or Enemy_Rank is non-zero)
        // pulls g_speed down 5 per second into force_vec.y and halves the squared stop threshold;
        // elsewhere move_vec under 2 units/s stops and the attack ends.
        if (Data.sd.etc[1] != 0 || Data.eventroot.Enemy_Rank != 0) { // 今は裏Mapをやっている？
            if (Data.eventroot.mugen_town_no % 5 == 3) {
                g_speed -= Time.deltaTime * 5f;
                force_vec.y = g_speed;
                // 停止判定
                if (move_vec.sqrMagnitude < minspeed * minspeed * 0.5f) {
                    move_vec = Vector3.zero;
                    isAttack = false;
                        if (sw_mouse <= 1) teme_time = 0;
                }
            } else {
                // 停止判定
                if (move_vec.sqrMagnitude < minspeed * minspeed) {
                    move_vec = Vector3.zero;
                    isAttack = false;
                        if (sw_mouse <= 1) teme_time = 0;
                }
            }
        } else {
            if (move_vec.sqrMagnitude < minspeed * minspeed) {
                move_vec = Vector3.zero;
                isAttack = false;
                if (sw_mouse <= 1) teme_time = 0;
            }
        }
        // Caps speed at 50 units/s; sqrMagnitude 2500 is 50 squared.
        if (move_vec.sqrMagnitude > 2500) {
            move_vec = Vector3.ClampMagnitude(move_vec, 50);
        }
        pos += move_vec * Time.deltaTime;

        // Move drag is skipped with WeaponType bit 16, in the mugen_town_no % 5 == 1 variant and
        // under power-up 4; bit 4 halves it. Drag runs after this frame's move, so a launch moves
        // at full speed for its first frame.
        if ((Data.playercontroller.WeaponType & (16)) == 16) {

        } else
        if ((Data.sd.etc[1] != 0 || Data.eventroot.Enemy_Rank != 0) && Data.eventroot.mugen_town_no % 5 == 1) {

        } else
        if (!(PowUpTime > 0 && PowUpType == 4)) {
            if ((Data.playercontroller.WeaponType & (4)) == 4) {
                move_vec = move_vec * (1f-move_drag * Time.deltaTime * 0.5f); // とまる動き	
            } else {
                move_vec = move_vec * (1f-move_drag * Time.deltaTime); // とまる動き	
            }
        }
        pos += force_vec * Time.deltaTime;
        // Pushes fade at 5 per second, to about 92% per frame at 60 fps.
        force_vec = force_vec * (1f-5.0f * Time.deltaTime); // とまる動き	

        Data.hitsize = hit_size;
        // Outside an attack the hit radius is 0.15; power-up 4 with BST_LEN items sets hit_size
        // plus 0.01 per item even when not attacking.
        if (!isAttack) Data.hitsize = 0.15f;
        if (PowUpTime > 0 && PowUpType == 4 && Data.sd.item[Data.i_BST_LEN] > 0) {
            Data.hitsize = hit_size + Data.sd.item[Data.i_BST_LEN] * 0.01f;
        }


        if (skill_time > 0) skill_time -= Time.deltaTime;
        if (skill_time2 > 0) skill_time2 -= Time.deltaTime;

        // スキルを使わない（点を放つ）状態
        if (time <= 0) {
            Vector3 drag = Input.mousePosition - mouse_down_pos;
            if (Data.sd.etc[16] == 1) drag = -drag;

            float dragLength = Vector3.Magnitude(drag);

            // 一番近い敵を探す
            float nearestSqrDist = 999;
            // 999 is a sentinel and a range limit: only enemies with block_num above 0 and closer
            // than sqrt(999), about 31.6 units, are candidates; ties keep the lower index.
            int nearest = 0;

            for (int i = 0; i < Data.nEnemyCountMAX; i++) {
                if (Data.Enemy[i] != null) {
                    if (Data.Enemy[i].block_num > 0) {
                        len = transform.position - Data.Enemy[i].gameObject.transform.position; //距離
                        float sqrDist = len.sqrMagnitude;
                        if (sqrDist < nearestSqrDist) {
                            nearestSqrDist = sqrDist;
                            nearest = i;
                        }
                    }
                }
            }
            float mold;
            // With a target, len becomes the point TargetBreak returns and mold the angle from
            // that point to the player; otherwise the target is the player's own position.
            if (nearestSqrDist != 999) {
                len = Data.Enemy[nearest].TargetBreak();
                len.z = pos.z;
                Data.PlayerTarget = len;
                mold = Mathf.Atan2(pos.y - len.y, pos.x - len.x) * Mathf.Rad2Deg;
            } else {
                Data.PlayerTarget = len = pos;
                mold = transform.localRotation.z;
            } 

            // プレイヤーの体を回転させる
            if (teme_time > 0) {
                teme_time -= Time.deltaTime;
            } 
            // While held, power-ups other than 4 brake hard, g_speed resets, and drags over 40
            // pixels turn the body toward the drag.
            if (sw_mouse == 2 ) {

                // クリックしている間は減速
                if (PowUpType != 4) {
                    float ts = stop_drag * Time.deltaTime;
                    if (ts > 1) ts = 1;
                    move_vec = move_vec * (1f - ts); // すぐとまる動き	
                }

                if (dragLength > 40) {
                    // Minus 90 because a z rotation of 0 faces +y; LerpAngle covers 10 * deltaTime
                    // of the gap each frame and takes the short way across 0/360.
                    float z = Mathf.Atan2(
                        drag.y,
                        drag.x
                    ) * Mathf.Rad2Deg - 90;
                    float rotation = Mathf.LerpAngle(
                        transform.eulerAngles.z,
                        z,
                        10 * Time.deltaTime
                    );
                    transform.eulerAngles = new Vector3(
                        20, 0, rotation
                    );
                    if (teme_time <= 0) {
                        // Arrow size scales with drag, e.g. 200 pixels gives 7, emitted at most
                        // every 0.03 s.
                        teme_time = 0.03f;
                        Data.PlayEffectOverLoad(EFF_MOVE.ARROW, 0, pos, z, dragLength * 0.035f);
                    }
                }
                g_speed = 0;
            }
            // A release over 40 pixels launches along the drag direction, at twice speed when
            // PowUpType is 4 or power-up 3 is active, and starts the waittime cooldown.
            if (sw_mouse == 3 && dragLength > 40 ) {
                if (Data.playercontroller.PowUpType == 4 || (PowUpTime > 0 && PowUpType == 3)) {
                    move_vec = drag.normalized * speed * 2.0f; // 射出	                        
                } else {
                    move_vec = drag.normalized * speed; // 射出	
                }
                isAttack = true;
                doComboOk = 1;
                time = waittime;
                Sound.PlaySe("attack");
                BleakNum = 0;
            }


            // A release of 40 pixels or less is a tap, which casts the slot-0 item's skill once
            // skill_time has run out.
            if (dragLength <= 40 && sw_mouse == 3 && skill_time <= 0) {

                // A negative ETC gives a skill id (its negation) handled by the switch below; a
                // positive ETC is an effect id for EnemyEffect with item set to -1, which matches
                // no case; 0 casts nothing.
                int item = Data.csv_item[Data.sd.equip[0, 0]].ETC;
                int mp = Data.SkillCost();
                int sec=0;
                int id2=0;
                if (item<0) {
                    item = -item;

                    id2 = 0;
                    int eType = Data.en[item].MV[0].e_type;
                    if (eType < 0) {
                        sec = Data.eff[-eType].interval;
                    }
                } else {
                    id2 = item;
                    item = -1;
                }

                // HP_SKIL items cut the cost at or under 30% HP, never below 1, e.g. cost 5 with 6
                // items becomes 1.
                if (Data.sd.item[Data.i_HP_SKIL] > 0) {
                    if (Data.sd.maxhp * 0.3 >= Data.sd.hp) {
                        mp =  mp - Data.sd.item[Data.i_HP_SKIL];
                        if (mp<1) {
                            mp=1;
                        }
                    }
                }

                if (item != 0) {
                    int skill_LV = Data.SkillLv(Data.sd.equip[0, 0]) - 1;
                    // A cast needs a target in range, enough MP and skill_time2 at 0; when only
                    // skill_time2 blocks, no message is shown.
                    if (nearestSqrDist != 999) {
                        if (mp <= Data.sd.mp && skill_time2 <= 0) {
                            // Casting pays MP and grants 30 SP per MP point.
                            Data.AddSp(mp * 30);
                            Data.AddMp(-mp);
                            float spin = 360f;                       
                            if (Random.Range(0,2) ==0) spin = -360f;

                            switch (item) {
                                // Charges toward the target at 2x speed for slot-0 ids whose % 144
                                // is 48 or more, else 1.2x.
                                case 10: 
                                    if (Data.sd.equip[0,0] % 144 >= 48) {
                                        move_vec = (len - pos).normalized * speed * 2.0f;
                                    } else {
                                        move_vec = (len - pos).normalized * speed * 1.2f;
                                    }
                                    BleakNum = 0;
                                    skill_time = 0.4f;
                                    isAttack = true;
                                    Data.PlayEffectAtt(EFF_MOVE.CHAGE, 0, pos, 0, 3f, this.transform);
                                    break;
                                case 16: // 鏡餅の技
                                    Data.sol.intensity = 1.0f;
                                    Data.PlayEffectAtt(EFF_MOVE.CHAGE, 0, pos, 0, 3f, this.transform);
                                    {
                                        // Breaks each live enemy by 2 + skill_LV + its
                                        // BleakNumMax2 after setting Data.sol.intensity to 1.
                                        for (int i = 0; i < Data.nEnemyCountMAX; i++) {
                                            if (Data.Enemy[i] != null) {
                                                Data.Enemy[i].mySpriteRenderer.material.color = new Color(10f, 10f, 10f, 0.75f);
                                                Data.Enemy[i].RandamBreak(2 + skill_LV + Data.Enemy[i].BleakNumMax2);
                                            }
                                        }
                                    }
                                    break;
                                case 18: // heart
                                    // 回復のSkill
                                    skill_time = 0.8f;
                                    Data.effectroot.PlayEff_Bounsu(pos, 423);
                                    // Heals 10 + 2 per level above 1, e.g. level 3 heals 14.
                                    Data.AddHp(10 + skill_LV * 2);
                                    break;
                                // Cases 30 to 32 start power-ups 1 to 3 lasting 5 s plus one per
                                // level above 1, and block further taps for 5 s.
                                case 30:
                                    skill_time = 5f;
                                    Data.effectroot.PlayEff_Bounsu(pos, 422);
                                    PowUpTime = 5 + skill_LV;
                                    PowUpType = 1;
                                    Data.effectroot.PlayEff_Attack(gameObject, 4.5f, 0);
                                    break;
                                case 31:
                                    skill_time = 5f;
                                    Data.effectroot.PlayEff_Bounsu(pos, 420);
                                    PowUpTime = 5 + skill_LV;
                                    PowUpType = 2;
                                    Data.effectroot.PlayEff_Attack(gameObject, 4.5f, 0);
                                    break;
                                case 32:
                                    skill_time = 5f;
                                    Data.effectroot.PlayEff_Bounsu(pos, 421);
                                    PowUpTime = 5 + skill_LV;
                                    PowUpType = 3;
                                    Data.effectroot.PlayEff_Attack(gameObject, 4.5f, 0);
                                    break;
                            }
                                
                            // Every paid cast spins the body a full turn in a random direction,
                            // allows one combo hit, then sets the facing to mold + 90.
                            iTween.RotateAdd(
                                gameObject,
                                iTween.Hash("z", spin, "time", 1.0f, "isLocal", false)
                              );

                            doComboOk = 1;

                            Data.Bonus_UseSkill++;
                            Data.ui.SetUnderMessage("【" + Data.SkillName(item) + "(MP" + mp + Data.txt[123]);

                            Sound.PlaySe("powup");

                            transform.eulerAngles = new Vector3(0, 0, mold + 90);

                            // skill_time2 was already required to be 0 to cast, so whenever id2 is
                            // set the effect fires and starts its cooldown.
                            if (id2 != 0 && skill_time2 <= 0) {
                                skill_time2 = Data.SkillInter();
                                EnemyEffect(100, id2, 1, pos,  mold, 1f);
                            }


                        } else
                        if (mp > Data.sd.mp) {
                            Data.ui.SetUnderMessage("【" + Data.SkillName(item) + "(MP" + mp + Data.txt[124]);
                        }
                    }
                }
            }
        }

        // エネルギー蓄積状態

        if (PowUpTime > 0) {
            // When power-up 4 expires the velocity drops to 30%; PowUpType is cleared on the next
            // frame.
            PowUpTime -= Time.deltaTime;
            if (PowUpTime <= 0 && PowUpType == 4) {
                move_vec *= 0.3f;
            }
        } else {
            PowUpType = 0;
        }

        if (muteki_time > 0) {
            muteki_time -= Time.deltaTime;

        }

        // ダメージ状態
        if (damage_time > 0) {
            // During damage the intensity follows damage_time and keeps its sign, e.g. 0.7 s left
            // gives 0.175; without damage it fades at 2 per second.
            if (Data.sol.intensity > 0) {
                Data.sol.intensity = damage_time * 0.25f;
            }
            if (Data.sol.intensity < 0) {
                Data.sol.intensity = -damage_time * 0.25f;
            }
            damage_time -= Time.deltaTime;
        } else {
            // ダメージなし。
            if (Data.sol.intensity > 0) {
                Data.sol.intensity -= Time.deltaTime * 2.0f;
                if (Data.sol.intensity < 0) Data.sol.intensity = 0;
            }
            if (Data.sol.intensity < 0) {
                Data.sol.intensity += Time.deltaTime * 2.0f;
                if (Data.sol.intensity > 0) Data.sol.intensity = 0;
            }
        }
        // While flying with no press and outside damage, the body turns toward its velocity.
        if (sw_mouse == 0 && isAttack && damage_time <= 0) {
            // 移動中は行います。
            float z = Mathf.Atan2(
                move_vec.y,
                move_vec.x
            ) * Mathf.Rad2Deg - 90;
            float rotation = Mathf.LerpAngle(
                transform.eulerAngles.z,
                z,
                10 * Time.deltaTime
            );
            transform.eulerAngles = new Vector3(
                20, 0, rotation
            );

            Data.MoveTime += Time.deltaTime * 10;

        }

        transform.position = pos;
        pos.z = 0f;
    }

    /// <summary>
    /// Reads the first MV entry of Data.en[ID] and starts Data.EffectSetPlayer as a coroutine on
    /// this component, so the effect stops if this GameObject is deactivated or destroyed.
    /// </summary>
    public void EnemyEffect(int userID, int ID, int nRank, Vector3 effectPos, float angle, float sizeX) {

        int n = 0;
        float size = 1f;
        float life = Data.en[ID].MV[n].sub3 * 0.1f;
        int num = Data.en[ID].MV[n].e_num;
        float rot = Data.en[ID].MV[n].e_rot * 10;
        float spd = Data.en[ID].MV[n].e_int * 0.05f;

        // nRank 1 swaps in the slot-0 item_Rank plus PowUpRnak: count = max(e_num - 2, 1) + rank
        // and rot grows 15 per rank, e.g. e_num 5 and rank 2 give 5 and +30; slot-0 ids with % 144
        // of 48 or more get 1.5 size.
        if (nRank == 1) {
            // 敵の使用箇所（effect4 or just match）で使用される場所
            nRank = (Data.sd.item_Rank[Data.sd.equip[0, 0]] + Data.playercontroller.PowUpRnak);
            if (Data.sd.equip[0, 0] % 144 >= 48) { 
                size *= 1.5f;
            }

            num -= 2;
            if (num <= 1) num = 1;
            num += nRank;
            rot += nRank * 15;

        }
        // nRank -1 forces one projectile with no spread or speed, or two slow ones when the slot-2
        // id's % 144 is 48 or more.
        if (nRank == -1) { // 回復魔法の時に飛んでくるやつ
            num = 1;
            rot = 0;
            spd = 0;
            if (Data.sd.equip[2, 0] % 144 >= 48) {
                num = 2;
                rot = 10;
                spd = 0.1f;
            }
        }
        StartCoroutine(Data.EffectSetPlayer((EFF_MOVE)Data.en[ID].MV[n].e_type,
                          userID, effectPos, angle, size, num, rot, spd, life));
    }



    /// <summary>
    /// Counts combo time down each Update; at 0 it resets the combo, and in the last 2 s fades the
    /// combo colour from 1 toward 0.
    /// </summary>
    void CalcComb() {
        if (fComboTime > 0) {
            fComboTime -= Time.deltaTime;
            if (fComboTime <= 0) {
                ResetCombo();
            } else if (fComboTime < 2) {
                Data.ui.ComboColor(fComboTime*0.5f);
            }
        }
    }

    /// <summary>
    /// Counts one hit per armed action and restarts the window at 6 s plus 0.5 s per HIT_CAT item.
    /// </summary>
    public void HitCombo() {
        if (doComboOk == 1)
        {
            doComboOk = 0;

            fComboTime = 6.0f + Data.sd.item[Data.i_HIT_CAT] * 0.5f; // EMされた時間が増える

            nComboNum++;
            // コンボ数表示
            Data.ui.ComboText(nComboNum + " Hit");
            Data.ui.ComboColor(1.0f);

            // 以降は爆弾猫の登場条件


            // ●爆弾猫効果判定 ４回OPひらいてたら猫ボーナス
            if (Data.sd.etc[1] == 0) { // 今は裏Mapをやっていない？

                // ●爆弾猫状態
                if (PowUpType != 4) {
                    if (Data.GetFlag(8343) != 1 || Data.GetFlag(8342) == 1) {
                        if (Data.sd.event_num != 26 && Data.sd.event_num != 27) {
                            if (Data.sd.event_num >= 4) { // 4回オープニングポスター出てたら
                                // On the etc[1] == 0 map, outside power-up 4, with the flag and
                                // event conditions met, every tenth hit (10, 20, 30...) drops one
                                // random bonus with the CAT_BORNUS effect on a random edge.
                                if (nComboNum >= 5 && nComboNum % 10 == 0) {
                                    Data.ui.SetUnderMessage(Data.txt[125]);

                                    float mold = Mathf.Atan2(pos.y - Data.PlayerTarget.y, pos.x - Data.PlayerTarget.x) * Mathf.Rad2Deg;
                                    int num = nComboNum / 10;
                                    if (num > 4) num = 4;
                                    Data.PlayEffectAtt(EFF_MOVE.CHAGE, 0, pos, 0, 3f, this.transform);

                                    Vector3 targetPos = Vector3.zero;
                                    int way = Random.Range(0, 4);
                                    if (way == 0) {
                                        targetPos = new Vector3(Data.STAGE_LEFT, Random.Range(Data.STAGE_UP, Data.STAGE_DOWN), 0);
                                    }
                                    if (way == 1) {
                                        targetPos = new Vector3(Data.STAGE_RIGHT, Random.Range(Data.STAGE_UP, Data.STAGE_DOWN), 0);
                                    }
                                    if (way == 2) {
                                        targetPos = new Vector3(Random.Range(Data.STAGE_LEFT, Data.STAGE_RIGHT), Data.STAGE_UP, 0);
                                    }
                                    if (way == 3) {
                                        targetPos = new Vector3(Random.Range(Data.STAGE_LEFT, Data.STAGE_RIGHT), Data.STAGE_DOWN, 0);
                                    }


                                    Vector3 camToTarget = targetPos - Camera.main.gameObject.transform.position;
                                    mold = Mathf.Atan2(camToTarget.y, camToTarget.x) * Mathf.Rad2Deg;

                                    way = Random.Range(0, 3);
                                    if (way == 0) {
                                        Data.PlayEffectDot(EFF_MOVE.BORNUS_POWER, 0, targetPos, mold, 1f);
                                    }
                                    if (way == 1) {
                                        Data.PlayEffectDot(EFF_MOVE.BORNUS_GARD, 0, targetPos, mold, 1f);
                                    }
                                    if (way == 2) {
                                        Data.PlayEffectDot(EFF_MOVE.BORNUS_SKILL, 0, targetPos, mold, 1f);
                                    }
                                    Data.PlayEffectDot(EFF_MOVE.CAT_BORNUS, 0, targetPos, mold, 1f);


                                    // ボーナス獲得開始
                                    Sound.PlaySe("cat2");
                                }
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Also reached from CalcComb when the window runs out; clears count, timer and display.
    /// </summary>
    public void ResetCombo() {
        doComboOk = 0;
        nComboNum = 0;
        fComboTime = 0.0f;
        Data.ui.ComboColor(0.0f);
        Data.ui.ComboText(string.Empty);
    }

    /// <summary>
    /// Shortens a running combo to 0.01 s so the next CalcComb resets it and its display.
    /// </summary>
    public void DamageCombo() {
        if (fComboTime > 0) {
            fComboTime = 0.01f;
        }
    }

       /// <summary>
       /// Sets the main camera's orthographic size to the value passed in.
       /// </summary>
       void cb_iTweenUpdate(float value){
            Camera.main.orthographicSize = value;
        }
    

    /// <summary>
    /// プレイヤーが受けるダメージ定義
    /// </summary>
    public void damage(int damage) {
        // Ignored when no enemies remain, during invincibility, when HP is already 0 or below, and
        // under power-ups 1 and 4; any damage that passes counts at least 1.
        if (Data.nEnemyCount <= 0) return;
        if (muteki_time > 0 || Data.sd.hp <= 0) return; 
        if (PowUpTime > 0) { 
            if (PowUpType == 1) return;
            if (PowUpType == 4) return;
        }
        if (damage <= 0) damage = 1;

        DamageCombo();

        // This 0.5 holds only until the next Update, which switches to the TimeScale_time ramp.
        Time.timeScale = 0.5f;

        damage_time = 0.5f + 0.2f; // 汎用ダメージ
        muteki_time = 1.5f; // 無敵時間
        if (Data.sd.item[Data.i_REA_TIME] > 0) {
            muteki_time += Data.sd.item[Data.i_REA_TIME] * 0.1f;
        }
        TimeScale_time = 0.7f; // 汎用ダメージ

        Data.Bonus_DamageCount++;


        Data.QuakeCamera(0.2f);

        Sound.PlaySe("damage");

        Data.AddHp(-damage);
        // SP grows by 100 plus damage as a share of 3000 in integer math, e.g. 10 damage at maxhp
        // 100 gives 400.
        Data.AddSp(100 + ((3000 * damage) / Data.sd.maxhp));
        Data.ui.SetUnderMessage(damage + Data.txt[126]);

        // A negative intensity marks damage; Update then scales it by damage_time.
        if (Data.sd.hp > 0)
            Data.sol.intensity = -0.9f;

        Data.effectroot.PlayEff_Damage(transform.position);
    }

    /// <summary>
    /// 職業のステータスアップを実行
    /// </summary>
    /// <param name="itemID">itemID=職業</param>
    public void LvUp(int itemID) {
        // STR DEF INT 
        if (Data.csv_item[itemID].TYPE == 0) { //物理
            // Type 0 raises Int when the item's INT exceeds its DEF, else maxmp; type 10 raises
            // str for even ids and maxhp for odd; type 20 raises one stat per non-zero column, up
            // to four. Each raise is +2.
            if (Data.csv_item[itemID].INT > Data.csv_item[itemID].DEF) {
            Data.sd.Int += 2;
            } else {
            Data.sd.maxmp += 2;
            }
        } else
        if (Data.csv_item[itemID].TYPE == 10) { //防御
            if (itemID % 2 == 0) {
                Data.sd.str += 2;
            } else {
                Data.sd.maxhp += 2;
            }
        } else
        if (Data.csv_item[itemID].TYPE == 20) { // マジック
            if (Data.csv_item[itemID].STR != 0) Data.sd.str += 2;
            if (Data.csv_item[itemID].INT != 0) Data.sd.Int += 2;
            if (Data.csv_item[itemID].SPD != 0) Data.sd.maxmp += 2;
            if (Data.csv_item[itemID].DEF != 0) Data.sd.maxhp += 2;
        }

        // Only MAXMP and MAXHP are refreshed here; raised str and Int reach Str and Int at the
        // next CalcStatus.
        MAXMP = Data.sd.maxmp + Data.GetMP(Data.sd.equip[0, 0]) + Data.GetMP(Data.sd.equip[1, 0]) + Data.GetMP(Data.sd.equip[2, 0]);
        MAXHP = Data.sd.maxhp + Data.GetHP(Data.sd.equip[0, 0]) + Data.GetHP(Data.sd.equip[1, 0]) + Data.GetHP(Data.sd.equip[2, 0]);

        Data.ui.SetGem();
        Data.ui.SetHpBar(0);
    }

    /// <summary>
    /// The slot comes from 144-id blocks: below 144 slot 0, below 288 slot 1, below 432 slot 2; ids
    /// 432 to 1023 touch no slot, and -1 or 1024 and up refresh all three without changing them.
    /// CalcStatus runs in every case.
    /// </summary>
    public void Equip(int itemID) {
        int id = -1;
        if (itemID == -1) {
            id = -1;
        }
        else if (itemID < 144) {
            id = 0;
        }
        else if (itemID < 288) {
            id = 1;
        }
        else if (itemID < 432) {
            id = 2;
        }
        else if (itemID < 1024) {
            id = 3;
        }else {
            id = -1;
        }



        for (int i = 0; i < 3; i++) {
            if (id == i || id == -1) {

            if (id != -1) {
                // Equipping the item already in the slot cycles equip_pos through 0..rank, e.g.
                // rank 2 goes 2, 0, 1, 2; a new item starts at its full rank.
                if (itemID == Data.sd.equip[i, 0]) {
                    Data.sd.equip_pos[i, 0] = (byte)Mathf.Repeat(Data.sd.equip_pos[i, 0] + 1, Data.sd.item_Rank[itemID] + 1);
                }
                else{
                    Data.sd.equip_pos[i, 0] = Data.sd.item_Rank[itemID];
                }
            }

            if (id != -1) {
                Data.sd.equip[i, 0] = itemID;
            }

            // Parts use equip_pos plus PowUpRnak; slot 0 also sets a second part at id + 528.
            Data.SetParts(Data.sd.equip[i, 0], Data.sd.equip_pos[i, 0] + PowUpRnak);
            if (i == 0) {
                Data.SetParts(Data.sd.equip[i, 0] + 528, Data.sd.equip_pos[i, 0] + PowUpRnak);
            }else
            if (i == 1) {
                // Slot 1 resets weapon tuning, takes WeaponType bits from ETC and sets hit_size,
                // e.g. GOLD 10 gives 0.8.
                move_drag = 1f;
                WeaponType = 0;
                waittime = 0.35f;
                WeaponType = (byte)Data.csv_item[Data.sd.equip[i, 0]].ETC;
                hit_size = 0.65f + Data.csv_item[Data.sd.equip[1, 0]].GOLD * 0.015f;
            }
            }
        }
        CalcStatus();
    }

    /// <summary>
    /// Each stat is the Data.sd value plus the three slots; current mp and hp are then cut to the
    /// new maxima. speed = (10 + spd + slot speeds) * 0.65, e.g. 15 becomes 9.75.
    /// </summary>
    public void CalcStatus() { 
        MAXMP = Data.sd.maxmp + Data.GetMP(Data.sd.equip[0, 0]) + Data.GetMP(Data.sd.equip[1, 0]) + Data.GetMP(Data.sd.equip[2, 0]);
        MAXHP = Data.sd.maxhp + Data.GetHP(Data.sd.equip[0, 0]) + Data.GetHP(Data.sd.equip[1, 0]) + Data.GetHP(Data.sd.equip[2, 0]);
        Str = Data.sd.str + Data.GetSTR(Data.sd.equip[0, 0]) + Data.GetSTR(Data.sd.equip[1, 0]) + Data.GetSTR(Data.sd.equip[2, 0]);
        Def = Data.sd.def + Data.GetDEF(Data.sd.equip[0, 0]) + Data.GetDEF(Data.sd.equip[1, 0]) + Data.GetDEF(Data.sd.equip[2, 0]);
        Int = Data.sd.Int + Data.GetINT(Data.sd.equip[0, 0]) + Data.GetINT(Data.sd.equip[1, 0]) + Data.GetINT(Data.sd.equip[2, 0]);
        speed = 10.0f + Data.sd.spd + Data.GetSPD(Data.sd.equip[0, 0]) + Data.GetSPD(Data.sd.equip[1, 0]) + Data.GetSPD(Data.sd.equip[2, 0]);

        if (MAXMP < Data.sd.mp) Data.sd.mp = MAXMP;
        if (MAXHP < Data.sd.hp) Data.sd.hp = MAXHP;

        speed *= 0.65f;
        magnet = 1.25f * (1 + Data.sd.item[Data.i_UP_COIN] * 0.3f);
    }
}
