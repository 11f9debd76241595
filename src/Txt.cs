/*
 * Floats a pooled damage label up 0.5 units at 1.5 units per second, then returns it to the pool.
 * OnEnable resets the start point, so each reuse begins where it was placed.
 */
using UnityEngine;

public class Txt : MonoBehaviour {
    float pos_y_next;
    bool is_set_pos;
    private void OnEnable()
    {
        is_set_pos = false;
    }
    // Update is called once per frame
    void Update () {
	    if(!is_set_pos)
        {
            pos_y_next = transform.position.y + 0.5f;
            is_set_pos = true;
        }
        if(transform.position.y < pos_y_next)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + Time.deltaTime * 1.5f, -1.7f);
        }
        else
        {
            ObjectPool.instance.PoolObject(gameObject);
        }
	}
}
