/*
 * An empty behaviour marked for stateless xLua hotfix, so its methods can be patched from Lua.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
public class HotFixEmpty : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
    }
    void BehaviourMethod()
    {
    }
}
