/*
 * Toggles reel effect objects: both bonus chasing objects switch together whatever reel index is
 * given, scatter-win objects switch per flagged index, and respin chasing shows nothing.
 */
using UnityEngine;

public class HarlihReelEffect : ReelEffect
{
    public override void ShowSpecialChasing(int _nReelIndex, bool _isOn)
    {
        arrGoBonusChasing[0].SetActive(_isOn);
        arrGoBonusChasing[1].SetActive(_isOn);
    }

    public void set_scatter_win_eff(bool[] is_set_arr_, bool is_on_)
    {
        // Only flagged indices change, so arrGoScatterWin and arrAniScatterBg must be at least as
        // long as the flag array.
        for (int valueIndex = 0; valueIndex < is_set_arr_.Length; ++valueIndex) {
            if (!is_set_arr_[valueIndex]) {
                continue;
            }

            arrGoScatterWin[valueIndex].SetActive(is_on_);
            arrAniScatterBg[valueIndex].gameObject.SetActive(is_on_);
        }
    }

    public override void ShowReSpinChasing(int _nReelIndex, bool _isOn)
    {
    }
}
