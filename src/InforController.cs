using UnityEngine;
using System.Collections;

public class InforController : MonoBehaviour {
    int level;
	// Use this for initialization
	void Start () {
	    
	}

    public void set_level(int level)
    {
        // Hides all icons first, then the coroutine shows the first level children one at a time.
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }
        this.level = level;
        StartCoroutine(show_level());
    }

    IEnumerator show_level()
    {
        int count = 0;
        foreach (Transform child in transform)
        {
            // Children appear 0.03 s apart in hierarchy order. A level of 0 or less shows none, and
            // a larger level shows every child.
            if(count < level)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.03f);
        }
    }
}
