/*
 * Acts as the hall's top-level switcher between the school PK panel and the interscholastic panel
 * through two toggles. Awake publishes the instance and finds the widgets; Start wires each
 * toggle's onChange to changePanel and registers recMatchPeoCount for message 23436. showPanel
 * hides whatever Global.curPanel was, claims that slot and selects a toggle, and hiding the hall
 * tells SchoolPKHallPanel to quit.
 */
using UnityEngine;
using BookMsg;

namespace BookGame {
    public class SchoolPKHall : MonoBehaviour {
        public static SchoolPKHall instance;
        
        GameObject toggles;
        UIToggle togSchoolPK;
        UIToggle togInterscholastic;
	    GameObject goInterschCount;
        UILabel labInterschCount;
        int interschCount;

        void Awake() {
            instance = this;
            toggles = transform.Find("Toggles").gameObject;
            togSchoolPK = transform.Find("Toggles/SchoolPK").GetComponent<UIToggle>();
            togInterscholastic = transform.Find("Toggles/Interscholastic").GetComponent<UIToggle>();
            goInterschCount = togInterscholastic.transform.Find("InterschCount").gameObject;
            labInterschCount = goInterschCount.transform.Find("Label").GetComponent<UILabel>();
        }

        void Start() {
            EventDelegate.Add(togSchoolPK.onChange, () => {
                if (togSchoolPK.value) {
                    changePanel(true);
                }
            });
            EventDelegate.Add(togInterscholastic.onChange, () => {
                if (togInterscholastic.value) {
                    changePanel(false);
                }
            });
            MessageManager.register(23436, recMatchPeoCount);
        }
        
        public void showPanel(bool bShow,bool type = false) {
            if (Global.curPanel != null) {
                Global.curPanel.SendMessage("showPanel",false);
            }
            toggles.SetActive(bShow);
            if (bShow) {
                Global.curPanel = gameObject;
                // Both toggles are cleared first so the following Set calls change a value and
                // raise onChange, opening the chosen panel even if that toggle was already on;
                // type false selects school PK, true selects interscholastic.
                togSchoolPK.Set(false);
                togInterscholastic.Set(false);
                togSchoolPK.Set(!type);
                togInterscholastic.Set(type);
            } else {
                // toggles was just deactivated above, so hiding the hall also requests leaving the
                // school PK hall.
                if (!toggles.activeInHierarchy) {
                    SchoolPKHallPanel.instance.reqQuitSchoolPkHall();
                }
            }
	        goInterschCount.SetActive(false);

        }
        public void showInterscholasticHallPanel()
        {
            showPanel(true, true);
        }
        private void changePanel(bool bShow) {
            SchoolPKHallPanel.instance.showPanel(bShow);
            InterscholasticHall.instance.showPanel(!bShow);
        }

        void recMatchPeoCount(int id, byte[] data)
        {
            RecSchoolPeopleCount pak = new RecSchoolPeopleCount(data);
            // Counts arriving while the hall is hidden are parsed and then dropped.
            if (!toggles.activeInHierarchy) {
                return;
            }
            SchoolPKHallPanel.instance.setMatchPeoCount(pak.matchId,pak.count);
        }

        public void setInterschCount(int count) {
            interschCount = count;
            // A count of zero hides the badge instead of showing 0.
            if (interschCount == 0) {
                goInterschCount.SetActive(false);
                return;
            }
            goInterschCount.SetActive(true);
            labInterschCount.text = count.ToString();
        }
    }
}
