/*
 * Animates one equipped item sprite that hangs from the player or another transform, and fires its
 * timed battle abilities. SetPos activates the object, parents it and records the rest position,
 * rotation and scale, and Update measures every pose from these. Reset hides it again. Each frame
 * Update counts down two timers and, in battle, starts the ability chosen by the item row's ETC
 * value (throw effects, MP or HP gain, an enemy effect). It then runs three passes keyed on SUB_1:
 * lagging rotation, idle sway, and late lag and pulse effects. R, old_Angles and old_Pos_oya carry
 * smoothing state from one frame to the next.
 */
using UnityEngine;

public class PartsMove : MonoBehaviour
{


    /// <summary>
    /// Parent's world rotation from the previous frame, compared with the current one to measure
    /// how far the parent turned.
    /// </summary>
    Vector3 old_Angles;
    Vector3 old_Pos;
    Vector3 old_Scl;
    Vector3 origin_Angles;
    /// <summary>
    /// World position from the previous frame, blended with the new one so the sprite trails its
    /// parent.
    /// </summary>
    Vector3 old_Pos_oya;
    /// <summary>
    /// Accumulated swing offset in degrees, which decays every frame.
    /// </summary>
    float R;
    /// <summary>
    /// Seconds until the next ability may fire.
    /// </summary>
    float time;
    /// <summary>
    /// Swing timer. While it is above zero the swing and the scale pulse change.
    /// </summary>
    float Attacktime;
    public int itemNo;
    public int PartsNo = 0;
    public byte doPlay = 0;//0:カバン1：使用中2:必殺技
    public SpriteRenderer sprite;

    void Start()
    {

    }

    void Update()
    {
        float rad = 0.0f;
        // This runs in every state, so the last subtraction can leave a small negative value.
        if (Attacktime > 0)
        {
            Attacktime -= Time.deltaTime;
        }
        if (Data.is_state != STATE.BATTLE)
        {
            // The timer is reset every frame outside battle, so the first ability fires 4 s into a
            // battle. For example, PartsNo 3 gives 4.3 s, staggering parts that share one item.
            time = 4.0f;

            if (doPlay == 1 && Data.csv_item[itemNo].TYPE == 20)
            {
                if (Data.csv_item[itemNo].ETC == 1 || Data.csv_item[itemNo].ETC <= 0)
                {
                    time += PartsNo * 0.1f;
                }
            }
        }

        if (Data.is_state == STATE.BATTLE)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            // Special-mode parts with ETC 3 only throw the effect, once a second.
            if (time <= 0 && doPlay == 2 && Data.csv_item[itemNo].TYPE == 20 && Data.csv_item[itemNo].ETC != 0)
            {
                if (Data.csv_item[itemNo].ETC == 3)
                {
                    time = 1.0f; Attacktime = 1.0f;
                    StartCoroutine(Data.EffectSetPlayer(EFF_MOVE.SPEAR_THROW, 100, this.transform.position, Data.player.transform.localEulerAngles.z, 4.0f, 4, 360, 0, 0));
                }
            }
            if (time <= 0 && doPlay == 1 && Data.csv_item[itemNo].TYPE == 20 && Data.csv_item[itemNo].ETC != 0)
            {
                //ペンダントの攻撃
                if (Data.csv_item[itemNo].ETC == 3)
                {
                    time = 3.0f; Attacktime = 1.0f;
                    Data.effectroot.PlayEff_Bounsu(Data.playercontroller.pos, 423);
                    // MP gain is 1 + rank, plus 2 when itemNo % 144 is 48 or more, plus GOLD
                    // truncated and divided by 6. For example, rank 2, itemNo 50 and GOLD 13 give
                    // 1+2+2+2 = 7.
                    int rankbounus = 1 + Data.sd.item_Rank[itemNo];
                    if (itemNo % 144 >= 48)
                    {
                        rankbounus += 2;
                    }
                    rankbounus += (int)Data.csv_item[itemNo].GOLD / 6;
                    Data.AddMp(rankbounus);
                    Sound.PlaySe("heal");
                    StartCoroutine(Data.EffectSetPlayer(EFF_MOVE.SPEAR_THROW, 100, this.transform.position, Data.player.transform.localEulerAngles.z, 4.0f, 4, 360, 0, 0));
                }
                else if (Data.csv_item[itemNo].ETC == 1)
                {
                    // Items whose itemNo % 144 is 48 or more pass 2 and 0.1f to the effect call,
                    // and the rest pass 1 and 0.
                    time = 6.0f;
                    if (itemNo % 144 >= 48)
                    {
                        StartCoroutine(Data.EffectSetPlayer(EFF_MOVE.SWORD_THROW, 100, this.transform.position, this.transform.localEulerAngles.z, 5.0f, 2, 0, 0.1f, 0));
                    }
                    else
                    {
                        StartCoroutine(Data.EffectSetPlayer(EFF_MOVE.SWORD_THROW, 100, this.transform.position, this.transform.localEulerAngles.z, 5.0f, 1, 0, 0, 0));
                    }
                    // The sprite vanishes at throw time and grows back to the recorded scale over
                    // 0.5 s after a 1 s delay.
                    this.gameObject.transform.localScale = Vector3.zero;
                    iTween.ScaleTo(this.gameObject, iTween.Hash("x", old_Scl.x, "y", old_Scl.y, "z", old_Scl.z, "time", 0.5f, "delay", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));

                }
                //回復

                if (Data.csv_item[itemNo].ETC == 2 && this.gameObject.transform.parent == Data.player.transform)
                {
                    // This is its own if, not part of the else chain. It heals only parts parented
                    // directly to the player, every 10 s, by 1 + rank (+2 for the same itemNo
                    // range).
                    time = 10.0f; Attacktime = 1.0f;
                    Data.effectroot.PlayEff_Bounsu(Data.player.transform.position, 423);
                    int rankbounus = 1 + Data.sd.item_Rank[itemNo];
                    if (itemNo % 144 >= 48)
                    {
                        rankbounus += 2;
                    }
                    Data.AddHp(rankbounus);
                    Sound.PlaySe("heal");
                }

                //呪い
                if (Data.csv_item[itemNo].ETC < 0)
                {
                    // dis points from the player's target to the part, so direction is that line's
                    // angle in degrees. The negated ETC is passed as a positive magnitude, and it
                    // repeats every 7 s.
                    var dis = this.transform.position - Data.PlayerTarget;
                    float direction = Mathf.Atan2(dis.y, dis.x) * Mathf.Rad2Deg;
                    Data.playercontroller.EnemyEffect(100, -Data.csv_item[itemNo].ETC, -1, this.transform.position, direction, 1.0f);
                    time = 7.0f;
                    iTween.ShakeScale(this.gameObject, iTween.Hash("x", 6.0f, "y", 10.0f, "time", 0.7f));
                }

            }

        }

