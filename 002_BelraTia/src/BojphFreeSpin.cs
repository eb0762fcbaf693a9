/*
 * Runs the presentation of the free-spin feature on top of SlotFreeSpin. On entry it waits for the
 * feature's special setup, highlights symbols with id 21 and seeds the running free-spin total
 * with the value given to set_base_prize. It then shows an intro that waits for click_btn_ok,
 * which counts one spin down and hands control back through the stored callback. event_show_bonus
 * sends an effect object from each cell with id 42 toward a shared end point and adds the all-wild
 * bonus to the total. start_result_animation later shows either the zero-win board or a
 * three-second counted total, and end_result tears the screens down.
 */
using BelraTia;
using core;
using core.foundation;
using core.slot;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using vo;
using ssslot;
using System;

public class BojphFreeSpin : SlotFreeSpin
{

    [SerializeField]
    private Animator _ani_reel_start;

    [SerializeField]
    private Animator _ani_free_game_ui;

    /// <summary>
    /// Seconds StartFreeSpinAni waits, after the special setup ends, before the scatter highlight
    /// begins.
    /// </summary>
    [SerializeField]
    private float _f_free_spin_delay;

    [SerializeField]
    private Animator _ani_free_game_bg;

    [SerializeField]
    private ImageFont _imgf_free_spin_cnt;

    [SerializeField]
    private GameObject _go_result_board;
    [SerializeField]
    private GameObject _go_result_bg;
    [SerializeField]
    private ImageFont _imgf_win_result_gold;
    /// <summary>
    /// Kept as a field so the start sound played with the coin count can be stopped once the
    /// three-second count ends.
    /// </summary>
    private AudioSource asResultPlay;

    [SerializeField]
    private GameObject _go_free_spin_info;

    /// <summary>
    /// Added to the total at most once per event_show_bonus call, and only when at least one cell
    /// with id 42 is found.
    /// </summary>
    private ulong _all_wild_bonus;
    /// <summary>
    /// Replaces the running total rather than adding to it when special_symbol_win runs.
    /// </summary>
    private ulong _base_prize;

    /// <summary>
    /// Indexed as [reel][row]. Awake copies each element into the 5×3 _v_start_pos_arr, and
    /// event_show_bonus may read any reel 0–4 and row 0–2, so the shape has to be 5 reels of 3
    /// symbols or indexing fails.
    /// </summary>
    [SerializeField]
    private ph_bonus_symbol[] _bonus_symbol_arr;
    [Serializable]
    private class ph_bonus_symbol
    {
        public BojphBonusMove[] symbol_arr;
    }

    [SerializeField]
    private Transform _trs_end_pos;

    /// <summary>
    /// Gates click_btn_ok. The first click sets it false, and only StartFreeSpinAni sets it true
    /// again, so repeat clicks during the outro are ignored.
    /// </summary>
    private bool _is_click_ok_able = true;

    /// <summary>
    /// Rebuilt on each event_show_bonus call. It can hold null entries for cells without a
    /// BojphBonusWildSymbol component, and show_bonus_symbol_prize_txt skips those.
    /// </summary>
    private List<BojphBonusWildSymbol> _bonus_wild_symbol_l = new List<BojphBonusWildSymbol>();

    /// <summary>
    /// Holds the nonzero prizes in arrival order; each get_bonus_coin call takes one.
    /// </summary>
    private Queue<ulong> _bonus_prize_q = new Queue<ulong>();

    /// <summary>
    /// Start local positions captured in Awake and passed to start_effect as each effect's start
    /// point.
    /// </summary>
    private Vector3[,] _v_start_pos_arr = new Vector3[5, 3];
    private Vector3 _v_end_pos = Vector3.one;

    private WaitForSeconds _wfs_1_0f = new WaitForSeconds(1.0f);


    private void Awake()
    {
        MustRegister();

        for(int i=0;i < _bonus_symbol_arr.Length;++i)
        {
            for(int j=0;j < _bonus_symbol_arr[i].symbol_arr.Length;++j)
            {
                _v_start_pos_arr[i,j] = _bonus_symbol_arr[i].symbol_arr[j].transform.localPosition;
            }
        }

        _v_end_pos = _trs_end_pos.localPosition;
    }

    //override selected attributes
    public override bool[] CheckStopSymbolAnimation(int _nReelIndex)
    {
        // The array is created once, sized to the visible row count, and reused. Each call
        // overwrites every entry, so the returned array is shared between reels and changes on the
        // next call.
        if (arrIsStopSymbolAnimation == null)
        {
            arrIsStopSymbolAnimation = new bool[_reel_manager.bShowOneReelSymbolCnt];
        }
        for (int i = 0; i < _reel_manager.bShowOneReelSymbolCnt; i++)
        {
            // Only cells whose result symbol id is 41 get a true flag.
            if (_reel_manager.get_reel_line(_nReelIndex).get_result_symbol_id() [i] == 41u)
            {
                arrIsStopSymbolAnimation [i] = true;
            }
            else
            {
                arrIsStopSymbolAnimation [i] = false;
            }
        }
        return arrIsStopSymbolAnimation;
    }

