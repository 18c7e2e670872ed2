using UnityEngine;
using System;
using System.Collections;
using QRCode;

namespace BookGame
{
	public class MainPanel : MonoBehaviour 
	{

		/// <summary>
		/// Static handle assigned in Awake. Other code reaches the panel through it, including the
		/// face-retry callback in recLoginByFaceLiveness. A later Awake on another MainPanel
		/// overwrites it.
		/// </summary>
		public static MainPanel instance;

		/// <summary>
		/// The "Window" child found in Awake. The last step of showPanel toggles it, so everything
		/// under it appears and disappears together.
		/// </summary>
		GameObject window;

		[Header("pvp")]
		public GameObject btnPvp;

		public GameObject btnBag;

		public GameObject btnMall;

		public GameObject btnRank;

		public GameObject btnExamine;

		public GameObject btnReadTask;

		public GameObject btnLogout;
		
		public GameObject btnFinger;

		public GameObject btnAccount;
        
		public GameObject btnSchoolPK;

		public UILabel labelTitle;
		public UILabel labelStar;
		public UILabel labelName;
		public UILabel labelClass;

		public UISprite spriteHead;

		[Header("设置")]
		public GameObject btnModifyPwd;

		public GameObject windowModifyPwd;
		public UIInput inputOldPwd;
		public UIInput inputNewPwd1;
		public UIInput inputNewPwd2;
		public GameObject btnSavePwd;
		public GameObject btnCancelPwd;

		public GameObject btnSound;
		public GameObject windowSound;
		public UISlider sliderSound;
		public UISlider sliderSoundEffect;
		/// <summary>
		/// These non-public buttons and FingerLabel are found by child name in Awake instead of
		/// being set in the inspector. Renaming "SaveButton", "CancelButton" or "Label" in those
		/// windows makes Awake throw.
		/// </summary>
		GameObject btnSaveSound;
		GameObject btnCancelSound;

		public GameObject btnFingerSet;

		public GameObject windowFingerSet;
		GameObject btnCancelFinger;

		GameObject btnSaveFinger;
		UILabel FingerLabel;

		public GameObject btnQRCode;
		public GameObject windowQRCode;
		public UITexture textureQRCode;
		GameObject btnQRCodeSave;

		[Header("阅读评测")]
		public GameObject btnReadExam;

		public GameObject btnFace;

		/// <summary>
		/// Face-login flag, set from outside through SetIsFace. checkFace reads it to decide
		/// whether btnFace starts visible, and IsFaceMode returns it.
		/// </summary>
		bool bFace;
		
		public GameObject btnSetting;

		public GameObject windowSetting;

		public GameObject btnReadBank;

		public GameObject btnNotice;

		public GameObject countDownTime;

		/// <summary>
		/// Tourist session length in seconds, 300 by default. countdown decrements this field in
		/// place, so showing the panel again does not reset it. showPanel formats it as mm:ss, e.g.
		/// 300 gives 300/60=5 and 300%60=0, shown as "05:00".
		/// </summary>
		public int totalSeconds = 5 * 60;
		GameObject effectMainScene;

		/// <summary>
		/// Awake runs before Start, so these lookups are done before Start attaches click handlers
		/// to the same buttons. Without them, UIEventListener.Get would receive null.
		/// </summary>
		private void Awake()
		{
			instance = this;
			window = transform.Find("Window").gameObject;
			btnSaveSound = windowSound.transform.Find("SaveButton").gameObject;
			btnCancelSound = windowSound.transform.Find("CancelButton").gameObject;
			btnSaveFinger = windowFingerSet.transform.Find("SaveButton").gameObject;
			btnCancelFinger = windowFingerSet.transform.Find("CancelButton").gameObject;
			FingerLabel = windowFingerSet.transform.Find("Label").GetComponent<UILabel>();
			btnQRCodeSave = windowQRCode.transform.Find("SaveButton").gameObject;
		}