        // First pass: rotation that lags behind the parent.
        switch (Data.csv_item[itemNo].SUB_1)//描画方法
        {
            //先行
            case 13://剣
            case 20://バトルブーメラン
                float vec_z = this.transform.parent.gameObject.transform.eulerAngles.z;
                // R is pushed opposite to the parent's turn, scaled by 40·deltaTime, then damped
                // by 0.79. For example, a 10° turn at 1/60 s gives R ≈ −6.67, then ≈ −5.27, so the
                // sprite trails and settles back.
                R -= Mathf.DeltaAngle(old_Angles.z, vec_z) * 40 * Time.deltaTime;
                R *= 0.79f;
                if (Attacktime > 0.2f)
                {
                    // While Attacktime is above 0.2, a cosine swing of up to 130° is added.
                    this.transform.localEulerAngles = new Vector3(0, 0, R + origin_Angles.z + Mathf.Cos(Attacktime * 8) * 130.0f);
                }
                else
                {
                    this.transform.localEulerAngles = new Vector3(0, 0, R + origin_Angles.z);
                }
                // This must be stored after use, or the next frame's turn is measured from the
                // wrong angle.
                old_Angles = this.transform.parent.gameObject.transform.eulerAngles;
                break;

            case 23://空飛ぶ箒
                // The local pose is restored first, then the world position is blended with last
                // frame's: 20% new outside battle and 10% in battle. z comes from the current
                // position, so depth does not lag.
                this.transform.localPosition = old_Pos;
                Vector3 pos = this.transform.position;
                old_Pos_oya.z = pos.z;
                if (Data.is_state != STATE.BATTLE)
                {
                    this.transform.position = pos * 0.2f + old_Pos_oya * 0.8f;
                }
                else
                {
                    this.transform.position = pos * 0.1f + old_Pos_oya * 0.9f;
                }
                old_Pos_oya = this.transform.position;
                break;

            default:
                break;
        }

