/*
 * Shop screen: open switches to this panel, shows the user's gold and builds one cell per entry of
 * DataManager.itemData with its name, price and icon sprite. showPanel hands over Global.curPanel
 * like the other panels, and shows the child model under this panel's name while visible, hiding
 * it when the panel is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 商城：按类别列出道具表里的服装与宠物及其价格，孩子形象站在 childPoint
    /// </summary>
    public class MallPanel : MonoBehaviour
    {
        public static MallPanel instance;

        GameObject window;
        public Transform childPoint;
        public UIGrid gridItem;
        public GameObject prefabItem;
        public UILabel labelGold;
        public GameObject btnBack;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = delegate
            {
                MainPanel.instance.showPanel(true);
            };
        }

        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);
            if (bShow)
            {
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Answer);
                ChildMgr.instance.show(name);
            }
            else
            {
                ChildMgr.instance.hide();
            }
        }

        public void open()
        {
            showPanel(true);
            // Gold is read once per open and not refreshed while the panel stays open.
            labelGold.text = Global.userData.gold.ToString();
            // Copying the dictionary values gives index access; cell order follows the
            // dictionary's enumeration order.
            List<ItemData> items = new List<ItemData>(DataManager.instance.itemData.Values);
            List<Transform> cells = Global.dynAddChild(gridItem, items.Count, prefabItem);
            for (int i = 0; i < items.Count; i++)
            {
                cells[i].Find("Name").GetComponent<UILabel>().text = items[i].name;
                cells[i].Find("Price").GetComponent<UILabel>().text = items[i].price.ToString();
                cells[i].Find("Icon").GetComponent<UISprite>().spriteName = items[i].icon;
            }
            // Asks the grid to lay out its children again after the cell count changed.
            gridItem.repositionNow = true;
        }
    }
}
