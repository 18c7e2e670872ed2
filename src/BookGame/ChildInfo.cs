/*
 * Holds a child's sex, cloth id and pet id as three public integers, all set by the one
 * constructor.
 */
#pragma warning disable
using UnityEngine;
using XLua;
namespace BookGame {
    [Hotfix]
    public class ChildInfo {
        public int sex;
        public int cloth;
        public int pet;

        public ChildInfo(int sex, int clothid, int petid)
        {
            this.sex = sex;
            this.cloth = clothid;
            this.pet = petid;
        }
	}
}
