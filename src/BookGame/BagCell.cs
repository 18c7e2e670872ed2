/*
 * Shows one inventory slot, with an icon, an item count and a selection highlight, and forwards
 * clicks to a callback supplied by whoever filled the slot.
 */
using System;
using UnityEngine;

namespace BookGame
{
    public class BagCell : MonoBehaviour
    {
        [HideInInspector]
        public UISprite icon;
        private GameObject sel;
        private UILabel count;
        public ItemData itemData;

        private Action<BagCell> onClk;

        public void setItem(ItemData data, Action<BagCell> clkItem = null, bool showCount = true)  // 设置格子
        {
            // Child lookups happen lazily on the first setItem, with sel still null as the marker,
            // so selItem must not be called before setItem.
            if (sel == null)
            {
                icon = transform.Find("Icon").GetComponent<UISprite>();
                sel = transform.Find("Sel").gameObject;
                count = transform.Find("Count").GetComponent<UILabel>();
            }

            sel.SetActive(false);

            onClk = clkItem;

            // Null empties the slot visually, but itemData keeps the previous item.
            if (data == null)
            {
                icon.gameObject.SetActive(false);
                sel.SetActive(false);
                count.gameObject.SetActive(false);
            }
            else
            {
                icon.gameObject.SetActive(true);
                count.gameObject.SetActive(showCount);
                itemData = data;
                // The sprite name is the item's icon number as text.
                icon.spriteName = itemData.icon.ToString();
                count.text = itemData.count.ToString();
            }
        }

        public void selItem(bool bSel)
        {
            sel.SetActive(bSel);
        }

        /// <summary>
        /// NGUI calls this on click; with no callback, nothing happens.
        /// </summary>
        void OnClick()
        {
            if (onClk != null)
            {
                onClk(this);
            }
        }
    }
}
