using System;
using System.Collections;

/// <summary>
/// Free-spin round of this machine. A re-spin won during the round pays into the round's total,
/// so the reel manager asks whether a round is running.
/// </summary>
public class HarlihFreeSpin : SlotFreeSpin
{
    private bool _is_free_spin_round;

    private void Awake()
    {
        MustRegister();
    }

    public override void ShowFreeSpinAnimation(Action _acEvent)
    {
        _is_free_spin_round = true;
        base.ShowFreeSpinAnimation(_acEvent);
    }

    public override IEnumerator start_result_animation()
    {
        yield return base.start_result_animation();
        _is_free_spin_round = false;
    }

    /// <summary>
    /// True from the first free spin until the round's result has been shown.
    /// </summary>
    public bool check_is_free_spin_round()
    {
        return _is_free_spin_round;
    }
}
