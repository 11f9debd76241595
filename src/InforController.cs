using UnityEngine;
using System.Collections;

public class InforController : MonoBehaviour {
    int ciel;
	// Use this for initialization
	void Start () {
	    
	}

    public void set_ciel(int ciel)
    {
        // Hides all icons first, then the coroutine shows the first ciel children one at a time.
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }
        this.ciel = ciel;
        StartCoroutine(Example());
    }

    IEnumerator Example()
    {
        int count = 0;
        foreach (Transform child in transform)
        {
            // Children appear 0.03 s apart in hierarchy order. A ciel of 0 or less shows none, and
            // a larger ciel shows every child.
            if(count < ciel)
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