    //override selected attributes
    public override void ShowFreeSpinAnimation(System.Action _acEvent)
    {
        _ac_event = _acEvent;

        // When free spins are not being entered, the counter is refreshed and the callback runs at
        // once, without any animation.
        if (!_slot_manager._is_on_free_spin)
        {
            _imgf_free_spin_cnt.SetString(_slot_manager._free_spin_cnt.ToString());
            if (_slot_manager._free_spin_cnt == 0)
            { //fs에 당첨되지 않은 경우 무조건 free_spin 수행이 끝난 시점으로 보고 결과를 출력한다
                _slot_manager.isShowFreeSpinResult = true;         
            }
            _ac_event.Invoke();
            return;
        }

        _slot_manager.isFreeSpinAnimationDelay = true;
        _slot_obj_manager.set_top_animation_canvas_object(false);
        // The total is reset here, and special_symbol_win later overwrites it with the base prize.
        _slot_manager.lGainFreeSpinTotalMoney = 0;
        StartCoroutine(StartFreeSpinAni());
    }

    private IEnumerator StartFreeSpinAni()
    {
        // Polls every wfs0_02 until the feature finishes its special setup, so the highlight does
        // not overlap it.
        while(_slot_feature.GetNeedInitSpecial)
        {
            yield return wfs0_02;
        }

        isNeedInitFreeSpin = true;
        _slot_obj_manager.set_top_animation_canvas_object(false);
        yield return new WaitForSeconds(_f_free_spin_delay);

        yield return special_symbol_win();

         // The OK button is enabled only after the highlight, so a click cannot cut it short.
         _is_click_ok_able = true;

        _ani_reel_start.gameObject.SetActive(true);
        _ani_free_game_bg.gameObject.SetActive(true);
        _go_result_bg.SetActive(true);
        SoundPlayer.Instance.StopBgm();
        SoundPlayer.Instance.PlayBgm(_slot_manager.sSoundMnager.SubSound[2].Audio, _slot_manager.sSoundMnager.SubSound[2].fLoundness, true);
    }


