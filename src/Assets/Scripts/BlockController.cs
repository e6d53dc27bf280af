/*
 * Drives one pooled grid block through its life. setBlock places the block and classifies it from
 * a colour. Update runs a timed step machine that tests contact with the player while the block
 * waits and animates it after it breaks. Reset returns it to the pool inactive. Contact found in
 * Update calls HitBlock(0), which bounces the player off NOBREAK and BOM blocks, steps damage
 * blocks down, or breaks the block and may turn it into a coin. Shared counters and timers live in
 * the static Data class and the owning BlockRoot, so blocks affect one another through them.
 */
using UnityEngine;

public class BlockController : MonoBehaviour
{

    public BlockRoot block_root;
    /// <summary>
    /// Grid cell of this block, set by setBlock; HitBlock passes it to BlockBreakLine when a
    /// WAKEPOINT breaks.
    /// </summary>
    public Block.iPosition i_pos;
    public SpriteRenderer mySpriteRenderer;
    /// <summary>
    /// Seconds spent in the current step; each step transition sets it back to 0 so the step
    /// timeouts below measure from their own start.
    /// </summary>
    public float time;
    public float delay;
    /// <summary>
    /// Current phase of the step machine; Reset leaves it unchanged and setBlock sets it to AWAKE
    /// again.
    /// </summary>
    [HideInInspector]
    public Block.STEP step = Block.STEP.NOACTIVE;
    public Block.TYPE type = Block.TYPE.ROOT;
    /// <summary>
    /// 0 for a plain block or gold coin, 2, 3 and 4 for the coin kinds chosen in HitBlock, and 1
    /// selects the fast pulse at the end of Update.
    /// </summary>
    public byte colorType;
    /// <summary>
    /// Position at the end of the previous Update, so the difference to the current position is one
    /// frame of movement.
    /// </summary>
    public Vector3 old_pos = Vector3.zero;

    /// <summary>
    /// Velocity in units per second, applied in the DEAD, PLAYER2 and DEADEND steps.
    /// </summary>
    private Vector3 move_vec;
    /// <summary>
    /// Scale captured at the end of setBlock; the pulse effects scale from it and restore it, and
    /// SetWeak multiplies it.
    /// </summary>
    public Vector3 origin_scale;

