using System.Collections.Generic;
using UnityEngine;

using core.foundation;
using BelraTia.protocol.frontend.lobby;

namespace BelraTia.BaseScene
{
    /// <summary>
    /// A pack of bingo balls on sale.
    /// </summary>
    public class bingo_ball_pack_product
    {
        public string _product_id;
        public string _amount;
        public uint _ball_count;
    }

    /// <summary>
    /// The Vegas bingo event: its dates, tiers, ball packs and the player's balls.
    /// </summary>
    public class BingoManager : CSingleton<BingoManager>
    {
        const string PREFS_KEY_SHOW_BINGO_GET_POP = "show_bingo_get_pop";

        public ulong start_time;
        public ulong expire_time;
        public bingo_tier_info[] tiers = new bingo_tier_info[0];
        /// <summary>
        /// The player's tier, from 1.
        /// </summary>
        public int current_tier;
        public List<bingo_ball_pack_product> bingo_ball_pack_products = new List<bingo_ball_pack_product>();
        public uint ball_count;
        /// <summary>
        /// Balls gained since the ball-get popup last showed them.
        /// </summary>
        public int gain_ball_count;
        public bool is_move_to_lobby_for_play_bingo;

        /// <summary>
        /// The event from the server: it opens the bingo content.
        /// </summary>
        public void on_bingo_info(bingo_info_notify pk_)
        {
            start_time = pk_._start_time;
            expire_time = pk_._expire_time;
            tiers = new bingo_tier_info[pk_._tier_size];
            System.Array.Copy(pk_._tiers, tiers, tiers.Length);

            bingo_ball_pack_products.Clear();
            for (int i = 0; i < pk_._pack_size; i++)
            {
                bingo_ball_pack_products.Add(new bingo_ball_pack_product { _product_id = pk_._packs[i]._product_id, _amount = pk_._packs[i]._amount, _ball_count = pk_._packs[i]._ball_count });
            }

            if (!LobbyCommon.ContentsManager.Instance.is_contents_unlock(LobbyCommon.ContentsManager.contents_index._vegas_bingo_))
            {
                LobbyCommon.ContentsManager.Instance.unlocked_contents.Add(LobbyCommon.ContentsManager.contents_index._vegas_bingo_);
            }
        }

        public void on_bingo_user_info(bingo_user_info_notify pk_)
        {
            current_tier = pk_._tier_no;
            ball_count = pk_._bingo_ball;
        }

        /// <summary>
        /// Keeps the player's choice of seeing the ball-get popup.
        /// </summary>
        public void set_show_bingo_get_pop(bool show_)
        {
            PlayerPrefs.SetInt(PREFS_KEY_SHOW_BINGO_GET_POP, show_ ? 1 : 0);
        }
    }
}
