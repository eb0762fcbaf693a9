/*
 * Shows the golden piggy's payout for a set time, then hides it, shows the new completed step and
 * calls the caller back.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The golden piggy: a completed gauge step pays out here, then the gauge starts over.
/// </summary>
public class RtpppGoldenBonusManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _go_golden_piggy;
    [SerializeField]
    private ImageFont _imgf_pay_out;
    [SerializeField]
    private ImageFont _imgf_step;
    [SerializeField]
    private float _f_show_time = 3f;

    /// <summary>
    /// The completed step last written to the step font.
    /// </summary>
    private byte _compleate_step;

    public void register_init_game(byte compleate_step_)
    {
        _compleate_step = compleate_step_;
        _imgf_step.SetString(_compleate_step.ToString());
    }

    public void gain_piggy_normal_seq(byte compleate_step_, ulong pay_out_, Action ac_end_)
    {
        // Returns at once; ac_end_ runs after _f_show_time seconds.
        StartCoroutine(event_gain_piggy_normal(compleate_step_, pay_out_, ac_end_));
    }

    private IEnumerator event_gain_piggy_normal(byte compleate_step_, ulong pay_out_, Action ac_end_)
    {
        _go_golden_piggy.SetActive(true);
        _imgf_pay_out.SetString(pay_out_, core.system.text.StringKit.MONEY_VIEW_TYPE.STR_WITH_COMMA);

        yield return new WaitForSeconds(_f_show_time);

        _go_golden_piggy.SetActive(false);
        register_init_game(compleate_step_);
        // ac_end_ must not be null, since it is invoked without a check.
        ac_end_();
    }
}
