using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A bonus symbol flying from its reel cell to the coin gauge; on arrival it hides and calls back.
/// </summary>
public class RtpppBonusSymbol : MonoBehaviour
{
    [SerializeField]
    private float _f_move_time = 0.5f;

    public IEnumerator start_effect(Vector3 v_start_, Vector3 v_end_, Action ac_arrive_)
    {
        transform.localPosition = v_start_;
        LeanTween.moveLocal(gameObject, v_end_, _f_move_time);
        yield return new WaitForSeconds(_f_move_time);
        gameObject.SetActive(false);
        ac_arrive_();
    }
}
