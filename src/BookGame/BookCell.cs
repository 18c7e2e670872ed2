/*
 * Shows one book tile: setBook fills in the name and the recommendation badge, then shows the
 * cover at once if the local book data is current, or asks BookManager to download it and shows
 * the cover when the download calls back. The collider stays off from setBook until a cover is
 * shown, so a tile only takes clicks once its cover is loaded. clear puts back the placeholder
 * cover and hides the tile. A click goes to the callback given to setBook, or to BooksPanel's
 * description view when there is none.
 */
using System;
using UnityEngine;

namespace BookGame
{
	public class BookCell : MonoBehaviour
	{
		protected UITexture textureCover;
		protected UISprite spriteCoverBg;
		protected UILabel labelName;
		protected UISprite spriteRecommend;

		protected Collider _collider;

		private BookMsg.BookInfo bookInfo;
        protected int bookID;
        /// <summary>
        /// Replaced on each setBook call; null means the default BooksPanel handler.
        /// </summary>
        private System.Action<BookMsg.BookInfo> onClkBook;

        private void Awake()
		{
			UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
			{
				clkBook();
			};
			
			textureCover = transform.Find("Cover").GetComponent<UITexture>();
			// The cover background is the first child of the Cover object.
			spriteCoverBg = textureCover.transform.GetChild(0).GetComponent<UISprite>();
			
			labelName = transform.Find("Name").GetComponent<UILabel>();
			spriteRecommend = transform.Find("Recommend").GetComponent<UISprite>();
			_collider = gameObject.GetComponent<Collider>();
		}

		public void setBook(BookMsg.BookInfo info, System.Action<BookMsg.BookInfo> clk = null)
		{
			bookInfo = info;
			onClkBook = clk;
			gameObject.SetActive(true);
			textureCover.gameObject.SetActive(true);
			spriteCoverBg.gameObject.SetActive(true);
			labelName.gameObject.SetActive(true);
			
			bookID = (int)info.bookID;
			labelName.text = info.bookName;
			setTextPivot(labelName);
			spriteRecommend.gameObject.SetActive(info.recommend > 0);
			// Public schools use a single badge sprite; other schools choose by value, with 2
			// giving one sprite and any other positive value the other.
			if (info.recommend > 0)
			{
				if (Global.userData.schoolType == (int)SchoolType.PUBLIC)
				{	// 学校类型为1时的推荐图
					spriteRecommend.spriteName = "推荐";
				}
				else
				{
					spriteRecommend.spriteName = info.recommend == 2 ? "校长推荐" : "老师推荐";
				}
			}

			if (_collider != null)
				_collider.enabled = false;

			// ------------------------------------------ 特殊学校处理，暂时隐藏推荐
			if(Global.chgPanelSchList.Contains(Global.userData.schoolID))
			{
				spriteRecommend.gameObject.SetActive(false);
			}
			// ------------------------------------------------------------------------------
			
			BookData book = DataManager.instance.getBookData(bookID);
			
			// The book is downloaded when there is no local data or its update time differs;
			// otherwise the cover is shown straight away.
			if (book == null || info.updateTime != book.updateTime)
			{
				BookManager.instance.downloadBook(bookID, info.updateTime, showBookData);
			}
			else
			{
				showBookData();
			}
		}

		public void clear()
        {
            // Restores the placeholder cover and its sizes before the tile is hidden.
            textureCover.mainTexture = BooksPanel.instance.texCover;
            textureCover.width = 186;
            textureCover.height = 249;
            spriteCoverBg.width = 221;
            spriteCoverBg.height = 273;
			gameObject.SetActive(false);
		}

		protected virtual void showBookData()
		{
			Texture cover = AssetManager.instance.getTexture(Global.getBookPath(bookID), "cover.jpg");
			// With no cover, the previous texture stays and the collider remains disabled.
			if (cover == null)
				return;
            textureCover.mainTexture = cover;
            // Fits the cover inside a 186 by 250 box by comparing aspect ratios through
            // cross-multiplication. Example: a 300x600 cover gives 111600 > 75000, so height 250
            // and width 125. A 400x300 cover is fitted to width 186 and height 139, because the
            // integer division truncates.
            if (cover.height * 186 > 250 * cover.width)
            {
                textureCover.height = 250;
                textureCover.width = 250 * cover.width / cover.height;
            }
            else
            {
                textureCover.width = 186;
                textureCover.height = 186 * cover.height / cover.width;
            }

            // The background is made 50 wider and 40 taller than the cover.
            spriteCoverBg.width = textureCover.width + 50;
            spriteCoverBg.height = textureCover.height + 40;

			if (_collider != null)
				_collider.enabled = true;
		}

		public void clkBook()
		{
			// The stored bookInfo is passed to the callback.
			if (onClkBook != null)
				onClkBook(bookInfo);
			else
				BooksPanel.instance.showBookDesc(bookID, textureCover.mainTexture);
		}

        /// <summary>
        /// 书架界面里换书时调用的方法(省略了获取推荐标签的操作)
        /// </summary>
        /// <param name="bid"></param>
        /// <param name="bookName"></param>
        /// <param name="clk"></param>
        public void setBook(int bid, string bookName, System.Action<BookMsg.BookInfo> clk = null)
        {
            gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);

            labelName.text = bookName;

            setTextPivot(labelName);

            onClkBook = clk;

            bookID = bid;

            // ------------------------------------------ 特殊学校处理，暂时隐藏推荐
            if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
            {
                spriteRecommend.gameObject.SetActive(false);
            }
            // ------------------------------------------------------------------------------

            BookData book = DataManager.instance.getBookData(bookID);

            if (book == null)
            {
                BookManager.instance.downloadBook(bookID, showBookData);
            }
            else
            {
                showBookData();
            }
        }

        protected virtual void setTextPivot(UILabel nameLabel)
        {
            if (nameLabel == null)
                return;
            var tem = nameLabel.printedSize;
            // A printed height greater than one line's font size means the name has wrapped; it is
            // then left-aligned with the "Bg" child moved to x 110, and otherwise centred at 0.
            if (tem.y > nameLabel.finalFontSize)
            {
                nameLabel.pivot = UIWidget.Pivot.Left;
                nameLabel.transform.Find("Bg").localPosition = new Vector3(110, 0, 0);
            }
            else
            {
                nameLabel.pivot = UIWidget.Pivot.Center;
                nameLabel.transform.Find("Bg").localPosition = new Vector3(0, 0, 0);
            }
        }
	}
}
