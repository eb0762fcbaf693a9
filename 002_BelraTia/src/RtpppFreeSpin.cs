/*
 * Runs this slot's free-spin feature: an intro that highlights symbols with id 21 and shows the
 * base prize, an OK button that starts the spins, lock symbols that build up from spin to spin,
 * and a closing result board. Lock symbols live in _lock_symbol_arr, indexed row * 5 + reel. They
 * are turned on when id 22 lands, and turned off by init_free_spin or by set_piggy_data against
 * _lock_bit. Several steps store the caller's callback in _ac_event and invoke it only when a
 * coroutine or a button click finishes, so the slot flow waits on the player. The result display
 * blocks in end_result until click_result_end_ok is called.
 */
using core.foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RtpppFreeSpin : SlotFreeSpin
{
    [SerializeField]
    private GameObject _ani_reel_start;
    [SerializeField]
    private Animator _ani_free_game_ui;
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
    private int _total_free_spin_cnt;
    private AudioSource asResultPlay;
    private bool _is_end_result;

    /// <summary>
    /// Overlay symbols indexed row * 5 + reel over the 5-reel, 3-row window, so row 2 of reel 3 is
    /// slot 13. An active entry marks a locked cell and replaces the reel symbol when wins are
    /// registered.
    /// </summary>
    [SerializeField]
    private RtpppSymbol[] _lock_symbol_arr;

    /// <summary>
    /// Set by set_base_prize and copied into the free-spin total during the intro, so the total
    /// starts from it instead of zero.
    /// </summary>
    private ulong _base_prize;

    /// <summary>
    /// Lets click_btn_ok run only once per intro; StartFreeSpinAni sets it again.
    /// </summary>
    private bool _is_click_ok_able = true;

    /// <summary>
    /// Set by set_lock_bit; set_piggy_data keeps only the lock symbols whose match_line mask
    /// overlaps it.
    /// </summary>
    private ulong _lock_bit;

    private RtpppPotSystem _pot_system;
    [SerializeField]
    private Animator _ani_gauge_move;

    [SerializeField]
    private GameObject _go_free_spin_info;

    private bool[] _is_lock_arr = new bool[15];

    void Awake()
    {
        MustRegister();

        _pot_system = UnityEngine.Object.FindObjectOfType<RtpppPotSystem>();
    }

    /// <summary>
    /// Builds one flag per visible row of the given reel, true where the result symbol id is 41.
    /// The array is created once and reused, so each call overwrites the flags from the previous
    /// reel and callers must read them before calling again.
    /// </summary>
    public override bool[] CheckStopSymbolAnimation(int _nReelIndex)
    {
        if (null == this.arrIsStopSymbolAnimation) this.arrIsStopSymbolAnimation = new bool[_reel_manager.bShowOneReelSymbolCnt];

        for (int a = 0; a < _reel_manager.bShowOneReelSymbolCnt; ++a)
        {
            // Check if a specific type of symbol in reel or not.
            if (_reel_manager.get_reel_line(_nReelIndex).get_result_symbol_id()[a] == 41u)
            {
                // If meet conditions - animation starts
                this.arrIsStopSymbolAnimation[a] = true;
            }
            else
            {
                this.arrIsStopSymbolAnimation[a] = false;
            }
        }
        return this.arrIsStopSymbolAnimation;
    }

	public override void ShowFreeSpinAnimation(Action _acEvent)
	{
		_ac_event = _acEvent;

        // Outside free-spin mode only the counter is refreshed and the callback runs at once; a
        // count of zero also flags the result screen.
        if (!_slot_manager._is_on_free_spin)
        {
            _imgf_free_spin_cnt.SetString(_slot_manager._free_spin_cnt.ToString());
            if(0 == _slot_manager._free_spin_cnt)
            {
                _slot_manager.isShowFreeSpinResult = true;
            }
            _ac_event();
        }
        else
        {
            // Entering free spins: the delay flag holds the slot flow and the total is reset.
            // _ac_event is invoked later, from event_click_btn_ok, after the player presses OK.
            _slot_manager.isFreeSpinAnimationDelay = true;
            _slot_obj_manager.set_top_animation_canvas_object(false);
            _slot_manager.lGainFreeSpinTotalMoney = 0;
            StartCoroutine(StartFreeSpinAni());
        }
	}

    private IEnumerator StartFreeSpinAni()
    {
        // Polls until the feature's special init is done, so the intro never overlaps it.
        while (_slot_feature.GetNeedInitSpecial)
        {
            yield return wfs0_02;
        }

        isNeedInitFreeSpin = true;

        _slot_obj_manager.set_top_animation_canvas_object(false);
        yield return new WaitForSeconds(_f_free_spin_delay);

        yield return special_symbol_win();

        // The OK button is armed only after the intro has played, so a press cannot cut it short.
        _is_click_ok_able = true;
        _ani_reel_start.gameObject.SetActive(true);
        _total_free_spin_cnt = _slot_manager._free_spin_cnt;

        _ani_free_game_bg.gameObject.SetActive(true);

        _go_result_bg.SetActive(true);

        CSingleton<SoundPlayer>.Instance.StopBgm();
        CSingleton<SoundPlayer>.Instance.PlayBgm(_slot_manager.sSoundMnager.SubSound[9].Audio, _slot_manager.sSoundMnager.SubSound[9].fLoundness);
    }

    public void click_btn_ok()
    {
        if (false == _is_click_ok_able)
        {
            return;
        }

        _is_click_ok_able = false;
        CSingleton<SoundPlayer>.Instance.StopBgm();
        _ani_reel_start.gameObject.SetActive(false);
        StartCoroutine("event_click_btn_ok");
    }

    /// <summary>
    /// Shows the remaining count, waits a second, then consumes one spin (10 becomes 9) before
    /// clearing the delay and free-spin flags and resuming the slot flow through _ac_event.
    /// </summary>
    private IEnumerator event_click_btn_ok()
    {
        _ani_free_game_ui.gameObject.SetActive(true);

        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[10]);

        _go_result_bg.SetActive(false);

        _ani_gauge_move.Play("GPBonusGaugesStart");

        _imgf_free_spin_cnt.SetString(_slot_manager._free_spin_cnt.ToString());
        yield return new WaitForSeconds(1f);
        _slot_manager._free_spin_cnt -= 1;
        _imgf_free_spin_cnt.SetString(_slot_manager._free_spin_cnt.ToString());
        _slot_manager.isFreeSpinAnimationDelay = false;
        _slot_manager._is_on_free_spin = false;
        _ac_event();
    }

    /// <summary>
    /// Rebuilds the pay-line data and a deduplicated win-symbol list from the reel manager's win
    /// lines. For each reel, check_data holds the winning row, or 0xff when that reel is not part
    /// of the line.
    /// </summary>
    public override void register_symbol_win()
	{
        _reel_manager._pay_line_data_l.Clear();
        _reel_manager._win_symbol_l.Clear();

        Symbol symbol = null;

        for (int line_index = 0; line_index < _reel_manager.get_win_line_param.Count; ++line_index)
        {
            byte[] check_data = _reel_manager.get_pay_line_data(_reel_manager.get_win_line_param[line_index].win_pay_line_index, _reel_manager.get_win_line_param[line_index].nWinPayLineCount);

            _reel_manager._pay_line_data_l.Add(check_data);

            for (int reel_index = 0; reel_index < _reel_manager.get_reel_count(); reel_index++)
            {
                if (check_data[reel_index] == 0xff)
                {
                    continue;
                }

                // If the lock overlay for this cell is active, it is highlighted instead of the
                // reel symbol beneath it.
                if(_lock_symbol_arr[check_data[reel_index] * 5 + reel_index].gameObject.activeSelf)
                {
                    symbol = _lock_symbol_arr[check_data[reel_index] * 5 + reel_index];
                }
                else
                {
                    symbol = _reel_manager.get_reel_line(reel_index).get_show_symbol(check_data[reel_index]);
                }

                // A symbol shared by several lines is listed once.
                if (!_reel_manager._win_symbol_l.Contains(symbol))
                {
                    _reel_manager._win_symbol_l.Add(symbol);
                }

                symbol = null;
            }
        }
    }

    /// <summary>
    /// Shows the zero board when nothing was won and that board exists. Otherwise it runs a
    /// 3-second gold count-up with sounds and then snaps the tween to its final value. Either way
    /// it ends by waiting in end_result for the player.
    /// </summary>
    public override IEnumerator start_result_animation()
    {
        _is_end_result = false;

        SetResultBg(true);

        CSingleton<SoundPlayer>.Instance.StopBgm();
        _ani_reel_start.gameObject.SetActive(false);

        _go_result_bg.SetActive(true);

        _slot_obj_manager.set_win_text(0);

        if (_slot_manager.lGainFreeSpinTotalMoney == 0 && null != _go_result_0_board)
        {
            _go_result_0_board.SetActive(true);
        }
        else
        {
            asResultPlay = CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndStart);
            AudioSource asPlayer;
            asPlayer = CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndResultCoinsCounting);
            _go_result_board.SetActive(true);
            _imgf_win_result_gold.set_text_tween_gold(_slot_manager.lGainFreeSpinTotalMoney);

            // Counts down by frame time, so the board shows for about three seconds at any frame
            // rate.
            fResultAnimationTime = 3.0f;
            while (fResultAnimationTime > 0.0f)
            {
                fResultAnimationTime -= Time.deltaTime;
                yield return null;
            }

            if (null != asPlayer)
            {
                asPlayer.Stop();
            }
            if (null != asResultPlay)
            {
                asResultPlay.Stop();
            }
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndResultCoinsCountEnd);
            _imgf_win_result_gold.set_duration_max();
        }

        yield return end_result();
    }

    /// <summary>
    /// Called from the result board; end_result polls this flag on _wfs_0_1f.
    /// </summary>
    public void click_result_end_ok()
    {
        _is_end_result = true;
    }

    /// <summary>
    /// Once released, hides every result element and plays the UI and gauge end animations. The
    /// free-game UI is deactivated only after 2 seconds so its end animation can finish.
    /// </summary>
    private IEnumerator end_result()
    {
        while (!_is_end_result)
        {
            yield return _wfs_0_1f;
        }

        SetResultBg(false);
        _go_result_board.SetActive(false);
        _go_result_bg.SetActive(false);
        _slot_obj_manager.set_top_animation_canvas_object(true);
        if (null != _go_result_0_board)
        {
            _go_result_0_board.SetActive(false);
        }
        _ani_free_game_bg.gameObject.SetActive(false);
        _ani_free_game_ui.Play("FreeGameUIEnd");
        _ani_gauge_move.Play("GPBonusGaugesEnd");
        yield return new WaitForSeconds(2f);
        _ani_free_game_ui.gameObject.SetActive(false);
    }

	public override void init_free_spin(Action _acEvent)
	{
        _ac_event = _acEvent;
        isAbleResultSkip = false;

        StartCoroutine("event_init_free_spin");
    }

    /// <summary>
    /// Waits one frame, then hides all lock symbols so none carry into the new free spins. It then
    /// shows the info panel and resumes the flow.
    /// </summary>
    private IEnumerator event_init_free_spin()
    {
        yield return null;
        isNeedInitFreeSpin = false;

        for(int index=0; index< _lock_symbol_arr.Length; index++)
        {
            _lock_symbol_arr[index].gameObject.SetActive(false);
        }

        _go_free_spin_info.SetActive(true);

        _ac_event();
    }

	public override void RemainSkip(Action _acEvent)
	{
		_acEvent ();
	}

	/// <summary>
	/// Locks are updated before wins are registered, so a newly landed id-22 symbol is already
	/// active and register_symbol_win picks its overlay.
	/// </summary>
	public override void EndRollPrev(Action _acEvent)
	{
        check_new_lock_symbol();
        register_symbol_win();
        _ac_event = _acEvent;
		_ac_event ();
	}

    /// <summary>
    /// Activates the lock overlay for each cell whose result symbol id is 22. Locks already on stay
    /// on, and this method never turns any off.
    /// </summary>
    private void check_new_lock_symbol()
    {
        for(int reel_index=0; reel_index<5; reel_index++)
        {
            for(int index=0; index<3; index++)
            {
                if (_reel_manager.get_reel_line(reel_index).get_result_symbol_id()[index] != 22u)
                {
                    continue;
                }

                if (_lock_symbol_arr[index * 5 + reel_index].gameObject.activeSelf)
                {
                    continue;
                }

                _lock_symbol_arr[index * 5 + reel_index].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// index_ uses the same row * 5 + reel layout as _lock_symbol_arr.
    /// </summary>
    public bool get_lock_symbol_active(int index_)
    {
        return _lock_symbol_arr[index_].gameObject.activeSelf;
    }

	public override void off_all_symbol(bool _isIOn)
	{
        for (int a = 0; a < _lock_symbol_arr.Length; ++a)
        {
            _lock_symbol_arr[a].set_show_disable_img(_isIOn);
        }
	}

    /// <summary>
    /// Dims the reels and highlights symbols with id 21. It seeds the running total from
    /// _base_prize and removes the effects after about 2 seconds.
    /// </summary>
    private IEnumerator special_symbol_win()
    {
        _slot_obj_manager.set_win_text(1);

        _go_free_spin_info.SetActive(false);

        _slot_manager.get_send_packet.cs_PlayTypeNotify(2);
        _slot_obj_manager.set_win_reel_bg(true);
        _reel_manager.SetShowAllMark(false);

        _reel_manager.set_show_all_mark_disable(true, false);

        CSingleton<SoundPlayer>.Instance.StopBgm();
        yield return new WaitForSeconds(0.2f);

        _reel_manager.SetSpecialSymbolBackGround(true);

        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialBgScatter);
        yield return new WaitForSeconds(1f);

        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinScatter.Audio,_slot_manager.sSoundMnager.sndSpecialWinScatter.fLoundness);

        List<Symbol> scatter_symbol_l = new List<Symbol>();
        // The break keeps at most one id-21 symbol per reel, so five reels give at most five
        // highlighted symbols.
        for (int reel_index = 0; reel_index<5;++reel_index)
        {
            for(int row_index=0; row_index<3;++row_index)
            {
                if(_reel_manager.get_reel_line(reel_index).get_show_symbol(row_index).get_symbol_id != 21u)
                {
                    continue;
                }

                scatter_symbol_l.Add(_reel_manager.get_reel_line(reel_index).get_show_symbol(row_index));
                break;
            }
        }

        for(int a = 0; a < scatter_symbol_l.Count; ++a)
        {
            scatter_symbol_l[a].set_win_eff(true, false);
        }

        _slot_manager.lGainFreeSpinTotalMoney = _base_prize;
        _slot_obj_manager.set_total_win(_slot_manager.lGainFreeSpinTotalMoney);

        yield return new WaitForSeconds(1.97f);

        for (int a = 0; a < scatter_symbol_l.Count; ++a)
        {
            scatter_symbol_l[a].set_win_eff(false, true);
        }

        _reel_manager.SetSpecialSymbolBackGround(false);
        _reel_manager.SetWinAniGold(false);

        scatter_symbol_l.Clear();
    }

    public void set_base_prize(ulong base_prize_)
    {
        _base_prize = base_prize_;
    }

    public void set_lock_bit(ulong bit_)
    {
        _lock_bit = bit_;
    }

    /// <summary>
    /// Puts the win effect on each active lock symbol in the first line_count_ reels, across all
    /// three rows; 3 covers reels 0 to 2.
    /// </summary>
    public void set_pot_symbol(uint line_count_)
    {
        for(int reel_index=0; reel_index < line_count_; reel_index++)
        {
            for(int row_index = 0; row_index<3; ++row_index)
            {
                if(false == _lock_symbol_arr[row_index * 5 + reel_index].gameObject.activeSelf)
                {
                    continue;
                }

                _lock_symbol_arr[row_index * 5 + reel_index].set_win_eff(true, true);
            }
        }
    }

    /// <summary>
    /// Hides each lock symbol whose mask in match_line._mask_ shares no bit with _lock_bit. It only
    /// hides symbols, so set_lock_bit must be called first.
    /// </summary>
    public void set_piggy_data()
    {
        for (int index = 0; index < _lock_symbol_arr.Length; index++)
        {
            if ((slot_machine.match_line._mask_[index] & _lock_bit) == 0)
            {                
                _lock_symbol_arr[index].gameObject.SetActive(false);
            }
        }
    }
}
