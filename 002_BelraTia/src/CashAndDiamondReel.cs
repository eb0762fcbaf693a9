/*
 * Spins one vertical reel of pooled symbols built from a fixed 44-entry strip and stops it on a
 * result id. One symbol, the header, is moved directly by a wind-up tween, a constant-speed loop
 * or the final easing tween, and every other symbol is shifted by the same distance, with any
 * symbol that falls below the bottom wrapped back above the top. Call InitReelLine after Awake,
 * then spin, then set_result with a nonzero id; once the one-second timer has run out and the id
 * is set, the result is written into the strip, the header eases into place, and the callbacks and
 * sounds run in a fixed sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using core.system.objectpool;

public class CashAndDiamondReel : MonoBehaviour
{
    /// <summary>
    /// Symbols wrap once they fall below -fReelSymbolYDis * nSymbolBottmCnt, which is -450 with
    /// these defaults.
    /// </summary>
    [SerializeField]
    protected int nSymbolBottmCnt = 3;
    [SerializeField]
    protected float fReelSymbolYDis = 150f;

    protected Transform trsMy;




    protected List<uint> _stream_data_l = null;


    public Transform[] get_reel_symbol()
    {
        return _trs_symbol_arr;
    }


    /// <summary>
    /// spin resets both values to one second through set_reel_turn_parm, so this changes the
    /// countdown only when called after spin.
    /// </summary>
    public void set_spin_time(float time_)
    {
        fSpinTime = time_;
        _current_spin_timer = time_;
    }


    protected Transform[] _trs_symbol_arr = null;
    protected int _reel_index = 0;




    protected int nResultType = -1;

    protected float fSpinDelayTime = 0f;

    protected float fSpinTime = 0f;
    protected float fSpinSpeed = 0f;
    protected float fSpdIncrease = -25f;
    protected float fSpinSpeedIndex = 0f;

    protected float fBaseSpeed = 3500f;
    protected float fSpinCurrentSpeed = 0f;
    protected float _current_spin_timer = 0f;

    protected float fCurrentThrillTime = 0f;


    protected bool _is_roll_end = false;




    protected int nMoveHeaderIndex = -1;
    protected int _reel_symbol_cnt = 0;
    protected float _reel_stop_time = 0f;

    /// <summary>
    /// Pairs of a symbol id and 12, so every odd slot holds 12; slot i keeps stream entry i, which
    /// the parity shift in insert_current_symbol depends on.
    /// </summary>
    uint[] _reel_data_arr =
        {
                8, 12,
                5, 12,
                3, 12,
                10, 12,
                2, 12,
                6, 12,
                7, 12,
                1, 12,
                9, 12,
                4, 12,
                11, 12,
                3, 12,
                5, 12,
                6, 12,
                4, 12,
                1, 12,
                2, 12,
                7, 12,
                1, 12,
                4, 12,
                10, 12,
                9, 12,
                };


    #region MONODECVIRLOGIC

    void Awake()
    {
        trsMy = transform;
        _stream_data_l = new List<uint>();
        insert_reel_data();
        _reel_symbol_cnt = _stream_data_l.Count;

        _trs_symbol_arr = new Transform[_reel_symbol_cnt];
    }


    void insert_reel_data()
    {
        for (int ii = 0; ii < _reel_data_arr.Length; ++ii)
        {
            _stream_data_l.Add(_reel_data_arr[ii]);
        }
    }



    public void InitReelLine()
    {
        // Empty slots stack top down: slot 0 at 150 * 43 - 450 = 6000 and slot 43 at -450, so each
        // slot sits one spacing above the next index.
        for (int ii = 0; ii < _reel_symbol_cnt; ++ii)
        {
            insert_symbol(ii, _stream_data_l[ii]);
        }

        for (int ii = 0; ii < _trs_symbol_arr.Length; ++ii)
        {
            _trs_symbol_arr[ii].SetSiblingIndex(ii);
        }

        nMoveHeaderIndex = 0;
    }


    public void insert_symbol(int index_, uint id_, bool is_register_current_symbol_ = false)
    {
        Vector3 insert_posi = Vector3.zero;

        int org_sibling_index = -1;

        // An occupied slot is replaced in place: the new object takes the old position and sibling
        // index, and the old one goes back to its pool.
        if (null != _trs_symbol_arr[index_])
        {
            insert_posi = _trs_symbol_arr[index_].transform.localPosition;
            org_sibling_index = _trs_symbol_arr[index_].transform.GetSiblingIndex();

            _trs_symbol_arr[index_].GetComponent<PooledObject>().Return();
            _trs_symbol_arr[index_] = null;
        }
        else
        {
            insert_posi = Vector3.up * (fReelSymbolYDis * (_trs_symbol_arr.Length - 1 - index_) - fReelSymbolYDis * nSymbolBottmCnt);
        }


        _trs_symbol_arr[index_] = core.foundation.CSingleton<BelraTia.GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", id_)).transform;


        _trs_symbol_arr[index_].SetParent(trsMy);
        _trs_symbol_arr[index_].localScale = Vector3.one;
        _trs_symbol_arr[index_].localPosition = insert_posi;

        if (-1 != org_sibling_index)
        {
            _trs_symbol_arr[index_].SetSiblingIndex(org_sibling_index);
        }

        if (true == is_register_current_symbol_)
        {
            // Only the result slot is registered; the landing coroutine reads the first registered
            // index as the win symbol.
            _current_symbol_index_l.Add(index_);
        }

        _trs_symbol_arr[index_].gameObject.SetActive(true);
    }
    #endregion


    private void set_reel_turn_parm()
    {
        fSpinDelayTime = 0f;
        fSpinTime = 1f;
        fSpinSpeed = 0.6f;
        // 0.6 of the 3500 base gives 2100 units per second.
        fSpinCurrentSpeed = fBaseSpeed * fSpinSpeed;
        fCurrentThrillTime = 0f;
        _current_spin_timer = fSpinTime;
    }


    private ReelControlManager.SpinControlParm _spin_control_param;

    AudioSource _as_spin_snd = null;

    System.Action<CashAndDiamondSymbol> _ac_end_event = null;

    System.Action _ac_on_win_eff = null;
    System.Action<bool> _ac_set_stop_eff = null;

    public void spin(System.Action<CashAndDiamondSymbol> ac_end_event_, System.Action ac_on_win_eff_, System.Action<bool> ac_set_stop_eff_)
    {
        _ac_end_event = ac_end_event_;
        _ac_on_win_eff = ac_on_win_eff_;
        _ac_set_stop_eff = ac_set_stop_eff_;

        for (int ii = 0; ii < _trs_symbol_arr.Length; ++ii)
        {
            _trs_symbol_arr[ii].GetComponent<CashAndDiamondSymbol>().set_disable_img(false);
        }

        set_reel_turn_parm();

        _current_symbol_index_l.Clear();

        // Zero means no result yet, so the reel keeps turning until set_result stores a nonzero
        // id.
        _result_symbol_id_arr[0] = 0;

        _as_spin_snd = core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(CashAndDiamondSound.Instance.get_snd_param()[1], true);

        StartCoroutine("SpinInterval");
    }


    IEnumerator SpinInterval()
    {
        set_check_header_dis(true);


        // Lifts the header 150 * 0.1 * 0.3 = 4.5 units in 0.2 s while the follower lifts the rest;
        // the 0.5 s wait lets the tween finish before the spin loop takes over.
        LeanTween.moveLocal(_trs_symbol_arr[nMoveHeaderIndex].gameObject, _trs_symbol_arr[nMoveHeaderIndex].localPosition + Vector3.up * (fReelSymbolYDis * 0.1f * 0.3f), 0.2f).setEase(LeanTweenType.linear);

        yield return new WaitForSeconds(0.5f);

        start_move_header_spin();


        set_check_current_spin_timer();
    }


    readonly string _str_check_header_move_dis = "event_check_header_move_dis";
    readonly string _str_move_header_spin = "event_move_header_spin";


    void start_move_header_spin()
    {
        // The follower and the spin loop never run together; both move the non-header symbols, so
        // running both would move them twice per frame. They are started by name because
        // StopCoroutine with a string stops only coroutines started that way.
        StopCoroutine(_str_check_header_move_dis);
        StopCoroutine(_str_move_header_spin);
        StartCoroutine(_str_move_header_spin);
    }


    void set_check_header_dis(bool is_on_)
    {
        if (true == is_on_)
        {
            StopCoroutine(_str_move_header_spin);
            StopCoroutine(_str_check_header_move_dis);
            StartCoroutine(_str_check_header_move_dis);
        }
        else
        {
            StopCoroutine(_str_check_header_move_dis);
        }
    }

    IEnumerator event_check_header_move_dis()
    {
        // Each frame moves the other symbols by the header's drop since the last frame; a rising
        // header gives a negative distance and lifts them.
        float before_header_y = _trs_symbol_arr[nMoveHeaderIndex].localPosition.y;

        while (true)
        {
            float headerMoveDis = before_header_y - _trs_symbol_arr[nMoveHeaderIndex].localPosition.y;
            move_reel_obj(headerMoveDis);
            before_header_y = _trs_symbol_arr[nMoveHeaderIndex].localPosition.y;

            yield return null;
        }
    }


    IEnumerator event_move_header_spin()
    {
        while (true)
        {
            // At 2100 units per second and 60 frames per second this is 35 units per frame,
            // applied to the header here and to the rest in move_reel_obj.
            float moveDis = fSpinCurrentSpeed * Time.deltaTime;
            _trs_symbol_arr[nMoveHeaderIndex].localPosition -= Vector3.up * moveDis;

            move_reel_obj(moveDis);

            yield return null;
        }
    }


    readonly string _str_check_current_spin_time = "event_check_current_spin_time";

    void set_check_current_spin_timer()
    {
        StopCoroutine(_str_check_current_spin_time);
        StartCoroutine(_str_check_current_spin_time);
    }




    void move_reel_obj(float moveDis)
    {
        for (int ii = 0; ii < _trs_symbol_arr.Length; ++ii)
        {
            if (ii != nMoveHeaderIndex)
            {
                _trs_symbol_arr[ii].localPosition -= Vector3.up * moveDis;
            }
        }

        check_symbol_bottom();
    }


    void check_symbol_bottom()
    {
        int bottom_index = find_bottom_index();

        for (int ii = 0; ii < _trs_symbol_arr.Length; ++ii)
        {
            // Walks upward from the lowest slot by lowering the index with wraparound and stops at
            // the first symbol above the threshold, so several symbols can wrap in one frame.
            if (_trs_symbol_arr[bottom_index].localPosition.y < -fReelSymbolYDis * nSymbolBottmCnt)
            {
                int up_index = bottom_index + 1;
                if (up_index >= _trs_symbol_arr.Length)
                {
                    up_index = 0;
                }

                // The symbol goes one spacing above slot index + 1, the current top: slot 43 below
                // -450 moves to slot 0's y plus 150.
                _trs_symbol_arr[bottom_index].localPosition = Vector3.up * (_trs_symbol_arr[up_index].localPosition.y + fReelSymbolYDis);
                _trs_symbol_arr[bottom_index].SetSiblingIndex(0);

                // A result or fake symbol is swapped back to the strip's own symbol once it wraps,
                // matched by pooled name, e.g. "Symbol08(Clone)" for id 8.
                if (0 != _trs_symbol_arr[bottom_index].gameObject.name.CompareTo(string.Format("Symbol{0:00}(Clone)", _stream_data_l[bottom_index])))
                {
                    insert_symbol(bottom_index, _stream_data_l[bottom_index]);
                }
            }
            else
            {
                break;
            }

            bottom_index--;

            if (0 > bottom_index)
            {
                bottom_index = _trs_symbol_arr.Length - 1;
            }
        }
    }


    protected int find_bottom_index()
    {
        int min_index = 0;

        for (int ii = 1; ii < _trs_symbol_arr.Length; ++ii)
        {
            if (_trs_symbol_arr[min_index].localPosition.y > _trs_symbol_arr[ii].localPosition.y)
            {
                min_index = ii;
            }
        }
        return min_index;
    }


    IEnumerator event_check_current_spin_time()
    {
        while (true)
        {
            _current_spin_timer -= Time.deltaTime;

            // Landing starts only when the timer has run out and a result is set.
            if (0f >= _current_spin_timer && 0 != _result_symbol_id_arr[0])
            {
                StartCoroutine(header_move_check_roll_time());
                yield break;
            }

            yield return null;
        }
    }


    int[] _sync_fake_symbol_id_arr = new int[3];



    /// <summary>
    /// Puts the result in the slot that will land at y 0. For ids other than 12, it also puts fake
    /// ids two slots above and below it. With 44 slots and insert_pos_ 23, header_offset = 44 - 26 =
    /// 18.
    /// </summary>
    private void insert_current_symbol(uint[] symbol_arr_, int insert_pos_)
    {
        System.Array.Clear(_sync_fake_symbol_id_arr, 0, _sync_fake_symbol_id_arr.Length);

        int header_offset = _trs_symbol_arr.Length - (3 + insert_pos_);

        nMoveHeaderIndex = make_arr_index(_trs_symbol_arr.Length, find_bottom_index() + header_offset);

        // With the one-entry result array 1 / 2 is 0, so the landing slot is the one after the
        // header, one spacing below it.
        int current_symbol_index = make_arr_index(_trs_symbol_arr.Length, nMoveHeaderIndex - symbol_arr_.Length / 2 + 1);

        int prev_landing_id = _trs_symbol_arr[current_symbol_index].GetComponent<CashAndDiamondSymbol>().get_symbol_id();

        // Storing the result here keeps either fake from matching it.
        _sync_fake_symbol_id_arr[2] = (int)symbol_arr_[0];
        


        // Shifts header and landing slot by one when needed so a 12 result replaces a 12 slot and
        // any other result a non-12 slot, keeping the alternation around the landing spot.
        if (12 == prev_landing_id)
        {
            if (12 != symbol_arr_[0])
            {
                nMoveHeaderIndex = make_arr_index(_trs_symbol_arr.Length, nMoveHeaderIndex + 1);
                current_symbol_index++;
            }
        }
        else
        {
            if (12 == symbol_arr_[0])
            {
                nMoveHeaderIndex = make_arr_index(_trs_symbol_arr.Length, nMoveHeaderIndex + 1);
                current_symbol_index++;
            }
        }



        // The increment above is unwrapped, so 43 + 1 returns to 0 here.
        if (current_symbol_index >= _trs_symbol_arr.Length)
        {
            current_symbol_index = 0;
        }


        if (symbol_arr_[0] == 12)
        {
            insert_symbol(current_symbol_index, symbol_arr_[0], true);
        }
        else
        {
            insert_symbol(current_symbol_index, symbol_arr_[0], true);

            for (int ii = 0; ii < 2; ++ii)
            {
                while (true)
                {
                    // The int Range excludes its top, giving ids 1 to 11; it retries until the id
                    // differs from the result and the other fake.
                    int rand_id = UnityEngine.Random.Range(1, 12);

                    if (true == is_able_fake_id(rand_id, ii))
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }



            // After two steps l_index is two slots after the landing slot and r_index two before:
            // landing slot 43 gives 1 and 41.
            int l_index = current_symbol_index;
            int r_index = current_symbol_index;

            for (int ii = 0; ii < 2; ++ii)
            {
                l_index++;
                r_index--;
                if (l_index >= _trs_symbol_arr.Length)
                {
                    l_index = 0;
                }

                if (0 > r_index)
                {
                    r_index = _trs_symbol_arr.Length - 1;
                }
            }

            insert_symbol(l_index, (uint)_sync_fake_symbol_id_arr[0]);
            insert_symbol(r_index, (uint)_sync_fake_symbol_id_arr[1]);
        }
    }


    bool is_able_fake_id(int symbol_id_, int index_)
    {
        // Cleared entries are 0 and never match, since candidates start at 1.
        bool is_able_to_id = true;
        for (int ii = 0; ii < _sync_fake_symbol_id_arr.Length; ++ii)
        {
            if (_sync_fake_symbol_id_arr[ii] != symbol_id_)
            {
                continue;
            }

            is_able_to_id = false;
        }

        if (true == is_able_to_id)
        {
            _sync_fake_symbol_id_arr[index_] = symbol_id_;
        }

        return is_able_to_id;
    }






    protected int make_arr_index(int p_amount_, int p_index_)
    {
        // Wraps by repeated subtraction or addition: (44, 62) gives 18 and (44, -1) gives 43; the
        // shared counter stops after 51 steps.
        if (0 >= p_amount_)
        {
            return 0;
        }
        int l_retIndex = p_index_;
        int l_nLoopIndx = 0;
        while (l_retIndex >= p_amount_)
        {
            l_nLoopIndx++;
            l_retIndex -= p_amount_;
            if (50 < l_nLoopIndx)
            {
                break;
            }
        }

        while (0 > l_retIndex)
        {
            l_nLoopIndx++;
            l_retIndex += p_amount_;
            if (50 < l_nLoopIndx)
            {
                break;
            }
        }
        return l_retIndex;
    }


    uint[] _result_symbol_id_arr = new uint[1];
    List<int> _current_symbol_index_l = new List<int>();

    ulong _in_progress_cash = 0;

    /// <summary>
    /// The cash value decides the win animation for ids 1 to 5.
    /// </summary>
    public void set_result(byte id_, ulong in_progress_cash_)
    {
        _result_symbol_id_arr[0] = id_;
        _in_progress_cash = in_progress_cash_;
    }


    [SerializeField]
    AnimationCurve _ani_curve = null;

    IEnumerator header_move_check_roll_time()
    {
        float fReelStopDwonTime = 0f;

        fCurrentThrillTime = 0;


        // Follower mode stops the spin loop, so the strip now moves only with the header tween.
        insert_current_symbol(_result_symbol_id_arr, 23);
        set_check_header_dis(true);

        fReelStopDwonTime = 4.5f;

        // Easing the header to y 150 puts the landing slot at y 0.
        LeanTween.moveLocal(_trs_symbol_arr[nMoveHeaderIndex].gameObject, Vector3.up * fReelSymbolYDis, fReelStopDwonTime).setEase(_ani_curve);

        // The waits total 4.4 s, so the stop effect starts just before the 4.5 s tween ends and is
        // switched off after it.
        yield return new WaitForSeconds(2.5f);
        yield return new WaitForSeconds(1.9f);

        // Called without a null check, so spin needs non-null values for these two; only the end
        // callback is checked.
        _ac_set_stop_eff(true);
        core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(CashAndDiamondSound.Instance.get_snd_param()[2]);

        yield return new WaitForSeconds(0.5f);
        _ac_set_stop_eff(false);

        _ac_on_win_eff();


        if (null != _as_spin_snd)
        {
            _as_spin_snd.Stop();
        }



        #region Check win symbol

        for (int ii = 0; ii < _trs_symbol_arr.Length; ++ii)
        {
            _trs_symbol_arr[ii].GetComponent<CashAndDiamondSymbol>().set_disable_img(true);
        }


        CashAndDiamondSymbol win_symbol = _trs_symbol_arr[_current_symbol_index_l[0]].GetComponent<CashAndDiamondSymbol>();

        bool is_win_ani = false;

        // Id 12 plays sound 5 and stays dimmed; 6 to 10 and 11 always animate with their own
        // sounds; 1 to 5 animate only with cash in progress; ids 1 to 5 without cash and ids above
        // 12 are shown undimmed.
        if (12 != _result_symbol_id_arr[0])
        {
            if (5 >= _result_symbol_id_arr[0])
            {
                if (0 < _in_progress_cash)
                {
                    is_win_ani = true;
                    core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(CashAndDiamondSound.Instance.get_snd_param()[4]);
                }
            }
            else if (10 >= _result_symbol_id_arr[0])
            {
                is_win_ani = true;
                core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(CashAndDiamondSound.Instance.get_snd_param()[3]);
            }
            else if (11 == _result_symbol_id_arr[0])
            {
                is_win_ani = true;
                core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(CashAndDiamondSound.Instance.get_snd_param()[6]);
            }

            if (true == is_win_ani)
            {
                StartCoroutine(event_win_ani(win_symbol));
                // The follower stops 0.2 s into the 2 s win effect.
                yield return new WaitForSeconds(0.2f);
                set_check_header_dis(false);
            }
            else
            {
                win_symbol.set_disable_img(false);
            }
        }
        else
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(CashAndDiamondSound.Instance.get_snd_param()[5]);
        }
        #endregion

        if (null != _ac_end_event)
        {
            _ac_end_event(win_symbol);
        }
    }


    IEnumerator event_win_ani(CashAndDiamondSymbol win_symbol_)
    {
        win_symbol_.set_win_eff(true);
        yield return new WaitForSeconds(2f);
        win_symbol_.set_win_eff(false);
    }
}
