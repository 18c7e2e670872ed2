/*
 * Shows one background per screen type. show records the choice in current and loads a texture
 * from Resources under Bg/ named after the enum value, for example Bg/Pvp.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 背景：每类界面一张背景图
    /// </summary>
    public class BgManager : MonoBehaviour
    {
        public enum BgTex
        {
            Login,
            Main,
            Book,
            Answer,
            Pvp,
            NewPvp,
        }

        public static BgManager instance;

        public UITexture textureBg;
        public Texture texPvp;
        public BgTex current;

        void Awake()
        {
            instance = this;
        }

        public void show(BgTex tex)
        {
            current = tex;
            textureBg.mainTexture = Resources.Load<Texture>("Bg/" + tex);
        }
    }
}
