/*
 * Runs one battle scene. Start looks up the enemy count and enemy types for the selected level,
 * spawns the player, the enemies and the shared robo, and resets timers and counters. Update
 * branches on Data.game_state: 0 waits for the opening fight animation to finish and set 1
 * (playing), 1 and 2 (paused) scroll the scenery, 1 also runs the robo pass, and 3 or 4 start the
 * win or lose ending. The ending's animation-complete handler pays rewards, saves the high score
 * and the level unlock, and shows the end panel, whose buttons load the menu scene.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using UnityEngine.SceneManagement;
using PlayerPrefs = Utilities.PlayerPrefs;

public class ManagerController : MonoBehaviour
{
    #region BUTTON
    public GameObject reload_button;
    public GameObject moon;
    public GameObject pause;
    public GameObject end_game, title_win, title_lose;
    public GameObject btn_play_win, btn_play_losse, btn_play_cross, cross;
    public GameObject cost_cross, cost_gold, topscore, rename, rate;
    public Text txtLevel, txtGold, txtScore, txtHighScore;
    public Image reload_img_cowndown, heath_img_current;
    public Image mana_img_current;
    public Image img_button_music;
    #endregion
    /// <summary>
    /// Set in Start so other scripts can reach the one controller in the scene; it is overwritten
    /// by each new scene's Start.
    /// </summary>
    public static ManagerController instance;
    public GameObject[] player_prefabs;
     public GameObject[] enemy_prefabs;
    public GameObject[] skies;
    public GameObject[] avatars;          
    public GameObject[] player_ends;
    /// <summary>
    /// Filled by create_character; once it is empty during play, Update sets the state to 3 (won).
    /// </summary>
    public List<GameObject> enemies;

    /// <summary>
    /// Read from a per-level table in Start; each table entry is 1 to 3, and create_character only
    /// has positions laid out for those counts.
    /// </summary>
    private int number_enemy;
    /// <summary>
    /// One prefab index per enemy, so its length must equal number_enemy for the same level.
    /// </summary>
    int[] type_enemies;

    private float speed_start;
    
    /* Vị trí bắt đầu của background tiếp theo*/
    private float position_bg_x_end_current;
    /// <summary>
    /// Set false in Start together with Time.timeScale = 1; the end sequence in Update waits until
    /// the time scale is back at 1.
    /// </summary>
    public bool is_slowmotion;
    /* Robo*/
    public bool is_shield;
    public GameObject robo, robo_shield;
    float time_delay_robo;                  //thời gian để robo chạy ngang qua màn hình 
    float count_time_robo;                  //thời gian đếm để robo chạy ngang qua màn hình   
    float time_delay_heart;                 //time bảo vệ của robo   
    float count_time_delay_heart;             //đếm giờ bảo vệ của robo
    public bool is_robo_heart;              //robo bảo vệ người chơi
    float robo_speed;                       //robo speed

    /* Mây trăng*/
    float time_delay_moon;                  //time mày chuyển động ngang qua màn hình
    float count_time_delay_moon;            //đếm time mày chuyển động ngang qua màn hình
    float time_delay_clound;                // thời gian xuất hiện mây
    float count_time_delay_clound;          //đếm thời gian xuất hiện mây
    /* End game*/
    public SkeletonGraphic fight, victory, gameover;
    /// <summary>
    /// Makes endgame run its body once per scene even though Update calls it on every frame of
    /// state 3 or 4.
    /// </summary>
    bool is_effect_end;
    /* Mana, reload*/
    public Text gold_txt, red_bean_txt, blue_bean_txt;
    public SkeletonAnimation regienSkeletonAnimation;
    public SkeletonAnimation remanakeletonAnimation;
    public Sprite[] button_music_sprites;
    /// <summary>
    /// While true, Update counts curent_gold up toward the stored gold and writes it to gold_txt.
    /// </summary>
    public bool is_update_gold;
    /// <summary>
    /// curent_gold is the value currently shown; delta is the amount added per step, set by
    /// set_gold_txt.
    /// </summary>
    int curent_gold, delta;
    float delay_time_gold;
    public AudioSource audioSource;
    void Start()
    {
        // Assigned first so any script that runs after Start can use ManagerController.instance.
        instance = this;

        // Indexed by Data.id_level_select, so the selected level must be in the range 0 to 16;
        // both tables have 17 entries.
        int[] enemy_of_levels = new int[] { 1, 1, 1, 2, 1, 3, 1, 1, 2, 1, 1, 2, 3, 1, 2, 3, 1 };
        number_enemy = enemy_of_levels[Data.id_level_select];

        List<int[]> type_enemy = new List<int[]>() {
        new int[] { 0 },            //level 1
        new int[] { 1 },                //2
        new int[] {2 },                //3
        new int[] {2, 0 },                //4
        new int[] {3 },                //5
        new int[] {3, 1, 0 },                //6
        new int[] {4 },                //7   
        new int[] {5 },                //8
        new int[] {5, 4 },                //9
        new int[] {6 },                //10
        new int[] {7 },                //11
        new int[] {7, 6 },                //12  
        new int[] {7, 6, 5 },                 //13
        new int[] {8 },                //14
        new int[] {8, 7 },                    //15
        new int[] {8, 7, 6 },                //16
        new int[] {9},                //17 
        };
        // Example: level index 5 gives a count of 3 and the types {3, 1, 0}, one prefab index per
        // enemy.
        type_enemies = type_enemy[Data.id_level_select];
        avatars[Data.id_player_select].SetActive(true);
        enemies = new List<GameObject>();
        // Needs number_enemy and type_enemies set first, and needs enemies to be a fresh list.
        create_character();
        /*background*/
        position_bg_x_end_current = 0f;
        /*effect enemy in boss level was died*/
        is_slowmotion = false; Time.timeScale = 1f;
        /* Robo */
        time_delay_robo = UnityEngine.Random.Range(5f, 10f);
        count_time_robo = 0f;
        time_delay_heart = 2f;
        count_time_delay_heart = 0f;
        is_robo_heart = false;
        robo_speed = 2f;
        /* Moon */
        time_delay_moon = 0f;
        count_time_delay_moon = 0f;
        time_delay_clound = 0f;
        count_time_delay_clound = 0f;
        /* game state*/
        Data.game_state = 0;
        // Adding 0 still writes the stored bean counts to their labels and saves them.
        set_red_bean_txt(0);
        set_blue_bean_txt(0);
        is_effect_end = false;
        /*sound */
        img_button_music.sprite = button_music_sprites[Data.music];
        /* gold*/
        is_update_gold = false;
        // set_gold_txt(0) turns is_update_gold back on with delta 1; since curent_gold is then
        // loaded with the stored value, the first Update only writes the stored gold to gold_txt
        // and stops counting.
        set_gold_txt(0);
        curent_gold = PlayerPrefs.GetInt(Data.key_gold);
        delay_time_gold = 0f;
        if (Data.music == 1)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Pause();
        }
        Data.back_menu = false;
        AdMobController.instansce.HideBanner();
        // Counted on each scene start; the rating prompt in Update checks it.
        Data.count_play++;
    }
    void Update()
    {
        /* Check endgame */
        if (Data.game_state == 3 || Data.game_state == 4)
        {
            // The end sequence waits for the time scale to be back at 1, so the ending only starts
            // once any slow motion has finished.
            if (Time.timeScale == 1f)
            {
                if (Data.game_state == 3)
                {
                    // Called on every frame of the end state; is_effect_end makes only the first
                    // call do anything.
                    endgame(true);
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (rate.activeSelf)
                        {
                            rate.SetActive(false);
                        }
                        else
                        {
                            play_win_button();
                        }
                    }
                }
                else
                {
                    endgame(false);
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (rate.activeSelf)
                        {
                            rate.SetActive(false);
                        }
                        else
                        {
                            play_losse_button();
                        }
                    }
                }
                print(Data.rated);
                // Only when not yet rated and after more than 5 plays; count_play is reset to 0
                // once the prompt shows.
                if (Data.rated == 0)
                {
                    print(Data.count_play);
                    if (Data.count_play > 5)
                    {
                        // This roll repeats every frame until it succeeds. Values 71 to 99 of the
                        // 0 to 99 remainder pass, about a 29% chance per frame, so the prompt
                        // usually shows within a few frames.
                        int i = UnityEngine.Random.Range(0, 1000) % 100;
                        if (i > 70)
                        {
                            rate.SetActive(true);
                            Data.count_play = 0;
                        }
                    }
                }
            }
        }
        /* Playing*/
        else
        {
            if (enemies.Count.Equals(0))
            {
                // Checked before anything else each playing frame, so the next frame enters the
                // win branch.
                Data.game_state = 3;
            }
            /*moon*/
            if (moon.activeInHierarchy)
            {
                // Off the left edge at x -9: the moon wraps back to x 9 and hides until the next
                // random appearance.
                if (moon.transform.position.x < -9f)
                {
                    moon.transform.position = new Vector3(9f, moon.transform.position.y, moon.transform.position.z);
                    moon.SetActive(false);
                }
                // A fixed step per frame, not scaled by deltaTime, so the speed depends on the
                // frame rate.
                moon.transform.Translate(new Vector3(-.02f, 0f, 0f));
            }
            else
            {
                if (count_time_delay_moon > time_delay_moon)
                {
                    count_time_delay_moon = 0f;
                    // After the wait, a new wait of 2 to 6 s is rolled, and the moon appears only
                    // if the remainder is below 50, half the time; otherwise it waits again.
                    time_delay_moon = UnityEngine.Random.Range(2f, 6f);
                    if (UnityEngine.Random.Range(0, 1000) % 100 < 50)
                    {
                        moon.SetActive(true);
                    }
                }
                else
                {
                    count_time_delay_moon += Time.deltaTime;
                }
            }
            /*11 BG BEHIND*/
            for (int i = 0; i < 3; i++)
            {
                // Three sky pieces scroll left by a fixed 0.08 per frame; the loop assumes skies
                // holds at least three.
                skies[i].transform.Translate(new Vector3(-.08f, 0f, 0f));
                // A piece past x -15 is moved to the right end of the row so the sky repeats
                // without gaps.
                if (skies[i].transform.position.x < -15f)
                {
                    //set b vị trí bắt đầu (x)
                    float max = 0f;
                    // Finds the rightmost piece and its right edge (x plus half its collider
                    // width). Because max starts at 0, only pieces with x above 0 are considered;
                    // if none is, the edge saved earlier is reused.
                    for (int j = 0; j < 3; j++)
                    {
                        if (max < skies[j].transform.position.x)
                        {
                            // x + 1/2 chiều dài
                            position_bg_x_end_current = (skies[j].transform.position.x + skies[j].GetComponent<BoxCollider2D>().size.x / 2);
                            max = skies[j].transform.position.x;
                        }
                    }
                    // x + 1/2 chiều dài
                    float position_next = position_bg_x_end_current + skies[i].GetComponent<BoxCollider2D>().size.x / 2;
                    skies[i].transform.position = new Vector3(position_next, skies[i].transform.position.y, skies[i].transform.position.z);
                }
            }
            /* Main Game */
            if (Data.game_state == 1)
            {
                // The robo stays hidden for time_delay_robo seconds, then crosses the screen from
                // right to left.
                if (count_time_robo < time_delay_robo)
                {
                    count_time_robo += Time.deltaTime;
                }
                else
                {
                    robo.SetActive(true);
                    if (robo.transform.position.x > -9f)
                    {
                        // Moves at robo_speed (2) units per second; from a start x of 11 to 15.44
                        // down to -9, a pass takes about 10 to 12.2 seconds.
                        robo.transform.position = new Vector3(robo.transform.position.x - robo_speed * Time.deltaTime, robo.transform.position.y, robo.transform.position.z);
                        // is_robo_heart is switched on by other scripts; the shield then lasts
                        // time_delay_heart (2 s) of the pass, or ends early with the pass.
                        if (is_robo_heart)
                        {
                            if (count_time_delay_heart < time_delay_heart)
                            {
                                count_time_delay_heart += Time.deltaTime;
                            }
                            else
                            {
                                count_time_delay_heart = 0f;

                                is_robo_heart = false;
                                robo_shield.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        // End of the pass: hide the robo, move it to a new random start off the
                        // right side, and clear the shield so the next pass starts fresh.
                        robo.SetActive(false);
                        robo.transform.position = new Vector3(UnityEngine.Random.Range(11f, 15.44f), UnityEngine.Random.Range(-2.8f, 2.44f), -1f);
                        count_time_robo = 0f;
                        count_time_delay_heart = 0f;
                        is_robo_heart = false;
                        robo_shield.SetActive(false);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    pause_button();
                }
            }
            else if (Data.game_state == 2)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Escape while paused closes the topmost panel first (rename, then top score)
                    // and only resumes the game if neither is open.
                    if (rename.activeSelf)
                    {
                        cancel_rename_button();
                    }
                    else if (topscore.activeSelf)
                    {
                        topscore.SetActive(false);
                    }
                    else
                    {
                        resum_button();
                    }
                }
            }
            /* sky cloud*/
            if (count_time_delay_clound < time_delay_clound)
            {
                count_time_delay_clound += Time.deltaTime;
            }
            else
            {
                count_time_delay_clound = 0f;
                time_delay_clound = UnityEngine.Random.Range(5f, 7f);

                // The integer Random.Range leaves out its maximum, so each batch has 3 to 5
                // clouds.
                int number_clouds = UnityEngine.Random.Range(3, 6);

                for (int i = 0; i < number_clouds; i++)
                {
                    // The cloud type is 1, 2 or 3; type 2 is placed in a higher band than types 1
                    // and 3.
                    int loai = UnityEngine.Random.Range(0, 100) % 3 + 1;
                    float y;
                    float x = UnityEngine.Random.Range(10f, 14f);
                    if (loai == 2)
                    {
                        y = UnityEngine.Random.Range(0.44f, 3.64f);
                    }
                    else
                    {
                        y = UnityEngine.Random.Range(-3.2f, 1.3f);
                    }
                    //gọi mây 
                    GameObject cloud = ObjectPool.instance.GetObjectForType("may" + loai, false, true);
                    cloud.transform.position = new Vector3(x, y, cloud.transform.position.z);
                }
            }
        }

        /* Update Gold */
        if (is_update_gold)
        {
            // The count only goes upward; if the stored gold dropped, the else branch snaps
            // straight to it.
            if (curent_gold < PlayerPrefs.GetInt(Data.key_gold))
            {
                if (delay_time_gold < 0.05f)
                {
                    delay_time_gold += Time.deltaTime;
                }
                else
                {
                    delay_time_gold = 0f;

                    // The last step can go past the stored value; on the next frame the else
                    // branch sets the exact value and stops the count.
                    curent_gold += delta;
                }
            }
            else
            {
                curent_gold = PlayerPrefs.GetInt(Data.key_gold);
                is_update_gold = false;
            }
            // gold_txt is only written here, so it changes only while is_update_gold is true.
            gold_txt.text = curent_gold.ToString();
        }
    }
    /* Reload & Nomana*/
    public void set_reload(bool active)
    {
        // The reload button and its countdown image are shown one at a time.
        reload_button.SetActive(active);
        reload_img_cowndown.gameObject.SetActive(!active);
    }
    public Transform nomana;

    public void set_nomana()
    {
        // Starts only when the message is hidden, so calls made during the one-second tween do not
        // stack.
        if (!nomana.gameObject.activeSelf)
        {
            nomana.gameObject.SetActive(true);
            // The message rises to local y 1.5 over 1 s, then hides and goes back to a fixed world
            // position for its next showing.
            nomana.DOLocalMoveY(1.5f, 1f).OnComplete(() => { nomana.gameObject.SetActive(false); nomana.transform.position = new Vector3(0.04f, -1.5f, -1f); });
        }
    }

    public void set_percent_reload(float count, float all)
    {
        // count is expected to be between 0 and all; for example 1.5 of 3 gives a half-filled
        // image.
        reload_img_cowndown.fillAmount = count / all;
    }


    public void set_percent_heath(float count, float all)
    {
        heath_img_current.fillAmount = count / all;
    }


    public void set_percent_mana(float count, float all)
    {
        mana_img_current.fillAmount = count / all;
    }

    /* create enemy  */
    void create_character()
    {
        // The robo gets its first random start off the right side, in the same ranges that Update
        // uses after each pass.
        robo.transform.position = new Vector3(UnityEngine.Random.Range(11f, 15.44f), UnityEngine.Random.Range(-2.8f, 2.44f), -1f);
        /*   Create player       */
        GameObject player_clone = Instantiate(player_prefabs[Data.id_player_select]);
        Player player_controller = player_clone.GetComponent<Player>();
        // The robo and the new player get references to each other.
        robo.GetComponent<Robo>().player_controller = player_controller;
        player_controller.robo = robo.GetComponent<Robo>();

        /*vị trí cố định của player*/
        player_clone.transform.position = new Vector3(-7.5f, 0f, -.5f);

        float[] x = new float[number_enemy];
        float[] y = new float[number_enemy];

        // Fixed layouts: a single enemy in the middle, two at y 2 and -2, and three with the
        // middle one 1.2 units further left.
        if (number_enemy == 1)
        {
            x[0] = 8.78f; y[0] = 0f;
        }
        else if (number_enemy == 2)
        {
            x[0] = 8.78f; y[0] = 2f;
            x[1] = 8.78f; y[1] = -2f;
        }
        else if (number_enemy == 3)
        {
            x[0] = 8.78f; y[0] = 2f;
            x[1] = 7.58f; y[1] = 0f;
            x[2] = 8.78f; y[2] = -2f;
        }

        for (int i = 0; i < number_enemy; i++)
        {
            // Each enemy gets a reference to the player's transform and is added to enemies, which
            // Update checks for the win.
            GameObject enemy_clone = Instantiate(enemy_prefabs[type_enemies[i]]);
            enemy_clone.transform.position = new Vector3(x[i], y[i], 0f);
            enemy_clone.GetComponent<Enemy>().player = player_clone.transform;
            enemies.Add(enemy_clone);
        }
    }

    public void pause_button()
    {
        // Pausing only works during play, so Escape or the button does nothing during the intro or
        // the ending.
        if (Data.game_state == 1)
        {
            SoundManager.PlaySound("button");
            Data.game_state = 2;
            pause.SetActive(true);
            AdMobController.instansce.ShowBanner();
        }
    }

    /* Resum game*/
    public void resum_button()
    {
        SoundManager.PlaySound("button");
        // Sets play state 1 without checking the current state.
        Data.game_state = 1;
        pause.SetActive(false);
        AdMobController.instansce.HideBanner();
    }

    /* Open score game*/
    public void top_score_button()
    {
        SoundManager.PlaySound("button");
        topscore.SetActive(true);
        AdMobController.instansce.HideBanner();
    }
    /* Open rename game*/
    public void rename_button()
    {
        SoundManager.PlaySound("button");
        rename.SetActive(true);
    }

    /* Ok rename*/
    public void ok_rename_button()
    {
        SoundManager.PlaySound("button");
        rename.SetActive(false);
        // Turning the top score panel off and on again runs its components' OnDisable and OnEnable
        // handlers.
        topscore.SetActive(false);
        topscore.SetActive(true);
    }

    /* Cancel rename*/
    public void cancel_rename_button()
    {
        SoundManager.PlaySound("button");
        rename.SetActive(false);
    }

    /*Animation Fight of begin playing*/
    public void fighting()
    {
        SoundManager.PlaySound("ready_fight");
        fight.transform.parent.gameObject.SetActive(true);
        // Its completion goes to AnimationState_Complete, which matches the name "Failure" to end
        // the intro; the handler is added again on every call.
        fight.AnimationState.SetAnimation(0, "Failure", false);
        fight.AnimationState.Complete += AnimationState_Complete;
    }


    /* animation hanldle event */
    void endgame(bool is_victory)
    {
        // Shows the interstitial once, starts the win or lose animation, and sets is_effect_end so
        // later frames skip this.
        if (!is_effect_end)
        {
            AdMobController.instansce.ShowInterstitial();
            if (is_victory)
            {
                SoundManager.PlaySound("Game_Win");
                victory.transform.parent.gameObject.SetActive(true);
                victory.AnimationState.SetAnimation(0, "victory", false);
                victory.AnimationState.Complete += AnimationState_Complete;
            }
            else
            {
                SoundManager.PlaySound("Game_Lose");
                gameover.transform.parent.gameObject.SetActive(true);
                // The lose animation also uses the name "victory", so AnimationState_Complete
                // handles both endings in one branch and picks the panel from Data.game_state.
                gameover.AnimationState.SetAnimation(0, "victory", false);
                gameover.AnimationState.Complete += AnimationState_Complete;
            }
            is_effect_end = true;
        }
    }

    private void AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        // TrackEntry.ToString returns the animation name, which is how the shared handler tells
        // the intro from the ending.
        if (trackEntry.ToString().Equals("Failure"))
        {
            fight.transform.parent.gameObject.SetActive(false);
            // The game only enters play state 1 here, at the end of the intro animation.
            Data.game_state = 1;
        }
        else if (trackEntry.ToString().Equals("victory"))
        {
            victory.transform.parent.gameObject.SetActive(false);
            gameover.transform.parent.gameObject.SetActive(false);

            if (Data.game_state == 3)
            {
                player_ends[Data.id_player_select].SetActive(true);
                title_win.SetActive(true);
                btn_play_win.SetActive(true);
                // The reward grows with the level: index 0 gives 300 and index 16 gives 1900.
                // save_data writes the new gold right away without the on-screen count-up, and
                // txtGold below reads the saved value.
                int plus_gold = 200 + 100 * (Data.id_level_select + 1);
                save_data(ref Data.gold, plus_gold, Data.key_gold);
            }
            else
            {
                cross.SetActive(true);
                title_lose.SetActive(true);
                btn_play_losse.SetActive(true);
                btn_play_cross.SetActive(true);
                // A continue is paid with a saved losse_level count if there is one, otherwise
                // with gold; the button is disabled when the gold is too low.
                if (PlayerPrefs.GetInt(Data.key_losse_level) > 0)
                {
                    cost_cross.SetActive(true);
                }
                else
                {
                    cost_gold.SetActive(true);
                    if (PlayerPrefs.GetInt(Data.key_gold) < Data.cost_gold_save_level)
                    {
                        btn_play_cross.GetComponent<Button>().interactable = false;
                    }
                }
            }

            if (Data.score > PlayerPrefs.GetInt(Data.key_high_score))
            {
                Data.Save(ref Data.high_score, Data.score, Data.key_high_score);
            }

            // The level number is shown with two digits: index 4 shows "05".
            txtLevel.text = (Data.id_level_select + 1).ToString("00");
            txtGold.text = PlayerPrefs.GetInt(Data.key_gold).ToString();
            txtScore.text = Data.score.ToString();
            txtHighScore.text = PlayerPrefs.GetInt(Data.key_high_score).ToString();

            end_game.SetActive(true);
            if (Data.game_state == 3)
            {
                // A win unlocks the next level and a loss lowers the unlock level, each saved
                // before the end panel's buttons are used.
                set_next_level(1);
            }
            else
            {
                set_next_level(-1);
            }
        }
    }

    /* handle Money*/
    public void set_gold_txt(int gold)
    {
        // The gold is saved right away; only the number on screen is counted up by Update.
        int temp = PlayerPrefs.GetInt(Data.key_gold) + gold;
        is_update_gold = true;
        // Integer division splits the gain into about 20 steps: 600 gives 30 per step, about 1 s.
        // A gain under 20 steps by 1.
        delta = Mathf.Max(1, gold / 20);
        Data.Save(ref Data.gold, temp, Data.key_gold);
    }

    /* handle Red Bean*/
    public void set_red_bean_txt(int red)
    {
        int temp = PlayerPrefs.GetInt(Data.key_red_pean) + red;
        red_bean_txt.text = temp.ToString();
        Data.Save(ref Data.red_pean, temp, Data.key_red_pean);
    }

    /* handle Blue Bean*/
    public void set_blue_bean_txt(int blue)
    {
        int temp = PlayerPrefs.GetInt(Data.key_blue_pean) + blue;
        blue_bean_txt.text = temp.ToString();
        Data.Save(ref Data.blue_pean, temp, Data.key_blue_pean);
    }

    /* Effect Regen for Boosted Bean*/
    public void set_regen(Vector3 pos)
    {
        // Places the effect and plays it once; it hides itself when the animation finishes.
        regienSkeletonAnimation.gameObject.SetActive(true);
        regienSkeletonAnimation.transform.position = pos;
        regienSkeletonAnimation.AnimationState.SetAnimation(0, "animation1", false);
        // Removing the handler before adding it leaves exactly one subscription, however often
        // this runs.
        regienSkeletonAnimation.AnimationState.Complete -= AnimationState_Complete_Regen;
        regienSkeletonAnimation.AnimationState.Complete += AnimationState_Complete_Regen;
    }
    private void AnimationState_Complete_Regen(Spine.TrackEntry trackEntry)
    {
        regienSkeletonAnimation.gameObject.SetActive(false);
    }

    /* Effect ReMana for Boosted Bean*/
    public void set_remana(Vector3 pos)
    {
        remanakeletonAnimation.gameObject.SetActive(true);
        remanakeletonAnimation.transform.position = pos;
        // Same pattern as set_regen: one subscription, hidden again when the animation finishes.
        remanakeletonAnimation.AnimationState.SetAnimation(0, "animation1", false);
        remanakeletonAnimation.AnimationState.Complete -= AnimationState_Complete_Mana;
        remanakeletonAnimation.AnimationState.Complete += AnimationState_Complete_Mana;
    }
    private void AnimationState_Complete_Mana(Spine.TrackEntry trackEntry)
    {
        remanakeletonAnimation.gameObject.SetActive(false);
    }
    public void mussic_button()
    {
        SoundManager.PlaySound("button");
        // Switches the flag between 0 and 1, plays or pauses the music, changes the button sprite
        // to match, and saves the flag.
        if (Data.music == 0)
        {
            Data.music = 1;
            audioSource.Play();
        }
        else
        {
            Data.music = 0;
            audioSource.Pause();
        }
        img_button_music.sprite = button_music_sprites[Data.music];
        Data.Save(ref Data.music, Data.music, Data.key_music);
    }
    public void home_button()
    {
        SoundManager.PlaySound("button");
        // Only the current_layer value differs between this button and hero_button.
        Data.current_layer = 3;
        SceneManager.LoadScene("menu");
    }
    public void hero_button()
    {
        SoundManager.PlaySound("button");
        Data.current_layer = 2;
        SceneManager.LoadScene("menu");
    }
    public void play_win_button()
    {
        SoundManager.PlaySound("button");
        // back_menu is also cleared in Start, so it only carries over into the next scene.
        Data.back_menu = true;
        Data.current_layer = 3;
        SceneManager.LoadScene("menu");

        Data.back_menu = true;
    }
    public void play_losse_button()
    {
        SoundManager.PlaySound("button");
        Data.back_menu = true;
        Data.current_layer = 3;
        SceneManager.LoadScene("menu");
    }

    public void play_cross_button()
    {
        SoundManager.PlaySound("button");

        // A continue uses up one losse_level if there is one, otherwise it takes the gold cost;
        // save_data keeps the result at 0 or more.
        if (PlayerPrefs.GetInt(Data.key_losse_level) > 0)
        {
            save_data(ref Data.losse_level, -1, Data.key_losse_level);
            // After a loss has lowered the unlock level, this sets it back to the level just
            // played. Example: select 5 with unlock 6 drops to 4 on the loss; here select 5 is
            // above 4, so 4 + 1 = 5 is saved.
            set_next_level(1);
        }
        else
        {
            save_data(ref Data.gold, -Data.cost_gold_save_level, Data.key_gold);
            set_next_level(1);
        }

        Data.current_layer = 3;
        Data.back_menu = true;
        SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// Moves the saved unlock level relative to the played level; a positive delta never lowers it,
    /// while a negative one always saves the result.
    /// </summary>
    void set_next_level(int delta)
    {
        int current_level = 0;
        /*Level unlock*/
        if (delta > 0)
        {
            // Counts up from whichever is lower, the played level or the unlock level, so a win
            // raises the unlock by at most one.
            if (Data.id_level_select > Data.id_level_unlock)
            {
                current_level = Data.id_level_unlock + delta;
            }
            else
            {
                current_level = Data.id_level_select + delta;
            }
            // Example: unlock 5 and select 3 give 4, which is not above 5, so nothing is saved;
            // select 5 gives 6, which is saved.
            if (current_level > Data.id_level_unlock)
            {
                Data.Save(ref Data.id_level_unlock, current_level, Data.key_id_level_unlock);
            }
        }
        else
        {
            // A loss saves the played level minus one, at least 0, even when that is below the
            // previous unlock level.
            current_level = Data.id_level_select + delta;
            if (current_level < 0)
            {
                current_level = 0;
            }
            Data.Save(ref Data.id_level_unlock, current_level, Data.key_id_level_unlock);
        }
    }

    void save_data(ref int variable, int value, string key)
    {
        // Adds value to the stored amount and clamps it at 0, so a cost larger than the balance
        // leaves 0.
        int temp = PlayerPrefs.GetInt(key) + value;
        if (temp < 0)
        {
            temp = 0;
        }
        Data.Save(ref variable, temp, key);
    }

    public void cancel_rate()
    {
        SoundManager.PlaySound("button");
        rate.SetActive(false);
    }

    public void ok_rate()
    {
        SoundManager.PlaySound("button");
        rate.SetActive(false);
        // rated = 1 stops the end-of-game check in Update from showing the prompt again;
        // cancel_rate leaves it at 0, so the prompt can come back.
        Data.Save(ref Data.rated, 1, Data.key_rate);
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }

    public void close_top_score()
    {
        SoundManager.PlaySound("button");
        // Only hides the panel; unlike top_score_button, it does not change the banner.
        topscore.SetActive(false);
    }

}