        // Second pass: idle sway driven by the global timers, applied after the lag rotation.
        switch (Data.csv_item[itemNo].SUB_1)//傾きの更新後
        {
            case 0:
            case 90://ゆれのみの奴ら
                // Local z oscillates by ±0.1 around the rest position.
                Vector3 point = new Vector3(0, 0, Mathf.Sin(Data.MoveTime * 2) * 0.1f);
                this.transform.localPosition = old_Pos + point;
                break;


            case 10://アイテム広げたの軸回転
                rad = (this.transform.localEulerAngles.z + 90) * Mathf.Deg2Rad;
                Vector3 yure = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
                // The offset runs along the sprite's rotated axis and is scaled by old_Scl.x, so a
                // negative (mirrored) scale reverses it.
                this.transform.localPosition = old_Pos + yure * old_Scl.x * (Mathf.Sin(Data.MoveTime) * 0.015f);
                break;

            case 12://アイテム広げたの横回転
                // The sign of the x scale flips the yaw sway, so mirrored parts swing the opposite
                // way by ±20°.
                if (old_Scl.x < 0)
                {
                    this.transform.localEulerAngles = new Vector3(origin_Angles.x, Mathf.Cos(Data.MainTime * 5) * 20 + origin_Angles.y, origin_Angles.z);
                }
                else
                {
                    this.transform.localEulerAngles = new Vector3(origin_Angles.x, Mathf.Cos(Data.MainTime * 5) * -20 + origin_Angles.y, origin_Angles.z);
                }
                rad = (this.transform.localEulerAngles.y + 90) * Mathf.Deg2Rad;
                yure = new Vector3(-Mathf.Sin(rad), 0, -Mathf.Cos(rad));
                this.transform.localPosition = old_Pos + yure * old_Scl.x * -0.04f;

                break;

            case 14://傘
            case 15://オーブ
            case 16://水晶
                // Parts left of their parent (negative x) sway opposite to parts on the right.
                if (old_Pos.x < 0)
                {
                    this.transform.localEulerAngles = new Vector3(0, 0, origin_Angles.z + Mathf.Sin(Data.MoveTime * 0.5f) * 20);
                }
                else
                {
                    this.transform.localEulerAngles = new Vector3(0, 0, origin_Angles.z - Mathf.Sin(Data.MoveTime * 0.5f) * 20);
                }
                break;
            case 11://アイテム広げたの軸回転
                this.transform.localEulerAngles = new Vector3(0, 0, origin_Angles.z - Mathf.Sin(Data.MoveTime * 0.4f) * 15);
                break;
        }

