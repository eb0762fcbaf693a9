/*
 * Respin handler for this game that only registers itself on Awake. Every respin hook is an empty
 * override, and the two coroutine hooks finish after one frame without doing anything.
 */
using UnityEngine;

using System.Collections;
using core.system;
using core.system.text;
using core.foundation;
using UnityEngine.UI;
using Utils;
using PritaRia2.Sound;

public class BojphReSpin : SlotReSpin {

    void Awake()
    {
        MustRegister();
    }

    public override void respin_end_value(object _objValue, System.Action _acEvent)
    {
        
    }

    public override void respin_end_roll(object _objValue, System.Action _acEvent)
    {

    }

    public override IEnumerator init_respin()
    {
        yield return null; 
    }

    public override IEnumerator start_result_animation()
    {
        yield return null;
    }

    public override void register_symbol_win()
    {
    }

    public override void show_respin_animation(System.Action _acEndEvent)
    {
    }
}
