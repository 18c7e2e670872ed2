/*
 * Lists the user's bag items of one type in a fixed grid of cells, lets the player pick one, and
 * asks the server to equip it as a pet or as clothes. Opening with an empty bag first requests the
 * bag from the server, and that reply fills the bag, shows the panel and refreshes. The two
 * toggles set the shared tab field, and refresh turns the tab into an item type. Selecting a cell
 * sets selCell, which the use button reads to choose between the pet and clothes requests. Replies
 * update the user data and rebuild the ChildMgr display.
 */
using UnityEngine;

namespace BookGame
{
	public class BagPanel : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; other panels reach this panel through it, and the last instance to wake
		/// replaces any earlier one.
		/// </summary>
		public static BagPanel instance;

		private GameObject window;
		public UIToggle toggleClothes;
		public UIToggle togglePet;
		public GameObject btnBack;
		public UILabel labelGold;
		public UILabel labelDesc;
		public GameObject btnUse;
		public BagCell[] bagCell;

		/// <summary>
		/// Tab 2 lists item type 1 (clothes) and tab 3 lists item type 2 (pets); refresh gets the
		/// type by subtracting one from the tab.
		/// </summary>
		private int tab = 2;
		/// <summary>
		/// Every refresh sets this back to null, so after a tab switch a cell has to be picked
		/// again before the use button has a target.
		/// </summary>
		private BagCell selCell;

		private void Awake()
		{
			instance = this;
			// Only this child is shown or hidden; the component's own GameObject stays active.
			window = transform.Find("Window").gameObject;
		}

		private void Start()
		{
			UIEventListener.Get(btnBack).onClick = delegate(GameObject go)
			{
				clkBack();
			};
			UIEventListener.Get(btnUse).onClick = delegate(GameObject go)
			{
				clkUse();
			};
			// onChange also fires for the toggle that turns off, so only the one turning on acts,
			// giving one refresh per switch. The use button is hidden because refresh drops the
			// selection.
			EventDelegate.Add(toggleClothes.onChange, delegate
			{
				if (toggleClothes.value)
				{
					tab = 2;
					refresh();
					btnUse.SetActive(false);
				}
			});
			EventDelegate.Add(togglePet.onChange, delegate
			{
				if (togglePet.value)
				{
					tab = 3;
					refresh();
					btnUse.SetActive(false);
				}
			});

			// Each reply handler is bound to its own message id.
			MessageManager.register(22110, recBagInfo);
			MessageManager.register(22112, recUsePet);
			MessageManager.register(22111, recUseCloth);
		}

		public void showPanel(bool bShow)
		{
			window.SetActive(bShow);
			if (bShow)
			{
				// The previous current panel is told to hide itself, so only one panel is recorded
				// as current at a time.
				if (Global.curPanel != null)
					Global.curPanel.SendMessage("showPanel", false);
				Global.curPanel = this.gameObject;
				BgManager.instance.show(BgManager.BgTex.Answer);
				ChildMgr.instance.show(this.name);
			}
			else
			{
				ChildMgr.instance.hide();
			}
		}

		public void open()
		{
			// An empty bag is treated as not loaded: the request goes out and recBagInfo shows the
			// panel later. A bag that really is empty is therefore requested again on every open.
			if (Global.userData.bag.Count == 0)
			{
				reqBag();
				return;
			}
			MainPanel.instance.showPanel(false);
			showPanel(true);
			refresh();
		}

		public void clear()
		{
			// Each item's count is zeroed as well as the list being emptied, and the tab goes back
			// to clothes so the next open starts on that list.
			foreach (ItemData item in Global.userData.bag)
			{
				item.count = 0;
			}
			Global.userData.bag.Clear();
			tab = 2;
			toggleClothes.Set(true, false);
			togglePet.Set(false, false);
			btnUse.SetActive(false);
		}

		public void reqBag()
		{
			BookMsg.ReqBagInfo msg = new BookMsg.ReqBagInfo();
			msg.userID = (uint)Global.userData.userID;
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
		}

