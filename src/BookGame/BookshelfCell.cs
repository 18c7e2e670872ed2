/*
 * A shelf row of book cells with a tag. setTag hides the tag for 0, shows one of two sprite and
 * label pairs for 1 or 2, and changes nothing for any other value.
 */
using UnityEngine;

namespace BookGame
{
	public class BookshelfCell : MonoBehaviour
	{
		public BookCell[] bookCells;
		public UISprite spriteTagBg;
		public UILabel labelTag;

		public void setTag(int tag)
		{
			if (tag == 0)
			{
				spriteTagBg.gameObject.SetActive(false);
			}
			else if (tag == 1)
			{
				spriteTagBg.gameObject.SetActive(true);
				spriteTagBg.spriteName = "推荐1";
				labelTag.text = "校长推荐";
			}
			else if (tag == 2)
			{
				spriteTagBg.gameObject.SetActive(true);
				spriteTagBg.spriteName = "推荐2";
				labelTag.text = "老师推荐";
			}
		}
	}
}