        // Third pass, applied after the sway.
        switch (Data.csv_item[itemNo].SUB_1)//傾きの更新後2
        {
            //先行2
            case 21://槍
                float vec_z = this.transform.parent.gameObject.transform.eulerAngles.z;
                // Same lag as the sword case, but a 0.9 decay settles it more slowly and there is
                // no attack swing. Afterwards the part is pushed along its pointing axis by
                // old_Scl.y × −0.03.
                R -= Mathf.DeltaAngle(old_Angles.z, vec_z) * 40 * Time.deltaTime;
                R *= 0.9f;
                this.transform.localEulerAngles = new Vector3(0, 0, R + origin_Angles.z);
                old_Angles = this.transform.parent.gameObject.transform.eulerAngles;

                rad = (this.transform.localEulerAngles.z + 90) * Mathf.Deg2Rad;
                Vector3 yure = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
                this.transform.localPosition = old_Pos + yure * old_Scl.y * -0.03f;
                break;

            case 24://アイテム遅延
                this.transform.localPosition = old_Pos;
                // dtime 3 blends 30% of the new position with 70% of the previous one in the else
                // branch.
                float dtime = 3;
                if (Data.csv_item[itemNo].SUB_2 == 1)
                {
                    vec_z = this.transform.parent.gameObject.transform.eulerAngles.z;
                    R -= Mathf.DeltaAngle(old_Angles.z, vec_z) * 40 * Time.deltaTime;
                    R *= 0.9f;
                    float gz = -0.01f;
                    this.transform.localEulerAngles = new Vector3(0, 0, R + origin_Angles.z);
                    old_Angles = this.transform.parent.gameObject.transform.eulerAngles;

                    rad = (this.transform.localEulerAngles.z + 90) * Mathf.Deg2Rad;
                    yure = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
                    // Scale pulses in a circle only while no swing is running. Parts under the
                    // player get the full unit offset, and other parts get 0.8 scale with a
                    // reversed 0.1 offset.
                    if (Attacktime <= 0)
                    {
                        if (this.gameObject.transform.parent == Data.player.transform)
                        {
                            this.transform.localScale = old_Scl + new Vector3(Mathf.Cos(Data.MainTime * 10), Mathf.Sin(Data.MainTime * 10), 0);
                        }
                        else
                        {
                            this.transform.localScale = old_Scl * 0.8f + new Vector3(Mathf.Cos(-Data.MainTime * 10) * 0.1f, Mathf.Sin(-Data.MainTime * 10) * 0.1f, 0);
                        }
                    }
                    else
                    {
                        this.transform.localScale = old_Scl;
                    }


                    this.transform.localPosition = old_Pos + yure * old_Scl.x * gz;
                }
                else
                {
                    // With any other SUB_2, the world position lags like the broom and the
                    // rotation decays at 0.85.
                    Vector3 pos = this.transform.position;
                    this.transform.position = pos * dtime * 0.1f + old_Pos_oya * (10.0f - dtime) * 0.1f;
                    old_Pos_oya = this.transform.position;

                    vec_z = this.transform.parent.gameObject.transform.eulerAngles.z;
                    R -= Mathf.DeltaAngle(old_Angles.z, vec_z) * 40 * Time.deltaTime;
                    R *= 0.85f;
                    this.transform.localEulerAngles = new Vector3(0, 0, R + origin_Angles.z);
                    old_Angles = this.transform.parent.gameObject.transform.eulerAngles;
                    if (Attacktime <= 0)
                    {
                        this.transform.localScale = old_Scl + new Vector3(Mathf.Cos(Data.MainTime * 10), Mathf.Sin(Data.MainTime * 10), 0);
                    }
                    else
                    {
                        this.transform.localScale = old_Scl;
                    }
                }
                // Alpha oscillates between 0.7 and 1.0.
                sprite.color = new Color(1, 1, 1, 0.85f + Mathf.Cos(Data.MainTime * 2) * 0.15f);
                break;


            default:


                break;
        }





    }

    /// <summary>
    /// Clears the timers, restores opaque color and the default material, and hides the object.
    /// itemNo and doPlay keep their values.
    /// </summary>
    public void Reset()
    {
        PartsNo = 0;
        time = 0;
        Attacktime = 0;
        sprite.color = new Color(1, 1, 1, 1);
        sprite.material = Data.ui.material_hutuu;
        this.gameObject.SetActive(false);

    }

    /// <summary>
    /// Optional arguments: main_ sets doPlay and partsno sets PartsNo, both defaulting to 0. A null
    /// tr parents the part to the player. The player's rotation is zeroed while rot is applied as a
    /// world rotation, then put back. rot is recorded as both the rest and the previous angle, so
    /// the first lag frame sees no turn.
    /// </summary>
    public void SetPos(int itemno, Vector3 pos, Vector3 rot, Vector3 scl, Transform tr, byte main_ = 0, int partsno = 0)
    {
        doPlay = main_;
        PartsNo = partsno;
        this.gameObject.SetActive(true);
        if (sprite == null)
        {
            sprite = this.gameObject.GetComponent<SpriteRenderer>();
        }

        var rot_player = Data.player.transform.eulerAngles;
        Data.player.transform.eulerAngles = Vector3.zero;

        if (tr == null)
        {
            this.gameObject.transform.parent = Data.player.transform;
        }
        else
        {
            this.gameObject.transform.parent = tr;
        }
        this.transform.localPosition = pos;
        this.transform.eulerAngles = rot;
        this.transform.localScale = scl;
        old_Pos = pos;
        origin_Angles = old_Angles = rot;
        old_Scl = scl;
        itemNo = itemno;
        // Item numbers from 624 upward take their sprite 96 entries earlier. For example, 700 uses
        // item_equip[604].
        if (itemno >= 624)
        {
            sprite.sprite = Data.item_equip[itemNo - 96];
        }
        else
        {
            sprite.sprite = Data.item_equip[itemNo];
        }
        sprite.material = Data.ui.material_hutuu;

        Data.player.transform.eulerAngles = rot_player;
    }

    public void SetTime()
    {

    }
}
