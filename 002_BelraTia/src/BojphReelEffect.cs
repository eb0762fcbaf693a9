/*
 * Shows or hides the first two bonus chasing objects together, whatever reel index is passed.
 */
using core.foundation;
using UnityEngine;

public class BojphReelEffect : ReelEffect {

    public override void ShowSpecialChasing(int _nReelIndex, bool _isOn)
    {
        arrGoBonusChasing[0].SetActive(_isOn);
        arrGoBonusChasing[1].SetActive(_isOn);
    }

}
