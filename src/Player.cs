/*
 * Drives the player character through a walk-in at start, then per-frame timers in Update and
 * input handling in LateUpdate while Data.game_state is 1. Input starts a Spine animation and sets
 * is_fire. Spine events (kame, skill1, skill2, hit) and Complete callbacks then apply damage,
 * spawn objects and clean up, return to idle and clear is_fire. Mana, health, shield and damage
 * are reported to ManagerController.instance, which also holds the enemy list and the slow-motion
 * and shield flags. Incoming bullets and pickups arrive through OnTriggerEnter2D, and Robo calls
 * set_hit to make the player melee it.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class Player : MonoBehaviour {
    /// <summary>
    /// True from the moment an action's animation starts until its event or Complete handler
    /// returns to idle. While it is set, movement and every new action are refused.
    /// </summary>
    bool is_fire;
    /// <summary>
    /// Raised in LateUpdate when either axis is non-zero and cleared in the next Update after one
    /// Move, so each frame of input moves the player at most once.
    /// </summary>
    bool is_move;
    /// <summary>
    /// Set when the vannoicong animation completes. Update then runs the time_delay_saiya cooldown
    /// and clears it.
    /// </summary>
    bool is_reload;
    float dirX;
    float dirY;
    float rotateAngle;
    SkeletonAnimation playerSkeletonAnimation;

    public int dame_attack;
    public float heath;
    public float mana;
    public int mana_cost_skill1;
    public int mana_cost_skill2;
    public int mana_cost_kame;
    public int mana_cost_saiya;
    public float time_saiya;
    public float time_delay_saiya;
    public int mana_reload;
    public float time_reload_mana;
    public float moveSpeed;
    public SkeletonAnimation kameSkeletonAnimation;
    public Transform enemy_target;
    public Transform dan_position;
    public string name_bullet;
    public string name_skill;

    public GameObject saiya;
    public GameObject shield;

    /// <summary>
    /// Timers advanced by Time.deltaTime in Update and reset to 0 when their period ends.
    /// </summary>
    float count_time_delay_reload;
    float count_time_saiya;
    float count_time_shield;

    /// <summary>
    /// False during the walk-in. The game timers in Update run only once it is true.
    /// </summary>
    bool is_start;
    /// <summary>
    /// Walk-in end point, 1.92 units right of the spawn x.
    /// </summary>
    float tranform_x_target;

    float count_time_reload_mana;

    /// <summary>
    /// Current values, kept within 0..heath and 0..mana by the code that changes them.
    /// </summary>
    float current_heath;
    float current_mana;

    /// <summary>
    /// Position before a melee attack. It is restored when the attack animation completes, so the
    /// lunge to the target is temporary.
    /// </summary>
    Vector3 current_pos;

    float ratio_mana;

    /// <summary>
    /// Placement flags read by the skill2 event, and the shot count read by CreateBullet.
    /// </summary>
    public bool creat_skill_pos_y_target;
    public bool bullet_from_me;
    public int number_bullet;

    public Robo robo;

    /// <summary>
    /// Set when a non-normal enemy bullet lands. For one second after that, further non-normal
    /// bullets are ignored, while normal ones still hit.
    /// </summary>
    bool is_hurt_by_kame;
    float count_hurt_by_kame;
    /// <summary>
    /// Subscribes to the Spine events here, so OnEvent fires for every event on the player
    /// skeleton. The first target is chosen immediately through select_target.
    /// </summary>
    void Start () {
        current_heath = heath;
        current_mana = mana;

        is_fire = false;
        is_move = false;
        
        playerSkeletonAnimation = GetComponent<SkeletonAnimation>();
        if(playerSkeletonAnimation == null) {
            print("null");
        }
        playerSkeletonAnimation.AnimationState.Event += OnEvent;
        playerSkeletonAnimation.AnimationState.Complete += State_Complete;

        is_start = false;
        tranform_x_target = transform.position.x + 1.92f;

        select_target();

        ratio_mana = 1.25f;

        is_hurt_by_kame = false;
        count_hurt_by_kame = 0;
    }
    void State_Complete(TrackEntry trackEntry)
    {
    }
    /// <summary>
    /// Turns the whole player toward the target using atan2 of the offset: a target 3 right and 3
    /// up gives 45 degrees. The beam child plays once on track 1, and slow motion stays on until
    /// the beam completes.
    /// </summary>
    void Create_Kame()
    {
        float angle = Mathf.Atan2(-transform.position.y + enemy_target.position.y, -transform.position.x + enemy_target.position.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        kameSkeletonAnimation.gameObject.SetActive(true);
        kameSkeletonAnimation.AnimationState.SetAnimation(1, "animation", false);
        // Removed first, so the callback runs once when the beam animation completes.
        kameSkeletonAnimation.AnimationState.Complete -= Kame_AnimationState_Complete;
        kameSkeletonAnimation.AnimationState.Complete += Kame_AnimationState_Complete;
        ManagerController.instance.is_slowmotion = true;
    }

    /// <summary>
    /// Undoes everything Create_Kame set: the idle loop returns, the beam is hidden, rotation is
    /// reset, is_fire is cleared, slow motion is switched off and the time scale goes back to 1.
    /// </summary>
    void Kame_AnimationState_Complete(TrackEntry trackEntry)
    {
        playerSkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
        kameSkeletonAnimation.gameObject.SetActive(false);
        transform.rotation = Quaternion.identity;
        is_fire = false;
        ManagerController.instance.is_slowmotion = false;
        Time.timeScale = 1;
    }
    /// <summary>
    /// Events are matched by their name in the Spine data. Each branch does the work for one
    /// action. Only skill2 returns to idle here; skill1 does so in CreateBullet, kame in
    /// Kame_AnimationState_Complete and attack in AnimationState_Complete.
    /// </summary>
    void OnEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name.Equals("kame"))
        {
            // A new random target is chosen at the moment the beam fires, not when the button was
            // pressed.
            select_target();

            Create_Kame();
        }
        if (e.Data.Name.Equals("skill1"))
        {
            StartCoroutine(CreateBullet());
        }
        if (e.Data.Name.Equals("skill2"))
        {
            SoundManager.PlaySound("skilldb");
            select_target();
            GameObject bullet = ObjectPool.instance.GetObjectForType(name_skill, false, true);
            // Three placements are possible. With creat_skill_pos_y_target off, the skill keeps
            // its pooled y and takes the target's x. With it on, the skill goes to the target's x
            // and y, or, when bullet_from_me is set, to the player's x at the target's y.
            if (!creat_skill_pos_y_target)
            {
                bullet.transform.position = new Vector3(enemy_target.position.x, bullet.transform.position.y, -1);
            }
            else
            {
                if (!bullet_from_me)
                {
                    bullet.transform.position = new Vector3(enemy_target.position.x, enemy_target.transform.position.y, -1);
                }
                else
                {
                    bullet.transform.position = new Vector3(transform.position.x, enemy_target.transform.position.y, -1);
                }
            }

            playerSkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
            is_fire = false;
        }
        if(e.Data.Name.Equals("hit"))
        {
            // The x threshold decides between hitting an enemy and hitting the robo. A melee on
            // the robo places the player 1.5 left of it, and the robo is hurt only when it lies
            // within 2 units on both axes.
            if(transform.position.x > 3.4f)
            {
                int dame = dame_attack;
                if (Data.saiya)
                {
                    // Damage grows in two steps: +50% while Data.saiya is on, then +50% more on a
                    // crit. RoundToInt rounds halves to even, so 20 becomes 30 and then 45, and 25
                    // becomes 37.
                    dame += Mathf.RoundToInt(dame * 0.5f);
                }
                // Random.Range(0, 1000) yields 0..999, and modulo 100 spreads this evenly over
                // 0..99, so values below 25 give a 25% crit chance.
                int crit = Random.Range(0, 1000) % 100;
                if (crit < 25)
                {
                    dame += Mathf.RoundToInt(dame * 0.5f);
                    GameObject txt_crit = ObjectPool.instance.GetObjectForType("crit", false, true);
                    txt_crit.transform.position = new Vector3(enemy_target.position.x - 0.5f, enemy_target.position.y + 0.25f, -1.5f);
                }
                enemy_target.GetComponent<Enemy>().set_heath(dame);

                // A pooled label shows the final damage at the target, placed in front at z -1.7.
                GameObject txt = ObjectPool.instance.GetObjectForType("txt", false, true);
                EvmeTo.LabelGui labelGUI = txt.GetComponent<EvmeTo.LabelGui>();
                labelGUI.setText("-" + dame);
                labelGUI.Build();
                txt.transform.position = new Vector3(enemy_target.position.x, enemy_target.position.y, -1.7f);
            }
            else
            {
                if(Mathf.Abs(robo.transform.position.x - transform.position.x) < 2)
                {
                    if(Mathf.Abs(robo.transform.position.y-transform.position.y) < 2)
                    {
                        robo.hurt();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires number_bullet shots. The first leaves at once from dan_position. Each later one
    /// follows after a random 0.2 to 0.4 s wait, up to 0.8 units above or below. With number_bullet
    /// 0, the player goes straight back to idle.
    /// </summary>
    IEnumerator CreateBullet()
    {
        SoundManager.PlaySound("skill2");
        float time_delay = 0;
        float delta_y = 0;
        int count = 0;
        while (count < number_bullet)
        {
            yield return new WaitForSeconds(time_delay);
            GameObject bullet = ObjectPool.instance.GetObjectForType(name_bullet, false, true);
            bullet.transform.position = dan_position.position + new Vector3(0, delta_y, 0);
            time_delay = Random.Range(0.2f, 0.4f);
            delta_y = Random.Range(-0.8f, 0.8f);
            count++;
        }
        playerSkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
        is_fire = false;
    }

    // Update is called once per frame
    void Update () {
        // The game timers below run only after the walk-in and while Data.game_state is 1.
        // LateUpdate handles the input that feeds them.
        if(is_start)
        {
            if (Data.game_state == 1)
            {
                if (is_move && !is_fire)
                {
                    Move();
                    is_move = false;
                }
                if (is_reload)
                {
                    // Cooldown after vannoicong: progress goes to the manager each frame, and
                    // set_reload(true) is sent once time_delay_saiya has passed.
                    if (count_time_delay_reload < time_delay_saiya)
                    {
                        count_time_delay_reload += Time.deltaTime;
                        ManagerController.instance.set_percent_reload(count_time_delay_reload, time_delay_saiya);
                    }
                    else
                    {
                        ManagerController.instance.set_reload(true);
                        count_time_delay_reload = 0;
                        is_reload = false;
                    }
                }
                // Data.saiya stays on for time_saiya seconds, after which the saiya object is
                // hidden.
                if (Data.saiya)
                {
                    if (count_time_saiya < time_saiya)
                    {
                        count_time_saiya += Time.deltaTime;
                    }
                    else
                    {
                        count_time_saiya = 0;
                        Data.saiya = false;
                        saiya.SetActive(false);
                    }
                }
                if (current_mana < mana)
                {
                    if (count_time_reload_mana < time_reload_mana)
                    {
                        count_time_reload_mana += Time.deltaTime;
                    }
                    else
                    {
                        // Regeneration adds 75% of mana_reload, rounded up, every time_reload_mana
                        // seconds while mana is below full. For example, mana_reload 10 gives
                        // ceil(7.5) = 8.
                        set_mana(Mathf.CeilToInt(mana_reload - (0.25f * mana_reload)));
                        count_time_reload_mana = 0;
                    }
                }
                
                // The shield lasts a fixed 10 seconds. set_shield also zeroes the counter, so
                // picking up another shield restarts it.
                if(ManagerController.instance.is_shield)
                {
                    if(count_time_shield < 10)
                    {
                        count_time_shield += Time.deltaTime;
                    }
                    else
                    {
                        set_shield(false);
                        count_time_shield = 0;
                    }
                }

                if (is_hurt_by_kame)
                {
                    if (count_hurt_by_kame < 1)
                    {
                        count_hurt_by_kame += Time.deltaTime;
                    }
                    else
                    {
                        count_hurt_by_kame = 0;
                        is_hurt_by_kame = false;
                    }
                }
            }
        }
        else
        {
            // Walk-in: the player moves right at moveSpeed until tranform_x_target. Then
            // Data.game_state is set to 0 and the manager's fighting() is called once.
            if(transform.position.x < tranform_x_target)
            {
                transform.position = new Vector3(transform.position.x + Time.deltaTime * moveSpeed, transform.position.y, -0.5f);
            }
            else
            {
                Data.game_state = 0;
                is_start = true;
                ManagerController.instance.fighting();
            }    
        }
        
    }
    
    /// <summary>
    /// Reads ETCInput buttons and axes only while Data.game_state is 1. Every action button plays
    /// its sound even when the player is busy, but acts only if is_fire is false. Skills also need
    /// current_mana of at least the scaled cost; otherwise set_nomana is called.
    /// </summary>
    private void LateUpdate()
    {
        if (Data.game_state == 1)
        {
            if ((ETCInput.GetAxis("Vertical") != 0 || ETCInput.GetAxis("Horizontal") != 0))
            {
                is_move = true;
            }
            
            if(ETCInput.GetButtonDown("kame"))
            {
                SoundManager.PlaySound("button");
                if (!is_fire)
                {
                    // All mana costs are scaled by ratio_mana, which is 1.25 and rounded up. For
                    // example, a cost of 30 takes ceil(37.5) = 38.
                    if(current_mana >= Mathf.CeilToInt(mana_cost_kame * ratio_mana))
                    {
                        int num = Random.Range(1, 3);
                        num = 2;
                        SoundManager.PlaySound("kame" + num);
                        // The scaled cost is taken at once, so the mana is spent before the kame
                        // event fires.
                        set_mana(-Mathf.CeilToInt(mana_cost_kame * ratio_mana));
                        is_fire = true;
                        playerSkeletonAnimation.AnimationState.SetAnimation(0, "kame", false);
                    }
                    else
                    {
                        ManagerController.instance.set_nomana();
                    }
                    
                }
            }

            if(ETCInput.GetButtonUp("kame"))
            {
            }
            if(ETCInput.GetButtonDown("attack"))
            {
                SoundManager.PlaySound("click_fight");
                if(!is_fire)
                {
                    // The attack button swings in place. set_hit is the path that first moves the
                    // player to a target.
                    is_fire = true;
                    current_pos = transform.position;
                    playerSkeletonAnimation.AnimationState.SetAnimation(0, "attack", false);
                    // Like the beam, the handler is removed first so copies do not pile up. The
                    // handler filters by animation name.
                    playerSkeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
                    playerSkeletonAnimation.AnimationState.Complete += AnimationState_Complete;
                }
                
            }

            if(ETCInput.GetButtonDown("skill1"))
            {
                SoundManager.PlaySound("button");
                if (!is_fire)
                {
                    if (current_mana >= Mathf.CeilToInt(mana_cost_skill1 * ratio_mana))
                    {
                        set_mana(-Mathf.CeilToInt(mana_cost_skill1 * ratio_mana));
                        is_fire = true;
                        playerSkeletonAnimation.AnimationState.SetAnimation(0, "skill1", false);
                    }
                    else
                    {
                        ManagerController.instance.set_nomana();
                    }
                }
                    
            }

            if (ETCInput.GetButtonDown("skill2"))
            {
                SoundManager.PlaySound("button");
                if (!is_fire)
                {
                    if (current_mana >= Mathf.CeilToInt(mana_cost_skill2 * ratio_mana))
                    {
                        set_mana(-Mathf.CeilToInt(mana_cost_skill2 * ratio_mana));
                        is_fire = true;
                        playerSkeletonAnimation.AnimationState.SetAnimation(0, "skill2", false);
                    }
                    else
                    {
                        ManagerController.instance.set_nomana();
                    }
                }
            }

            if(ETCInput.GetButtonDown("reload"))
            {
                SoundManager.PlaySound("button");
                if (!is_fire)
                {
                    // When it completes, vannoicong refills mana and starts Data.saiya; see
                    // AnimationState_Complete.
                    if (current_mana >= Mathf.CeilToInt(mana_cost_saiya * ratio_mana))
                    {
                        set_mana(-Mathf.CeilToInt(mana_cost_saiya * ratio_mana));
                        is_fire = true;
                        playerSkeletonAnimation.AnimationState.SetAnimation(0, "vannoicong", false);
                        playerSkeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
                        playerSkeletonAnimation.AnimationState.Complete += AnimationState_Complete;
                    }
                    else
                    {
                        ManagerController.instance.set_nomana();
                    }
                }
            }

            if (ETCInput.GetButtonDown("blue")) {
                SoundManager.PlaySound("anvatpham");
                // Beans used from the buttons need a stored count above 0, and the manager is then
                // given -1 for the shown count. A blue bean restores half of max mana, so a max of
                // 100 gives 50.
                if(Utilities.PlayerPrefs.GetInt(Data.key_blue_pean) > 0)
                {
                    ManagerController.instance.set_remana(transform.position);
                    set_mana(Mathf.RoundToInt(mana / 2));// ve nua mana
                    ManagerController.instance.set_blue_bean_txt(-1);
                }
            }
            if (ETCInput.GetButtonDown("red")) {
                SoundManager.PlaySound("anvatpham");
                if(Utilities.PlayerPrefs.GetInt(Data.key_red_pean) > 0)
                {
                    ManagerController.instance.set_regen(transform.position);
                    // A red bean heals half of max health, capped at heath. For example, 80 of 100
                    // ends at 100, not 130.
                    current_heath += Mathf.RoundToInt(heath / 2);
                    if(current_heath > heath)
                    {
                        current_heath = heath;
                    }
                    ManagerController.instance.set_percent_heath(current_heath, heath);
                    ManagerController.instance.set_red_bean_txt(-1);
                }
            }
        }
        
    }

    /// <summary>
    /// Shared Complete handler for attack and vannoicong. The track entry's string is compared with
    /// the animation name, so other animations finishing on this skeleton do nothing here.
    /// </summary>
    void AnimationState_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.ToString().Equals("vannoicong"))
        {
            ManagerController.instance.set_reload(false);

            // Mana is refilled to full and the saiya state starts. Update then times both the buff
            // and the reload cooldown.
            current_mana = mana;
            ManagerController.instance.set_percent_mana(current_mana, mana);

            saiya.SetActive(true);

            playerSkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
            is_fire = false;

            is_reload = true;
            Data.saiya = true;
        }
        if(trackEntry.ToString().Equals("attack"))
        {
            playerSkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
            is_fire = false;
            // Returns the player from the melee spot to where the attack began.
            transform.position = current_pos;
        }
    }

    /// <summary>
    /// Axes are rounded to -1, 0 or 1, so speed does not depend on stick tilt. Position is then
    /// clamped: x from -6.4 up to 0.5 left of the current target, and y within -3.6..3.6. z is
    /// fixed at -0.5.
    /// </summary>
    void Move()
    {
        dirX = Mathf.RoundToInt(ETCInput.GetAxis("Horizontal"));
        dirY = Mathf.RoundToInt(ETCInput.GetAxis("Vertical"));
        transform.position = new Vector3(dirX * moveSpeed * Time.deltaTime + transform.position.x, dirY * moveSpeed * Time.deltaTime + transform.position.y, -0.5f);

        if(transform.position.x < -6.4f)
        {
            transform.position = new Vector3(-6.4f, transform.position.y, -0.5f);
        }

        if(transform.position.x > enemy_target.transform.position.x - 0.5f)
        {
            transform.position = new Vector3(enemy_target.transform.position.x - 0.5f, transform.position.y, -0.5f);
        }

        if(transform.position.y < -3.6f)
        {
            transform.position = new Vector3(transform.position.x, -3.6f, -0.5f);
        }

        if(transform.position.y > 3.6f)
        {
            transform.position = new Vector3(transform.position.x, 3.6f, -0.5f);
        }
        
    }

    /// <summary>
    /// Picks a random enemy by taking Random.Range(0, 1000) modulo the list count. With 3 enemies,
    /// 0..999 maps to index 0, 1 or 2. The list must not be empty, since modulo by zero throws.
    /// </summary>
    void select_target()
    {
        int target = Random.Range(0, 1000) % ManagerController.instance.enemies.Count;
        enemy_target = ManagerController.instance.enemies[target].transform;
    }

    /// <summary>
    /// Everything is ignored once health reaches 0. Enemy bullets are blocked entirely while the
    /// shield flag is on. Otherwise normal bullets always hit, and other bullets hit only outside
    /// the one-second is_hurt_by_kame window.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (current_heath > 0)
        {
            if (collision.tag.Equals("bullet_enemy"))
            {
                if (!ManagerController.instance.is_shield)
                {
                    Bullet bullet = collision.GetComponent<Bullet>();
                    if (bullet.is_nomal || (!bullet.is_nomal && !is_hurt_by_kame))
                    {
                        if (!bullet.is_nomal)
                        {
                            is_hurt_by_kame = true;
                        }
                        int dame = bullet.dame;
                        int crit = Random.Range(0, 1000) % 100;
                        // The same 25% crit as the player's hit: +50%, with halves rounded to
                        // even.
                        if (crit < 25)
                        {
                            dame += Mathf.RoundToInt(dame * 0.5f);
                            GameObject txt_crit = ObjectPool.instance.GetObjectForType("crit", false, true);
                            txt_crit.transform.position = new Vector3(transform.position.x - 0.5f, collision.transform.position.y + 0.25f, -1.5f);
                        }
                        current_heath -= dame;

                        GameObject txt = ObjectPool.instance.GetObjectForType("txt", false, true);
                        EvmeTo.LabelGui labelGUI = txt.GetComponent<EvmeTo.LabelGui>();
                        labelGUI.setText("-" + dame);
                        labelGUI.Build();
                        txt.transform.position = new Vector3(transform.position.x, collision.transform.position.y, -1.7f);
                        // At 0 health the value is clamped and Data.game_state becomes 4. This
                        // stops LateUpdate input and the Update timers, since both need state 1.
                        if (current_heath <= 0)
                        {
                            current_heath = 0;
                            Data.game_state = 4;
                        }
                        ManagerController.instance.set_percent_heath(current_heath, heath);
                    }
                }
            }

            if (collision.tag.Equals("shield"))
            {
                SoundManager.PlaySound("anvatpham");
                set_shield(true);
            }

            // Pickups work like the bean buttons but need no stored count.
            if (collision.tag.Equals("blue_bean"))
            {
                SoundManager.PlaySound("anvatpham");
                ManagerController.instance.set_remana(transform.position);
                set_mana(Mathf.RoundToInt(mana / 2));// ve nua mana
            }

            if (collision.tag.Equals("red_bean"))
            {
                SoundManager.PlaySound("anvatpham");
                ManagerController.instance.set_regen(transform.position);
                current_heath += Mathf.RoundToInt(heath / 2);
                if (current_heath > heath)
                {
                    current_heath = heath;
                }
                ManagerController.instance.set_percent_heath(current_heath, heath);
            }

            if (collision.tag.Equals("coin"))
            {
                SoundManager.PlaySound("anvatpham");
                ManagerController.instance.set_gold_txt(Random.Range(100, 200));
            }
        }
        
        
    }

    /// <summary>
    /// Adds a signed amount, negative for costs, and clamps to 0..mana before reporting. For
    /// example, 90 of 100 plus 20 gives 100.
    /// </summary>
    void set_mana(int mana_cost)
    {
        current_mana += mana_cost;
        if (current_mana > mana)
        {
            current_mana = mana;
        }
        if (current_mana <= 0)
        {
            current_mana = 0;
        }
        ManagerController.instance.set_percent_mana(current_mana, mana);
    }

    /// <summary>
    /// Melee entry, called by Robo's tap with is_robo true. It is ignored while busy or outside
    /// game_state 1. For an enemy, the target also becomes enemy_target and the player jumps 0.5
    /// left of it; for the robo, the player stands 1.5 left. The attack Complete handler later
    /// moves the player back.
    /// </summary>
    public void set_hit(Transform target, bool is_robo)
    {
        if(!is_fire)
        {
            if(Data.game_state == 1)
            {
                is_fire = true;
                current_pos = transform.position;
                if (!is_robo)
                {
                    enemy_target = target;
                    transform.position = new Vector3(enemy_target.position.x - 0.5f, enemy_target.position.y, -0.5f);
                }
                else
                {
                    transform.position = new Vector3(target.position.x - 1.5f, target.position.y, -0.5f);
                }
                SoundManager.PlaySound("click_fight");
                playerSkeletonAnimation.AnimationState.SetAnimation(0, "attack", false);
                playerSkeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
                playerSkeletonAnimation.AnimationState.Complete += AnimationState_Complete;
            }
            
        }
    }
    /// <summary>
    /// Sets the shared flag and the visual together and restarts the 10-second timer.
    /// </summary>
    void set_shield(bool is_shield)
    {
        ManagerController.instance.is_shield = is_shield;
        shield.SetActive(is_shield);
        count_time_shield = 0;
    }
}
