/*
 * Plays one looping background track and one-shot answer effects from two AudioSources on its
 * GameObject, choosing clips by name from clips. Volumes load from PlayerPrefs in Awake and are
 * saved by setSound, and setEnable silences both channels.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 声音：每个界面一首背景音乐，答题音效，各用一个 AudioSource 播放；音量保存在 PlayerPrefs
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
        // 音乐以界面名命名，音效以 SoundEffect 的名字命名
        public AudioClip[] clips;

        AudioSource bgmSource;
        AudioSource seSource;

        void Awake()
        {
            instance = this;
            // Stored values replace any inspector values; 1 is used when nothing is stored.
            volumeSound = PlayerPrefs.GetFloat("volumeSound", 1f);
            volumeSE = PlayerPrefs.GetFloat("volumeSE", 1f);
            bgmSource = gameObject.AddComponent<AudioSource>();
            bgmSource.loop = true;
            seSource = gameObject.AddComponent<AudioSource>();
        }

        AudioClip getClip(string clipName)
        {
            foreach (AudioClip clip in clips)
            {
                if (clip.name == clipName)
                    return clip;
            }
            // A name with no match yields null, so the source is given no clip.
            return null;
        }

        /// <summary>
        /// 播放界面的背景音乐；同一首不重新开始
        /// </summary>
        public void playBgm(string panel)
        {
            // bgm is recorded even when no clip matches, so a repeat call for that panel does
            // nothing; stop clears bgm so the track can start again.
            if (bgm == panel)
                return;
            bgm = panel;
            bgmSource.clip = getClip(panel);
            bgmSource.volume = volumeSound;
            bgmSource.Play();
        }

        public void playerSe(SoundEffect se)
        {
            if (enable)
            {
                // One shared source means a new effect replaces one still playing; clip names are
                // the enum names, such as AnswerRight.
                seSource.clip = getClip(se.ToString());
                seSource.volume = volumeSE;
                seSource.Play();
            }
        }

        public void setSound(float sound, float se)
        {
            volumeSound = sound;
            volumeSE = se;
            PlayerPrefs.SetFloat("volumeSound", sound);
            PlayerPrefs.SetFloat("volumeSE", se);
            // The effect volume takes effect at the next playerSe.
            bgmSource.volume = sound;
        }

        /// <summary>
        /// 考试时关闭声音，结束后恢复
        /// </summary>
        public void setEnable(bool bEnable)
        {
            enable = bEnable;
            // Muting keeps the track playing silently, so it resumes in place; effects are blocked
            // through enable.
            bgmSource.mute = !bEnable;
        }

        public void stop()
        {
            bgm = string.Empty;
            bgmSource.Stop();
        }
    }
}
