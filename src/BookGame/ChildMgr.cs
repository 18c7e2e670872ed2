/*
 * Builds the player's avatar and pet models from prefabs, picked by outfit and pet ids, and shows
 * them through a separate 3D camera drawn over the UI. Each panel gets its own placement. reset
 * fills one of two slots in childs and the matching slot in pets, reusing a model when the outfit
 * has not changed. show, showChild and showPvp11 then place those models, turning UI anchor
 * positions into this camera's world space. play maps an AnimationType to an Animator trigger or
 * state. A separate list, fiveChild, holds group models built by setFiveChild and setManyChild and
 * destroyed by clearChilds. instance, the camera and the Character and Shandow lookups are all set
 * in Awake, so callers must wait until that has run.
 */
using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace BookGame
{
    public class ChildMgr :  MonoBehaviour{
        /// <summary>
        /// Picks the reaction that play runs. Each value except Idle uses a trigger and a state
        /// with the same lowercase name, for example Right uses "right".
        /// </summary>
        public enum AnimationType
        {
            Idle = 0,
            Right = 1,
            Wrong = 2,
            Win = 3,
            Lose = 4,
        }
        /// <summary>
        /// Points at whichever ChildMgr ran Awake last, and stays null until one does.
        /// </summary>
        public static ChildMgr instance;

        /// <summary>
        /// The camera on this same GameObject. Panels change its depth to draw the models above or
        /// below UI layers; show puts it back to 2.
        /// </summary>
        [HideInInspector]
        public UnityEngine.Camera childCamera;

        private Camera _uiCamera;
        /// <summary>
        /// Looks up "UI Root/Camera" the first time it is used, then caches it. The anchors passed
        /// to show and the group methods are turned into screen points with this camera.
        /// </summary>
        Camera uiCamera
        {
            get
            {
                if (_uiCamera == null)
                {
                    _uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
                }
                return _uiCamera;
            }
        }
        /// <summary>
        /// Maps an outfit id to the prefab name loaded from the "child" asset group. Keys 0 and 1
        /// also act as fallbacks chosen by sex when the outfit id is not found.
        /// </summary>
        Dictionary<int, string> dicCloth = new Dictionary<int, string>() {
            {13,"男魔法师套装"},{15,"男小书童套装"},{17,"男阅读达人套装"},{21,"男阅读大师套装"},{23,"男诺贝尔套装"},
            {22,"男大先知套装"},{24,"男天外来客套装"},{25,"男神思者套装"},{33,"男文曲星套装"},
            {14,"女魔法师套装"},{16,"女小书童套装"},{18,"女阅读达人套装"},{27,"女阅读大师套装"},{29,"女诺贝尔套装"},
            {28,"女大先知套装"},{30,"女天外来客套装"},{31,"女神思者套装"},{32,"女文曲星套装"},
            {1,"男初始套装"},{0,"女初始套装"}
        };

        /// <summary>
        /// Maps a pet id to a prefab name in the same "child" group. Id 0 is not a key, because
        /// reset treats it as "no pet".
        /// </summary>
        Dictionary<int, string> dicPet = new Dictionary<int, string>() {
            {8,"拉布拉多"},{9,"哈士奇"},{10,"熊猫"},{11,"机器人"},{12,"羊驼"},{19,"火星博士"}
            ,{3,"赛亚人"},{4,"飞龙"},{5,"仙童"},
        };

        /// <summary>
        /// Slot 0 is the player's model, used by show, showChild and play(AnimationType). Slot 1 is
        /// filled only by showPvp11 for the second player.
        /// </summary>
        Animator[] childs = new Animator[2];

        /// <summary>
        /// Matches childs slot by slot. A null entry means that slot has no pet.
        /// </summary>
        Animator[] pets = new Animator[2];

        /// <summary>
        /// Parent of every childs model, so moving character moves the child. Pets are parented to
        /// this camera's transform instead, so show places them on their own.
        /// </summary>
        Transform character;
        Transform shadow;
        /// <summary>
        /// Group models made by getChild, parented to this camera. They are kept apart from the
        /// childs and pets slots, and only clearChilds destroys them.
        /// </summary>
        List<GameObject> fiveChild = new List<GameObject>();

        /// <summary>
        /// Both "Character" and its child "Shandow" must exist in the hierarchy. Every later method
        /// uses character and shadow without checking for null.
        /// </summary>
        private void Awake()
        {
            instance = this;
            childCamera = GetComponent<Camera>();
            character = transform.Find("Character");
            shadow = character.Find("Shandow");
        }

        // Use this for initialization
        void Start()
        {
            // Any tapped object that has an Animator gets the Idle reaction: a slot child, a pet
            // or a group model. Pet slot 0 then gets its own idle trigger. Both fire only while in
            // "standby".
            EasyTouch.On_SimpleTap += (Gesture gesture) =>{
                if (gesture.pickedObject == null)
                    return;
                Animator child = gesture.pickedObject.GetComponent<Animator>();
                if(child != null)
                {
                    play(child, AnimationType.Idle);
                    playPetIdle();
                }
            };
        }

        /// <summary>
        /// Rebuilds slot 0 from the saved user data.
        /// </summary>
        public void reset()
        {
            reset(Global.userData.sex, Global.userData.cloth, Global.userData.pet);
        }

        public void reset(int sex, int cloth, int petId)
        {
            // Sex 1 with outfit 0 is changed to outfit 1, so key 0 is used for sex 0 and key 1 for
            // sex 1. The private overload repeats this check for its direct callers.
            if (cloth == 0 && sex == 1)
            {
                cloth = 1;
            }
            reset(0, sex, cloth, petId);
        }

        /// <summary>
        /// The outfit id is tried first and the sex second; for example sex 0 with unknown outfit
        /// 99 uses key 0. If neither key exists, or the slot is out of range, the method returns
        /// before touching the pet or the camera. An unknown pet id also returns before the camera
        /// is enabled.
        /// </summary>
        private void reset(int i,int sex,int cloth, int petId)
        {
            if (cloth == 0 && sex == 1)
            {
                cloth = 1;
            }

            string childPre = string.Empty;
            if (dicCloth.ContainsKey(cloth))
            {
                childPre = dicCloth[cloth];
            }
            else if (dicCloth.ContainsKey(sex))
            {
                childPre = dicCloth[sex];
            }
            else return;

            if (i >= childs.Length)
                return;

            var child = childs[i];
            // A name check is enough, because Instantiate names each copy after its prefab with
            // "(Clone)" added. The same outfit keeps its current model and animation state.
            if (child != null && child.gameObject.name.Contains(childPre))//一样的主角服装就不重新创建
            {
                child.gameObject.SetActive(true);
                shadow.gameObject.SetActive(true);
            }
            else
            {
                var obj = AssetManager.instance.getAsset("child", childPre);
                if (obj == null)
                    return;
                if (child != null)
                {
                    Destroy(child.gameObject);
                    // The shadow is hidden while the model is replaced. This branch never turns it
                    // back on; show and showChild set it for each panel.
                    shadow.gameObject.SetActive(false);
                }
                GameObject go = Instantiate(obj) as GameObject;
                if (go != null)
                {
                    Transform trans = go.transform;
                    trans.SetParent(character);
                    trans.localPosition = Vector3.zero;
                    // A yaw of 180 turns the model round to face this camera when it is placed at
                    // the parent's origin.
                    trans.localEulerAngles = new Vector3(0, 180, 0);
                    trans.localScale = Vector3.one;
                    go.layer = this.gameObject.layer;
                }
                childs[i] = go.GetComponent<Animator>();
            }

            // Pet id 0 means no pet, so the else branch destroys any pet left in this slot.
            if (petId != 0)
            {
                string petPre = string.Empty;
                if (dicPet.ContainsKey(petId))
                {
                    petPre = dicPet[petId];
                }
                else return;
                
                if (i >= pets.Length)
                    return;

                var pet = pets[i];
                if (pet != null && pet.gameObject.name.Contains(petPre))
                {
                    pet.gameObject.SetActive(true);
                }
                else
                {
                    var obj = AssetManager.instance.getAsset("child", petPre);
                    if (obj == null)
                        return;
                    if (pet != null)
                    {
                        Destroy(pet.gameObject);
                    }
                    GameObject go = Instantiate(obj) as GameObject;
                    if (go != null)
                    {
                        Transform trans = go.transform;
                        // The pet goes under this camera's transform rather than under character.
                        // This lets show place pet and child separately.
                        trans.SetParent(transform);
                        trans.localPosition = Vector3.zero;
                        trans.localEulerAngles = new Vector3(0, 180, 0);
                        trans.localScale = Vector3.one;
                        go.layer = this.gameObject.layer;
                    }
                    pets[i] = go.GetComponent<Animator>();
                }
            }
            else
            {
                if (pets[i] != null)
                {
                    Destroy(pets[i].gameObject);
                }
                pets[i] = null;
            }
            // The camera is switched on only when the outfit and the pet (or no pet) both
            // resolved.
            childCamera.enabled = true;
        }

        private void OnGUI()
        {
        }

        /// <summary>
        /// Places slot 0's child and pet for the named panel, rebuilding slot 0 from user data if
        /// it is empty. Unknown panel names leave the positions unchanged but still activate the
        /// models. Only the RankPanelSC branch uses point, so it must be given for that panel.
        /// </summary>
        public void show(string panel,Transform point = null)
        {
            Animator child = childs[0];
			if (child == null) {
				reset ();
				child = childs [0];
			}
            Animator pet = pets[0];

            if (childCamera.depth != 2)
            {
                childCamera.depth = 2;

            }

            if (panel == "MainPanel")
            {
                // The two outfits checked by exact clone name get their own character offsets in
                // several panels. Here they sit 0.22 further left than the 0 used for other
                // outfits.
                if (child.gameObject.name == "男阅读达人套装(Clone)" || child.gameObject.name == "女阅读达人套装(Clone)")
                {
                    character.localPosition = new Vector3(-0.22f, -1.45f, 7);
                }
                else {
                    character.localPosition = new Vector3(0, -1.45f, 7);
                }
                child.transform.localPosition = Vector3.zero;
                child.transform.localEulerAngles = new Vector3(0, 180, 0);
                // The pet is moved only when the user owns one and the slot holds a model.
                // Otherwise it keeps its last position.
                if (Global.userData.pet > 0  && pet != null)
                {
                    pet.transform.localPosition = new Vector3(0.59f, -1.45f, 7);
                    pet.transform.localEulerAngles = new Vector3(0, 180, 0);
                }

                shadow.gameObject.SetActive(true);
            }
            else if(panel  == "AnswerPanel")
            {
                if (child.gameObject.name == "男阅读达人套装(Clone)" || child.gameObject.name == "女阅读达人套装(Clone)")
                {
                    character.localPosition = new Vector3(-2.45f, -0.86f, 6.88f);
                }
                else {
                    character.localPosition = new Vector3(-2.25f, -0.86f, 6.88f);
                }
                child.transform.localPosition = Vector3.zero;
                // LookAt turns the child toward the camera. The next line keeps only the yaw so
                // the model stays upright.
                child.transform.LookAt(transform);
                child.transform.localEulerAngles = new Vector3(0, child.transform.localEulerAngles.y, 0);
                if (Global.userData.pet > 0 && pet != null)
                {
                    pet.transform.localPosition = new Vector3(-1.7f, -0.86f, 7.2f);
                    pet.transform.localEulerAngles = new Vector3(0, 180, 0);
                    pet.transform.LookAt(transform);
                }

                shadow.gameObject.SetActive(false);
            }
            else if (panel == "MallPanel" || panel == "BagPanel")
            {
                // Mall and Bag both read MallPanel.instance's anchor, so that panel instance must
                // exist even when the Bag is shown.
                Transform point1 =  MallPanel.instance.childPoint;
                Vector3 point2 = uiCamera.WorldToScreenPoint(point1.position);

                setCharacterPoint(character, point2, new Vector3(-1.84f, -0.86f, 7.2f), child, pet);

                shadow.gameObject.SetActive(false);
            }
            else if (panel == "PvpMainPanel")
            {
                if (child.gameObject.name == "男阅读达人套装(Clone)" || child.gameObject.name == "女阅读达人套装(Clone)")
                {
                    character.localPosition = new Vector3(-0.28f, -1.2f, 6.64f);
                }
                else {
                    character.localPosition = new Vector3(0, -1.2f, 6.64f);
                }
                child.transform.localPosition = Vector3.zero;
                child.transform.localEulerAngles = new Vector3(0, 180, 0);
                if (Global.userData.pet > 0 && pet != null)
                {
                    pet.transform.localPosition = new Vector3(0.65f, -1.2f, 6.9f);
                    pet.transform.localEulerAngles = new Vector3(0, 180, 0);
                }

                shadow.gameObject.SetActive(false);
            }
            else if (panel == "PvpResultPanel")//舞台右请roleshow的坐标设置
            {
                if (child.gameObject.name == "男阅读达人套装(Clone)" || child.gameObject.name == "女阅读达人套装(Clone)")
                {
                    character.localPosition = new Vector3(-2.45f, -0.86f, 6.88f);
                }
                else {
                    character.localPosition = new Vector3(-2.25f, -0.86f, 6.88f);
                }
                child.transform.localPosition = Vector3.zero;
                child.transform.LookAt(transform);
                child.transform.localEulerAngles = new Vector3(0, child.transform.localEulerAngles.y, 0);
                // Unlike the other branches, the pet is placed whenever slot 0 has one, whatever
                // Global.userData.pet holds.
                if (pet != null)
                {
                    pet.transform.localPosition = new Vector3(-1.7f, -0.86f, 7.2f);
                    pet.transform.localEulerAngles = new Vector3(0, 180, 0);
                    pet.transform.LookAt(transform);
                }
                shadow.gameObject.SetActive(false);
            }
            else if (panel == "UserInfoPanel")
            {
                Transform point1 = UsrInfoPanel.instance.childPoint;

                Vector3 point2 = uiCamera.WorldToScreenPoint(point1.position);

                setCharacterPoint(character, point2, new Vector3(-1.6f, -0.74f, 7.35f), child, pet);
                // These panels raise the camera to depth 6 so the model draws above more UI layers
                // than the default 2.
                childCamera.depth = 6;
                shadow.gameObject.SetActive(false);
            }
            // This is a separate if, not part of the else chain, but the panel names cannot match
            // two branches at once.
            if(panel == "RankPanelSC")
            {
                Vector3 point2 = uiCamera.WorldToScreenPoint(point.position);

                setCharacterPoint(character, point2, new Vector3(-1.6f, -0.74f, 9f), child, pet);
                childCamera.depth = 6;
                shadow.gameObject.SetActive(false);
            }
            child.gameObject.SetActive(true);
            if(pet != null)   pet.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows two players side by side at two UI anchors. Everything is hidden first, then both
        /// slots are rebuilt. Both slots must end up holding a model, because the lines below use
        /// childs[0] and childs[1] without a null check.
        /// </summary>
        public void showPvp11(string panel,int sex1 ,int cloth1,int petId1,int sex2,int cloth2,int petId2,Transform leftP,Transform rightP)
        {
            hide();
            reset(0, sex1, cloth1, petId1);
            reset(1, sex2, cloth2, petId2);
            // Character is moved back to the origin so that placing each child in setPvpChildPoint
            // can rely on local z.
            character.localPosition = new Vector3(0, 0, 0);
            shadow.gameObject.SetActive(false);

            Vector3 childLp = uiCamera.WorldToScreenPoint(leftP.position);
            Vector3 childRp = uiCamera.WorldToScreenPoint(rightP.position);
            // Both calls share one starting position. Only its depth matters, because
            // setPvpChildPoint replaces x and y with the anchor's screen position.
            setPvpChildPoint(childs[0].transform, childLp, new Vector3(-2.9f, -1.3f, 8));
            setPvpChildPoint(childs[1].transform, childRp, new Vector3(-2.9f, -1.3f, 8));

            if(pets[0] != null)
            {
                // Pets are not tied to the anchors: they sit at fixed positions 2.3 units left and
                // right of centre, facing the camera by yaw only.
                pets[0].transform.localPosition = new Vector3(-2.3f, -1.3f, 8);
                pets[0].transform.LookAt(transform);
                pets[0].transform.localEulerAngles = new Vector3(0,pets[0].transform.localEulerAngles.y,0);
            }
            if (pets[1] != null)
            {
                pets[1].transform.localPosition = new Vector3(2.3f, -1.3f, 8);
                pets[1].transform.LookAt(transform);
                pets[1].transform.localEulerAngles = new Vector3(0, pets[1].transform.localEulerAngles.y, 0);
            }

            childCamera.depth = 2;

            // Models reused by reset were hidden by hide() above, so each one is switched back on
            // here.
            for(int i = 0; i < 2; i++)
            {
                childs[i].gameObject.SetActive(true);
                if(pets[i]!= null)
                 pets[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Moves character so it appears at a screen point taken from the UI camera. It first sits
        /// at initVec to find its screen depth, then the point is unprojected at that depth. World
        /// x and y come from the result, and z is set back to initVec's local z.
        /// </summary>
        void setCharacterPoint(
            Transform character,
            Vector3 point, 
            Vector3 initVec,
            Animator child,
            Animator pet
            )
        {
            character.localPosition = initVec;

            Vector3 point1 = childCamera.WorldToScreenPoint(character.position);
            Vector3 point2 = new Vector3(point.x,point.y,point1.z);

            Vector3 point3 = childCamera.ScreenToWorldPoint(point2);

            character.position = new Vector3(point3.x,point3.y, character.localPosition.z);

            child.transform.localPosition = new Vector3(0, 0, 0);
            child.transform.LookAt(transform);
            child.transform.localEulerAngles = new Vector3(0, child.transform.localEulerAngles.y, 0);

            // With a pet, the child shifts left and the pet sits to the right of it. For a normal
            // outfit and a projected x of 1, character ends at 0.75 and the pet at 1.25. The pet's
            // local position is computed from character's world position.
            if (pet != null)
            {
                if (child.gameObject.name == "男阅读达人套装(Clone)" || child.gameObject.name == "女阅读达人套装(Clone)")
                {
                    character.position = character.position + new Vector3(-0.35f, 0, 0);
                    pet.transform.localPosition = character.position + new Vector3(0.7f, 0, 0);
                }
                else
                {
                    character.position = character.position + new Vector3(-0.25f, 0, 0);
                    pet.transform.localPosition = character.position + new Vector3(0.5f, 0, 0);
                }
                pet.transform.localEulerAngles = new Vector3(0, 180, 0);
                pet.transform.LookAt(transform);
            }
        }

        /// <summary>
        /// Uses the same screen-point projection as setCharacterPoint, but moves one child model
        /// under character instead of character itself. showPvp11 puts character at the origin
        /// before calling it.
        /// </summary>
        void setPvpChildPoint(
            Transform child,
            Vector3 point,
            Vector3 initVec)
        {
            child.localPosition = initVec;

            Vector3 point1 = childCamera.WorldToScreenPoint(child.position);
            Vector3 point2 = new Vector3(point.x, point.y, point1.z);

            Vector3 point3 = childCamera.ScreenToWorldPoint(point2);

            child.position = new Vector3(point3.x, point3.y, child.localPosition.z);

            child.LookAt(transform);
            child.localEulerAngles = new Vector3(0,child.localEulerAngles.y,0);
        }

        /// <summary>
        /// index is only checked against the slot count; slot 0 is always rebuilt and used. pos
        /// moves only the pet. For example, pos (0.5, 0, 0) places it at (1.09, -1.45, 7).
        /// </summary>
        public void showChild(Vector3 pos,int clothId,int sex,int petId = 0,int index = 0)
        {
            if (childs.Length <= index)
                return;

            reset(0,sex, clothId, petId);

            Animator child = childs[0];
            if (child == null)
            {
                // This runs if the rebuild left slot 0 empty, for example with an unknown outfit
                // and sex; it then falls back to the saved user data.
                reset();
                child = childs[0];
            }

            character.localPosition = new Vector3(0, -1.45f, 7);
            child.transform.localPosition = Vector3.zero;
            child.transform.localEulerAngles = new Vector3(0, 180, 0);
            if(petId > 0 && pets[0] != null)
            {
                Animator pet = pets[0];
                pet.transform.localPosition = pos + new Vector3(0.59f, -1.45f, 7);
                pet.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            
            shadow.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides both slots and their pets but leaves the fiveChild group models alone. The shadow
        /// is hidden only if at least one slot holds a model.
        /// </summary>
        public void hide()
        {
            foreach (Animator child in childs)
            {
                if (child != null)
                {
                    shadow.gameObject.SetActive(false);
                    child.gameObject.SetActive(false);

                }
            }
            foreach (Animator pet in pets)
            {
                if (pet != null)
                {
                    pet.gameObject.SetActive(false);
                }
            }
        }

        public void play(AnimationType at)
        {
            play(0, at);
        }
        /// <summary>
        /// Slot 0 gets at1 and slot 1 gets at2, matching the order of showPvp11.
        /// </summary>
        public void playPvp11(AnimationType at1, AnimationType at2)
        {
            play(0, at1);
            play(1, at2);
        }

        /// <summary>
        /// An out-of-range index or an empty slot is ignored silently.
        /// </summary>
        public void play(int i, AnimationType at)
        {
            if (i >= childs.Length)
                return;

            var child = childs[i];
            if (child == null)
                return;
            play(child, at);
        }

        /// <summary>
        /// From "standby" on layer 0, a trigger lets the controller's transition run. From any
        /// other state, Play jumps straight to the named state and restarts the reaction. Idle has
        /// no Play fallback, so it fires only from "standby".
        /// </summary>
        private void play(Animator ani,AnimationType at)
        {
            switch (at)
            {
                case AnimationType.Idle:
                    AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo(0);
                    if (info.IsName("standby"))
                    {
                        ani.SetTrigger("idle");
                    }
                    break;
                case AnimationType.Right:
                    AnimatorStateInfo info1 = ani.GetCurrentAnimatorStateInfo(0);
                    if (info1.IsName("standby"))
                    {
                        ani.SetTrigger("right");
                    }
                    else {
                        ani.Play("right");
                    }
                    break;
                case AnimationType.Wrong:
                    AnimatorStateInfo info2 = ani.GetCurrentAnimatorStateInfo(0);
                    if (info2.IsName("standby"))
                    {
                        ani.SetTrigger("wrong");
                    }
                    else
                    {
                        ani.Play("wrong");
                    }
                    break;
                case AnimationType.Win:
                    AnimatorStateInfo info3 = ani.GetCurrentAnimatorStateInfo(0);
                    if (info3.IsName("standby"))
                    {
                        ani.SetTrigger("win");
                    }
                    else {
                        ani.Play("win");
                    }
                    break;
                case AnimationType.Lose:
                    AnimatorStateInfo info4 = ani.GetCurrentAnimatorStateInfo(0);
                    if (info4.IsName("standby"))
                    {
                        ani.SetTrigger("lose");
                    }
                    else {
                        ani.Play("lose");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only pet slot 0 is used. The trigger fires only while the pet is in "standby".
        /// </summary>
        public void playPetIdle()
        {
            if(pets[0] != null)
            {
                AnimatorStateInfo info = pets[0].GetCurrentAnimatorStateInfo(0);
                if (info.IsName("standby"))
                {
                    pets[0].SetTrigger("idlePet");
                }
            }
        }

        /// <summary>
        /// Resolves the outfit the same way reset does, but always creates a new model under this
        /// camera and disables its QuickSwipe component. If neither key resolves, nothing is added,
        /// so later entries move down one index in fiveChild.
        /// </summary>
        private void getChild(ChildInfo childInfo)
        {
            if (childInfo.cloth == 0 && childInfo.sex == 1)
            {
                childInfo.cloth = 1;
            }

            string childPre = string.Empty;
            if (dicCloth.ContainsKey(childInfo.cloth))
            {
                childPre = dicCloth[childInfo.cloth];
            }
            else if (dicCloth.ContainsKey(childInfo.sex))
            {
                childPre = dicCloth[childInfo.sex];
            }
            else return;

            var obj = AssetManager.instance.getAsset("child", childPre);
            GameObject go = Instantiate(obj) as GameObject;
            if (go != null)
            {
                Transform trans = go.transform;
                trans.SetParent(transform);
                trans.localPosition = Vector3.zero;
                trans.localEulerAngles = new Vector3(0, 180, 0);
                trans.localScale = Vector3.one;
                go.layer = this.gameObject.layer;
                go.GetComponent<QuickSwipe>().enabled = false;
            }
            fiveChild.Add(go);
        }

        //listFiveChild 孩子信息
        //point UI上孩子位置的锚点
        //depth z轴深度
        //cameraDepth 孩子children在UI层的深度（显示在多少UI上面）
        public void setFiveChild(List<ChildInfo> listFiveChild, Transform point, float depth, int cameraDepth,bool isProminent = false)
        {
            // Exactly five entries are needed. Any other count returns early and leaves the
            // previous group on screen.
            if (listFiveChild.Count != 5)
                return;
            float offsetX = 1;
            
            // Any earlier group is destroyed before the new one is built, so groups never pile up.
            if (fiveChild.Count > 0)
            {
                clearChilds();
            }
            foreach (ChildInfo childInfo in listFiveChild)
            {
                getChild(childInfo);
            }

            // The anchor becomes a UI screen point, which is unprojected depth units in front of
            // this camera. World z is then forced to depth itself.
            Vector3 uiPoint = uiCamera.WorldToScreenPoint(point.position);

            Vector3 childCameraPoint = new Vector3(uiPoint.x, uiPoint.y, depth);

            Vector3 childWorldPoint = childCamera.ScreenToWorldPoint(childCameraPoint);
            childWorldPoint = new Vector3(childWorldPoint.x, childWorldPoint.y, depth);

            // Five slots are spread evenly around the anchor, offsetX apart. With an offset of 1,
            // the slots sit at -2, -1, 0, +1 and +2 world units from the centre. isProminent moves
            // only the centre slot one unit towards the camera.
            Vector3[] worldPointList = new Vector3[5];
            for (int i = 0; i < 5; i++)
            {
                worldPointList[i] = childWorldPoint + new Vector3(offsetX, 0, 0) * (i - 2);
                if (isProminent && i == 2)
                    worldPointList[i] = worldPointList[i] + new Vector3(0,0,-1);
                fiveChild[i].transform.position = worldPointList[i];
                // The full LookAt is kept, with no yaw-only reset, so models further from the
                // centre turn toward the camera.
                fiveChild[i].transform.LookAt(transform);
            }

            // This is applied after placement; a later show call sets it back to 2.
            childCamera.depth = cameraDepth;
        }

        //listChild 孩子信息
        //listPoint UI上孩子位置的锚点
        //depth z轴深度
        //cameraDepth 孩子children在UI层的深度（显示在多少UI上面）
        public void setManyChild(List<ChildInfo> listChild, List<Transform> listPoint, int depth, int cameraDepth)
        {
            // Each entry gets its own anchor, so both lists must be the same length. A length
            // mismatch returns before the old group is cleared.
            if (listChild.Count != listPoint.Count)
                return;

            if (fiveChild.Count > 0)
            {
                clearChilds();
            }
            foreach (ChildInfo childInfo in listChild)
            {
                getChild(childInfo);
            }

            for(int i = 0;i < listPoint.Count;++i)
            {
                // Same projection as setFiveChild: the UI screen position, unprojected at depth,
                // with world z forced to depth.
                Vector3 uiPoint = uiCamera.WorldToScreenPoint(listPoint[i].position);
                Vector3 childCameraPoint = new Vector3(uiPoint.x, uiPoint.y, depth);
                Vector3 childWorldPoint = childCamera.ScreenToWorldPoint(childCameraPoint);
                childWorldPoint = new Vector3(childWorldPoint.x, childWorldPoint.y, depth);

                fiveChild[i].transform.position = childWorldPoint;
                fiveChild[i].transform.LookAt(transform);
            }
            childCamera.depth = cameraDepth;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the old models are still visible this
        /// frame. A new list replaces the old one instead of clearing it.
        /// </summary>
        public void clearChilds()
        {
            foreach (GameObject childGo in fiveChild)
            {
                Destroy(childGo);
            }
            fiveChild = new List<GameObject>();
        }

        /// <summary>
        /// Toggles this whole GameObject. That also turns the camera on or off, along with
        /// character, the pets and the group models under it.
        /// </summary>
        public void showChilds(bool bshow)
        {
            gameObject.SetActive(bshow);
        }
    }
}
