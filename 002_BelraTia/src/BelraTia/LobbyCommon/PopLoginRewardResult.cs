using UnityEngine;

using core.foundation;
using BelraTia.BaseScene;
using BelraTia.SlotsLobbyScene;
using BelraTia.UI.Popup;
using BelraTia.UI.Text;
using BelraTia.protocol.frontend.lobby;

namespace BelraTia.LobbyCommon
{
    /// <summary>
    /// Shows what a login reward added and puts it into the player's balance.
    /// </summary>
    public class PopLoginRewardResult : PopupBase
    {
        [SerializeField] protected TextExt _txt_coin;
        [SerializeField] protected TextExt _txt_diamond;

        /// <summary>
        /// The added amounts are the server's totals minus the local ones.
        /// </summary>
        public void setup_and_show(login_reward_payout_response pk_)
        {
            var mine = CSingleton<GlobalInstance>.Instance.data.mine;

            add_balance(pk_._current_coin > mine._cash ? pk_._current_coin - mine._cash : 0, pk_._current_diamond > mine._diamond ? pk_._current_diamond - mine._diamond : 0);

            Show();
        }

        protected void add_balance(ulong add_coin_, ulong add_diamond_)
        {
            var mine = CSingleton<GlobalInstance>.Instance.data.mine;

            _txt_coin.text = add_coin_.ToString();
            _txt_diamond.text = add_diamond_.ToString();

            if (add_coin_ > 0)
            {
                IAPManager.Instance.load_balance_ui_eff(mine._cash, add_coin_, SCENE_POSITION.LOBBY, string.Empty);
            }

            mine._cash += add_coin_;
            mine._show_cash = mine._cash;
            mine._diamond += add_diamond_;
        }
    }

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