		/// <summary>
		/// Runs once per component, so every button handler and message handler is bound a single
		/// time. They are not rebound when the panel is shown again.
		/// </summary>
		void Start()
		{		
			UIEventListener.Get(btnReadExam).onClick = delegate
			{
				BooksPanel.instance.open();
			};

			UIEventListener.Get(btnBag).onClick = delegate
			{
				BagPanel.instance.open();
			};

			UIEventListener.Get(btnMall).onClick = delegate
			{
				MallPanel.instance.open();
			};

			UIEventListener.Get(btnRank).onClick = delegate
			{
                //指定学校 用新的排行榜
                if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
                {
                    // A school in chgPanelSchList takes precedence over the public-type check. For
                    // example, a public school that is also listed opens RankPanel1.
                    RankPanel1.instance.open(gameObject, 0);
                }
                else if (Global.userData.schoolType == (int) SchoolType.PUBLIC)
                {
                    RankPanelSC.instance.open(gameObject, 0);
                }
                else
                {
                    RankPanel.instance.open(gameObject, 0);
                }
			};

			UIEventListener.Get(btnPvp).onClick = delegate
			{
				PvpMainPanel.instance.reqEnterHall();
			};

			UIEventListener.Get(btnReadBank).onClick = delegate
			{
				// Listed schools get a "coming soon" notice instead of the panel. The read-task
				// button below uses the same gate.
				if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
				{
					ConfirmPanel.instance.show("该功能近期上线，敬请期待", 1);
				}
				else
				{
					ReadBankPanel.instance.open();
				}
			};

			UIEventListener.Get(btnNotice).onClick = delegate
			{
				NoticePanel.instance.open();
			};

			UIEventListener.Get(btnExamine).onClick = delegate
			{
				ExamPanel.instance.reqExam();
			};

			UIEventListener.Get(btnReadTask).onClick = delegate
			{
				if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
				{
					ConfirmPanel.instance.show("该功能近期上线，敬请期待", 1);
				}
				else
				{
					ReadTaskPanel.instance.open();
				}
			};

			UIEventListener.Get(btnLogout).onClick = delegate
			{
				ConfirmPanel.instance.show("确定退出？", 2, delegate
				{
					windowSetting.SetActive(false);
					LoginPanel.instance.reqLogout(null);
				});
			};

			UIEventListener.Get(btnSaveFinger).onClick = delegate
			{
				ConfirmPanel.instance.show("请放置手指在指纹仪上", 1);
				// Deferring the native call 0.05 s through Invoke lets the prompt be shown before
				// RegFinger runs. The method is found by its string name, so renaming clkFinger
				// fails only at runtime.
				Invoke("clkFinger", 0.05f);
			};

			UIEventListener.Get(btnFace).onClick = delegate
			{
				clkFace();
			};

			// The new-password inputs get an ASCII keyboard and NGUI's Username validation.
			// modifyPwd still checks letters and digits with its own regex.
			inputNewPwd1.keyboardType = UIInput.KeyboardType.ASCIICapable;
			inputNewPwd1.validation = UIInput.Validation.Username;
			inputNewPwd2.keyboardType = UIInput.KeyboardType.ASCIICapable;
			inputNewPwd2.validation = UIInput.Validation.Username;

			UIEventListener.Get(btnModifyPwd).onClick = delegate
			{
				optionUiSet(3);
				// Each settings sub-window disables childCamera while it is open. Every close path
				// (cancel, save, recChangePwd, QR save) re-enables it, and any new close path must
				// do the same.
				ChildMgr.instance.childCamera.enabled = false;
			};

			UIEventListener.Get(btnSavePwd).onClick = delegate
			{
				modifyPwd();
			};

			UIEventListener.Get(btnCancelPwd).onClick = delegate
			{
				inputOldPwd.value = string.Empty;
				inputNewPwd1.value = string.Empty;
				inputNewPwd2.value = string.Empty;
				windowSetting.SetActive(false);
				ChildMgr.instance.childCamera.enabled = true;
			};

			UIEventListener.Get(btnSound).onClick = delegate
			{
				// The sliders are loaded from SoundManager's current volumes before the window
				// opens. That is why Cancel can just close the window and leave the volumes
				// untouched.
				sliderSound.value = SoundManager.instance.volumeSound;
				sliderSoundEffect.value = SoundManager.instance.volumeSE;
				optionUiSet(1);
				ChildMgr.instance.childCamera.enabled = false;
			};

			UIEventListener.Get(btnSaveSound).onClick = delegate
			{
				SoundManager.instance.setSound(sliderSound.value, sliderSoundEffect.value);
				// setSound applies the slider values, then PlayerPrefs.Save flushes stored
				// preferences to disk.
				PlayerPrefs.Save();
				windowSetting.SetActive(false);
				windowSound.SetActive(false);
				ChildMgr.instance.childCamera.enabled = true;
			};

			UIEventListener.Get(btnQRCodeSave).onClick = delegate
			{
				windowSetting.SetActive(false);
				windowQRCode.SetActive(false);
				ChildMgr.instance.childCamera.enabled = true;
			};

			UIEventListener.Get(btnCancelSound).onClick = delegate
			{
				windowSetting.SetActive(false);
				windowSound.SetActive(false);
				ChildMgr.instance.childCamera.enabled = true;
			};

			UIEventListener.Get(btnFingerSet).onClick = delegate
			{
				optionUiSet(2);
				FingerLabel.text = "准备录入指纹...";
				ChildMgr.instance.childCamera.enabled = false;
			};

			UIEventListener.Get(btnQRCode).onClick = delegate
			{
				optionUiSet(4);
				ChildMgr.instance.childCamera.enabled = false;
			};

			UIEventListener.Get(btnCancelFinger).onClick = delegate
			{
				windowSetting.SetActive(false);
				windowFingerSet.SetActive(false);
				ChildMgr.instance.childCamera.enabled = true;
			};

			UIEventListener.Get(btnAccount).onClick = delegate
			{
				AccountPanel.instance.showPanel(true);
			};

			UIEventListener.Get(btnSetting).onClick = delegate
			{
				BTNSettingClick();
			};

			UIEventListener.Get(btnSchoolPK).onClick = delegate
			{
				showPanel(false);
				SchoolPKHall.instance.showPanel(true, false);
			};
			
			// Each handler receives the message id and the raw payload, and parses the payload
			// with the matching BookMsg type.
			MessageManager.register(22100, new MessageHandle(recChangePwd));
            MessageManager.register(14000, new MessageHandle(recLoginByFaceLiveness));

            MessageManager.register(22155, new MessageHandle(recNewNotice));
			MessageManager.register(22304, new MessageHandle(recNewTask));
			
			DebugManager.instance.addLog("Global.schoolID: " + Global.schoolID);
			// The fingerprint tab shows only on non-private devices. BTNSettingClick repeats this
			// check each time and also hides the tab for listed or public schools.
			if (!Global.isPrivateDevice())
			{
				btnFingerSet.SetActive(true);
			}
			else
			{
				btnFingerSet.SetActive(false);
			}

            Global.setSpecialSchool();

			MessageManager.register(22005, recTouristLogout);
		}

