using UnityEngine;

using core;
using core.foundation;
using BelraTia.UI.Text;

namespace BelraTia.LobbyCommon
{
    /// <summary>
    /// The lobby's bottom bar. Its badge counts the free bonuses ready to collect: the next login
    /// reward and the shop bonus.
    /// </summary>
    public class BottomUI : MonoBehaviour
    {
        [SerializeField] private GameObject _go_free_bonus_badge;
        [SerializeField] private TextExt _txt_free_bonus_count;

        void Start()
        {
            UpdateFreeBonusCount();
        }

        public void UpdateFreeBonusCount()
        {
            ulong now = CSingleton<Core>.Instance.timestamp();
            int count = 0;

            var login_reward = ContentsManager.Instance.login_reward;

            if (login_reward.is_loaded_data && login_reward.last_step_id < login_reward.list_reward_info.Count
                && now >= login_reward.last_process_time + login_reward.list_reward_info[login_reward.last_step_id]._cooldown)
            {
                ++count;
            }

            var notify = CSingleton<GlobalInstance>.Instance.data._free_bonus_info_notify;

            if (notify != null && now >= notify._body._shop_bonus_available_time)
            {
                ++count;
            }

            _txt_free_bonus_count.text = count.ToString();
            _go_free_bonus_badge.SetActive(count > 0);
        }
    }
}