		private void recBagInfo(int id, byte[] data)
		{
			BookMsg.RecBagInfo msg = new BookMsg.RecBagInfo(data);
			foreach (BookMsg.BagInfo info in msg.listBag)
			{
				ItemData item = DataManager.instance.getItemData((int)info.itemID);
				// Entries whose item id has no data in DataManager are skipped; the rest are added
				// with the third argument true.
				if (item == null)
					continue;
				Global.userData.addItem((int)info.itemID, (int)info.itemCount, true);
			}
			// When the bag was empty, this reply is the point where the panel first appears.
			MainPanel.instance.showPanel(false);
			showPanel(true);
			refresh();
		}

		private void refresh()
		{
			labelGold.text = Global.userData.gold.ToString();
			labelDesc.text = string.Empty;
			selCell = null;
			// All cells are cleared first, so cells beyond a shorter new list do not keep items
			// from the previous list.
			foreach (BagCell cell in bagCell)
			{
				cell.setItem(null, null, true);
			}

			int index = 0;
			int itemType = -1;
			if (tab == 1)
				itemType = 0;
			else if (tab == 2)
				itemType = 1;
			else if (tab == 3)
				itemType = 2;

			// A tab with no mapping leaves every cell empty.
			if (itemType < 0)
				return;

			foreach (ItemData item in Global.userData.bag)
			{
				// Matching items past the last cell are not shown.
				if (item.type == itemType && index < bagCell.Length)
				{
					// Example: on tab 3 with a bag holding three clothes and two pets, the pets
					// fill cells 0 and 1 and the other cells stay empty. selItem becomes each
					// cell's click callback.
					bagCell[index++].setItem(item, selItem, true);
				}
			}
		}

		private void selItem(BagCell cell)
		{
			// On tab 1 clicks do not select anything; otherwise the old highlight is removed
			// before the new one is set.
			if (tab == 1)
				return;
			if (selCell != null)
				selCell.selItem(false);
			selCell = cell;
			selCell.selItem(true);
			labelDesc.text = selCell.itemData.desc;
			btnUse.SetActive(true);
		}

		private void clkUse()
		{
			// With nothing selected, a prompt for the current tab is shown instead of sending a
			// request.
			if (selCell == null)
			{
				if (tab == 1)
					ConfirmPanel.instance.show("请选择道具", 1, null, null, false, 0);
				else if (tab == 2)
					ConfirmPanel.instance.show("请选择服装", 1, null, null, false, 0);
				else if (tab == 3)
					ConfirmPanel.instance.show("请选择宠物", 1, null, null, false, 0);
				return;
			}

			ItemData item = selCell.itemData;
			// Type 2 sends a pet request and type 1 a clothes request; any other type sends
			// nothing.
			if (item.type == 2)
				reqPet(item.itemID);
			else if (item.type == 1)
				reqCloth(item.itemID);
		}

		public void reqPet(int petID)
		{
			BookMsg.ReqUsePet msg = new BookMsg.ReqUsePet();
			msg.userID = (uint)Global.userData.userID;
			msg.petID = (uint)petID;
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
		}

		private void recUsePet(int id, byte[] data)
		{
			BookMsg.RecUsePet msg = new BookMsg.RecUsePet(data);
			// Result 1 counts as success: the new pet id is stored and the child display is reset
			// and shown again for this panel, which brings in the change. Any other result shows a
			// failure prompt.
			if (msg.result == 1)
			{
				Global.userData.pet = (int)msg.petID;
				ChildMgr.instance.reset();
				ChildMgr.instance.show(this.name);
			}
			else
			{
				ConfirmPanel.instance.show("装备宠物失败", 1, null, null, false, 0);
			}
		}

		public void reqCloth(int clothID)
		{
			BookMsg.ReqUseCloth msg = new BookMsg.ReqUseCloth();
			msg.userID = (uint)Global.userData.userID;
			msg.clothID = (uint)clothID;
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
		}

		private void recUseCloth(int id, byte[] data)
		{
			BookMsg.RecUseCloth msg = new BookMsg.RecUseCloth(data);
			if (msg.result == 1)
			{
				// Same success handling as for pets, except that the clothes id is stored.
				Global.userData.cloth = (int)msg.clothID;
				ChildMgr.instance.reset();
				ChildMgr.instance.show(this.name);
			}
			else
			{
				ConfirmPanel.instance.show("装备衣服失败", 1, null, null, false, 0);
			}
		}

		private void clkBack()
		{
			showPanel(false);
			MainPanel.instance.showPanel(true);
		}
	}
}