    void Awake()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        // The block starts hidden; the DELAY and SHOW steps and HitBlock turn the renderer back
        // on.
        mySpriteRenderer.enabled = false;
        type = Block.TYPE.ROOT;
        time = 0.0f;
        colorType = 0;
    }

    //ブロック生成
    public void setBlock(Vector3 pos, int x, int y, Color color)
    {
        gameObject.SetActive(true);
        mySpriteRenderer.color = color;
        type = Block.TYPE.FLAT;

        // r, g and b start from the requested colour and may be remapped below before being
        // written back.
        float r = mySpriteRenderer.color.r;
        float g = mySpriteRenderer.color.g;
        float b = mySpriteRenderer.color.b;
        float a = mySpriteRenderer.color.a;

        a = 1.0f;
        // The special-type codes come from the colour before any remap: each channel is scaled by
        // 16 and truncated, so a channel from 0.0625 up to just under 0.125 reads as 1. For
        // example, (0.07, 0, 0) gives r2=1, g2=0, b2=0 and becomes DAMAGE_04.
        int r2 = (int)(r * 16);
        int g2 = (int)(g * 16);
        int b2 = (int)(b * 16);

        // A nonzero mugen_town_no changes the palette by mugen_town_no % 5. For 0 and 1 the
        // channels rotate with red taking blue, for 2 and 3 they rotate the other way, and for 4
        // the colour becomes the grey average. Otherwise a nonzero Enemy_Rank applies the first
        // rotation.
        if (Data.eventroot.mugen_town_no != 0)
        {
            if (Data.eventroot.mugen_town_no % 5 == 0 ||
                Data.eventroot.mugen_town_no % 5 == 1)
            {
                r = mySpriteRenderer.color.b;
                g = mySpriteRenderer.color.r;
                b = mySpriteRenderer.color.g;
            }
            if (Data.eventroot.mugen_town_no % 5 == 2 ||
                Data.eventroot.mugen_town_no % 5 == 3)
            {
                r = mySpriteRenderer.color.g;
                g = mySpriteRenderer.color.b;
                b = mySpriteRenderer.color.r;
            }
            if (Data.eventroot.mugen_town_no % 5 == 4)
            {
                float f = ((r + g + b) / 3);
                b = f;
                g = f;
                r = f;
            }
            mySpriteRenderer.color = new Color(r, g, b, 1);
        }
        else if(Data.eventroot.Enemy_Rank != 0)
        {
            r = mySpriteRenderer.color.b;
            g = mySpriteRenderer.color.r;
            b = mySpriteRenderer.color.g;

            mySpriteRenderer.color = new Color(r, g, b, 1);
        }
        mySpriteRenderer.sortingOrder = 1;
        //ダメージブロック？
        if (r2 == 1 && g2 == 0 && b2 == 0)
        {
            // Special blocks get a white tint, a larger scale and a higher sorting order, and they
            // decrement block_num. HitBlock decrements the same count when a block breaks, so
            // these blocks are taken out of that tally at creation.
            type = Block.TYPE.DAMAGE_04;
            mySpriteRenderer.color = new Color(1, 1, 1, 1);
            r = 1; g = 1; b = 1;
            transform.localScale *= 1.25f;
            mySpriteRenderer.sortingOrder = 10;
            block_root.block_num--;
        }
        //壊れないブロック？
        if (r2 == 0 && g2 == 1 && b2 == 0)
        {
            type = Block.TYPE.NOBREAK;
            mySpriteRenderer.color = new Color(1, 1, 1, 1);
            r = 1; g = 1; b = 1;
            transform.localScale *= 2.5f;
            mySpriteRenderer.sortingOrder = 10;
            block_root.block_num--;
        }
        //爆弾ブロック
        if (r2 == 0 && g2 == 0 && b2 == 1)
        {
            type = Block.TYPE.BOM;
            // Bombs are tinted cyan here, but r, g and b are set to 1, so the isbig branch below
            // overwrites the tint with white.
            mySpriteRenderer.color = new Color(0, 1, 1, 1);
            r = 1; g = 1; b = 1;
            transform.localScale *= 2;
            mySpriteRenderer.sortingOrder = 10;
            block_root.block_num--;
        }

        mySpriteRenderer.sprite = Data.sprites[(int)type];
        // The scale compounds with whatever scale the transform already has. After Reset sets
        // 20.2, a FLAT block with BL_size 1 ends at 20.2 * 0.1 * 1 * 0.5 = 1.01, and a NOBREAK
        // block at 2.5 times that.
        transform.localScale = transform.localScale * 0.1f * block_root.BL_size;     //ブロックサイズ
        // When isbig is nonzero the possibly remapped r, g, b are applied with full alpha. For the
        // special types this resets the tint to white.
        if (block_root.isbig != 0)
        {
            mySpriteRenderer.color = new Color(r, g, b, a);
        }
        transform.localScale = transform.localScale * 0.5f;
        // Cells are spaced 0.1 * BL_size apart from pos, so x=3 with BL_size 2 lands 0.6 units to
        // the right.
        transform.position = pos + new Vector3(x, y) * 0.1f * block_root.BL_size;     //ブロック密度
        i_pos.x = x;
        i_pos.y = y;

        origin_scale = transform.localScale;

        time = 0.0f;
        step = Block.STEP.AWAKE;
    }

    // Update is called once per frame
    void Update()
    {
        // Pausing or EVENT_1 returns the block to the pool at once; Reset deactivates the object,
        // so Update stops running until setBlock is called again.
        if (Data.is_state == STATE.PAUSE || Data.is_state == STATE.EVENT_1) {
            Reset();
            return;
        }
        time += Time.deltaTime;

        //当たり大きさ
        float hit_size = Data.hitsize;
        // Bombs and NOBREAK blocks use a fixed contact radius of 0.5 instead of the global
        // Data.hitsize.
        if (type == Block.TYPE.BOM ||
            type == Block.TYPE.NOBREAK)
        {
            hit_size = 0.5f;
        }

        switch (step)
        {
            // This switch has no case for PLAYER, so a block that AWAKE moves to PLAYER does
            // nothing here: it makes no contact test and has no timeout.
            case Block.STEP.NOACTIVE:
                break;
            // Waits delay seconds, then shows the block and starts the one-second AWAKE wait.
            case Block.STEP.DELAY:
                //点滅カウント
                if (time > delay)
                {
                    mySpriteRenderer.enabled = true;
                    time = 0.0f;
                    step = Block.STEP.AWAKE;
                }
                break;
            case Block.STEP.AWAKE:
                // After one second, a BlockRoot whose state is 2 sends its blocks to PLAYER; any
                // other state sends them to WAIT, where contact is tested.
                if (time > 1.0f)
                {
                    time = 0.0f;
                    if (block_root.state == 2) {
                        //ブロック動かない
                        step = Block.STEP.PLAYER;
                    }
                    else
                    {
                        step = Block.STEP.WAIT;
                    }
                }
                break;
            case Block.STEP.HIDE:
                // HIDE only hides the renderer once delay has passed; it never resets time or
                // leaves the step by itself.
                if (time > delay)
                {
                    mySpriteRenderer.enabled = false;
                }
                break;
            case Block.STEP.SHOW:
                if (time > delay)
                {
                    mySpriteRenderer.enabled = true;
                    time = 0.0f;
                    step = Block.STEP.WAIT;
                }
                break;
            case Block.STEP.WAIT:
            case Block.STEP.DAMAGE:
                // The squared-length test alone limits contact to a sphere of radius hit_size
                // around the block. The z test further requires the player and block to be within
                // 0.5 in depth.
                if (block_root.isCalc)
                {
                    Vector3 vec = Data.playercontroller.pos - transform.position;
                    //1x2のサイズのブロックのヒットサイズ
                    if (Mathf.Abs(vec.x) < hit_size && Mathf.Abs(vec.y) < hit_size &&
                        Mathf.Abs(vec.z) < 0.5f && //そうすれば高さが揃ってるブロックにしか当たらなくなるだろ
                        vec.sqrMagnitude < (hit_size * hit_size))
                    {
                        switch (type)
                        {
                            case Block.TYPE.WAKEPOINT:
                            case Block.TYPE.FLAT:
                            case Block.TYPE.NOBREAK:
                            case Block.TYPE.BOM:
                            case Block.TYPE.DAMAGE_04:
                            case Block.TYPE.DAMAGE_03:
                            case Block.TYPE.DAMAGE_02:
                            case Block.TYPE.DAMAGE_01:
                                // HitBlock(0) decides whether the block breaks. Every contact also
                                // counts toward the player's BleakNum, which limits how many
                                // blocks one attack passes through.
                                HitBlock(0);
                                Data.playercontroller.BleakNum++;
                                //当たり判定が発生する回数
                                if (block_root.BleakNumMax + Data.item_HitUp <= Data.playercontroller.BleakNum || !Data.playercontroller.isAttack)
                                {
                                    // Against an enemy with FLAG 4, a weapon with bit 2 set, or
                                    // PowUpType 4, the player is not reflected. An attacking
                                    // player hitting a FLAG 4 enemy keeps 40% of its speed
                                    // instead, and BleakNum gets one more count.
                                    if (Data.en[block_root.ID].FLAG == 4 ||
                                        (Data.playercontroller.WeaponType & 2) == 2 ||
                                        Data.playercontroller.PowUpType == 4)
                                    {
                                        if (Data.playercontroller.isAttack &&
                                            Data.en[block_root.ID].FLAG == 4)
                                        {
                                            //反射なしズシャーってなる
                                            Data.playercontroller.move_vec *= 0.4f;
                                            Data.playercontroller.BleakNum++;
                                        }
                                    }
                                    else
                                    {

                                        //反射壁
                                        if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
                                        {
                                            Data.playercontroller.isHitX = -1;
                                        }
                                        else
                                        {
                                            Data.playercontroller.isHitY = -1;
                                        }

                                        // The block's own motion over the last frame is passed on,
                                        // so moving blocks push the player: a 0.02 shift in x
                                        // gives a force of 1.0.
                                        Vector3 vec2 = (transform.position - old_pos);
                                        vec2.z = 0;
                                        Data.playercontroller.force_vec = vec2 * 50.0f;
                                    }
                                    //貫通カウント決着
                                    if (Data.playercontroller.isAttack && block_root.BleakNumMax + Data.item_HitUp <= Data.playercontroller.BleakNum)
                                    {
                                        Data.AddSp(100);
                                        //貫通スペシャルゲージUP
                                        Data.playercontroller.isAttack = false;
                                    }
                                }
                                break;
                        }
                    }
                }
                break;
            case Block.STEP.DEAD:
                // move_vec here was set by HitBlock or BreakBlock.
                transform.position += move_vec * Time.deltaTime;
                if (type == Block.TYPE.COIN)            //金色だけ
                {
                    Vector3 vec = Data.playercontroller.pos - transform.position;
                    float l = vec.sqrMagnitude;

                    //次引く方向
                    move_vec = move_vec * (1.0f - 2.0f * Time.deltaTime);
                    move_vec.z = -transform.position.z;

                    // During the first second, the scale moves 5% per frame toward 0.09 for gold
                    // coins and 0.11 for coloured coins. This starts from the absolute 2.0 or 2.5
                    // scale set in HitBlock.
                    if (time < 1.0f)
                    {
                        if (colorType == 0)
                        {
                            transform.localScale = new Vector3(1.8f, 1.8f, 1.8f) * 0.05f + transform.localScale * 0.95f;
                        }
                        else
                        {
                            transform.localScale = new Vector3(2.2f, 2.2f, 2.2f) * 0.05f + transform.localScale * 0.95f;
                        }
                    }
                    else
                    {
                        // The magnet radius is compared squared against l. Inside it the coin
                        // flies straight at the player at 400 * deltaTime per frame, which is
                        // about 6.7 units per second at 60 frames per second.
                        if (Data.playercontroller.magnet * Data.playercontroller.magnet > l)
                        {
                            move_vec = vec.normalized * Time.deltaTime * 400.0f;
                        }
                        if (colorType != 0) { move_vec.z -= 0.3f; }

                        // A squared distance under 0.36 means the coin is within 0.6 units and is
                        // collected. colorType 2 adds MP, 3 adds HP and 4 adds SP, each raised by
                        // its own item level; any other kind adds the root's CoinNum gold.
                        if (l < 0.36f)
                        {
                            if (colorType == 2)
                            {
                                Data.effectroot.PlayEff_Bounsu(Data.playercontroller.pos, 423);
                                Data.AddMp(1 + Data.sd.item[Data.i_DOT_MP]);
                                Sound.PlaySe("heal");
                            }
                            else if (colorType == 3)
                            {
                                Data.effectroot.PlayEff_Bounsu(Data.playercontroller.pos, 424);
                                Data.AddHp(1 + Data.sd.item[Data.i_DOT_HP]);
                                Sound.PlaySe("heal");
                            }
                            else if (colorType == 4)
                            {
                                Data.effectroot.PlayEff_Bounsu(Data.playercontroller.pos, 999);
                                Data.AddSp(200 + Data.sd.item[Data.i_DOT_POW] * 10);
                                Sound.PlaySe("heal");
                            }
                            else
                            {
                                Data.getgold += block_root.CoinNum;
                                Data.PlayEffectRnd(EFF_MOVE.GOLD_GET, 0, transform.position, 0.0f, 0.2f, Vector3.zero, 360, 0);
                            }

                            // The money sound plays at most once per 0.2 seconds, shared across
                            // all blocks through Data.money_se_interval, and never for SP coins.
                            if (colorType != 4 && Data.money_se_interval <= 0.0f)
                            {
                                Data.money_se_interval = 0.2f;
                                Sound.PlaySe("money");
                            }
                            Reset();
                        }
                    }

                    // Uncollected coins are recycled after ten seconds.
                    if (time > 10.0f)
                    {
                        Reset();
                    }
                }
                else
                {
                    // Non-coin debris flies for one second and is then recycled.
                    if (time > 1.0f)
                    {
                        Reset();
                    }
                }
                break;
            case Block.STEP.PLAYER2:
                transform.position += move_vec * Time.deltaTime;
                if (time > 1.0f)
                {
                    Reset();
                }
                break;
            case Block.STEP.DEADEND:
                // DEADEND spins at 400 degrees per second and fades out linearly, so alpha reaches
                // 0 at the 0.5 second timeout.
                transform.eulerAngles += new Vector3(0.0f, 0.0f, 400.0f) * Time.deltaTime;
                mySpriteRenderer.color = new Color(1, 1, 1, 1.0f - time * 2.0f);
                transform.position += move_vec * Time.deltaTime;
                if (time > 0.5f)
                {
                    Reset();
                }
                break;
        }

        // Stored after the step has moved the block, so the next frame's reflection sees exactly
        // one frame of movement.
        old_pos = transform.position;

        if (type == Block.TYPE.WAKEPOINT)
        {
            // The angle is set from the global clock rather than added to, so all WAKEPOINT blocks
            // stay in the same rotation.
            transform.eulerAngles = new Vector3(0.0f, 0.0f, Data.MainTime * 80.0f);
        }
        if (type == Block.TYPE.DAMAGE_02)
        {
            if (Data.Meimetu > 0.0f)
            {
                // DAMAGE_02 blocks grow by Data.Meimetu while it is positive and snap back to
                // origin_scale otherwise. The z scale is set to 0.
                transform.localScale = new Vector3(origin_scale.x * (1.0f + Data.Meimetu), origin_scale.y * (1.0f + Data.Meimetu), 0.0f);
            }
            else
            {
                transform.localScale = origin_scale;
            }
        }

        //速い明滅速度
        if (colorType == 1)
        {
            if (Data.Meimetu_fast > 0.0f)
            {
                // The red channel becomes Meimetu_fast + 1, above the usual 0..1 range, while the
                // scale grows to at least twice origin_scale.
                transform.localScale = new Vector3(origin_scale.x * (2.0f + Data.Meimetu_fast), origin_scale.y * (2.0f + Data.Meimetu_fast), 0.0f);
                mySpriteRenderer.color = new Color(Data.Meimetu_fast + 1.0f, mySpriteRenderer.color.g, mySpriteRenderer.color.b, 1.0f);

            }
            else
            {
                transform.localScale = origin_scale;
            }
        }

    }

    /// <summary>
    /// Returns the block to the pool. The 20.2 scale set here is the baseline that the next
    /// setBlock multiplies from.
    /// </summary>
    public void Reset()
    {
        transform.parent = null;
        transform.localScale = origin_scale = new Vector3(20.2f, 20.2f, 1);
        transform.eulerAngles = new Vector3(0, 0, 0);
        mySpriteRenderer.enabled = false;
        type = Block.TYPE.ROOT;
        time = 0.0f;
        colorType = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Converts a block to btype unless it is already NOBREAK or BOM. Only NOBREAK and WAKEPOINT
    /// get a new sprite, tint, depth offset and scale; any other btype only changes type.
    /// origin_scale is not updated, so later pulses still use the setBlock scale.
    /// </summary>
    public void SetWeak(Block.TYPE btype)
    {
        if (type != Block.TYPE.NOBREAK && type != Block.TYPE.BOM)
        {
            type = btype;
            if (type == Block.TYPE.NOBREAK)
            {
                mySpriteRenderer.color = Color.white;
                mySpriteRenderer.sprite = Data.sprites[(int)type];
                transform.position += new Vector3(0.0f, 0.0f, -0.2f);
                transform.localScale = origin_scale * 2.0f;
            }
            if (type == Block.TYPE.WAKEPOINT)
            {
                mySpriteRenderer.sortingOrder = 10;             //表示優先度
                mySpriteRenderer.color = Color.white;
                mySpriteRenderer.sprite = Data.sprites[(int)type];
                transform.position += new Vector3(0.0f, 0.0f, -0.2f);
                transform.localScale = origin_scale * 3.0f;
            }
        }
    }



    /// <summary>
    /// attacktype 0 is player contact from Update; attacktype 1 and 2 break the block even when the
    /// player is not attacking. The result is false when the block neither breaks nor can break,
    /// and true otherwise.
    /// </summary>
    public bool HitBlock(int attacktype)
    {
        if (block_root == null)
        {
            return false;
        }

        // On contact, NOBREAK blocks never break. Unless the player is powered up or the shared
        // 0.5 second hit_block_interval is still running, they flash the root's material, reflect
        // the player, shake the camera and play a sound.
        if (attacktype == 0 && type == Block.TYPE.NOBREAK)
        {
            if (Data.playercontroller.PowUpTime <= 0 && Data.hit_block_interval <= 0)
            {
                Vector3 vec = Data.playercontroller.pos - transform.position;

                //ヒット
                block_root.mySpriteRenderer.material.color = new Color(0, 10, 10, 1);

                //反射壁
                if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
                {
                    Data.playercontroller.isHitX = -1;
                }
                else
                {
                    Data.playercontroller.isHitY = -1;
                }

                Data.QuakeCamera(0.2f);
                Sound.PlaySe("miss");

                Data.hit_block_interval = 0.5f;
            }

            return false;
        }

        // On contact, bombs act like NOBREAK but also push the player 0.25 units away and redirect
        // its current speed outward. A player moving at 8 leaves at 8 along the planar line from
        // the block, with 0.25 seconds of damage time.
        if (attacktype == 0 && type == Block.TYPE.BOM)
        {
            if (Data.playercontroller.PowUpTime <= 0 && Data.hit_block_interval <= 0)
            {
                Vector3 vec = Data.playercontroller.pos - transform.position;

                //ヒット
                block_root.mySpriteRenderer.material.color = new Color(0, 10, 10, 1);

                //反射壁
                if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
                {
                    Data.playercontroller.isHitX = -1;
                }
                else
                {
                    Data.playercontroller.isHitY = -1;
                }

                Data.QuakeCamera(0.2f);

                Vector3 v = (Data.playercontroller.pos - transform.position).normalized;
                v.z = 0;
                Data.player.transform.position += v * 0.25f;
                Data.playercontroller.force_vec = v.normalized * Data.playercontroller.move_vec.magnitude * 1.0f;
                Data.playercontroller.move_vec = Data.playercontroller.force_vec * 1.0f;
                Data.playercontroller.damage_time = 0.25f;

                Sound.PlaySe("miss");

                Data.hit_block_interval = 0.5f;
            }

            return false;
        }

        // This test relies on the declaration order of Block.TYPE: every value at or after
        // DAMAGE_04 takes this branch. One hit per shared 0.5 second interval steps damage down
        // 04, 03, 02, then FLAT, and 01 also becomes FLAT.
        if (type >= Block.TYPE.DAMAGE_04)
        {
            if (Data.hit_block_interval <= 0)
            {
                switch (type)
                {
                    case Block.TYPE.FLAT:
                        break;
                    case Block.TYPE.DAMAGE_01:
                        type = Block.TYPE.FLAT;
                        break;
                    case Block.TYPE.DAMAGE_02:
                        type = Block.TYPE.FLAT;
                        break;
                    case Block.TYPE.DAMAGE_03:
                        type = Block.TYPE.DAMAGE_02;
                        break;
                    case Block.TYPE.DAMAGE_04:
                        type = Block.TYPE.DAMAGE_03;
                        break;
                }
                mySpriteRenderer.sprite = Data.sprites[(int)type];
                Data.hit_block_interval = 0.5f;
            }

            return false;
        }

        // From here the block breaks: by attacktype 1 or 2, or by any contact while the player is
        // attacking.
        if (attacktype == 1 || attacktype == 2 || Data.playercontroller.isAttack)
        {
            //状態異常Blockを破壊した場合は状態異常ブロック数を一つ減らす
            if (type == Block.TYPE.WAKEPOINT)
            {
                // Breaking a WAKEPOINT brightens Data.sol, breaks a 4 by 4 line set around its
                // cell through BlockBreakLine, and asks the root to mark one more WAKEPOINT.
                Data.sol.intensity = 0.9f;
                Data.QuakeCamera(0.2f);
                block_root.BlockBreakLine(i_pos.x, i_pos.y, 4, 4);
                block_root.wake_num--;
                block_root.RandamWeak(1, Block.TYPE.WAKEPOINT);
                Sound.PlaySe("clier");
            }

            // Debris flies in a random direction, always toward negative z, with a push of 5 along
            // the player's movement direction.
            move_vec = new Vector3(Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f), Random.Range(-0.1f, -5.0f)) + (Data.playercontroller.move_vec).normalized * 5.0f;
            block_root.block_num--;
            time = 0.0f;
            step = Block.STEP.DEAD;
            transform.parent = null;
            colorType = 0;

            //コインコンボ発生率
            int f_per = 20;
            if (block_root.ID == 19) { f_per += 10; }
            if (block_root.ID == 20) { f_per += 20; }
            if (block_root.ID == 39) { f_per += 30; }
            if (block_root.ID == 40) { f_per += 40; }
                
            mySpriteRenderer.enabled = true;

            if (Data.playercontroller.nComboNum >= 5 &&
                Data.sd.item[Data.i_HIT_DOT] > 0)
            {
                // Combo bonus uses integer division: a combo of 20 with item level 2 gives 20 * 12
                // / 100 + 1 = 3, so the chance becomes 23.
                f_per += (Data.playercontroller.nComboNum * (10 + Data.sd.item[Data.i_HIT_DOT])) / 100 + 1;
            }

            if (Data.playercontroller.PowUpTime > 0 &&
                Data.playercontroller.PowUpType == 4 &&
                Data.sd.item[Data.i_BST_DOT] > 0)
            {
                f_per += Data.sd.item[Data.i_BST_DOT];
            }
            // The debris effect uses the block's colour before any coin tint below; big roots play
            // it twice.
            Data.PlayEffectBlockBlack(transform.position, 0.0f, 0.3f, mySpriteRenderer.color);
            if (block_root.isbig != 0)
            {
                Data.PlayEffectBlockBlack(transform.position, 0.0f, 0.3f, mySpriteRenderer.color);
            }

            //コイン
            if (Random.Range(0, 100) < (f_per + Data.sd.item[Data.i_UP_DOT]) && Data.eventroot.battle_num_max != 99)
            {
                type = Block.TYPE.COIN;
                mySpriteRenderer.sprite = Data.sprites[0];
                transform.eulerAngles = new Vector3(0, 0, 315);
                move_vec *= 0.3f;

                // Out of 1500 rolls, 0 to 99 gives an MP coin, except on attacktype 2 where those
                // rolls fall to the next test. Rolls 100 to 199 give an SP coin, rolls 200 to 209
                // give an HP coin, and the rest give gold.
                int f_rnd = Random.Range(0, 1500);
                if (f_rnd < 100 && attacktype != 2)
                {
                    colorType = 2;
                }
                else if (f_rnd < 100 + 100)
                {
                    colorType = 4;
                }
                else if (f_rnd < 100 + 100 + 10)
                {
                    colorType = 3;
                }

                // At a time scale of 10 or more, gold coins are credited at once and recycled.
                // This skips the hit sound, combo and attack counters below.
                if (Time.timeScale >= 10 && colorType == 0)
                {
                    Data.getgold += block_root.CoinNum;
                    Reset();
                    return true;
                }

                // A nonzero etc[1] turns SP coins into gold. This runs after the fast-forward
                // check, so these coins still fly and are collected normally.
                if (Data.sd.etc[1] != 0 && colorType == 4)
                {
                    colorType = 0;
                }

                //大きさ
                if (colorType == 0)
                {
                    transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                }
                else
                {
                    transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                }

                //色
                if (colorType == 2)
                {
                    mySpriteRenderer.color = new Color(1, 0, 0, 1);                    
                }
                else if (colorType == 3)
                {
                    mySpriteRenderer.color = new Color(0, 1, 1, 1);
                }
                else if (colorType == 4)
                {
                    mySpriteRenderer.color = new Color(1, 0, 1, 1);
                }
                else
                {
                    mySpriteRenderer.color = new Color(1, 1, 0, 1);
                }

            }

            // Hit feedback is limited to once per 0.15 seconds across all blocks. The root's flash
            // colour depends on the attack type and the enemy FLAG.
            if (Data.hit_se_interval <= 0)
            {
                if (attacktype == 2 && 
                    (Data.en[block_root.ID].FLAG == 1 ||
                    Data.en[block_root.ID].FLAG == 2 ||
                    Data.en[block_root.ID].FLAG == 3))
                {
                    //ヒット
                    block_root.mySpriteRenderer.material.color = new Color(0, 10, 10, 1);
                }
                else if (attacktype == 0 && Data.en[block_root.ID].FLAG == 4)
                {
                    //ヒット
                    block_root.mySpriteRenderer.material.color = new Color(0, 10, 10, 1);
                }
                else
                {
                    //ヒット
                    block_root.mySpriteRenderer.material.color = new Color(5, 5, 10, 1);
                }
                
                
                Data.hit_se_interval = 0.15f;
                Sound.PlaySe("hit_normal");
                Data.QuakeCamera(0.15f);

                //カメラ振動方向
                Data.fCameraQuakeVec = Quaternion.Euler(0, 0, Data.player.transform.eulerAngles.z + 90) * new Vector3(1, 0, 0);

                Data.playercontroller.HitCombo();
            }
            block_root.isHit = 1;
            Data.AttackTime = 0.5f;
            Data.AttackNum++;
        }

        return true;
    }

    //死判定函数
    public bool BreakBlock()
    {
        if (step != Block.STEP.DEAD)
        {
            move_vec = new Vector3(Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f), Random.Range(0.0f, -5.0f));
            time = 0.0f;
            colorType = 0;

            step = Block.STEP.DEAD;
        }
        return true;
    }

}
