/*
 * Holds the logged-in user's profile, currency and settings as plain fields, together with a bag
 * list that addItem keeps at one entry per item id.
 */
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 当前登录用户的数据
    /// </summary>
    public class UserData
    {
        public enum UserType
        {
            Student = 0,
            Teacher = 1,
            Tourist = 2,
        }

        public int userID;
        public string account = string.Empty;
        public string name = string.Empty;
        public int schoolID;
        public string schoolName = string.Empty;
        public int schoolType;
        public UserType userType;
        public int gradeID;
        public int gradeNo;
        public int classID;
        public int classNo;
        public int gold;
        public int star;
        public int sex;
        public int pet;
        public int cloth;
        public int pvpScore;
        public bool fingerFlag;
        public float loginTime;
        public string qrCodeString = string.Empty;
        public string tips = string.Empty;
        public int haveNewNotice;
        public int haveNewTask;
        public List<Copywriting> listCopywriting = new List<Copywriting>();
        public List<ItemData> bag = new List<ItemData>();

        /// <summary>
        /// 加入背包：set 为 true 时数量取 count，否则在原有数量上增加
        /// </summary>
        public void addItem(int itemID, int count, bool set)
        {
            // Linear search by itemID: with an existing count of 5 and a count of 3, set gives 3
            // and otherwise the result is 8.
            foreach (ItemData item in bag)
            {
                if (item.itemID == itemID)
                {
                    item.count = set ? count : item.count + count;
                    return;
                }
            }
            // A new entry takes its data from DataManager, and an unknown id adds nothing. The new
            // entry's count is count whether set is true or false.
            ItemData data = DataManager.instance.getItemData(itemID);
            if (data == null)
                return;
            data.count = count;
            bag.Add(data);
        }
    }
}
