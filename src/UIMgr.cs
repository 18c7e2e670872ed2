using UnityEngine;

/// <summary>
/// Builds the five panel prefabs under this object at start, then moves the "Effect" child to the
/// end so it comes after them in child order.
/// </summary>
public class UIMgr : MonoBehaviour
{
    public GameObject prefabBook; //书本信息图
    public GameObject prefabPVP;
    public GameObject prefabSchoolPK;
    public GameObject prefabTop;
    public GameObject prefabIntersholastic; //跨校书籍展示

    void Start ()
    {
        NGUITools.AddChild(gameObject, prefabBook);
        NGUITools.AddChild(gameObject, prefabPVP);
        NGUITools.AddChild(gameObject, prefabSchoolPK);
        NGUITools.AddChild(gameObject, prefabTop);
        NGUITools.AddChild(gameObject, prefabIntersholastic);
        transform.Find("Effect").SetAsLastSibling();
    }
}
