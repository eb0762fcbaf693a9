/*
 * Drives a coin gauge that fills as bonus symbols are collected, one coin per five symbols with
 * the coin index capped at 49, and animates collected symbols flying to the gauge. set_step loads
 * saved progress and forwards it to the piggy pot once event_register_machine has found that pot.
 * is_use_bonus_data compares the stored state with the piggy pot to decide whether symbols move
 * and whether a golden bonus follows. move_symbol then plays the flights and the new coins. When
 * the golden bonus is due, it hands over to the golden bonus manager, empties the gauge and
 * finally runs the caller's callback.
 */
using core.foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RtpppGaugeManager : MonoBehaviour
{
    private RtpppGoldenBonusManager _golden_bonus_manager;
    private GameSoundManager _snd_manager;

    [SerializeField]
    private Transform _trs_gauge;

    private Animator[] _ani_coins_arr;

    private slot_machine.machine.piggy_pot _piggy_pot;

    /// <summary>
    /// Per-cell bonus symbols that fly to one shared end point. register_pos must run before
    /// move_symbol, because it captures the start and end positions and the sound manager.
    /// </summary>
    [Serializable]
    private class move_symbol_data
    {
        [SerializeField]
        private RtpppBonusSymbol[] _bonus_symbol_arr;

        private Vector3[] _v_start_pos_arr;

        [SerializeField]
        private Transform _trs_end_pos;
        private Vector3 _v_end_pos;

        [SerializeField]
        private Animator _ani_get_symbol;

        private GameSoundManager _snd_manager;

        public void register_pos(GameSoundManager snd_manager_)
        {
            _v_start_pos_arr = new Vector3[_bonus_symbol_arr.Length];

            for(int index = 0; index<_bonus_symbol_arr.Length; index++)
            {
                // Captured once, so every flight of a symbol is given the same start point.
                _v_start_pos_arr[index] = _bonus_symbol_arr[index].transform.localPosition;
            }

            _v_end_pos = _trs_end_pos.localPosition;

            _snd_manager = snd_manager_;
        }

        public void move_symbol(int index_)
        {
            _bonus_symbol_arr[index_].gameObject.SetActive(true);
            CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[1]);

            // The coroutine runs on the symbol itself; its callback plays the arrival effect and
            // sound.
            _bonus_symbol_arr[index_].StartCoroutine(_bonus_symbol_arr[index_].start_effect(_v_start_pos_arr[index_], _v_end_pos, () => 
            {
                _ani_get_symbol.Play("GetSymbolEFF");
                CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[2]);
            }));
        }
    }
    [SerializeField]
    private move_symbol_data _move_symbol_data;

    private Action _ac_move_symbol;

    /// <summary>
    /// One flag per cell, indexed row * 5 + reel, filled by move_symbol.
    /// </summary>
    private bool[] _is_move_symbol_arr = new bool[15];

    private WaitForSeconds _wfs_0_1f = new WaitForSeconds(0.1f);

    /// <summary>
    /// -1 means no coin. _prev_coin_index is what the gauge already shows; _current_coin_index is
    /// what it should show.
    /// </summary>
    private int _prev_coin_index;
    private int _current_coin_index;

    private ulong _golden_normal_payout;

    /// <summary>
    /// Progress loaded by set_step and refreshed from the piggy pot in is_use_bonus_data.
    /// </summary>
    private byte _compleate_step;
    private ushort _step_symbol_count;
    private ulong _step_total_bet;
    private ulong _acc_payout;

    private void Awake()
    {
        // Each gauge child holds its coin Animator as its first child, and all coins start hidden.
        _ani_coins_arr = new Animator[_trs_gauge.childCount];
        for(int a =0; a<_trs_gauge.childCount; a++)
        {
            _ani_coins_arr[a] = _trs_gauge.GetChild(a).GetChild(0).GetComponent<Animator>();
        }
        for(int a=0; a<_ani_coins_arr.Length; a++)
        {
            _ani_coins_arr[a].gameObject.SetActive(false);
        }

        _prev_coin_index = -1;
        _current_coin_index = -1;

        _golden_bonus_manager = UnityEngine.Object.FindObjectOfType<RtpppGoldenBonusManager>();
        _snd_manager = UnityEngine.Object.FindObjectOfType<GameSoundManager>();

        StartCoroutine(event_register_machine());

        // Runs after the sound manager lookup above, so the symbol data receives it.
        _move_symbol_data.register_pos(_snd_manager);
    }

    /// <summary>
    /// Loads saved progress and draws the gauge without animation, since _prev_coin_index is synced
    /// to the new index. The step data reaches the piggy pot once that pot exists.
    /// </summary>
    public void set_step(byte compleate_step_, ushort step_symcol_count_, ulong step_total_bet_, ulong acc_payout_)
    {
        _compleate_step = compleate_step_;
        _step_symbol_count = step_symcol_count_;
        _step_total_bet = step_total_bet_;
        _acc_payout = acc_payout_;

        set_start_gauge();

        _prev_coin_index = _current_coin_index;

        StartCoroutine(event_set_step());
    }

    /// <summary>
    /// Polls every frame until the machine's indicator and its piggy pot exist; event_set_step and
    /// is_use_bonus_data both use _piggy_pot.
    /// </summary>
    private IEnumerator event_register_machine()
    {
        RtpppMachine private_machine = UnityEngine.Object.FindObjectOfType<RtpppMachine>();

        while(private_machine._Indicator == null)
        {
            yield return null;
        }

        while(private_machine._Indicator._machine == null)
        {
            yield return null;
        }

        _piggy_pot = private_machine._Indicator._machine;
    }

    private IEnumerator event_set_step()
    {
        while(_piggy_pot == null)
        {
            yield return null;
        }

        _piggy_pot.set_progress_step(_compleate_step, _step_symbol_count, _step_total_bet, _acc_payout);

        _golden_bonus_manager.register_init_game(_compleate_step);
    }

    private void set_start_gauge()
    {
        for (int index = 0; index < _ani_coins_arr.Length; index++)
        {
            _ani_coins_arr[index].gameObject.SetActive(false);
        }

        check_current_coin_index();

        for (int index = 0; index <= _current_coin_index; index++)
        {
            _ani_coins_arr[index].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 23 symbols give 23 / 5 - 1 = 3, so coins 0 to 3 show. Fewer than five symbols give -1,
    /// meaning no coin.
    /// </summary>
    private void check_current_coin_index()
    {
        _current_coin_index = -1;

        if (_step_symbol_count < 5)
        {
            return;
        }

        _current_coin_index = (_step_symbol_count / 5) - 1;

        if (49 < _current_coin_index)
        {
            _current_coin_index = 49;
        }
    }

    /// <summary>
    /// Each entry of symbol_index_l_ must be a cell index from 0 to 14. When
    /// is_next_piggy_pot_normal_ is false, the callback fires right after the flights. When it is
    /// true, the callback waits for the golden bonus sequence and the gauge reset.
    /// </summary>
    public void move_symbol(ref List<int> symbol_index_l_, bool is_next_piggy_pot_normal_ ,Action ac_end_event = null)
    {
        _ac_move_symbol = ac_end_event;

        Array.Clear(_is_move_symbol_arr, 0 ,_is_move_symbol_arr.Length);

        for(int index = 0; index < symbol_index_l_.Count; index++)
        {
            _is_move_symbol_arr[symbol_index_l_[index]] = true;
        }

        StartCoroutine(event_move_symbol(is_next_piggy_pot_normal_));
    }

    private IEnumerator event_move_symbol(bool is_next_piggy_pot_normal_)
    {
        // Cells are visited reel by reel and row by row within a reel, 0.1 s apart.
        for (int x = 0; x<5; ++x)
        {
            for(int y= 0; y<3; ++y)
            {
                if (false == _is_move_symbol_arr[y * 5 + x])
                {
                    continue;
                }

                _move_symbol_data.move_symbol(y * 5 + x);

                yield return _wfs_0_1f;
            }
        }

        if(false == is_next_piggy_pot_normal_)
        {
            _ac_move_symbol?.Invoke();
        }

        yield return new WaitForSeconds(1f);

        yield return play_new_coin_ani();

        if (is_next_piggy_pot_normal_)
        {
            _golden_bonus_manager.gain_piggy_normal_seq(_compleate_step, _golden_normal_payout, () => 
            {
                StartCoroutine(event_gauge_init());
            });
        }        
    }

    /// <summary>
    /// Hides the coins two per frame from the end of the array toward the start, then runs the
    /// callback saved by move_symbol.
    /// </summary>
    private IEnumerator event_gauge_init()
    {
        for (int index = _ani_coins_arr.Length - 2; 0 <= index; index -= 2)
        {
            _ani_coins_arr[index + 1].gameObject.SetActive(false);
            _ani_coins_arr[index].gameObject.SetActive(false);
            yield return null;
        }

        _ac_move_symbol?.Invoke();
    }

    /// <summary>
    /// Lights the coins between the shown and the target index: from 3 to 6 it plays coins 4, 5 and
    /// 6. If the target is lower, it plays up to coin 49 instead, so 47 to 2 plays 48 and 49.
    /// </summary>
    private IEnumerator play_new_coin_ani()
    {
        if (_prev_coin_index == _current_coin_index)
        {
            yield break;
        }

        int end_index = 0;

        if (_prev_coin_index < _current_coin_index)
        {
            end_index = _current_coin_index;
        }
        else
        {
            end_index = 49;
        }

        _prev_coin_index += 1;

        for (int index = _prev_coin_index; index <= end_index; index++)
        {
            _ani_coins_arr[index].gameObject.SetActive(true);
            _ani_coins_arr[index].Play("CoinsMove");
        }

        _prev_coin_index = _current_coin_index;

        yield return new WaitForSeconds(1f);

        yield break;
    }

    /// <summary>
    /// Syncs the step and symbol count from the piggy pot and recomputes the coin index. The ref
    /// flags are only ever set to true, so callers pass them in as false. A changed, nonzero
    /// completed step flags the golden bonus. _piggy_pot must already be found.
    /// </summary>
    public void is_use_bonus_data(ref bool is_move_symbol_, ref bool is_golden_piggy_normal_)
    {
        if (_compleate_step != _piggy_pot.get_compleate_step())
        {
            _compleate_step = _piggy_pot.get_compleate_step();
            if(0 != _compleate_step)
            {
                is_golden_piggy_normal_ = true;
            }
        }

        if (_step_symbol_count != _piggy_pot.get_progress_symbol_count())
        {
            _step_symbol_count = _piggy_pot.get_progress_symbol_count();
            is_move_symbol_ = true;            
        }

        check_current_coin_index();
    }

    public void set_golden_normal_pay_out(ulong golden_normal_payout_)
    {
        _golden_normal_payout = golden_normal_payout_;
    }
}
