using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// A book cell for the user info panel that finds its own child parts by name and shows only
    /// the cover texture.
    /// </summary>
    public class UsrInfoBookCell : BookCell
    {
        private void Awake()
        {
            UIEventListener.Get(gameObject).onClick = (GameObject go) => { clkBook(); };
            textureCover = transform.Find("Cover").GetComponent<UITexture>();
            spriteCoverBg = textureCover.transform.GetChild(0).GetComponent<UISprite>();
            labelName = transform.Find("Name").GetComponent<UILabel>();
            spriteRecommend = transform.Find("Recommend").GetComponent<UISprite>();

            _collider = GetComponent<Collider>();
        }

        /// <summary>
        /// When the texture is missing, the cover keeps whatever it showed before.
        /// </summary>
        protected override void showBookData()
        {
            //初始化图片
            Texture texture = AssetManager.instance.getTexture(Global.getBookPath(bookID), "cover.jpg");
            if (texture == null)
            {
                return;
            }

            textureCover.mainTexture = texture;

        }

        /// <summary>
        /// The empty override means this cell does nothing to the name label's pivot.
        /// </summary>
        protected override void setTextPivot(UILabel nameLabel)
        {

        }
    }
}
