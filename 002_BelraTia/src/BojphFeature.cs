/*
 * Runs the special feature intro. It waits until every pending special reset is done, switches the
 * music and machine colour, and plays a background sequence. It then reveals wild overlays on each
 * reel cell with symbol id 41, one at a time in shuffled order. The caller's end event fires as
 * soon as the sequence starts, while isFeatureAnimationDelay stays true until the sequence ends.
 * For wins, the overlays stand in for the reel symbols when they are active. InitFeatureSpecial
 * hides them and clears the pending flag, so the next feature can begin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using core.foundation;

public class BojphFeature : SlotFeature
{
    /// <summary>
    /// Invoked once the special sequence has been started, not after it finishes.
    /// </summary>
    private System.Action _ac_end_event;  // 특수 연출이 끝난 후 호출해줄 이벤트.

    [SerializeField] private float _f_wait_delay_time;

    [SerializeField] private Animator _ani_controller_bg;

    [System.Serializable]
    private class cjpw_wild_symbol
    {
        public CjpwSymbol[] arr_symbol;
    }

    /// <summary>
    /// Indexed by reel, then row; each entry is the overlay drawn on that cell.
    /// </summary>
    [SerializeField] private cjpw_wild_symbol[] _arr_wild_symbol;

    private CjpwReelManager _cjpw_reel_manager;

    /// <summary>
    /// Overlays revealed in the current feature; used by the win, dim and reset methods until
    /// InitFeatureSpecial clears it.
    /// </summary>
    private List<CjpwSymbol> _li_win_wild_symbol = new List<CjpwSymbol>();

    private WaitForSeconds _wfs_1_5f = new WaitForSeconds(1.5f);
    private WaitForSeconds _wfs_1_0f = new WaitForSeconds(1.0f);
    private WaitForSeconds _wfs_0_5f = new WaitForSeconds(0.5f);

    private void Awake()
    {
        MustRegister();

        _cjpw_reel_manager = _reel_manager.GetComponent<CjpwReelManager>();
    }

    public override void ShowFeatureSpinAnimation(System.Action ac_end_event_)
    {
        _ac_end_event = ac_end_event_;

        // Held true until event_special_reel ends.
        _slot_manager.isFeatureAnimationDelay = true;

        StartCoroutine(SpecialEventAnimation());
    }

    private IEnumerator SpecialEventAnimation()
    {
        // Waits while this feature, the re-spin or the free spin still has a special reset
        // pending.
        while ((isNeedInitSpecial == true) || _slot_re_spin.GetNeedInitSpecial || _slot_free_spin.GetNeedInitSpecial)
            yield return wfs0_02;

        yield return new WaitForSeconds(_f_wait_delay_time);

        CSingleton<SoundPlayer>.Instance.StopBgm();
        CSingleton<SoundPlayer>.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmAnnounce.Audio,
                                                   _slot_manager.sSoundMnager.SndBgmAnnounce.fLoundness, true);

        _slot_obj_manager.SetChangeMachineColor(3);

        // Set before the sequence starts so that a later feature waits until InitFeatureSpecial
        // clears it.
        isNeedInitSpecial = true;

        // Started by name without being awaited, so the end event below fires straight away.
        StartCoroutine("event_special_reel");

        _ac_end_event();
    }

    private IEnumerator event_special_reel()
    {
        yield return _wfs_1_5f;

        // The reel symbols stay hidden from the ship sequence until every overlay is revealed.
        _cjpw_reel_manager.set_hide_symbol(true);

        // show 로직.
        yield return event_show_ship();

        yield return event_insert_wild_symbol();

        _cjpw_reel_manager.set_hide_symbol(false);

        yield return _wfs_1_5f;

        _slot_manager.isFeatureAnimationDelay = false;
    }

    private IEnumerator event_show_ship()
    {
        yield return _wfs_1_5f;

        // The start effect plays 1.5 s in, then 3 s later the fire effect plays, followed by a
        // further 2 s.
        _ani_controller_bg.Play("SpecialBGStartEFF");

        yield return _wfs_1_5f;
        yield return _wfs_1_5f;

        _ani_controller_bg.Play("SpecialBGFireEFF");
        yield return _wfs_1_5f;
        yield return _wfs_0_5f;
    }

    private IEnumerator event_insert_wild_symbol()
    {
        _li_win_wild_symbol.Clear();

        // wild list 추가.
        for (int j = 0, j_max = 5; j < j_max; ++j)
        {
            // Five reels are scanned, each over its visible row count.
            for (int i = 0, i_max = _reel_manager.bShowOneReelSymbolCnt; i < i_max; ++i)
            {
                if (41 == _reel_manager.get_reel_line(j).get_result_symbol_id()[i])
                {
                    _li_win_wild_symbol.Add(_arr_wild_symbol[j].arr_symbol[i]);
                }
            }
        }

        wild_list_random_sort();

        // Reveals one overlay every 0.5 s.
        for (int i = 0, i_max = _li_win_wild_symbol.Count; i < i_max; ++i)
        {
            _li_win_wild_symbol[i].gameObject.SetActive(true);
            _li_win_wild_symbol[i].set_41_wild_show_up(true);
            yield return _wfs_0_5f;
        }

        // The show-up state is cleared after 1 s, and only when some overlay was revealed.
        if (0 < _li_win_wild_symbol.Count)
        {
            yield return _wfs_1_0f;

            for (int i = 0, i_max = _li_win_wild_symbol.Count; i < i_max; ++i)
            {
                _li_win_wild_symbol[i].set_41_wild_show_up(false);
            }
        }
    }

    private IEnumerator event_hide_ship()
    {
        _ani_controller_bg.Play("SpecialBGEndEFF");

        yield return _wfs_1_5f;
        yield return _wfs_1_0f;
    }

    // 리스트 섞기.
    private void wild_list_random_sort()
    {
        CjpwSymbol tmp_symbol = null;
        int random_index = 0;
        for (int i = 0, i_max = _li_win_wild_symbol.Count; i < i_max; ++i)
        {
            tmp_symbol = _li_win_wild_symbol[i];

            // Make random.
            random_index = Random.Range(0, _li_win_wild_symbol.Count);

            _li_win_wild_symbol[i] = _li_win_wild_symbol[random_index];
            _li_win_wild_symbol[random_index] = tmp_symbol;
        }
    }

    public override IEnumerator InitFeatureSpecial()
    {
        for (int i = 0, i_max = _li_win_wild_symbol.Count; i < i_max; ++i)
        {
            // Clears the dimming, hides each overlay and empties the list, then plays the ship
            // exit before clearing the pending flag.
            _li_win_wild_symbol[i].set_show_disable_img(false);
        }

        for (int i = 0, i_max = _li_win_wild_symbol.Count; i < i_max; ++i)
        {
            _li_win_wild_symbol[i].gameObject.SetActive(false);
        }

        _li_win_wild_symbol.Clear();

        yield return event_hide_ship();

        isNeedInitSpecial = false;
    }

    public override void register_symbol_win()
    {
        _reel_manager._pay_line_data_l.Clear();
        _reel_manager._win_symbol_l.Clear();

        for (int j = 0, j_max = _reel_manager.get_win_line_param.Count; j < j_max; ++j)
        {
            var pay_line = _reel_manager.get_pay_line_data(_reel_manager.get_win_line_param[j].win_pay_line_index,
                                                       _reel_manager.get_win_line_param[j].nWinPayLineCount);
            _reel_manager._pay_line_data_l.Add(pay_line);

            for (int i = 0, i_max = _reel_manager.get_reel_count(); i < i_max; ++i)
            {
                // A byte.MaxValue entry means the line has no cell on this reel.
                if (byte.MaxValue == pay_line[i])
                {
                    continue;
                }

                // An active overlay counts as the win symbol for its cell instead of the reel's
                // shown symbol.
                if (_arr_wild_symbol[i].arr_symbol[pay_line[i]].gameObject.activeSelf)
                {
                    Symbol win_symbol = _arr_wild_symbol[i].arr_symbol[pay_line[i]];
                    // Remove then Add keeps each symbol in the list once, even when several lines
                    // share it.
                    _reel_manager._win_symbol_l.Remove(win_symbol);
                    _reel_manager._win_symbol_l.Add(win_symbol);
                    win_symbol = null;
                }
                else
                {
                    Symbol win_symbol = _reel_manager.get_reel_line(i).get_show_symbol(pay_line[i]);
                    _reel_manager._win_symbol_l.Remove(win_symbol);
                    _reel_manager._win_symbol_l.Add(win_symbol);
                    win_symbol = null;
                }
            }
        }
    }

    public override void OffAllSymbol(bool _isShow)
    {
        for (int i = 0, i_max = _li_win_wild_symbol.Count; i < i_max; ++i)
        {
            // Only overlays still active are dimmed.
            if (_li_win_wild_symbol[i].gameObject.activeSelf)
            {
                _li_win_wild_symbol[i].set_show_disable_img(true);
            }
        }
    }
}
