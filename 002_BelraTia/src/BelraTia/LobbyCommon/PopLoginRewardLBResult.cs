using UnityEngine;

using BelraTia.BaseScene;
using BelraTia.SlotsLobbyScene;
using BelraTia.UI.Text;

namespace BelraTia.LobbyCommon
{
    /// <summary>
    /// The result of a step with items: a lucky box of one half of the ladder, and the coins,
    /// diamonds and event items it added.
    /// </summary>
    public class PopLoginRewardLBResult : PopLoginRewardResult
    {
        [SerializeField] private GameObject[] _arr_go_lucky_box;
        [SerializeField] private TextExt _txt_items;

        public void setup_and_show(int lucky_box_index_, ulong add_coin_, ulong add_diamond_, uint add_bingo_ball_, uint add_festival_ticket_, uint add_gallery_finger_)
        {
            for (int i = 0; i < _arr_go_lucky_box.Length; i++)
            {
                _arr_go_lucky_box[i].SetActive(i == lucky_box_index_);
            }

            add_balance(add_coin_, add_diamond_);

            _txt_items.text = string.Format("{0} / {1} / {2}", add_bingo_ball_, add_festival_ticket_, add_gallery_finger_);

            BingoManager.Instance.ball_count += add_bingo_ball_;
            FestivalManager.Instance.ticket_count += add_festival_ticket_;
            ContentsManager.Instance.gallery.finger_count += add_gallery_finger_;

            if (BootStrap.Instance.currentManager is SlotsLobbyManager)
            {
                ((SlotsLobbyManager)BootStrap.Instance.currentManager).reset_seasonal_buttons();
            }

            Show();
        }
    }
}