		/// <summary>
		/// showPanel(true) makes this the current panel. It sets up background, music, labels,
		/// child model, effect, red dots and the idle loop. showPanel(false) undoes the parts that
		/// must not outlive the panel.
		/// </summary>
		public void showPanel(bool bShow)
		{
			if (bShow)
			{
                Global.gameState = GameState.Normal;

				// SendMessage runs showPanel(false) on the previous panel object. If that object
				// is this one, the hide branch here runs first: effect destroyed, invokes
				// cancelled. The show then continues.
				if(Global.curPanel != null)
					Global.curPanel.SendMessage("showPanel", false);
				Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Main);
                SoundManager.instance.playBgm(gameObject.name);
                
                refresh();
                
                ChildMgr.instance.reset();
				ChildMgr.instance.show(gameObject.name, null);
				ChildMgr.instance.play(ChildMgr.AnimationType.Idle);
				
                ChildMgr.instance.playPetIdle();

                // The effect instance is kept so the hide branch can Destroy it.
                effectMainScene = EffectManager.instance.playEffect(EffectManager.EffectType.MainScene);

				Resources.UnloadUnusedAssets();
				System.GC.Collect();

				// The red dots mirror the counts stored in userData, and any count above zero
				// turns them on. recNewNotice and recNewTask update the same counts and dots while
				// the panel is open.
				if (Global.userData.haveNewNotice > 0)
				{
					btnNotice.transform.Find("RedPoint").gameObject.SetActive(true);
				}
				else
				{
					btnNotice.transform.Find("RedPoint").gameObject.SetActive(false);
				}

				if (Global.userData.haveNewTask > 0)
				{
					btnReadTask.transform.Find("RedPoint").gameObject.SetActive(true);
				}
				else
				{
					btnReadTask.transform.Find("RedPoint").gameObject.SetActive(false);
				}

				// Starts the idle loop. playIdle reschedules itself every 30 to 60 seconds until
				// CancelInvoke in the hide branch stops it.
				Invoke("playIdle", UnityEngine.Random.Range(30.0f, 60.0f));
				if (Global.userData.userType == UserData.UserType.Tourist)
				{
					countDownTime.SetActive(true);

				} else
				{
					countDownTime.SetActive(false);
				}

				var LabTime = countDownTime.transform.Find("Time").GetComponent<UILabel>();
				// Shows the remaining tourist time without starting the countdown. The label only
				// ticks while countdown runs as a coroutine.
				LabTime.text = string.Format("{0:D2}:{1:D2}", totalSeconds / 60, totalSeconds % 60);

				ChildMgr.instance.showChilds(true);
			}
			else
			{
				ChildMgr.instance.hide();
				Destroy(effectMainScene);
				windowModifyPwd.SetActive(false);
				AccountPanel.instance.showPanel(false);
				// CancelInvoke with no arguments cancels every pending Invoke on this component,
				// both the playIdle loop and a queued clkFinger.
				CancelInvoke();
			}
			window.SetActive(bShow);
		}

