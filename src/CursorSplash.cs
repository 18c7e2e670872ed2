/*
 * Blinks the attached sprite while the object is enabled. The coroutine starts in OnEnable and
 * stops in OnDisable, and every second it switches alpha between 1 and 0. The show flag keeps its
 * value across restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CursorSplash : MonoBehaviour
{
    UISprite sprite;
    bool show;

	void Awake()
    {
        sprite = GetComponent<UISprite>();
    }
	
	void OnEnable()
    {
        StartCoroutine("splash");
    }


    void OnDisable()
    {
        StopCoroutine("splash");
    }

    IEnumerator splash()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            if (show)
            {
                sprite.alpha = 1.0f;
            }
            else
            {
                sprite.alpha = 0.0f;
            }
            show = !show;
        }
    }
}
