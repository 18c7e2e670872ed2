/*
 * Spawns effect prefabs through a static instance set in Awake. Start gets the camera on this
 * GameObject and the UI effect node by scene path, so effect calls need Start to have run. The
 * core playEffect picks a prefab and parent by type and returns the new object. The other
 * overloads wrap it to delay the spawn in a coroutine or to place the result at a local or screen
 * position. show toggles the camera.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour {

    [HideInInspector]
    public Camera _camera;

    public enum EffectType : int
    {
        AnswerRight,
        AnswerWrong,
        Fireworks,
        Rank1,
        Rank2,
        Rank3,
        Gold,
        GoldFlash,
        MainScene,
        Combo3,
        Combo4,
        Combo5,
        Combo6,
        Combo7,
        Combo8,
        Combo9,
        PvpRight,
        PvpWrong,
        PvpQiangdaLeft,
        PvpQiangdaRight,
        PvpTeshuti,
    }
    public static EffectManager instance;

    /// <summary>
    /// Parent for answer marks and PvP prompts; the other effects attach to this GameObject.
    /// </summary>
    GameObject nodeEffect;

    public GameObject prefabAnswerRight;
    public GameObject prefabAnswerWrong;
    public GameObject prefabFireworks;
    public GameObject prefabRank1;
    public GameObject prefabRank2;
    public GameObject prefabRank3;
    public GameObject prefabGold;
    public GameObject prefabGoldFlash;
    public GameObject prefabMainScene;

    /// <summary>
    /// Needs seven entries: Combo3 uses slot 0, through Combo9 at slot 6.
    /// </summary>
    public GameObject[] prefabCombo;

    public GameObject prefabUIRight;
    public GameObject prefabUIWrong;
    public GameObject prefabUIQiangdaLeft;
    public GameObject prefabUIQiangdaRight;
    public GameObject prefabUITeshuti;

	void Awake () 
    {
        instance = this;
	}
    void Start()
    {
        _camera = this.GetComponent<Camera>();

        nodeEffect = GameObject.Find( "UI Root/Anchor/Effect" );
    }

    /// <summary>
    /// AnswerRight and PvpRight spawn the same prefab, as do AnswerWrong and PvpWrong. A value
    /// outside the enum reaches default and returns null.
    /// </summary>
    public GameObject playEffect(EffectType type)
    {
        GameObject sprEffect = null;
        switch (type)
        {
            case EffectType.AnswerRight:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUIRight);
                break;
            case EffectType.AnswerWrong:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUIWrong);
                break;
            case EffectType.Fireworks:
                sprEffect = NGUITools.AddChild(gameObject, prefabFireworks);
                break;
            // Rank effects are instantiated and then reparented through transform.parent, which
            // keeps their world placement, instead of going through NGUITools.AddChild.
            case EffectType.Rank1:
                sprEffect = Instantiate( prefabRank1 ) as GameObject;
                sprEffect.transform.parent = gameObject.transform;
                break;
            case EffectType.Rank2:
                sprEffect = Instantiate( prefabRank2 ) as GameObject;
                sprEffect.transform.parent = gameObject.transform;
                break;
            case EffectType.Rank3:
                sprEffect = Instantiate( prefabRank3 ) as GameObject;
                sprEffect.transform.parent = gameObject.transform;
                break;
            case EffectType.Gold:
                sprEffect = NGUITools.AddChild(gameObject, prefabGold);
                break;
            case EffectType.GoldFlash:
                sprEffect = NGUITools.AddChild(gameObject, prefabGoldFlash);
                break;
            case EffectType.MainScene:
                sprEffect = NGUITools.AddChild(gameObject, prefabMainScene);
                break;
            case EffectType.Combo3:
            case EffectType.Combo4:
            case EffectType.Combo5:
            case EffectType.Combo6:
            case EffectType.Combo7:
            case EffectType.Combo8:
            case EffectType.Combo9:
                // Subtracting Combo3 maps the enum to the array: Combo5 is two past Combo3, so it
                // uses prefabCombo[2].
                sprEffect = NGUITools.AddChild(gameObject, prefabCombo[(int)type-(int)EffectType.Combo3]);
                break;
            case EffectType.PvpRight:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUIRight);
                break;
            case EffectType.PvpWrong:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUIWrong);
                break;
            case EffectType.PvpQiangdaLeft:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUIQiangdaLeft);
                break;
            case EffectType.PvpQiangdaRight:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUIQiangdaRight);
                break;
            case EffectType.PvpTeshuti:
                sprEffect = NGUITools.AddChild(nodeEffect, prefabUITeshuti);
                break;
            default:
                break;
        }
        return sprEffect;
    }
    /// <summary>
    /// A delay of exactly zero spawns at once; any other value waits that many seconds in a
    /// coroutine and returns nothing. A one-argument call binds to the GameObject overload, not
    /// this one.
    /// </summary>
    public void playEffect(EffectType type, float delay = 0)
    {
        if (delay == 0)
        {
            playEffect(type);
        }
        else
        {
            StartCoroutine(delayPlay(type, delay));
        }
    }
    IEnumerator delayPlay(EffectType type, float delay)
    {
        yield return new WaitForSeconds(delay);

        playEffect(type);
    }
    /// <summary>
    /// With isScreen, pos is a screen point the camera converts to world space; otherwise it
    /// becomes localPosition under the effect's parent.
    /// </summary>
    public GameObject playEffect(EffectType type, Vector3 pos, bool isScreen = false)
    {
        GameObject sprEffect = playEffect(type);
        if (isScreen)
        {
            sprEffect.transform.position = _camera.ScreenToWorldPoint(pos);
        }
        else
        {
            sprEffect.transform.localPosition = pos;
        }
        return sprEffect;
    }
    /// <summary>
    /// The delayed version always treats pos as a local position.
    /// </summary>
    public void playEffect(EffectType type, Vector3 pos, float delay)
    {
        StartCoroutine(delayPlay(type, pos, delay));
    }
    IEnumerator delayPlay(EffectType type, Vector3 pos, float delay)
    {
        yield return new WaitForSeconds(delay);

        playEffect(type, pos);
    }
    public void show(bool bShow)
    {
        _camera.enabled = bShow;
    }
}
