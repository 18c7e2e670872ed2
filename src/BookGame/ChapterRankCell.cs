/*
 * Fills one leaderboard row from a `RankInfo`. Child widgets are looked up by name on the first
 * call and cached. Ranks 1-3 get background sprite "1" and later ranks "4". A row whose star count
 * is zero or less is hidden, and a null rank leaves the row untouched.
 */
using UnityEngine;

namespace BookGame
{
    public class ChapterRankCell : MonoBehaviour
    {

        private UISprite _bg;
        private UILabel _rank, _name, _starcount;


        public void setRankData(BookMsg.RankInfo rank)
        {
            // `_bg` doubles as the flag for whether the four lookups have already been done.
            if (null == _bg)
            {
                _bg = transform.Find("Bg").GetComponent<UISprite>();
                _rank = transform.Find("Rank").GetComponent<UILabel>();
                _name = transform.Find("Name").GetComponent<UILabel>();
                _starcount = transform.Find("StarCount").GetComponent<UILabel>();
            }
            if (null == rank) return;

            _bg.spriteName = rank.rank > 3 ? "4" : "1";

            _rank.gameObject.SetActive(true);
            _rank.text = rank.rank.ToString();
            _name.text = rank.name;
            gameObject.SetActive(true);
            if (rank.star > 0)
            {
                _starcount.text = rank.star.ToString();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