		void playIdle()
		{
			ChildMgr.instance.play(ChildMgr.AnimationType.Idle);
			// Schedules the next call, so the idle animation repeats at a fresh random 30 to 60
			// second interval.
			Invoke("playIdle", UnityEngine.Random.Range(30.0f, 60.0f));
		}
		/// <summary>
		/// Opens settings on the sound tab and resets the QR button to visible. The later school
		/// check can then hide both the QR and fingerprint tabs; it runs last, so it overrides the
		/// device check.
		/// </summary>
		void BTNSettingClick()
		{
			windowSetting.SetActive(true);
			sliderSound.value = SoundManager.instance.volumeSound;
			sliderSoundEffect.value = SoundManager.instance.volumeSE;
			optionUiSet(1);
			btnQRCode.SetActive(true);
			DebugManager.instance.addLog("Global.schoolID: " + Global.schoolID);
			if (!Global.isPrivateDevice())
			{
				btnFingerSet.SetActive(true);
			}
			else
			{
				btnFingerSet.SetActive(false);
			}
            
            if (Global.chgPanelSchList.Contains(Global.userData.schoolID) ||
			    Global.userData.schoolType == (int)SchoolType.PUBLIC)
			{
				btnFingerSet.SetActive(false);
				btnQRCode.SetActive(false);
			}
		}
		

		/// <summary>
		/// Entry point after login. It starts exam polling only when ExamPanel has no pending
		/// showNotify invoke, so a repeated login does not start a second polling chain. checkFace
		/// must follow any SetIsFace call for the flag to take effect.
		/// </summary>
		public void login()
		{
			BooksPanel.instance.reqBook();      
			if (!ExamPanel.instance.IsInvoking("showNotify"))
				ExamPanel.instance.startQueryExam();
			checkFinger();
			checkFace();
			showPanel(true);
		}

		void refresh()
		{
			Global.setHead(spriteHead);
			labelName.text = Global.userData.name;
			labelStar.text = Global.userData.star.ToString();
			Global.setTitle(labelTitle, Global.userData.star);
			Global.setClass(labelClass);
		}

