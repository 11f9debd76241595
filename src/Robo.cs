/*
 * Controls a robo that drops one random pooled item when struck and then shows its shield. A
 * player bullet (only while the robo is between x -6.3 and 6.3) or Player's hit event through
 * hurt() causes the drop, and a tap makes Player melee it.
 * ManagerController.instance.is_robo_heart is set on a drop and blocks further drops and taps. The
 * robo then plays baydi once and loops fly.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class Robo : MonoBehaviour {
    public SkeletonAnimation roboSkeletonAnimation;
    public Player player_controller;

    /// <summary>
    /// Random.Range over the array length picks each name with equal chance.
    /// </summary>
    string[] name_items = { "item_shield", "item_bean_blue", "item_bean_red", "item_coin" };

    public GameObject shield;
    public GameObject hand;
    public GameObject touch;
    // Use this for initialization
    void Start() {
        // The hint shows only until touch_first_robo is saved as 1 in OnMouseDown.
        if (Data.touch_first_robo == 0)
        {
            hand.SetActive(true);
            touch.SetActive(true);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag.Equals("bullet_people") && !ManagerController.instance.is_robo_heart)
        {
            if(transform.position.x < 6.3f)
            {
                if(-6.3f < transform.position.x)
                {
                    string name_item = name_items[Random.Range(0, name_items.Length)];
                    GameObject item = ObjectPool.instance.GetObjectForType(name_item, false, true);
                    item.transform.position = new Vector3(transform.position.x, transform.position.y, item.transform.position.z);

                    ManagerController.instance.is_robo_heart = true;
                    roboSkeletonAnimation.AnimationState.SetAnimation(0, "baydi", false);
                    // Removed first, as Player does, so drops do not pile up handlers.
                    roboSkeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
                    roboSkeletonAnimation.AnimationState.Complete += AnimationState_Complete;

                    shield.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// After the one-shot baydi, the robo switches to the looping fly animation.
    /// </summary>
    void AnimationState_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.ToString().Equals("baydi"))
        {
            roboSkeletonAnimation.AnimationState.SetAnimation(0, "fly", true);
        }
    }

    public void hurt()
    {
        if(!ManagerController.instance.is_robo_heart)
        {
            string name_item = name_items[Random.Range(0, name_items.Length)];
            GameObject item = ObjectPool.instance.GetObjectForType(name_item, false, true);
            item.transform.position = new Vector3(transform.position.x, transform.position.y, item.transform.position.z);

            ManagerController.instance.is_robo_heart = true;

            shield.SetActive(true);

            roboSkeletonAnimation.AnimationState.SetAnimation(0, "baydi", false);
            roboSkeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
            roboSkeletonAnimation.AnimationState.Complete += AnimationState_Complete;
        }
    }

    /// <summary>
    /// Taps are accepted only during play and before a drop. The first tap saves the flag and hides
    /// the hint for good.
    /// </summary>
    private void OnMouseDown()
    {
        if(Data.game_state == 1 && !ManagerController.instance.is_robo_heart)
        {
            player_controller.set_hit(transform, true);
            if (Data.touch_first_robo == 0)
            {
                Data.Save(ref Data.touch_first_robo, 1, Data.key_first_touch_robo);
                hand.SetActive(false);
                touch.SetActive(false);
            }
        }                      
    }
}
