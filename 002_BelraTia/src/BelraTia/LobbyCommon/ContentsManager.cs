using System.Collections.Generic;
using UnityEngine;

using core;
using core.foundation;
using BelraTia.protocol.frontend.lobby;
using BelraTia.SlotsLobbyScene;

namespace BelraTia.LobbyCommon
{
    /// <summary>
    /// The lobby contents the player has: which ones are unlocked, the gallery and the login
    /// reward ladder.
    /// </summary>
    public class ContentsManager : CSingleton<ContentsManager>
    {
        public enum contents_index
        {
            _vegas_bingo_,
            _vegas_festival_,
            _vegas_gallery_,
        }

        public class gallery_info
        {
            public uint finger_count;
        }

        /// <summary>
        /// One step of the login reward ladder: the items it gives besides coins and how long
        /// after the previous collection it can be collected.
        /// </summary>
        public class login_reward_step
        {
            public uint _gallery_finger_count;
            public uint _festival_ticket_count;
            public uint _bingo_ball_count;
            public ulong _cooldown;
        }

        /// <summary>
        /// last_step_id steps of list_reward_info are collected, the last one at
        /// last_process_time.
        /// </summary>
        public class login_reward_info
        {
            public bool is_loaded_data = false;
            public byte last_step_id = 0;
            public ulong last_process_time = 0;
            public List<login_reward_step> list_reward_info = new List<login_reward_step>();

            public void update_by_payout()
            {
                ++last_step_id;
                last_process_time = CSingleton<Core>.Instance.timestamp();
            }
        }

        public List<contents_index> unlocked_contents = new List<contents_index>();
        public gallery_info gallery = new gallery_info();
        public login_reward_info login_reward = new login_reward_info();

        public bool is_contents_unlock(contents_index index_)
        {
            return unlocked_contents.Contains(index_);
        }

        /// <summary>
        /// The server's ladder replaces the local one, the lobby's badge counts it and an open
        /// login reward popup is rebuilt.
        /// </summary>
        public void on_login_reward_info(login_reward_info_response pk_)
        {
            login_reward.last_step_id = pk_._last_step_id;
            login_reward.last_process_time = pk_._last_process_time;
            login_reward.list_reward_info.Clear();

            foreach (login_reward_step_info step in pk_._steps)
            {
                login_reward.list_reward_info.Add(new login_reward_step {
                    _gallery_finger_count = step._gallery_finger_count,
                    _festival_ticket_count = step._festival_ticket_count,
                    _bingo_ball_count = step._bingo_ball_count,
                    _cooldown = step._cooldown,
                });
            }

            login_reward.is_loaded_data = true;

            BottomUI bottom_ui = FindObjectOfType<BottomUI>();

            if (bottom_ui != null)
            {
                bottom_ui.UpdateFreeBonusCount();
            }

            PopLoginReward popup = FindObjectOfType<PopLoginReward>();

            if (popup != null)
            {
                popup.reset_view();
            }
        }
    }

    public class FestivalManager : CSingleton<FestivalManager>
    {
        public uint ticket_count;
    }
}