		void clkFinger()
		{
			// Calls RegFinger on Unity's current Android activity. The using blocks release the
			// Java references after the call.
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("RegFinger");
				}
			}
		}

		public void checkFinger()
		{
			// Listed or public schools never get the fingerprint prompt.
			if (Global.chgPanelSchList.Contains(Global.userData.schoolID) ||
			    Global.userData.schoolType == (int) SchoolType.PUBLIC)
			{
				return;
			}
			
			// Asks only when the device has a reader, the user has no fingerprint recorded, and
			// schoolID is positive. Accepting opens settings, switches to the fingerprint tab and
			// starts enrollment after 0.05 seconds.
			if (Global.hasFinger && !Global.userData.fingerFlag && Global.schoolID > 0)
			{
				ConfirmPanel.instance.show("你还没有录过指纹，录制后可以指纹直接登陆，需要录制吗？", 2, delegate
				{
					BTNSettingClick();
					optionUiSet(2);
					FingerLabel.text = "准备录入指纹...";
					ChildMgr.instance.childCamera.enabled = false;
					Invoke("clkFinger", 0.05f);
				});
			}
		}

		/// <summary>
		/// Each check shows one message and returns, so the first failing rule wins. For example,
		/// "abc" typed twice gets the six-character message. "abc12!" passes length but fails the
		/// regex.
		/// </summary>
		void modifyPwd()
		{
			if (inputOldPwd.value.Length == 0)
			{
				ConfirmPanel.instance.show("请输入旧密码", 1);
				return;
			}
			if (inputNewPwd1.value.Length == 0)
			{
				ConfirmPanel.instance.show("请输入新密码", 1);
				return;
			}
			if (inputNewPwd2.value.Length == 0)
			{
				ConfirmPanel.instance.show("请确认新密码", 1);
				return;
			}
			if (inputNewPwd2.value != inputNewPwd1.value)
			{
				ConfirmPanel.instance.show("两次密码输入不一致", 1);
				return;
			}
			if (inputNewPwd1.value.Length < 6)
			{
				ConfirmPanel.instance.show("密码不能小于6位", 1);
				return;
			}
			// Requires at least one character, and only ASCII letters and digits.
			System.Text.RegularExpressions.Regex rx =
				new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9]+$");
			if (!rx.IsMatch(inputNewPwd1.value))
			{
				ConfirmPanel.instance.show("密码只能由数字和字母组成", 1);
				return;
			}
			BookMsg.ReqChangePwd req = new BookMsg.ReqChangePwd();
			req.userID = (uint) Global.userData.userID;
			// Both passwords are lowercased and hashed as userID + fixed infix + password. For
			// example, user 42 with old password "Abc123" sends the MD5 of "42", the infix, then
			// "abc123". Mixed-case entries therefore produce the same digest as lowercase.
			req.pwd0 = HttpManager.instance.makeMD5(Global.userData.userID + "@jalvoto@" + inputOldPwd.value.ToLower());
			req.pwd1 = HttpManager.instance.makeMD5(Global.userData.userID + "@jalvoto@" + inputNewPwd1.value.ToLower());
			NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
		}

		void recChangePwd(int id, byte[] data)
		{
			BookMsg.RecChangePwd rec = new BookMsg.RecChangePwd(data);
			// Here a result of 1 means success. Either way the inputs are cleared, settings close
			// and childCamera comes back on.
			if (rec.result == 1)
			{
				ConfirmPanel.instance.show("密码修改成功", 1);
			}
			else
			{
				ConfirmPanel.instance.show("密码修改失败", 1);
			}
			inputOldPwd.value = string.Empty;
			inputNewPwd1.value = string.Empty;
			inputNewPwd2.value = string.Empty;
			windowSetting.SetActive(false);
			ChildMgr.instance.childCamera.enabled = true;
		}

		public void clkFace()
		{
			// Closes settings before the scan starts.
			windowSetting.SetActive(false);
			reqLoginByFaceReg();
		}
		void checkFace()
		{
			// Later checks override earlier ones. bFace only allows the button; a listed or public
			// school, or a schoolID of zero or less, still hides it.
			if (bFace)
			{
				btnFace.SetActive(true);
			}
			else
			{
				btnFace.SetActive(false);
			}
			if (Global.chgPanelSchList.Contains(Global.userData.schoolID) ||
			    Global.userData.schoolType == (int) SchoolType.PUBLIC)
			{
				btnFace.SetActive(false);
			}

			if (Global.schoolID <= 0)
			{
				btnFace.SetActive(false);
			}
           
		}
		 public void SetIsFace(bool isSet)
		{
			bFace = isSet;
		}

		/// <summary>
		/// 是否是人脸登陆模式
		/// </summary>
		/// <returns></returns>
		public bool IsFaceMode()
		{
			return bFace;
		}
		void recLoginByFaceLiveness(int id, byte[] data)
		{
			DebugManager.instance.addLog("接收到4000人脸入库协议:" + Time.realtimeSinceStartup);
			BookMsg.RecFaceLivenessLogin rec = new BookMsg.RecFaceLivenessLogin(data);
			// This reply treats 0 as success. Retry goes through instance.clkFace, which restarts
			// the whole scan from reqLoginByFaceReg.
			if (rec.result == 0)
			{
				ConfirmPanel.instance.show("识别图像成功", 1);
			}
			else
			{
				ConfirmPanel.instance.show("识别未成功，是否重试？", 2,delegate
				{
					instance.clkFace();
				});
			}
		}

		public void reqLoginByFaceReg()
		{
			// Disables Camera and UICamera on three UI cameras found by hierarchy path. The
			// background camera is tried under both its clone and plain names, and any that are
			// absent are skipped.
			GameObject LoginCamera = GameObject.Find("UI Bg(Clone)/Camera");

			if (LoginCamera == null)
			{
				LoginCamera = GameObject.Find("UI Bg/Camera");
			}

			if (LoginCamera != null)
			{
				LoginCamera.GetComponent<Camera>().enabled = false;
				LoginCamera.GetComponent<UICamera>().enabled = false;
			}

			GameObject MainCamera = GameObject.Find("UI Root/Camera");

			if (MainCamera != null)
			{
				MainCamera.GetComponent<Camera>().enabled = false;
				MainCamera.GetComponent<UICamera>().enabled = false;
			}

			GameObject DownCamera = GameObject.Find("Download/Camera");

			if (DownCamera != null)
			{
				DownCamera.GetComponent<Camera>().enabled = false;
				DownCamera.GetComponent<UICamera>().enabled = false;
			}



			// Instantiates the "QrCode" prefab from Resources and uses its decode controller for
			// the capture.
			GameObject cameraPrefab = Instantiate(Resources.Load("QrCode")) as GameObject;
			var q = cameraPrefab.GetComponentInChildren<QRCodeDecodeController>();
			// Re-enables the same three cameras when the controller stops. The lookups are
			// repeated with identical paths so the restore matches what was disabled.
			q.onStopwork += delegate(string txt) {
				GameObject loginCamera = GameObject.Find("UI Bg(Clone)/Camera");

				if (loginCamera == null)
				{
					loginCamera = GameObject.Find("UI Bg/Camera");
				}

				if (loginCamera != null)
				{
					loginCamera.GetComponent<Camera>().enabled = true;
					loginCamera.GetComponent<UICamera>().enabled = true;
				}

				GameObject mainCamera = GameObject.Find("UI Root/Camera");

				if (mainCamera != null)
				{
					mainCamera.GetComponent<Camera>().enabled = true;
					mainCamera.GetComponent<UICamera>().enabled = true;
				}

				GameObject downCamera = GameObject.Find("Download/Camera");

				if (downCamera != null)
				{
					downCamera.GetComponent<Camera>().enabled = true;
					downCamera.GetComponent<UICamera>().enabled = true;
				}


			};


			q.SetFace(delegate (byte[] bytes) {
				DebugManager.instance.addLog("upload begin time:" + Time.realtimeSinceStartup + " len:" + bytes.Length);

				// Images under 2000 bytes are rejected without upload or request. For example,
				// 1500 bytes shows the failure notice and returns.
				if(bytes.Length<2000)
				{
					ConfirmPanel.instance.show("图像识别失败", 1);
					return;
				}
				
				// Uploads the image as "<userID>.jpg" to Global.faceUrl. The face request is sent
				// as soon as this call returns, and its reply is handled by
				// recLoginByFaceLiveness.
				LoginPanel.instance.httpByteUploadFile(bytes, Global.userData.userID.ToString() + ".jpg", Global.faceUrl);
				DebugManager.instance.addLog("upload file " + Global.userData.userID + ".jpg time:" + Time.realtimeSinceStartup);

				//上传完毕之后发送 4000 协议	
				BookMsg.ReqFaceLivenessLogin req = new BookMsg.ReqFaceLivenessLogin();
				req.userID = (UInt32)Global.userData.userID;

				NetManager.instance.sendMessage(req,SEVER_TYPE.GAME_SERVER); 
			});

		}


		void recNewNotice(int id, byte[] buff)
		{
			BookMsg.RecNewNotice rec = new BookMsg.RecNewNotice(buff);
			// Only a positive newNotice acts. The stored count is replaced only when none was
			// recorded, and a zero or negative value leaves the dot as it was.
			if (rec.newNotice > 0)
			{
				if (Global.userData.haveNewNotice > 0)
				{
					btnNotice.transform.Find("RedPoint").gameObject.SetActive(true);
				}
				else
				{
					Global.userData.haveNewNotice = rec.newNotice;
					btnNotice.transform.Find("RedPoint").gameObject.SetActive(true);
				}
			}
		}

		void recNewTask(int id, byte[] buff)
		{
			BookMsg.RecNewTask rec = new BookMsg.RecNewTask(buff);
			// Same rule as recNewNotice: a positive newTask lights the dot, and the stored count
			// changes only when it was zero or less.
			if (rec.newTask > 0)
			{
				if (Global.userData.haveNewTask > 0)
				{
					btnReadTask.transform.Find("RedPoint").gameObject.SetActive(true);
				}
				else
				{
					Global.userData.haveNewTask = rec.newTask;
					btnReadTask.transform.Find("RedPoint").gameObject.SetActive(true);
				}
			}
		}
		/// <summary>
		/// Tab switcher: 1 sound, 2 fingerprint, 3 password, 4 QR. It shows one window, hides the
		/// other three and gives only the selected tab the "选中" sprite. Any other value changes
		/// nothing.
		/// </summary>
		void optionUiSet(int state)
		{
			var sprSound = btnSound.GetComponent<UISprite>();
			var sprFinger = btnFingerSet.GetComponent<UISprite>();
			var sprModifyPwd = btnModifyPwd.GetComponent<UISprite>();
			var sprQrcode = btnQRCode.GetComponent<UISprite>();
			switch (state)
			{
				case 1:
					windowSound.SetActive(true);
					windowModifyPwd.SetActive(false);
					windowFingerSet.SetActive(false);
					windowQRCode.SetActive(false);
					sprSound.spriteName = "音量设置选中";
					sprFinger.spriteName = "指纹修改";
					sprModifyPwd.spriteName = "修改密码";
					sprQrcode.spriteName = "亲子码";
					break;
				case 2:
					windowSound.SetActive(false);
					windowModifyPwd.SetActive(false);
					windowFingerSet.SetActive(true);
					windowQRCode.SetActive(false);
					sprSound.spriteName = "音量设置";
					sprFinger.spriteName = "指纹修改选中";
					sprModifyPwd.spriteName = "修改密码";
					sprQrcode.spriteName = "亲子码";
					break;
				case 3:
					windowSound.SetActive(false);
					windowModifyPwd.SetActive(true);
					windowFingerSet.SetActive(false);
					windowQRCode.SetActive(false);
					sprSound.spriteName = "音量设置";
					sprFinger.spriteName = "指纹修改";
					sprModifyPwd.spriteName = "修改密码选中";
					sprQrcode.spriteName = "亲子码";
					break;
				case 4:
					windowQRCode.SetActive(true);
					windowSound.SetActive(false);
					windowModifyPwd.SetActive(false);
					windowFingerSet.SetActive(false);
					// Regenerates the QR texture from userData.qrCodeString every time this tab
					// opens.
					var encodeController = new QRCodeEncodeController();
					textureQRCode.mainTexture = encodeController.ShowCode(Global.userData.qrCodeString);
					sprSound.spriteName = "音量设置";
					sprFinger.spriteName = "指纹修改";
					sprModifyPwd.spriteName = "修改密码";
					sprQrcode.spriteName = "亲子码选中";
					break;
			}
		}

		/// <summary>
		/// Must run through StartCoroutine. It ticks once per second; starting from 300 the first
		/// tick shows "04:59". If totalSeconds is already zero or less, it sends the tourist logout
		/// immediately.
		/// </summary>
		public IEnumerator countdown()
		{
			var LabTime = countDownTime.transform.Find("Time").GetComponent<UILabel>();
			
			while (totalSeconds > 0)
			{
				yield return new WaitForSeconds(1);
				totalSeconds--;
				LabTime.text = string.Format("{0:D2}:{1:D2}", totalSeconds/60, totalSeconds%60);
			}

			reqTouristLogout();
		}

		void reqTouristLogout()
		{
			BookMsg.ReqTouristLogout req = new BookMsg.ReqTouristLogout();
			req.userid = (uint)Global.userData.userID;
			NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
		}

		void recTouristLogout(int id, byte[] buff)
		{
			BookMsg.RecTouristLogout rec = new BookMsg.RecTouristLogout(buff);

			// Logs out locally whatever the result. Only a result of 1 shows the tip, passing
			// rec.qrstring along.
			Global.logOut();
			if (rec.result == 1)
			{
				ConfirmPanel.instance.showTips("欢乐的时间总是短暂的！", 2, rec.qrstring);
			}
		}
	}
}
