using UnityEngine;

using core;
using core.foundation;
using BelraTia.UI.Text;

namespace BelraTia.LobbyCommon
{
    /// <summary>
    /// One step of the login reward ladder, in one of three looks: received, activated (ready to
    /// collect) or waiting for its cooldown. A later step shows none of them.
    /// </summary>
    public class LoginRewardData : MonoBehaviour
    {
        [SerializeField] private TextExt _txt_step;
        [SerializeField] private GameObject _go_received;
        [SerializeField] private GameObject _go_activated;
        [SerializeField] private GameObject _go_waiting;

        public void reset(byte step_)
        {
            _txt_step.text = step_.ToString();

            var login_reward = ContentsManager.Instance.login_reward;

            if (step_ <= login_reward.last_step_id)
            {
                received();
            }
            else if (step_ == login_reward.last_step_id + 1 && step_ <= login_reward.list_reward_info.Count)
            {
                if (CSingleton<Core>.Instance.timestamp() >= login_reward.last_process_time + login_reward.list_reward_info[step_ - 1]._cooldown)
                {
                    activated();
                }
                else
                {
                    wait_for_activate();
                }
            }
            else
            {
                look(null);
            }
        }

        public void activated()
        {
            look(_go_activated);
        }

        public void received()
        {
            look(_go_received);
        }

        public void wait_for_activate()
        {
            look(_go_waiting);
        }

        void look(GameObject shown_)
        {
            _go_received.SetActive(_go_received == shown_);
            _go_activated.SetActive(_go_activated == shown_);
            _go_waiting.SetActive(_go_waiting == shown_);
        }
    }
}
