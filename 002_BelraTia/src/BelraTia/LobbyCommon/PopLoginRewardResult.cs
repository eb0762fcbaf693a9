using UnityEngine;

using core.foundation;
using BelraTia.BaseScene;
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
}
