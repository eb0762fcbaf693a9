using UnityEngine;

using BelraTia.UI.Text;

namespace BelraTia.VegasBingo
{
    /// <summary>
    /// One tier of the bingo lobby: its number, prize and the balls it takes.
    /// </summary>
    public class BingoLobbyItem : MonoBehaviour
    {
        [SerializeField] private TextExt _txt_tier;
        [SerializeField] private TextExt _txt_prize;
        [SerializeField] private TextExt _txt_ball_count;

        int _idx;

        public void provide_data(int idx_)
        {
            _idx = idx_;

            var tier = BaseScene.BingoManager.Instance.tiers[idx_];

            _txt_tier.text = tier._tier_no.ToString();
            _txt_prize.text = tier._prize_coin.ToString();

            update_ball_count();
        }

        /// <summary>
        /// The player's balls against what this tier takes, e.g. "12/30".
        /// </summary>
        public void update_ball_count()
        {
            _txt_ball_count.text = string.Format("{0}/{1}", BaseScene.BingoManager.Instance.ball_count, BaseScene.BingoManager.Instance.tiers[_idx]._use_bingo_ball_size);
        }
    }
}
