/*
 * Exposes an item cell's click collider and icon sprite as public references.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 道具格：图标与点击区
    /// </summary>
    public class ItemCell : MonoBehaviour
    {
        public Collider _collider;
        public UISprite _icon;
    }
}
