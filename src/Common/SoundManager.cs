using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 声音：每个界面一首背景音乐，答题音效；音量保存在 PlayerPrefs
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public enum SoundEffect
        {
            AnswerRight,
            AnswerWrong,
            AnswerPass,
        }

        public static SoundManager instance;

        public float volumeSound = 1f;
        public float volumeSE = 1f;
        public string bgm = string.Empty;
        public bool enable = true;

        void Awake()
        {
            instance = this;
            volumeSound = PlayerPrefs.GetFloat("volumeSound", 1f);
            volumeSE = PlayerPrefs.GetFloat("volumeSE", 1f);
        }

        /// <summary>
        /// 播放界面的背景音乐；同一首不重新开始
        /// </summary>
        public void playBgm(string panel)
        {
            if (bgm == panel)
                return;
            bgm = panel;
            DebugManager.instance.addLog("bgm: " + panel + " volume " + (enable ? volumeSound : 0));
        }

        public void playerSe(SoundEffect se)
        {
            if (enable)
                DebugManager.instance.addLog("se: " + se + " volume " + volumeSE);
        }

        public void setSound(float sound, float se)
        {
            volumeSound = sound;
            volumeSE = se;
            PlayerPrefs.SetFloat("volumeSound", sound);
            PlayerPrefs.SetFloat("volumeSE", se);
        }

        /// <summary>
        /// 考试时关闭声音，结束后恢复
        /// </summary>
        public void setEnable(bool bEnable)
        {
            enable = bEnable;
        }

        public void stop()
        {
            bgm = string.Empty;
        }
    }
}