    public void click_btn_ok()
    {
        if(!_is_click_ok_able)
        {
            return;
        }
        _is_click_ok_able = false;
        _ani_reel_start.Play("FreeGameEnd");
        SoundPlayer.Instance.StopBgm();
        SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[3]);
        StartCoroutine("event_click_btn_ok");
    }

    private IEnumerator event_click_btn_ok()
    {
        // The 1.5-second wait lets "FreeGameEnd" play before the intro object is hidden.
        yield return new WaitForSeconds(1.5f);
        _ani_reel_start.gameObject.SetActive(false);
        _ani_free_game_ui.gameObject.SetActive(true);
        _go_result_bg.SetActive(false);
        _imgf_free_spin_cnt.SetString(_slot_manager._free_spin_cnt.ToString());
        yield return new WaitForSeconds(1f);
        
        // The full count stays on screen for a second before the decrement, so a count of 10 shows
        // 10 and then 9.
        _slot_manager._free_spin_cnt--;
        _imgf_free_spin_cnt.SetString(_slot_manager._free_spin_cnt.ToString());
        _slot_manager.isFreeSpinAnimationDelay = false;
        // Both flags are cleared before the callback, so the next spin runs as a normal free spin.
        _slot_manager._is_on_free_spin = false;
        FindObjectOfType<BojphBonusPanel>().minus_spin_cnt();
        _ac_event.Invoke();
    }


    public override void register_symbol_win()
    {
        // Both lists are rebuilt from scratch on every call.
        _reel_manager._pay_line_data_l.Clear();
        _reel_manager._win_symbol_l.Clear();
        for (int i = 0; i < _reel_manager.get_win_line_param.Count; i++)
        {
            // For each reel, data holds the row of the winning symbol, or byte.MaxValue when that
            // reel has none on this line.
            byte[] data = _reel_manager.get_pay_line_data(_reel_manager.get_win_line_param [i].win_pay_line_index, _reel_manager.get_win_line_param [i].nWinPayLineCount);
            _reel_manager._pay_line_data_l.Add(data);
            for (int j = 0; j < _reel_manager.get_reel_count(); j++)
            {
                if (data [j] != byte.MaxValue)
                {
                    Symbol win_symbol = _reel_manager.get_reel_line(j).get_show_symbol(data [j]);
                    _reel_manager._win_symbol_l.Remove(win_symbol);
                    _reel_manager._win_symbol_l.Add(win_symbol);
                    win_symbol = null;
                }
            }
        }
    }


    public override IEnumerator start_result_animation()
    {
        SetResultBg(true);
        SoundPlayer.Instance.StopBgm();

        _ani_reel_start.gameObject.SetActive(false);
        _go_result_bg.SetActive(true);

        _slot_obj_manager.set_win_text(0);

        // The zero-win board is used only when the total is 0 and that board is assigned.
        // Otherwise the counted board is shown, even for a zero total.
        if (_slot_manager.lGainFreeSpinTotalMoney == 0
            && _go_result_0_board != null)
        {
            _go_result_0_board.SetActive(true);
            yield return end_result();
        }
        else
        {
            asResultPlay = SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndStart);

            AudioSource asCounting = SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndResultCoinsCounting);
            _go_result_board.SetActive(true);
            _imgf_win_result_gold.set_text_tween_gold(_slot_manager.lGainFreeSpinTotalMoney);
            // Counted down once per frame, so the count runs for about three seconds of real frame
            // time.
            fResultAnimationTime = 3f;
            while (fResultAnimationTime > 0)
            {
                fResultAnimationTime -= Time.deltaTime;
                yield return null;
            }

            if (asCounting != null)
            {
                asCounting.Stop();
            }

            if (asResultPlay != null)
            {
                asResultPlay.Stop();
            }

            
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndResultCoinsCountEnd);
            _imgf_win_result_gold.set_duration_max();
            yield return end_result();
        }
    }

    private IEnumerator end_result()
    {
        // The loop never lowers this value itself; it ends only when other code brings it to zero
        // or below.
        _f_end_result_current_wait_time = _f_end_result_wait_time;
        _go_result_end_skip_rect.SetActive(true);
        while (_f_end_result_current_wait_time > 0)
        {
            yield return _wfs_0_1f;
        }
        _go_result_end_skip_rect.SetActive(false);
        SetResultBg(false);
        _go_result_board.SetActive(false);
        _go_result_bg.SetActive(false);

        _slot_obj_manager.set_top_animation_canvas_object(true);

        if (_go_result_0_board != null)
        {
            _go_result_0_board.SetActive(false);
        }

        _ani_free_game_bg.gameObject.SetActive(false);
        // The two-second wait lets "FreeGameUIEnd" play before the UI object is turned off.
        _ani_free_game_ui.Play("FreeGameUIEnd");
        yield return new WaitForSeconds(2f);
        _ani_free_game_ui.gameObject.SetActive(false);
    }


    public override void init_free_spin(System.Action _acEvent)
    {
        _ac_event = _acEvent;
        isAbleResultSkip = false;
        // The coroutine waits one frame before it clears isNeedInitFreeSpin and runs the callback.
        StartCoroutine("event_init_free_spin");
    }

    private IEnumerator event_init_free_spin()
    {
        yield return null;
        isNeedInitFreeSpin = false;
        _ac_event.Invoke();
    }

    public override void RemainSkip(System.Action _acEvent)
    {
        _acEvent.Invoke();
    }
    
    public override void EndRollPrev(System.Action _acEvent)
    {
        // Win lines and symbols are built before the callback, so code that runs after it sees
        // this spin's wins.
        register_symbol_win();
        _ac_event = _acEvent;
        _ac_event.Invoke();
    }

    /// <summary>
    /// Empty override, so calls to it through the base type do nothing here.
    /// </summary>
    public override void off_all_symbol(bool _isIOn)
    {
    }

    private IEnumerator special_symbol_win()
    {
        _slot_obj_manager.set_win_text(1);

        _go_free_spin_info.SetActive(false);
        _slot_manager.get_send_packet.cs_PlayTypeNotify(2);
        _slot_obj_manager.set_win_reel_bg(true);
        _reel_manager.SetShowAllMark(false);
        _reel_manager.set_show_all_mark_disable(true);
        SoundPlayer.Instance.StopBgm();
        yield return new WaitForSeconds(0.2f);
        _reel_manager.SetSpecialSymbolBackGround(true);
        yield return new WaitForSeconds(1f);
        SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinScatter.Audio, _slot_manager.sSoundMnager.sndSpecialWinScatter.fLoundness);      

        List<Symbol> scatter_symbol_l = new List<Symbol>();
        // Scans 5 reels by 3 rows. The break keeps at most one id-21 symbol per reel, so a reel
        // with id 21 in rows 0 and 2 only lights row 0.
        for (int i = 0; i < 5; i++)
        {
            for (int ii = 0; ii < 3; ii++)
            {
                if (_reel_manager.get_reel_line(i).get_show_symbol(ii).get_symbol_id == 21u)
                {
                    scatter_symbol_l.Add(_reel_manager.get_reel_line(i).get_show_symbol(ii));
                    break;
                }
            }
        }
        for (int i = 0; i < scatter_symbol_l.Count; i++)
        {
            scatter_symbol_l [i].set_win_eff(true);
        }

        // The base prize becomes the whole total and replaces the 0 set in ShowFreeSpinAnimation.
        _slot_manager.lGainFreeSpinTotalMoney = _base_prize;
        _slot_obj_manager.set_total_win(_slot_manager.lGainFreeSpinTotalMoney);

        yield return new WaitForSeconds(1.97f);
        for (int i = 0; i < scatter_symbol_l.Count; i++)
        {
            scatter_symbol_l [i].set_win_eff(false, true);
        }
        _reel_manager.SetSpecialSymbolBackGround(false);
        _reel_manager.SetWinAniGold(false, false, false, 2);
        scatter_symbol_l.Clear();
    }

    public IEnumerator event_show_bonus()
    {
        // is_first also records whether any cell with id 42 was found, which the sound and bonus
        // step at the end relies on.
        bool is_first = true;
        if(_bonus_wild_symbol_l.Count > 0)
        {
            _bonus_wild_symbol_l.Clear();
        }
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (_reel_manager.get_reel_line(i).get_result_symbol_id()[j] != 42u)
                {
                    continue;
                }

                if (is_first)
                {
                    //symbol animation off & show all mark off
                    _reel_manager.SetShowAllMark(false);
                    _reel_manager.set_show_all_mark_disable(true);
                    is_first = false;
                }

                _reel_manager.get_reel_line(i).get_show_symbol(j).set_show_disable_img(false);
                _bonus_symbol_arr[i].symbol_arr[j].gameObject.SetActive(true);
                
                // bws can be null. It is still added to the list, and its effect then starts with
                // a coin value of 0.
                BojphBonusWildSymbol bws =  _reel_manager.get_reel_line(i).get_show_symbol(j).GetComponent<BojphBonusWildSymbol>();
                _bonus_wild_symbol_l.Add(bws);
                if(null != bws)
                {
                    StartCoroutine(_bonus_symbol_arr[i].symbol_arr[j].start_effect(_v_start_pos_arr[i, j], _v_end_pos, null, bws.get_bonus_coin()));
                }
                else
                {
                    StartCoroutine(_bonus_symbol_arr[i].symbol_arr[j].start_effect(_v_start_pos_arr[i, j], _v_end_pos, null, 0));
                }

                if(null != bws)
                {
                    bws.set_show_prize_text(false);
                }
                bws = null;
            }
        }

        if (!is_first)
        {
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[4]);

            yield return new WaitForSeconds(1.2f);

            // The wild bonus is added after the effects have had 1.2 seconds to travel.
            _slot_manager.lGainFreeSpinTotalMoney += _all_wild_bonus;
            _slot_obj_manager.set_total_win(_slot_manager.lGainFreeSpinTotalMoney);

            yield return new WaitForSeconds(1.5f);
        }
    }

    public void show_bonus_symbol_prize_txt()
    {
        for(int i=0;i < _bonus_wild_symbol_l.Count;++i)
        {
            if(null == _bonus_wild_symbol_l[i])
            {
                continue;
            }
            _bonus_wild_symbol_l[i].set_show_prize_text(true);
        }
    }

    public void set_bonus_prize(ulong[] prize_arr_, ulong all_wild_bonus_)
    {
        _bonus_prize_q.Clear();
        for (int i = 0; i < prize_arr_.Length; ++i)
        {
            // Zero entries are dropped, so {0, 50, 0, 20} queues 50 and then 20.
            if (prize_arr_[i] != 0)
            {
                _bonus_prize_q.Enqueue(prize_arr_[i]);
            }
        }

        _all_wild_bonus = all_wild_bonus_;
    }

    //보너스 심볼의 얻은 당첨금이 와일드를 통과하였을때 다시 중첩되어 당첨되는 경우가 있어서 Dequeue로 바꿈
    public ulong get_bonus_coin()
    {
        // Each queued value is handed out once; once the queue is empty, 0 is returned.
        if (_bonus_prize_q.Count > 0)
        {
            return _bonus_prize_q.Dequeue();
        }
        else
            return 0;
    }

    public void set_base_prize(ulong base_prize_)
    {
        // Only stored here; special_symbol_win applies it to the total.
        _base_prize = base_prize_;
    }

}
