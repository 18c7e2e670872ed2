/*
 * Drives the login screen: it checks the typed account and password, sends login requests to the
 * game server and acts on the replies by filling Global.userData and switching panels. Each login
 * path is a chain of request methods and reply handlers. Start registers those handlers by message
 * ID, and the fields onLogin, loginWay, qrCode and bFace carry state from one step to the next.
 * Account logins first resolve the account to a userID, and letters-only input on shared devices
 * first looks up matching initials. QR and face logins go through the camera, and a successful
 * login always ends in recLogin, which then requests config and copywriting. Logout, machine-code
 * registration and maintenance commands typed into the password field use the same message flow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;

namespace BookGame
{
    /// <summary>
    /// Shared login-screen component. Awake publishes it as instance, and Start wires buttons and
    /// server replies; other code calls refresh, showPanel, autoLogin, reqLogout and logout on it.
    /// </summary>
    public class LoginPanel : MonoBehaviour
    {
        /*登陆方式*/
        public enum LoginWay
        {
            /// <summary>
            /// Each value is cast to a byte and sent as ReqNewLogin.action, so renumbering a member
            /// changes what goes on the wire.
            /// </summary>
            None = 0,
            Account = 1,
            Qrcode = 2,
            Finger = 3,
            Pinyin = 4,
            Face = 5,
            Experience = 7
        }
        /*单例*/
        public static LoginPanel instance;
        /*主面板*/
        public GameObject window;
		public UIInput inputStudentID;
		public UIInput inputPassword;
        public GameObject btnLogin;
        public GameObject btnFinger;
        public GameObject btnQrcode;
        public GameObject btnFace;
        public GameObject duplicateWindow;
        public GameObject duplicateMask;
        public UIGrid gridName;
        public GameObject prefabName;
        public UILabel labelVersion;
        public UISprite spriteLogo;
        public GameObject btnExperience;

        /// <summary>
        /// True when a camera login was started from the face button or a face retry, false when it
        /// was started from the QR button; IsFaceMode reports it.
        /// </summary>
        private bool bFace;
        /// <summary>
        /// The account must match this, letters and digits only with at least one character, before
        /// any account login is sent.
        /// </summary>
        private Regex regexNumberLetter = new Regex("^[A-Za-z0-9]+$");
        /// <summary>
        /// A letters-only account on a non-private device goes to the initials lookup instead of
        /// the account lookup.
        /// </summary>
        private Regex regexLetter = new Regex("^[A-Za-z]+$");
        /// <summary>
        /// checkPlatform overwrites this before every login message, so the initial value only
        /// matters until then.
        /// </summary>
        [HideInInspector] public string platform = "android";
        /// <summary>
        /// One-shot callback that recLogin runs after a successful login and then clears; it is set
        /// only on private devices, to save credentials.
        /// </summary>
        private Action onLogin;
        /// <summary>
        /// Set by reqLogout and run once when the logout reply reports success.
        /// </summary>
        private Action onLogout;
        /// <summary>
        /// Recorded by each login request; autoLogin chooses how to log in again from it.
        /// </summary>
        public LoginWay loginWay = LoginWay.None;
        /// <summary>
        /// Last scanned QR text, which autoLoginByQrCode sends again.
        /// </summary>
        private string qrCode = string.Empty;
        /// <summary>
        /// Seconds the login button stays unclickable after a tap.
        /// </summary>
        private int clickInterval = 1;
        /// <summary>
        /// Empty until the first machine-registration command; it then holds the machine code read
        /// at that time.
        /// </summary>
        private string regMac = string.Empty;
        private Stream reqStream;
        private HttpWebRequest req;
        /// <summary>
        /// Caches the Window child, which showPanel toggles, and shows "v" followed by
        /// Application.version on the version label.
        /// </summary>
        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
			labelVersion.text = "v" + Application.version;
            QualitySettings.SetQualityLevel(6);
        }

        /// <summary>
        /// Joins each byte as a decimal number followed by a space, so {1, 255} gives "1 255 " with
        /// a trailing space.
        /// </summary>
        string showList(byte[] list) {
            string str = string.Empty;
            foreach (byte s in list) {
                str += s + " ";
            }
            return str;
        }

        /// <summary>
        /// Wires the button handlers and registers the server reply handlers; the reply methods
        /// below run only through these registrations.
        /// </summary>
        void Start()
        {            
            UIEventListener.Get(btnLogin).onClick = (GameObject go) =>
            {
                clkLogin();
            };
            UIEventListener.Get(btnExperience).onClick = (GameObject go)=>
            {
                clkExperLogin();
            };

            UIEventListener.Get(duplicateMask).onClick = (GameObject go) =>
            {
				duplicateWindow.SetActive(false);
			};

			UIEventListener.Get(inputStudentID.gameObject).onClick = (GameObject go) =>
			{
				clkInputAccount();
			};
				
			// The password field asks for an ASCII keyboard and uses NGUI Username validation,
			// which limits what can be typed.
			inputPassword.keyboardType = UIInput.KeyboardType.ASCIICapable;
			inputPassword.validation = UIInput.Validation.Username;
            UIEventListener.Get(btnFinger).onClick = (GameObject go) =>
            {
                clkFinger();
            };

            // Restores the flag that recRegMac saves; if the key is absent, Global.specialflag
            // keeps its current value.
            if (PlayerPrefs.HasKey("specialflag"))
            {
                Global.specialflag = PlayerPrefs.GetInt("specialflag");
            }


            // Reply IDs: 22003 login result, 22006 config, 22007 copywriting, 22001 userID lookup,
            // 22002 initials lookup, 22010 logout, 14002 face detection, 22401 machine
            // registration.
            MessageManager.register(22003, new MessageHandle(recLogin));
            MessageManager.register(22006, new MessageHandle(recLoginConfig));
            MessageManager.register(22007, new MessageHandle(recCopywriting));

			MessageManager.register(22001, new MessageHandle(recLoginByAccount));
			MessageManager.register(22002, new MessageHandle(recLoginByInitial));
			MessageManager.register(22010, new MessageHandle(recLogout));
            MessageManager.register(14002, new MessageHandle(recLoginByFaceDetect));
            MessageManager.register(22401, new MessageHandle(recRegMac));
        }

        /// <summary>
        /// Decides again which login buttons are visible; recRegMac calls it after the school ID
        /// changes.
        /// </summary>
        public void refresh()
        {            
            checkCamera();
            if (!Global.isPrivateDevice())
            {
			    showFinger();
            }
            if (Global.specialflag == 2)
            {
                showSpecial2();
            }
        }

        /// <summary>
        /// Shows or hides the camera-based login buttons and attaches their click handlers.
        /// </summary>
        void checkCamera()
        {            
            // GetInt returns 0 for a missing key, so on a non-private device with no cameraflag
            // saved, the QR button is hidden and the fingerprint button is moved to the centre.
            if (!Global.isPrivateDevice() && PlayerPrefs.GetInt("cameraflag") == 0)
            {
                btnQrcode.gameObject.SetActive(false);

                //只有指纹登录，按钮放大到中央
                btnFinger.transform.localPosition = new Vector3(860, 450, 0);
            }
            else
            {

                // Face mode is cleared first and set to true only when at least one camera is
                // found.
                MainPanel.instance.SetIsFace(false);
                DebugManager.instance.addLog("WebCamTexture.devices.Length = " + WebCamTexture.devices.Length);
                if (WebCamTexture.devices.Length > 0)
                {
                    btnQrcode.gameObject.SetActive(true);

                    if (!Global.isPrivateDevice())
                    {
                        btnFace.gameObject.SetActive(true);
                    }

                    MainPanel.instance.SetIsFace(true);
                    // Schools in chgPanelSchList and public schools get neither camera button,
                    // even when a camera is present.
                    if (Global.chgPanelSchList.Contains(Global.schoolID) || Global.schoolType == (int)SchoolType.PUBLIC)
                    {
                        btnQrcode.gameObject.SetActive(false);
                        btnFace.gameObject.SetActive(false);
                    }

                    // QR flow: scan the code, connect to the server, then send the scanned text as
                    // a QR login.
                    UIEventListener.Get(btnQrcode).onClick = (GameObject go) =>
                    {
                        bFace = false;
                        GameManager.instance.scanQrcode(delegate(string txt)
                        {
                            GameManager.instance.connectServer(delegate()
                            {
                                reqLoginByQrcode(txt);
                            });

                        });
                    };

                    UIEventListener.Get(btnFace).onClick = (GameObject go) =>
                    {
                        bFace = true;
                        reqLoginByFaceDetect();
                    };

                    foreach (WebCamDevice webcam in WebCamTexture.devices)
                    {
                        DebugManager.instance.addLog("device camera: " + webcam.name + " " + webcam.isFrontFacing);
                    }
                }
            }
        }

        /// <summary>
        /// Showing this panel first tells the current panel to hide, records this panel as
        /// Global.curPanel, and sets the login state, background and music.
        /// </summary>
        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                // SendMessage calls showPanel(false) on the previous panel, so only one panel is
                // open at a time.
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);

                Global.curPanel = gameObject;

                Global.gameState = GameState.Login;
                BgManager.instance.show(BgManager.BgTex.Login);
                SoundManager.instance.playBgm(name);

				// The experience button appears only for a public school whose schoolID is above
				// zero.
				if (Global.schoolType == (int)SchoolType.PUBLIC && Global.schoolID > 0) {
					btnExperience.SetActive (true);
				} else {
					btnExperience.SetActive (false);
				}
            }
            window.SetActive(bShow);
        }

        void enableCollider()
        {
            btnLogin.transform.GetComponent<BoxCollider>().enabled = true;
        }

        /// <summary>
        /// Checks the inputs, then connects and starts either the account lookup or the initials
        /// lookup.
        /// </summary>
        void clkLogin()
        {
            // The collider is disabled and turned back on by Invoke after clickInterval (1 s), so
            // repeated taps in that time are ignored.
            btnLogin.transform.GetComponent<BoxCollider>().enabled = false;
            Invoke("enableCollider", clickInterval);

            // The password text is tried as a maintenance command first; a match uses up the click
            // and no login is attempted.
            if (checkBackdoor(inputPassword.value))
                return;

			// Checks run in order: version info loaded, managers initialised, account and password
			// non-empty, account made of letters and digits. The first one that fails shows its
			// message.
			if (GameManager.instance.versionInfo.Count == 0)
			{
				ConfirmPanel.instance.show("获取版本信息失败，是否重试？", 2, GameManager.instance.checkVersion, null);						
			}
            else if(SoundManager.instance==null
                || ChildMgr.instance==null
                || EffectManager.instance==null)
            {
                ConfirmPanel.instance.show("资源初始化失败，请重新下载", 1, GameManager.instance.startInitAsset, null);
            }
            else if (inputStudentID.value.Length == 0)
            {
                ConfirmPanel.instance.show("请输入账号", 1, null, null);
            }
            else if (inputPassword.value.Length == 0)
            {
                ConfirmPanel.instance.show("请输入密码", 1, null, null);
            }
            else if (!regexNumberLetter.IsMatch(inputStudentID.value))
            {
				ConfirmPanel.instance.show("账号只能输入由数字和字母组成", 1, null, null);
            }            
            else
            {
                GameManager.instance.connectServer(delegate()
                {                    
                    // For example, "abc" on a shared device starts the initials lookup, while
                    // "abc123" or any input on a private device starts the account lookup.
                    if (!Global.isPrivateDevice() && regexLetter.IsMatch(inputStudentID.value))
					{
						reqLoginByInitial();
					}
					else
					{
						reqLoginByAccount();
					}					
                });
            }
        }

		/// <summary>
		/// Runs the same version and resource checks, then logs in with an empty account and
		/// userID, so pwd is the hash of the separator plus the current password field.
		/// </summary>
		void clkExperLogin()
		{
			if (GameManager.instance.versionInfo.Count == 0)
			{
				ConfirmPanel.instance.show("获取版本信息失败，是否重试？", 2, GameManager.instance.checkVersion, null);						
			}
			            else if(SoundManager.instance==null
                || ChildMgr.instance==null
                || EffectManager.instance==null)
            {
                ConfirmPanel.instance.show("资源初始化失败，请重新下载", 1, GameManager.instance.startInitAsset, null);
            }
			else
			{
				GameManager.instance.connectServer(delegate()
					{        
						reqLogin(string.Empty, string.Empty, LoginWay.Experience);
					});
			}
		}

        void Clear()
        {
            inputPassword.value = string.Empty;
            inputStudentID.value = string.Empty;
        }

        
        /// <summary>
        /// Clears Unity's asset bundle cache.
        /// </summary>
        void ClearCache()
        {
            Caching.ClearCache();
        }

        void ClearAll()
        {
            Clear();
        }

        /// <summary>
        /// First step of an account login: the server resolves the account code to a userID, and
        /// recLoginByAccount handles the reply.
        /// </summary>
        void reqLoginByAccount()
        {
            if (Global.isPrivateDevice())
            {
                // On private devices, this saves the account, the hashed password and the
                // lowercased password after a successful login. The hash reads
                // Global.userData.userID, which recLogin fills in before it runs this callback.
                onLogin = delegate()
                {
					PlayerPrefs.SetString("account", inputStudentID.value);
                    PlayerPrefs.SetString("password", HttpManager.instance.makeMD5(Global.userData.userID + "@jalvoto@" + inputPassword.value.ToLower()));
				    PlayerPrefs.SetString("password2", inputPassword.value.ToLower());
                    PlayerPrefs.Save();
                };
            }

			BookMsg.ReqGetUserID msg = new BookMsg.ReqGetUserID();
			// The lookup sends the lowercased account, while the later login message sends the
			// input as typed.
			msg.code = inputStudentID.value.ToLower();
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Result 1 continues to the real login with the returned userID; any other result
        /// disconnects and reports a wrong account or password.
        /// </summary>
        void recLoginByAccount(int id, byte[] data)
        {
			BookMsg.RecGetUserID msg = new BookMsg.RecGetUserID(data);                    
			if (msg.result == 1)
			{					
				reqLogin(inputStudentID.value, msg.userID.ToString(), LoginWay.Account);
			}
			else
			{
				GameManager.instance.disconnectServer();
				ConfirmPanel.instance.show("账号或密码错误", 1, null, null);
			}			
        }

        /// <summary>
        /// Maps the runtime to the platform string sent with logins; the macOS editor counts as
        /// "ios".
        /// </summary>
        void checkPlatform()
        {
			if (Application.platform == RuntimePlatform.Android)
			{
				platform = "android";
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				platform = "ios";
			}
			else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				platform = "pc";
			}
			else
			{
				platform = "unknown";
			}
        }

        /// <summary>
        /// Builds and sends the login message shared by the account, initials, face and experience
        /// paths; recLogin handles the reply.
        /// </summary>
        void reqLogin(string account, string userID, LoginWay way, string faceCode = "")
        {
            checkPlatform();
            loginWay = way;            
			BookMsg.ReqNewLogin msg = new BookMsg.ReqNewLogin();
			msg.action = (byte)way;
			msg.code = account;
            // A face login with a non-empty faceCode sends that code as pwd. Every other case
            // sends the MD5 of userID, a fixed separator and the lowercased password, so "Abc1"
            // and "abc1" hash the same.
            if (faceCode != string.Empty && loginWay == LoginWay.Face)
            {
                msg.pwd = faceCode;
            }
            else
            {
                msg.pwd = HttpManager.instance.makeMD5(userID + "@jalvoto@" + inputPassword.value.ToLower());
            }
            msg.schoolID = (uint)Global.schoolID;
            msg.platform = platform;
            msg.machineCode = Global.mac;
            msg.version = Application.version;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);

        }

        /// <summary>
        /// Repeats the previous login using loginWay. Account and Pinyin logins replay the saved
        /// credentials, QR replays the last code, and every other way does nothing.
        /// </summary>
        public void autoLogin()
        {
            switch (loginWay)
            {
                case LoginWay.Account:
				case LoginWay.Pinyin:
                    autoLoginByAccout();
                    break;
                case LoginWay.Qrcode:
                    autoLoginByQrCode();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the inputs from PlayerPrefs and sends the saved hash as pwd directly, with no
        /// userID lookup, always with action Account.
        /// </summary>
        public void autoLoginByAccout()
        {
            checkPlatform();
            string account = PlayerPrefs.GetString("account");
            inputStudentID.value = account;
            string password2 = PlayerPrefs.GetString("password2");
            inputPassword.value = password2;
            loginWay = LoginWay.Account;
			BookMsg.ReqNewLogin msg = new BookMsg.ReqNewLogin();
			msg.action = (byte)LoginWay.Account;
			msg.code = account;
            msg.pwd = PlayerPrefs.GetString("password");
            msg.schoolID = (uint)Global.schoolID;
            msg.platform = platform;
            msg.machineCode = Global.mac;
            msg.version = Application.version;
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);

        }

		/// <summary>
		/// Sends qrCode again; it stays empty if no QR login has happened since start.
		/// </summary>
		void autoLoginByQrCode()
        {
            reqLoginByQrcode(qrCode);
        }

        /// <summary>
        /// Stores the code for autoLoginByQrCode and sends it without a password.
        /// </summary>
        void reqLoginByQrcode(string qrcode)
        {
            checkPlatform();
            loginWay = LoginWay.Qrcode;
            qrCode = qrcode;
			BookMsg.ReqNewLogin msg = new BookMsg.ReqNewLogin();
			msg.action = (byte)LoginWay.Qrcode;
			msg.code = qrcode;
            msg.schoolID = (uint)Global.schoolID;
            msg.platform = platform;
            msg.machineCode = Global.mac;
            msg.version = Application.version;
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }
        /// <summary>
        /// On result 1 it copies the reply into Global data, runs onLogin, hides this panel, opens
        /// the next panel and requests config and copywriting. Any other result disconnects and
        /// reports the failure code.
        /// </summary>
        void recLogin(int id, byte[] data)
        {
			BookMsg.RecNewLogin msg = new BookMsg.RecNewLogin(data);
			if (msg.result == 1)
			{
				Global.userData.userID = (int)msg.userID;
				Global.userData.account = msg.account;
				Global.userData.name = msg.name;
				Global.userData.schoolID = (int)msg.schoolID;
				Global.userData.schoolName = msg.schoolName;
				Global.userData.gradeID = (int)msg.gradeID;
				Global.userData.gradeNo = msg.gradeNo;
				Global.userData.classID = (int)msg.classID;
				Global.userData.classNo = msg.classNo;
				Global.userData.gold = (int)msg.gold;
				Global.userData.star = (int)msg.star;
				Global.userData.sex = msg.sex;
				Global.userData.pet = (int)msg.pet;
				Global.userData.cloth = (int)msg.cloth;
				Global.gameData.lastBookID = (int)msg.lastBookID;
				Global.gameData.lastChapterID = (int)msg.lastChapterID;
				Global.userData.fingerFlag = msg.fingerFlag == 1;
                Global.userData.userType = (UserData.UserType)msg.userType;
				Global.userData.loginTime = Time.realtimeSinceStartup;
				Global.userData.qrCodeString = msg.qrCodeString;
				Global.userData.schoolType = msg.schoolType;
				Global.userData.tips = msg.tips;
				// Public-school sessions start with 300 seconds; a touristTime entry in
				// recLoginConfig can replace this later.
				if (Global.userData.schoolType == (int)SchoolType.PUBLIC)
				{
					MainPanel.instance.totalSeconds = 300;
				}

                Global.specialflag = msg.specialFlag;
                if (Global.specialflag != 0)
                {
                    DebugManager.instance.addLog("special school: " + Global.specialflag);
                }

                // Stores server time minus seconds since startup. For example, a server time of
                // 10:00:00 at 120 s after startup stores 09:58:00, and adding the current
                // realtimeSinceStartup gives the current server time.
                DateTime sTime = DateTime.Parse(msg.serverTime);
				Global.serverTime = sTime.AddSeconds (-Time.realtimeSinceStartup);

				// This runs after userData is filled, so the saved hash uses the userID just
				// received.
				if (onLogin != null)
				{
					onLogin();
					onLogin = null;
				}

                RankPanel.instance.page = RankPanel1.instance.page = 1;

                DownloadPanel.instance.hide();
				instance.showPanel(false);

                // Teachers go to SchoolPKCreatePanel and everyone else to the main panel. Tourists
                // also start MainPanel's countdown as a coroutine on this component, which
                // logout's StopAllCoroutines ends.
                if (Global.userData.userType == UserData.UserType.Teacher)
                {
                    SchoolPKCreatePanel.instance.showPanel(true);
                }
                else
                {
					if (Global.userData.userType == UserData.UserType.Tourist) {
						StartCoroutine (MainPanel.instance.countdown ());

						ConfirmPanel.instance.showTips ("温馨提示", 1, null, null);
					}
                    MainPanel.instance.login();
                }
                reqLoginConfig();
                reqCopywriting();
            }
            else
            {
                // Every failure disconnects, shows a message picked by result code and returns to
                // this panel.
                GameManager.instance.disconnectServer();
                if (msg.result == -1)
                {
                    ConfirmPanel.instance.show("账号或密码错误", 1, null, null);
                    // A wrong password also drops any pending credential save and empties the
                    // password field.
                    onLogin = null;
                    inputPassword.value = string.Empty;
                }
                else if (msg.result == -2)
				{
					ConfirmPanel.instance.show("无效的二维码", 1, null, null);				
				}
				else if (msg.result == -3)
				{
					ConfirmPanel.instance.show("指纹匹配失败", 1, null, null);
				}
				else if (msg.result == -4)
				{
                    ConfirmPanel.instance.show("当前版本太低，请更新版本", 1, GameManager.instance.checkVersion, null);
				}
				else if (msg.result == -6)
				{					
					// Quit times come as HHMM integers, so 2130 becomes "21:30".
					string t1 = msg.quitTime1/100 + ":"+(msg.quitTime1 % 100).ToString ("D2");
					string t2 = msg.quitTime2/100 + ":"+(msg.quitTime2 % 100).ToString ("D2");

					if (msg.quitType == 1)
					{				
						// If the start hour is later than the end hour, the end time is marked as
						// next day: 2130 and 700 show "21:30-次日7:00"; hours are not zero-padded.
						if (msg.quitTime1/100 > msg.quitTime2/100)
						{
							t2 = "次日" + t2;
						}
						ConfirmPanel2.instance.show ("每日" + t1 + "-" + t2 + "之间是系统休息时间！", "休息一下再来玩吧！", false, 5.0f, 2);
					}
					else if (msg.quitType == 2)
					{
						if (msg.quitTime1/100 > msg.quitTime2/100)
						{
							t2 = "次日" + t2;
						}
						ConfirmPanel2.instance.show ("每日" + t1 + "-" + t2 + "之间是系统休息时间！", "快去睡觉吧，早睡早起身体好！", false, 5.0f, 2);
					}
				}
				else if (msg.result == -7)
				{
					ConfirmPanel.instance.show("人脸匹配失败", 1, null, null);
				}
				else if (msg.result == -8)
				{
					// Shows the remaining rest time from restSecond, formatted by
					// Global.getTimeStr.
					ConfirmPanel2.instance.show("【健康规则】", "您需要再休息:" + Global.getTimeStr(msg.restSecond), false, 5.0f, 2);
				}
				else
				{
					ConfirmPanel.instance.show("登陆失败", 1, null, null);
				}
                DownloadPanel.instance.hide();
                instance.showPanel(true);
			}
        }

        /// <summary>
        /// Asks for this user's config and bag contents; recLoginConfig handles the reply.
        /// </summary>
        public void reqLoginConfig()
        {            
			BookMsg.ReqLoginConfig msg = new BookMsg.ReqLoginConfig();
            msg.userID = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Applies each known config key to Global.gameData, adds bag items and sets the notice and
        /// task red points. Unknown keys are ignored, and int.Parse or float.Parse throws on a
        /// value that is not numeric.
        /// </summary>
        public void recLoginConfig(int id, byte[] data)
        {
			BookMsg.RecLoginConfig msg = new BookMsg.RecLoginConfig(data);
			foreach (BookMsg.ConfigInfo info in msg.listConfig)
			{
				if (info.key == "timeLimitInDay")
				{
					Global.gameData.antiAddiction = int.Parse(info.value);
					// The daily limit starts AntiAddiction only when it is above zero.
					if (Global.gameData.antiAddiction > 0)
						AntiAddiction.instance.begin(Global.gameData.antiAddiction);
				}
				else if (info.key == "grade123GuanTime")
				{
					Global.gameData.answerTimeLower = int.Parse(info.value);
				}
				else if (info.key == "grade456GuanTime")
				{
					Global.gameData.answerTimeUpper = int.Parse(info.value);
				}
				else if (info.key == "pvpGradeMatch0Time")
				{
					// The stored value is 4 less than the config value, so "20" gives 16.
					Global.gameData.selectionTime = int.Parse(info.value) - 4;
				}
				else if (info.key == "pkGradeMatchRefreshTime")
				{
					Global.gameData.schoolPKTime = float.Parse(info.value);
				}
				else if (info.key == "playTime")
				{
					Global.gameData.playTime = int.Parse(info.value);
				}
				else if (info.key == "restTime")
				{
					Global.gameData.restTime = int.Parse(info.value);
				}
				else if (info.key == "noPlayTime1")
				{
					Global.gameData.noPlayTime1 = int.Parse(info.value);
				}
				else if (info.key == "noPlayTime2")
				{
					Global.gameData.noPlayTime2 = int.Parse(info.value);
				}
				else if (info.key == "touristTime")
				{
					MainPanel.instance.totalSeconds = int.Parse(info.value);
				}
				else if (info.key == "heartStep")
				{
					Global.gameData.heartStep = int.Parse(info.value);
				}
				else if (info.key == "matchHeartStep")
				{
					Global.gameData.matchHeartStep = int.Parse(info.value);
				}
				// This runs for every config entry, so the flag is reset only when the list is
				// non-empty.
				BlackPanel.instance.isGetTime = false;
			}

			// Items with no ItemData in DataManager are skipped.
			foreach (BookMsg.BagInfo bag in msg.listBag)
			{
				ItemData item = DataManager.instance.getItemData((int)bag.itemID);
				if (item == null)
					continue;
				Global.userData.addItem((int)bag.itemID, (int)bag.itemCount, true);
			}

            Global.userData.haveNewNotice = msg.newNotice;
            Global.userData.haveNewTask = msg.newTask;
            // Any count above zero turns on the red point under the button; zero turns it off.
            if (Global.userData.haveNewNotice > 0)
                MainPanel.instance.btnNotice.transform.Find("RedPoint").gameObject.SetActive(true);
            else
                MainPanel.instance.btnNotice.transform.Find("RedPoint").gameObject.SetActive(false);
            if (Global.userData.haveNewTask > 0)
                MainPanel.instance.btnReadTask.transform.Find("RedPoint").gameObject.SetActive(true);
            else
                MainPanel.instance.btnReadTask.transform.Find("RedPoint").gameObject.SetActive(false);
        }

        public void reqCopywriting()
        {			
			BookMsg.ReqCopywriting msg = new BookMsg.ReqCopywriting();
            msg.userID = (uint)Global.userData.userID;
           NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Replaces the user's copywriting list with the one received.
        /// </summary>
        public void recCopywriting(int id, byte[] data)
        {
			BookMsg.RecCopywriting msg = new BookMsg.RecCopywriting (data);
			Global.userData.listCopywriting = msg.listCopywriting;
        }

        /// <summary>
        /// Does nothing when the login window is already showing; otherwise it stores the callback
        /// and sends the logout request.
        /// </summary>
        public void reqLogout(Action lg = null)
        {
            if (window.activeInHierarchy)
            {
                return;
            }

            onLogout = lg;
			BookMsg.ReqLogout msg = new BookMsg.ReqLogout();
			msg.userID = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// On success it clears the Global session. School devices also delete the saved account
        /// and passwords and empty both inputs, and the stored callback runs once.
        /// </summary>
        void recLogout(int id, byte[] data)
        {
			BookMsg.RecLogout msg = new BookMsg.RecLogout(data);
            if (msg.result == 1)
            {
                Global.logOut();
				if (Global.isSchoolDevice())
				{
					PlayerPrefs.DeleteKey("account");
					PlayerPrefs.DeleteKey("password");
					PlayerPrefs.DeleteKey("password2");
					PlayerPrefs.Save();
					inputPassword.value = string.Empty;
					inputStudentID.value = string.Empty;
				}
				if (onLogout != null)
				{
					onLogout();
					onLogout = null;
				}
            }
        }

        /// <summary>
        /// Hides ChildMgr, shows the login panel and stops this component's coroutines, including a
        /// running tourist countdown.
        /// </summary>
        public void logout()
        {
            ChildMgr.instance.hide();
            showPanel(true);
            StopAllCoroutines();
        }

        /// <summary>
        /// Looks up users in the current school whose initials match the lowercased input;
        /// recLoginByInitial handles the reply.
        /// </summary>
        void reqLoginByInitial()
		{
			BookMsg.ReqGetUserPinyin msg = new BookMsg.ReqGetUserPinyin ();			
            loginWay = LoginWay.Pinyin;
			msg.schoolID = (uint)Global.schoolID;
			msg.pinyin = inputStudentID.value.ToLower();
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
		}

		/// <summary>
		/// With no match it shows an invalid-account message. Otherwise it fills the duplicate
		/// window with one clickable entry per matching user.
		/// </summary>
		void recLoginByInitial(int id, byte[] data)
		{
			BookMsg.RecGetUserPinyin msg = new BookMsg.RecGetUserPinyin(data);   
			if (msg.listPinyin.Count == 0)
			{
				ConfirmPanel.instance.show("无效账号", 1, null, null);
			}
			else
			{
				// Old entries are destroyed first so the list shows only this reply.
				List<Transform> listChild = gridName.GetChildList();
				foreach (Transform child in listChild)
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
				foreach (BookMsg.PinyinInfo info in msg.listPinyin)
				{
					// The local copy gives each click closure its own entry.
					BookMsg.PinyinInfo userinfo = info;
					// The last six characters of the account are masked, so "abc123456" shows as
					// "abc******".
					string nm = userinfo.account.Substring(0, userinfo.account.Length - 6) + "******";
					GameObject go = NGUITools.AddChild(gridName.gameObject, prefabName);
					UILabel labelName = go.transform.Find("Name").GetComponent<UILabel>();
					labelName.text = Global.getClass(userinfo.gradeNo, userinfo.classNo) + " " + userinfo.name + " " + nm;
					UIEventListener.Get(go).onClick = (GameObject g) =>
					{		
						duplicateWindow.SetActive(false);
						
						if (Global.isPrivateDevice())
						{
							onLogin = delegate()
							{
								PlayerPrefs.SetString("account", userinfo.account);
								PlayerPrefs.SetString("password", HttpManager.instance.makeMD5(userinfo.userID + "@jalvoto@" + inputPassword.value.ToLower()));
								PlayerPrefs.Save();
							};
						}
						
						// Clicking an entry reconnects and logs in with that user's account and
						// userID, hashing the password currently in the field.
						GameManager.instance.connectServer(delegate()
							{
								reqLogin(userinfo.account, userinfo.userID.ToString(), LoginWay.Pinyin);
							});
						
					};
				}
				gridName.repositionNow = true;
				gridName.transform.parent.GetComponent<UIScrollView>().ResetPosition();
				duplicateWindow.SetActive(true);
			}			
            // Disconnects after every reply; choosing an entry opens a new connection.
            GameManager.instance.disconnectServer();
		}

        /// <summary>
        /// Prompts the user to place a finger, then calls the Android activity's GetFinger method.
        /// </summary>
        void clkFinger()
        {
            ConfirmPanel.instance.show("请放置手指在指纹仪上", 0, null, null, false, 5);
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("GetFinger");
            }
        }

        /// <summary>
        /// The fingerprint button shows on non-private devices, but never for schools in
        /// chgPanelSchList or public schools.
        /// </summary>
        void showFinger()
        {
			if (!Global.isPrivateDevice())
			{
				btnFinger.gameObject.SetActive(true);
			}

			if (Global.chgPanelSchList.Contains(Global.schoolID) || Global.schoolType == (int)SchoolType.PUBLIC)
			{
                btnFinger.gameObject.SetActive(false);
            }
        }

		/// <summary>
		/// Saves the school ID returned for the registered machine. On non-private devices it also
		/// saves the machine code, confirms it, refreshes buttons and fetches the school. Then it
		/// stores any special flag and disconnects.
		/// </summary>
		void recRegMac(int id, byte[] data)
		{
			BookMsg.RecRegMac msg = new BookMsg.RecRegMac(data);
			Global.schoolID = (int)msg.schoolID;
			PlayerPrefs.SetInt("schoolID", Global.schoolID);
			if (!Global.isPrivateDevice())
			{
				PlayerPrefs.SetString("mac", Global.mac);
				ConfirmPanel.instance.show("成功注册机器码: " + msg.maccode, 1, null, null);
				refresh();
				GameManager.instance.getSchool();
			}
			if (msg.specialFlag > 0)
			{
				Global.specialflag = msg.specialFlag;
				PlayerPrefs.SetInt("specialflag", Global.specialflag);
				if (Global.specialflag == 2)
				{
					showSpecial2();
				}
			}
			PlayerPrefs.Save();
			GameManager.instance.disconnectServer();
		}

        /// <summary>
        /// Lowercases the text and compares it to a set of maintenance commands; it returns true
        /// when a command was run, so clkLogin stops.
        /// </summary>
        public bool checkBackdoor(string txt)
        {
            txt = txt.ToLower();
            if (txt == "hbtest2016")
            {
                ClearCache();
                // The first use records the current machine code. Later uses read a new one from
                // the Android activity, and if it differs, both the old and new codes are sent.
                if (regMac.Length == 0)
                {
                    regMac = Global.mac;
                }
                else
                {
                    using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        Global.mac = activity.Call<string>("GetMac");
                    }
                }

				GameManager.instance.connectServer(delegate()
					{
						BookMsg.ReqRegMac msg = new BookMsg.ReqRegMac();
						// The account field is read as the numeric school ID; uint.Parse throws if
						// it is not a number.
						msg.schoolID = uint.Parse(inputStudentID.value);
						msg.mac = Global.mac;
						if (regMac != Global.mac)
						{
							msg.mac = regMac;
							msg.macNew = Global.mac;
						}
						NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
					});

                return true;
            }
            else if (txt == "sxlmkilllauncher")
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("KillLauncher");
                }

                return true;
            }
            else if (txt == "sxlmquit")
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("KillLauncher");
                }
                Application.Quit();
                return true;
            }
            else if (txt == "sxlmset")
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("openSet");
                }
                return true;
            }

            if (txt == "sxlmlogon")
            {
                DebugManager.instance.isShow = true;
                return true;
            }
            else if (txt == "sxlmlogoff")
            {
                DebugManager.instance.isShow = false;
                return true;
            }

            if (txt == "sxlmscanqrcode")
            {
                GameManager.instance.scanQrcode(delegate(string t)
                {
                    ConfirmPanel.instance.show(t, 1, null, null);
                });
                return true;
            }

            if (txt == "sxlmsendlog")
            {
                DebugManager.instance.sendLog();
                return true;
            }

            if (txt == "sxlmpvp")
            {
                showPanel(false);
                PvpMainPanel.instance.showPanel(true);
                return true;
            }

            if (txt == "sxlmdebug")
            {
                Global.setRelease(false);
                PlayerPrefs.SetInt("debug", 1);
                DebugManager.instance.addLog("debug ");
                return true;
            }

            if (txt == "sxlmrelease")
            {
                Global.setRelease(true);                
                DebugManager.instance.addLog("release ");
                if (PlayerPrefs.HasKey("debug"))
                {
                    PlayerPrefs.DeleteKey("debug");
                }
                return true;
            }

            if(txt == "sxlmcleancache")
            {
                Caching.ClearCache();
                PlayerPrefs.DeleteAll();
                return true;
            }

            if (txt == "sxlmfacelogin")
            {
                reqLoginByFaceDetect();
                return true;
            }

            if (txt == "sxlmfacereg")
            {
                MainPanel.instance.reqLoginByFaceReg();
                return true;
            }

            // Contains-match: Substring(9) drops the 9-character prefix, so "sxlmblack30" sets
            // blackTime to 30 and saves it.
            if (txt.Contains("sxlmblack"))
            {
                string minWords = txt.Substring(9);
                BlackPanel.instance.blackTime = int.Parse(minWords);
                Debug.Log(BlackPanel.instance.blackTime);
                PlayerPrefs.SetInt("black", BlackPanel.instance.blackTime);
                return true;
            }

            // "sxlmquit" alone is caught by the exact match above, so here "sxlmquit60" sets the
            // relogin time to 60 seconds.
            if(txt.Contains("sxlmquit"))
            {
                string setTimeWords = txt.Substring(8);
                BlackPanel.instance.schReLogTime = int.Parse(setTimeWords);
                PlayerPrefs.SetInt("quitTime", int.Parse(setTimeWords));
                ConfirmPanel.instance.show("成功设置自动退出时间"+ BlackPanel.instance.schReLogTime+"秒", 1, null, null);
                return true;
            }
            PlayerPrefs.Save();
            return false;
        }

        /// <summary>
        /// Replaces the logo sprite and gives it a fixed size and position.
        /// </summary>
        void showSpecial2()
        {
            spriteLogo.spriteName = "LOGO互动阅读测试平台";
            spriteLogo.width = 772;
            spriteLogo.height = 220;
            spriteLogo.transform.localPosition = new Vector3(0, 360, 0);
        }

        /// <summary>
        /// Disables the UI cameras, opens the QrCode scanner prefab in face mode, uploads the
        /// captured image and asks the server to match it; recLoginByFaceDetect handles the reply.
        /// </summary>
        void reqLoginByFaceDetect()
        {
            // Each lookup tries the cloned name first, then the plain name; cameras that are not
            // found are skipped.
            GameObject tempObj = GameObject.Find("UI Bg(Clone)/Camera");
            if (tempObj == null)
            {
                tempObj = GameObject.Find("UI Bg/Camera");
            }

            if (tempObj != null)
            {
                tempObj.GetComponent<Camera>().enabled = false;
            }

            tempObj = GameObject.Find("UI Root/Camera");
            if (tempObj != null)
            {
                tempObj.GetComponent<Camera>().enabled = false;
            }

            tempObj = GameObject.Find("Download/Camera");
            if (tempObj != null)
            {
                tempObj.GetComponent<Camera>().enabled = false;
            }

            GameObject camera = Instantiate(Resources.Load("QrCode")) as GameObject;
            QRCodeDecodeController scanner = camera.GetComponentInChildren<QRCodeDecodeController>();
            // When the scanner stops, the same cameras are turned back on.
            scanner.onStopwork += delegate(string txt)
            {
                GameObject obj = GameObject.Find("UI Bg(Clone)/Camera");
                if (obj == null)
                {
                    obj = GameObject.Find("UI Bg/Camera");
                }

                if (obj != null)
                {
                    obj.GetComponent<Camera>().enabled = true;
                }

                obj = GameObject.Find("UI Root/Camera");
                if (obj != null)
                {
                    obj.GetComponent<Camera>().enabled = true;
                }

                obj = GameObject.Find("Download/Camera");
                if (obj != null)
                {
                    obj.GetComponent<Camera>().enabled = true;
                }
            };
            scanner.SetFace(delegate(byte[] bytes)
            {
                DebugManager.instance.addLog("upload begin time:" + Time.realtimeSinceStartup + " len:" + bytes.Length);
                // Images under 2000 bytes are rejected before upload.
                if (bytes.Length < 2000)
                {
                    ConfirmPanel.instance.show("图像识别失败", 1);
                    return;
                }

                //C# 方式上传文件
                FaceManager.instance.ResetRandomNameString();
                // The upload finishes before the server message is sent, and both use
                // GetRandomNameString, so the name must stay the same until the next reset.
                httpByteUploadFile(bytes, FaceManager.instance.GetRandomNameString() + ".jpg", Global.faceUrl);
                DebugManager.instance.addLog("upload file " + FaceManager.instance.GetRandomNameString() + ".jpg" + " time:" + Time.realtimeSinceStartup);

                GameManager.instance.connectServer(delegate()
                {
                    BookMsg.ReqFaceDetectLogin msg = new BookMsg.ReqFaceDetectLogin();
                    msg.facename = FaceManager.instance.GetRandomNameString();
                    msg.schoolID = (uint)Global.schoolID;
                    NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
                    DebugManager.instance.addLog("facename = " + msg.facename + ", schoolID = " + msg.schoolID);
                });
            });
        }

        //公用上传方法  
        public void httpByteUploadFile(byte[] buffer, string fileName, string url)
        {
            #region 构造POST请求
            //创建request对象  
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            //是否自动重定向
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            // The current tick count in hex is used as the multipart boundary.
            string boundary = DateTime.Now.Ticks.ToString("X"); // 随机分隔线  
            request.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
            byte[] itemBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            // The single form part is named "file" and carries fileName as an octet stream.
            StringBuilder sbHeader = new StringBuilder(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", fileName));
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbHeader.ToString());

            Stream postStream = request.GetRequestStream();
            postStream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
            postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
            postStream.Write(buffer, 0, buffer.Length);
            postStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
            postStream.Close();
            // GetResponse blocks until the server answers; the response is closed without being
            // read.
            request.GetResponse().Close();
            #endregion
        }
        //公用上传方法  
        public void httpUploadFile(string filePath,string url)
        {
            //====================================================  
            //  获取Web服务端对象  
            //====================================================  
            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
            // Reads the whole file into memory, then posts it as one multipart part with a
            // 3-second timeout.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            byte[] endBytes = Encoding.ASCII.GetBytes(string.Format("\r\n--{0}--\r\n", boundary));

            httpReq.Method = "POST";
            httpReq.Timeout = 3000;
            httpReq.ContentType = "multipart/form-data; boundary="+ boundary;
            httpReq.Accept = "application/json, text/plain, */*";



          
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(boundary);
            sb.Append(Environment.NewLine);
           
            // The part's filename is fixed no matter what filePath is.
            sb.Append("Content-Disposition: form-data; name=\"" + "file" + "\"; filename=\"" + "xxxxxxxx.jpg");
            sb.Append("\"" + Environment.NewLine);
            sb.Append("Content-Type: ");
            sb.Append("application/json;charset=UTF-8");
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);


            string strHeader = sb.ToString();

            byte[] dataHeaderBytes = Encoding.UTF8.GetBytes(strHeader);
            //创建一个byte[]数组，用来存储本地文件的内容，然后开始读取内容到该数组中。  
            byte[] fileToUpload = new byte[fs.Length];
            fs.Read(fileToUpload, 0, (int)fs.Length);
            fs.Close();


            // ContentLength is the sum of the header, file and closing boundary bytes written
            // below.
            long length = dataHeaderBytes.Length + fileToUpload.Length + endBytes.Length;
            httpReq.ContentLength = length;
            Stream stream = httpReq.GetRequestStream();
            stream.Write(dataHeaderBytes, 0, dataHeaderBytes.Length);
            stream.Write(fileToUpload, 0, fileToUpload.Length);
            stream.Write(endBytes, 0, endBytes.Length);
            stream.Close();

            httpReq.GetResponse().Close();
        }

        public bool IsFaceMode()
        {
            return bFace;
        }

        /// <summary>
        /// Disconnects first. A single match reconnects and logs in with faceCode; several matches
        /// show a list; an error or no match offers to retry face detection.
        /// </summary>
        void recLoginByFaceDetect(int id, byte[] data)
        {
            loginWay = LoginWay.Face;
			BookMsg.RecFaceDetectLogin msg = new BookMsg.RecFaceDetectLogin(data);
            DebugManager.instance.addLog("RecFaceDetectLogin " + msg.result + " " + msg.listFaceDetect.Count);            
			GameManager.instance.disconnectServer();
            DebugManager.instance.addLog("当前的账号数量是: "+ msg.listFaceDetect.Count);
            if (msg.result != 0)
			{
				ConfirmPanel.instance.show("未识别到有效图像，是否重试？", 2, delegate(){
					bFace = true;
					reqLoginByFaceDetect();
				});
			}
			else if (msg.listFaceDetect.Count <= 0)
			{
				ConfirmPanel.instance.show("该图像未绑定有效账号，是否重试？", 2, delegate(){
					bFace = true;
					reqLoginByFaceDetect();
				});
			}
            else if (msg.listFaceDetect.Count == 1)
            {
                DebugManager.instance.addLog("face login " + msg.listFaceDetect[0].account + " " + msg.listFaceDetect[0].userID);
                inputStudentID.value = msg.listFaceDetect[0].account;
				GameManager.instance.connectServer(delegate()
					{
                        reqLogin(msg.listFaceDetect[0].account, msg.listFaceDetect[0].userID.ToString(), LoginWay.Face, msg.faceCode);
					});
            }
			else
			{
				List<Transform> listChild = gridName.GetChildList();
				foreach (Transform child in listChild)
				{
					Destroy(child.gameObject);
				}
				foreach (BookMsg.FaceDetectInfo info in msg.listFaceDetect)
				{
					BookMsg.FaceDetectInfo face = info;
					string nm = face.account.Substring(0, face.account.Length - 6) + "******";
					GameObject go = NGUITools.AddChild(gridName.gameObject, prefabName);					
					UILabel labelName = go.transform.Find("Name").GetComponent<UILabel>();
					labelName.text = Global.getClass(face.gradeNo, face.classNo) + " " + face.name;
                    // Picking an entry only fills in the account and asks for the password; the
                    // user still has to press login.
                    UIEventListener.Get(go).onClick = (GameObject g) =>
					{		
						duplicateWindow.SetActive(false);						
						inputStudentID.value = face.account;						
						ConfirmPanel.instance.show("人脸识别成功，请输入密码", 1, null, null);
					};
				}
				gridName.repositionNow = true;
				gridName.transform.parent.GetComponent<UIScrollView>().ResetPosition();
				duplicateWindow.SetActive(true);
			}
        }

		/// <summary>
		/// Opens the on-screen keyboard in mode 0 with the current account; onAccountInputFinish
		/// writes the result back.
		/// </summary>
		void clkInputAccount()
		{			
			Keyboard.instance.show(0, inputStudentID.value, onAccountInputFinish);
		}

		/// <summary>
		/// Same as the account input, in mode 1 for the password field.
		/// </summary>
		void clkInputPassword()
		{			
			Keyboard.instance.show(1, inputPassword.value, onPasswordInputFinish);
		}

		void onAccountInputFinish(string value)
		{	
			inputStudentID.value = value;
		}

		void onPasswordInputFinish(string value)
		{
			inputPassword.value = value;
		}
    }
}
