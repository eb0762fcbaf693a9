/*
 * A reel symbol that can play a stop effect and dim itself. The stop-effect coroutine ends at once
 * with no effect animator or when the spin type is not allowed; otherwise it hides the symbol
 * image, shows the effect for one length of its current animator state, then swaps back.
 */
using slot_machine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BojphSymbol : Symbol {

    private void Awake() {
        MustRegisterReel();
    }

    public override void CheckBottomUp() {
	
    }

    public override IEnumerator ShowSymbolStopEffect(eSpinType e_spin_type_) {
        if (null == aniStopSymbolEffect) {
            yield break;
        }

        if (!check_use_stop_animation(e_spin_type_)) {
            yield break;
        }

        goSymbolImg.gameObject.SetActive(false);
        aniStopSymbolEffect.gameObject.SetActive(true);

        yield return new WaitForSeconds(aniStopSymbolEffect.GetCurrentAnimatorStateInfo(0).length);

        aniStopSymbolEffect.gameObject.SetActive(false);
        goSymbolImg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the dark flag picks the colour; the use type is not read.
    /// </summary>
    public override void SetSymbolColor(bool _isDark, int _nUseType = 0) {

        if (false == _isDark) {
            imgSymbol.color = clNormal;
        } else {
            imgSymbol.color = clDisable;
        }

    }
}
