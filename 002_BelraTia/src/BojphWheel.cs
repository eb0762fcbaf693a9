/*
 * Drives a vertical wheel of pooled prize symbols: slots sit one spacing apart and scroll downward
 * each frame, and any slot that falls past the bottom threshold is moved above the current top and
 * refilled from the stream list. A spin runs SpinLine, then SpinInterval (start delay and a small
 * lift tween), then MoveHeaderSpin, which moves one header slot and drags the rest along.
 * Meanwhile CheckCurrentSpinTimer waits for the slot manager's result flag and then counts the
 * spin time down. HeaderMoveCheckRollTime then writes the result id given to set_result_index next
 * to a new header and tweens the header to its rest position. It plays the end and win animations
 * and sounds and invokes the stored end callback. Chasing routines change the scroll speed and
 * toggle reel effects and sounds by spin type, all sharing arrSymbol, nMoveHeaderIndex and
 * fSpinCurrentSpeed.
 */
using core.foundation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BojphWheel : MonoBehaviour
{
    protected ReelControlManager sReelControl;
    protected SlotManager sSlotManager;
    protected ReelManager sReelManager;
    protected SlotObjManager sSlotObjManager;
    protected SlotFeature sSlotFeature;
    protected SlotReSpin sSlotReSpin;
    protected SlotFreeSpin sSlotFreeSpin;
    protected ReelEffect sReelEffect;
    protected Transform trsMy;

    /// <summary>
    /// Symbol ids per slot; a slot that wraps past the bottom is refilled with the id at its own
    /// index here, so the list needs at least nReelSymbolCnt entries.
    /// </summary>
    protected List<uint> liNStreamData;

    /// <summary>
    /// Slot i starts at y = fReelSymbolYDis*(Length-1-i) - fReelSymbolYDis*nSymbolBottmCnt, so
    /// higher indices sit lower and the ring wraps from the last index back to 0.
    /// </summary>
    protected Symbol[] arrSymbol;

    protected int nReelIndex;
    protected int nResultType = -1;
    /// <summary>
    /// Slot whose transform is moved directly (by MoveHeaderSpin or a tween); every other slot
    /// copies its movement.
    /// </summary>
    protected int nMoveHeaderIndex = -1;

    /// <summary>
    /// Wrap threshold in spacings below zero: with 3 and spacing 150, a slot is recycled once its y
    /// drops under -450.
    /// </summary>
    [SerializeField]
    protected int nSymbolBottmCnt = 3;
    [SerializeField]
    protected float fReelSymbolYDis = 150f;

    protected float fSpdIncrease = -25f;
    /// <summary>
    /// Scroll speed in local units per second is fBaseSpeed * speedIndex * 0.2, so a speed index of
    /// 5 gives 3500.
    /// </summary>
    protected float fBaseSpeed = 3500f;
    protected float fSpinDelayTime;
    protected float fSpinTime;
    protected float fSpinSpeed;
    protected float fSpinSpeedIndex;
    protected float fSpinCurrentSpeed;
    protected float fCurrentSpinTimer;
    protected float fCurrentThrillTime;

    protected bool isRollEnd;

    protected AudioSource asChasingSnd;

    protected float fReelStopDowTime;

    [SerializeField]
    protected int nReelSymbolCnt = 15;

    [HideInInspector]
    public bool isReelSymbolDark;
    
    /// <summary>
    /// Slots holding result symbols, registered by InsertSymbol; cleared at each SpinLine and read
    /// by GetShowSymbol and the win effect.
    /// </summary>
    protected List<int> liNCurrentSymbolIndex = new List<int>();

    protected ReelControlManager.SpinControlParm SpinControlParam;
    [HideInInspector]
    public int nScatterOn = -1;
    [HideInInspector]
    public int nBonusOn = -1;
    [HideInInspector]
    public int nJackpotOn = -1;
    [HideInInspector]
    public int nNormalOn = 1;

    protected bool isDelayReelUse;

    protected WaitForSeconds wfs0_02 = new WaitForSeconds(0.02f);
    protected WaitForSeconds wfs_0_025 = new WaitForSeconds(0.025f);

    private AudioSource _as_wheel_turn;

    private BojphBonus _private_bonus;

    private int _n_stop_index;

    private void Awake()
    {
        MustRegisterReel();
    }

    /// <summary>
    /// Forwards the spin-turn tick to the symbol in every slot.
    /// </summary>
    protected virtual void SpinTurnInterval()
    {
        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i].SpinTurnInterval();
        }
    }

    /// <summary>
    /// Caches the scene managers and sizes arrSymbol from nReelSymbolCnt; it runs from Awake, so
    /// the serialized count is already applied and every other method relies on these references.
    /// </summary>
    protected void MustRegisterReel()
    {
        trsMy = transform;
        sReelControl = FindObjectOfType<ReelControlManager>();
        sSlotManager = FindObjectOfType<SlotManager>();
        sReelManager = FindObjectOfType<ReelManager>();
        sSlotObjManager = FindObjectOfType<SlotObjManager>();
        sSlotFeature = FindObjectOfType<SlotFeature>();
        sSlotReSpin = FindObjectOfType<SlotReSpin>();
        sSlotFreeSpin = FindObjectOfType<SlotFreeSpin>();
        sReelEffect = FindObjectOfType<ReelEffect>();

        liNStreamData = new List<uint>();
        arrSymbol = new Symbol[nReelSymbolCnt];
    }

    /// <summary>
    /// Copies the stream ids, waits until the slot manager reports the object pool ready
    /// (InsertSymbol's pool lookups need it), fills every slot from the first nReelSymbolCnt ids,
    /// then sets draw order by index and makes slot 0 the header.
    /// </summary>
    public IEnumerator InitReelLine(uint[] stream_data_arr_)
    {
        for (int i = 0; i < stream_data_arr_.Length; i++)
        {
            liNStreamData.Add(stream_data_arr_[i]);
        }

        while (!sSlotManager.isObjectPoolOn)
        {
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < nReelSymbolCnt; i++)
        {
            InsertSymbol(i, liNStreamData[i]);
        }

        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i].SetDepthIndex(i);
        }

        nMoveHeaderIndex = 0;
    }

    /// <summary>
    /// Replaces or creates the symbol in one slot. An occupied slot keeps its old position and
    /// sibling index and returns the old symbol to its pool. An empty slot gets its layout
    /// position: slot 14 of 15 with spacing 150 and bottom count 3 lands at y -450.
    /// _isRegisterCurrentSymbol adds the slot to the result list.
    /// </summary>
    public virtual void InsertSymbol(int _nIndex, uint _nID, bool _isImgColorDark = false, bool _isRegisterCurrentSymbol= false)
    {
        Vector3 vPos = Vector3.zero;

        if (null == _private_bonus)
        {
            _private_bonus = FindObjectOfType<BojphBonus>();
        }

        int nHeaderIndex = -1;
        bool isDontUpdateInit = true;


        if (null != arrSymbol[_nIndex])
        {
            vPos = arrSymbol[_nIndex].trsMy.localPosition;

            nHeaderIndex = arrSymbol[_nIndex].trsMy.GetSiblingIndex();

            arrSymbol[_nIndex].ReturnSymbolPool();

            arrSymbol[_nIndex] = null;
        }
        else
        {
            vPos = Vector3.up * ((fReelSymbolYDis * (arrSymbol.Length - 1 - _nIndex)) - (fReelSymbolYDis * nSymbolBottmCnt));
            isDontUpdateInit = false;
        }

        // The pool is looked up by the id formatted as "{id} Pool", and ReelManager wraps the
        // pooled object as a Symbol with that id.
        arrSymbol[_nIndex] = sReelManager.GetSymbol(CSingleton<BelraTia.GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", _nID)), _nID);
        
        arrSymbol[_nIndex].InsertReel(vPos, trsMy);

        arrSymbol[_nIndex].nSymbolIndexToReelLine = _nIndex;

        // Restores the replaced symbol's draw order so the ring keeps its layering.
        if (nHeaderIndex != -1)
        {
            arrSymbol[_nIndex].SetDepthIndex(nHeaderIndex);
        }

        if (_isRegisterCurrentSymbol)
        {
            liNCurrentSymbolIndex.Add(_nIndex);
        }

        // Prize multipliers are indexed by id minus 61, so id 61 reads element 0; the label shows
        // that multiplier against the bonus's current total bet.
        arrSymbol[_nIndex].GetComponent<BojphPuzzleSymbol>().show_prize_to_wheel(_private_bonus._bonus_puzzle_multiple_data_arr[_nID - 61u], _private_bonus.get_total_bet());
        arrSymbol[_nIndex].GetComponent<BojphPuzzleSymbol>().set_show_prize(true);

        // Only slots that were empty (first fill) reach this and are hidden; replacements stay
        // visible.
        if (!isDontUpdateInit)
        {
            arrSymbol[_nIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Must run before SpinLine. It stores the spin parameters and converts the speed index with
    /// the same 0.2*fBaseSpeed rule as ChangeCurrentReelSpeed. It also loads the spin countdown and
    /// thrill time and clears the special-sound latch.
    /// </summary>
    public void SetReelTurnParm(float _fSpinDelay, float _fSpinTime, ReelControlManager.SpinControlParm _Param, float _fThrillTime = 0f)
    {
        SpinControlParam = _Param;

        fSpinDelayTime = _fSpinDelay;
        fSpinTime = _fSpinTime;
        fSpinSpeed = SpinControlParam.fSpinSpeed * 0.2f;
        fSpinCurrentSpeed = fBaseSpeed * fSpinSpeed;
        fCurrentThrillTime = _fThrillTime;

        fCurrentSpinTimer = fSpinTime;

        isDelayReelUse = SpinControlParam.isDelayReelUse;
        fSpinSpeedIndex = SpinControlParam.fSpinSpeed;

        isSpecialSndOn = false;
    }

    /// <summary>
    /// Starts one spin: resets the roll-end flag and result slots, keeps the animator for the stop
    /// sequence, starts the turn sound (stopped in HeaderMoveCheckRollTime) and launches
    /// SpinInterval.
    /// </summary>
    public void SpinLine(Animator ani_wheel_, bool _isSymbolDark = false)
    {
        isRollEnd = false;

        _ani_wheel = ani_wheel_;

        liNCurrentSymbolIndex.Clear();

        if (null == _snd_manager)
        {
            _snd_manager = FindObjectOfType<GameSoundManager>();
        }

        _as_wheel_turn = CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[8]);

        StartCoroutine(SpinInterval());
    }

    private void SetShowSymbol()
    {

    }

    /// <summary>
    /// Waits the start delay, then lifts the header by fReelSymbolYDis*0.1*fStartUpHeight (15 per
    /// unit of height at spacing 150) while CheckHeaderMoveDis drags the others. After the lift
    /// plus the down delay it switches to continuous scrolling and starts the countdown.
    /// </summary>
    IEnumerator SpinInterval()
    {
        yield return new WaitForSeconds(fSpinDelayTime);

        SetCheckHeaderDis(true);

        LeanTween.moveLocal(arrSymbol[nMoveHeaderIndex].gameObject, arrSymbol[nMoveHeaderIndex].trsMy.localPosition + (Vector3.up * fReelSymbolYDis * 0.1f * sReelControl.Normal.fStartUpHeight), SpinControlParam.fStartUpTime).setEase(LeanTweenType.linear);

        yield return new WaitForSeconds(SpinControlParam.fStartUpTime + SpinControlParam.fStartDownDelayTime);

        StartMoveHeaderSpin();
        SetCheckCurrentSpinTimer();
    }

    /// <summary>
    /// After 0.05 s applies spin looks. With stacking and no selected ids every symbol is stacked;
    /// otherwise only symbols whose id matches one of the first nSelectedStackedCnt entries are.
    /// Blur goes on every slot when isTypeBolw is set.
    /// </summary>
    IEnumerator SetOnSymbolSpinTypeParm()
    {
        yield return new WaitForSeconds(0.05f);

        if (SpinControlParam.isTypeStacked)
        {
            if (SpinControlParam.nSelectedStackedCnt == 0)
            {
                for (int i = 0; i < arrSymbol.Length; i++)
                {
                    arrSymbol[i].SetStacked(SpinControlParam.nSpinStackedCnt, true);
                }
            }
            else
            {
                for (int x = 0; x < arrSymbol.Length; x++)
                {
                    for (int i = 0; i < SpinControlParam.nSelectedStackedCnt; i++)
                    {
                        if (SpinControlParam.arrNSelectedStackedSymbold[i] != arrSymbol[x].get_symbol_id)
                        {
                            continue;
                        }
                        arrSymbol[x].SetStacked(SpinControlParam.nSpinStackedCnt, true);
                    }
                }

            }

            //불특정한 심볼
            //특정한 심볼

        }

        if (SpinControlParam.isTypeBolw)
        {
            for (int i = 0; i < arrSymbol.Length; i++)
            {
                arrSymbol[i].SetBlur(true);
            }
        }
    }

    /// <summary>
    /// Clears stacking and blur on every slot, undoing SetOnSymbolSpinTypeParm.
    /// </summary>
    protected void SetOffSymbolSpinTypeParm()
    {
        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i].SetStacked(0, false);
            arrSymbol[i].SetBlur(false);
        }
    }

    /// <summary>
    /// MoveHeaderSpin and CheckHeaderMoveDis both move the non-header slots, so only one may run or
    /// slots would move twice. String-based StopCoroutine only stops coroutines started by the same
    /// name, which is why these are started by string.
    /// </summary>
    void StartMoveHeaderSpin()
    {
        StopCoroutine("CheckHeaderMoveDis");
        StopCoroutine("MoveHeaderSpin");
        
        StartCoroutine("MoveHeaderSpin");
    }

    /// <summary>
    /// On: stops the frame-driven scroller and starts following the header (used during tweens).
    /// Off: just stops following.
    /// </summary>
    public void SetCheckHeaderDis(bool _isOn)
    {

        if (_isOn)
        {
            StopCoroutine("MoveHeaderSpin");
            StopCoroutine("CheckHeaderMoveDis");

            StartCoroutine("CheckHeaderMoveDis");
        }
        else
        {
            StopCoroutine("CheckHeaderMoveDis");
        }
    }

    void SetCheckCurrentSpinTimer()
    {
        StopCoroutine("CheckCurrentSpinTimer");
        StartCoroutine("CheckCurrentSpinTimer");
    }

    /// <summary>
    /// Moves the header down by speed*deltaTime each frame and the other slots by the same amount,
    /// so spacing holds; runs until stopped by name.
    /// </summary>
    IEnumerator MoveHeaderSpin()
    {
        while (true)
        {
            // fSpinCurrentSpeed is read every frame, so chasing code can change the speed
            // mid-spin.
            float moveDis = fSpinCurrentSpeed * Time.deltaTime;
            arrSymbol[nMoveHeaderIndex].trsMy.localPosition -= Vector3.up * moveDis;
            moveRillObjs(moveDis);
            yield return null;
        }   
    }

    /// <summary>
    /// Holds the countdown until the slot manager reports the result check done, then decrements
    /// the spin timer. At zero or below it starts the stop sequence once and ends. Zeroing the
    /// timer beforehand makes it stop on the first frame after the result arrives.
    /// </summary>
    IEnumerator CheckCurrentSpinTimer()
    {
        while (!sSlotManager.get_end_result_check)
        {
            yield return null;
        }
        while (true)
        {
            fCurrentSpinTimer -= Time.deltaTime;

            if (fCurrentSpinTimer <= 0f)
            {
                StartCoroutine("HeaderMoveCheckRollTime");
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Measures how far the header moved since the last frame (by a tween, not this code) and
    /// applies that distance to the other slots: the header dropping from 300 to 280 moves each
    /// other slot down 20.
    /// </summary>
    IEnumerator CheckHeaderMoveDis()
    {
        float beforeHeaderY = arrSymbol[nMoveHeaderIndex].trsMy.localPosition.y;
        while (true)
        {
            float headerMoveDis = beforeHeaderY - arrSymbol[nMoveHeaderIndex].trsMy.localPosition.y;
            moveRillObjs(headerMoveDis);
            beforeHeaderY = arrSymbol[nMoveHeaderIndex].trsMy.localPosition.y;
            yield return null;
        }
    }

    /// <summary>
    /// Shifts every slot but the header, since the caller moved the header itself, then recycles
    /// slots that fell below the threshold.
    /// </summary>
    void moveRillObjs(float moveDis)
    {
        for (int i = 0; i < arrSymbol.Length; i++)
        {
            if (i != nMoveHeaderIndex)
            {
                arrSymbol[i].trsMy.localPosition -= Vector3.up * moveDis;
            }
        }

        CheckSymbolBottom();
    }

    /// <summary>
    /// Works upward from the lowest slot: one under the threshold is placed a spacing above slot
    /// index+1 (wrapping to 0), the current top since higher indices sit lower. With 15 slots, slot
    /// 14 at -460 moves to slot 0's y plus 150. Then index-1 is checked. The first slot still above
    /// the threshold ends the loop, and the for bound caps recycling at one full ring per frame.
    /// </summary>
    void CheckSymbolBottom()
    {
        //인덱스번호는 가장 아래있는 번호 가져와서 아래로 150*3이 넘어가면 상단의 위치 파악해서 150*3을 연산하고 절대값으로 넣기 + 인덱스번호 상승 or 하락

        int downIndex = FindBottomIndex();

        for (int i = 0; i < arrSymbol.Length; i++)
        {
           if (arrSymbol[downIndex].trsMy.localPosition.y < -(fReelSymbolYDis * nSymbolBottmCnt))
           {
                int nUpIndex = downIndex + 1;
                
                if (nUpIndex >= arrSymbol.Length)
                {
                    nUpIndex = 0;
                }
                arrSymbol[downIndex].trsMy.localPosition = Vector3.up * (arrSymbol[nUpIndex].trsMy.localPosition.y + fReelSymbolYDis);

                arrSymbol[downIndex].SetDepthIndex(0);

                // A slot whose id no longer matches the stream is replaced in place, keeping its
                // new top position.
                if (arrSymbol[downIndex].get_symbol_id != liNStreamData[downIndex])
                {
                    InsertSymbol(downIndex, liNStreamData[downIndex]);
                }

                arrSymbol[downIndex].CheckCommonBottomUp();
           }
           else
           {
                break;
           }

           downIndex = downIndex - 1;

           if (downIndex < 0)
           {
                downIndex = arrSymbol.Length - 1;
           }

        }
    }

    /// <summary>
    /// Returns the slot with the lowest local y; on ties the lower index wins because only a
    /// strictly lower y replaces it.
    /// </summary>
    protected int FindBottomIndex()
    {
        int downIndex = 0;

        for (int i = 1; i < arrSymbol.Length; i++)
        {
            if (arrSymbol[downIndex].trsMy.localPosition.y > arrSymbol[i].trsMy.localPosition.y)
            {
                downIndex = i;
            }
        }

        return downIndex;
    }



    /// <summary>
    /// Picks a new header relative to the current bottom slot and writes the first result id into
    /// slot header - length/2 + 1. With 15 slots, 3 visible symbols and _nInsertPos 23, the offset
    /// is 15-26 = -11. Bottom slot 14 then gives header 3 and, for a one-id result, result slot 4,
    /// one spacing below the header.
    /// </summary>
    protected void InsertCurrentSymbol(uint[] _arrNSymbol, int _nInsertPos)
    {
        int nSymbolTopIndex = 0;

        nSymbolTopIndex = arrSymbol.Length - (sReelManager.bShowOneReelSymbolCnt + _nInsertPos);

        nMoveHeaderIndex = MakeArrIndex(arrSymbol.Length, FindBottomIndex() + nSymbolTopIndex);

        int nCurrentSymbolIndex = MakeArrIndex(arrSymbol.Length, nMoveHeaderIndex - (_arrNSymbol.Length / 2) + 1);
        _n_insert_symbol_index = nCurrentSymbolIndex;
        InsertSymbol(nCurrentSymbolIndex, _arrNSymbol[0], false, true);
    }

    private int _n_insert_symbol_index;

    /// <summary>
    /// Wraps an index into [0, p_amount) by repeated adding or subtracting: (15, 32) gives 2 and
    /// (15, -4) gives 11. A zero or negative length returns 0. Both loops share one counter that
    /// stops after 51 steps, so an index more than 51 lengths away comes back only partly wrapped.
    /// </summary>
    protected int MakeArrIndex(int p_amount, int p_index)
    {
        if (p_amount <= 0)
        {
            return 0;
        }

        int _nMakeArrIndex = p_index;
        int _nloopAmount = 0;

        while (_nMakeArrIndex >= p_amount)
        {
            _nloopAmount = _nloopAmount + 1;
            _nMakeArrIndex -= p_amount;

            if (_nloopAmount > 50)
            {
                break;
            }
        }

        while (_nMakeArrIndex < 0)
        {
            _nloopAmount = _nloopAmount + 1;
            _nMakeArrIndex += p_amount;

            if (_nloopAmount > 50)
            {
                break;
            }

        }

        return _nMakeArrIndex;
    }

    public int get_thrill_chasing_type
    {
        get
        {
            return nThrillChasingType;
        }
    }

    #region  Chasing 
    /// <summary>
    /// -1 means no chasing box; 0 and 1 index arrChasingParam, and any other value uses the shared
    /// SpecialChasing settings.
    /// </summary>
    protected int nThrillBoxType = -1;
    protected int nThrillChasingType;

    public void SetThrillBoxType(int _nType, int _nChasingType = 0)
    {
        nThrillBoxType = _nType;
        nThrillChasingType = _nChasingType; // 0 == 기본, 1 == 특수 차이징
    }

    /// <summary>
    /// Runs only with thrill time left: shows the chasing box and sound and sets the entry speed.
    /// Type 0 then counts down at that speed, and types 1 and 2 hand off to their own ramps. Any
    /// other type, e.g. -1 after InitSpecialStopAnimation, returns right after the setup.
    /// </summary>
    protected virtual IEnumerator MoveThrill()
    {
        if (fCurrentThrillTime > 0f)
        {
            SetThrillBox(true);

            ChangeChaingParam();

            if (nThrillChasingType == 0)
            {
                while (fCurrentThrillTime > 0f)
                {
                    fCurrentThrillTime -= Time.deltaTime;

                    yield return null;
                }
            }
            else if (nThrillChasingType == 1)
            {
                yield return ThrillChasingType1();
            }
            else if (nThrillChasingType == 2)
            {
                yield return ThrillChasingType2();
            }
        }
    }

    /// <summary>
    /// Runs at the start speed until fUseTime remains. Then, once, it turns the box off, starts
    /// slow chasing and its sound for the rest of the time, and drops to the minimum speed. It
    /// returns with fDownTime still left: a 3 s thrill with use 1.5 and down 0.5 runs about 1.5 s
    /// fast and 1 s slow.
    /// </summary>
    protected IEnumerator ThrillChasingType1()
    {
        float fUseTime = 0f;
        float fMaximumSpeed = 0f;
        float fMinimumSpeed = 0f;
        float fDownTime = 0f;

        bool isChangeSpeed = false;

        if (nThrillBoxType == 0 || nThrillBoxType == 1)
        {
            fMaximumSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1StartSpeed;
            fUseTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1UseTime;
            fMinimumSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1Minimum;
            fDownTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1DownTime;
        }
        else
        {
            fMaximumSpeed = sReelControl.SpecialChasing.fType1StartSpeed;
            fUseTime = sReelControl.SpecialChasing.fType1UseTime;
            fMinimumSpeed = sReelControl.SpecialChasing.fType1Minimum;
            fDownTime = sReelControl.SpecialChasing.fType1DownTime;
        }

        ChangeCurrentReelSpeed(fMaximumSpeed);

        while (fCurrentThrillTime - fDownTime > 0f)
        {
            fCurrentThrillTime -= Time.deltaTime;

            yield return null;

            if (fCurrentThrillTime > fUseTime)
            {
                
            }
            else
            {
                if (!isChangeSpeed)
                {
                    isChangeSpeed = true;
                    SetThrillBox(false);
                    sReelEffect.SetSlowChasing(nReelIndex, true);
                    CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSlow, 0f, fCurrentThrillTime, false);
                    ChangeCurrentReelSpeed(fMinimumSpeed);
                }
            }
        }
    }

    /// <summary>
    /// Fast until fUseTime remains, then decelerates linearly toward the minimum by fEndTime, then
    /// runs slow with the slow-chasing effect until fFastStartTime remains. Finally it restores the
    /// box and start speed for the last stretch to zero.
    /// </summary>
    protected IEnumerator ThrillChasingType2()
    {
        float fMinusSpeed = 0f;
        float fMinusTime = 0f;
        float fUseTime = 0f;
        float fEndTime = 0f;
        float fMoveThrillTime = 0f;
        float fChangeSpeed = 0f;
        float fFastStartTime = 0f;
        float fMaximumSpeed = 0f;
        
        if (nThrillBoxType == 0 || nThrillBoxType == 1)
        {
            fMaximumSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2StartSpeed;
            fMinusSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2StartSpeed - sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2Minimum;
            fMinusTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2UseTime - sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2EndTime;
            fUseTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2UseTime;
            fEndTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2EndTime;
            fFastStartTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2FastStartTime;
        }
        else
        {
            fMaximumSpeed = sReelControl.SpecialChasing.fType2StartSpeed;
            fMinusSpeed = sReelControl.SpecialChasing.fType2StartSpeed - sReelControl.SpecialChasing.fType2Minimum;
            fMinusTime = sReelControl.SpecialChasing.fType2UseTime - sReelControl.SpecialChasing.fType2EndTime;
            fUseTime = sReelControl.SpecialChasing.fType2UseTime;
            fEndTime = sReelControl.SpecialChasing.fType2EndTime;
            fFastStartTime = sReelControl.SpecialChasing.fType2FastStartTime;
        }

        bool isSlowOn = false;

        ChangeCurrentReelSpeed(fMaximumSpeed);

        AudioSource asSlowChasing = null;

        while (fCurrentThrillTime > fFastStartTime)
        {
            fCurrentThrillTime -= Time.deltaTime;

            yield return null;

            if (fCurrentThrillTime > fUseTime)
            {
                
            }
            else if (fCurrentThrillTime <= fUseTime && fCurrentThrillTime >= fEndTime)
            {
                fMoveThrillTime += Time.deltaTime;
                // fSpinSpeedIndex holds the start speed and is not changed here, so the ramp is
                // measured from the start. With start 10, minimum 4, use 3, end 1, after 1 s of
                // the 2 s window the index is 10 - 0.5*6 = 7, i.e. 7*0.2*3500 = 4900 units/s.
                fChangeSpeed = fSpinSpeedIndex - (fMoveThrillTime / fMinusTime * fMinusSpeed);
                fSpinCurrentSpeed = fChangeSpeed * 0.2f * fBaseSpeed;
            }
            else
            {
                if (!isSlowOn)
                {
                    isSlowOn = true;
                    // Holds the last ramp speed; if the ramp window was never entered,
                    // fChangeSpeed is still 0 and the reel stands still until the fast restart.
                    fSpinCurrentSpeed = fChangeSpeed * 0.2f * fBaseSpeed;

                    SetThrillBox(false);
                    sReelEffect.SetSlowChasing(nReelIndex, true);

                    asSlowChasing = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSlow, 0f, 0f, false);
                }
            }


        }

        fMoveThrillTime = 0f;

        // The slow sound was started with no length, so it is stopped here before the fast
        // restart.
        if (null != asSlowChasing)
        {
            asSlowChasing.Stop();
        }

        SetThrillBox(true);
        sReelEffect.SetSlowChasing(nReelIndex, false);

        ChangeCurrentReelSpeed(fMaximumSpeed);

        while (fCurrentThrillTime > 0f)
        {
            fCurrentThrillTime -= Time.deltaTime;
            yield return null;
        }
    }

    public int GetThrillBoxType
    {
        get 
        {
            return nThrillBoxType;
        }
    }

    /// <summary>
    /// Toggles this reel's chasing sound and box effect by spin type. Normal and special-reel spins
    /// use the jackpot clip when nJackpotOn is set and that clip has audio, else the normal clip.
    /// Re-spin and free spin use the self clip with their own effects. Turning off stops and drops
    /// the stored sound, and other spin types change nothing.
    /// </summary>
    protected virtual void SetThrillBox(bool _isOn)
    {
        if (sSlotManager.eSpin == eSpinType.NORMAL || sSlotManager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            if (_isOn)
            {
                if (nJackpotOn == -1 || null == sSlotManager.sSoundMnager.sndChasingJackpot.Audio)
                {
                    asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasing, 0f, 0f, false);
                }
                else
                {
                    asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingJackpot, 0f, 0f, false);
                }
            }
            else if (null != asChasingSnd)
            {
                asChasingSnd.Stop();
                asChasingSnd = null;
            }

            sReelManager._reel_effect.ShowNormalChasing(nReelIndex, _isOn);
        }
        else if (sSlotManager.eSpin == eSpinType.RE_SPIN)
        {
            if (_isOn)
            {
                asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSelf, 0f, 0f, false);
            }
            else if (null != asChasingSnd)
            {
                asChasingSnd.Stop();
                asChasingSnd = null;
            }

            sReelManager._reel_effect.ShowReSpinChasing(nReelIndex, _isOn);
        }
        else if (sSlotManager.eSpin == eSpinType.FREE_SPIN)
        {
            if (_isOn)
            {
                asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSelf, 0f, 0f, false);
            }
            else if (null != asChasingSnd)
            {
                asChasingSnd.Stop();
                asChasingSnd = null;
            }

            sReelManager._reel_effect.ShowFreeSpinChasing(nReelIndex, _isOn);
        }
    }
    #endregion

    #region 클라이언트
    /// <summary>
    /// Returns false once the stop sequence has reached its end. Otherwise it zeroes both timers,
    /// so a running thrill loop ends and CheckCurrentSpinTimer starts the stop on its next frame.
    /// During the 4 s stop tween it still returns true with no visible change.
    /// </summary>
    public bool ImmediatelyStopReel()
    {

        if (isRollEnd)
        {
            return false;
        }

        fCurrentThrillTime = 0f;
        fCurrentSpinTimer = 0f;

        return true;
    }

    /// <summary>
    /// Holds one id, written by set_result_index and read when the stop sequence starts.
    /// </summary>
    protected uint[] arrNResultSymbol;

    public uint[] GetResultSymbolId()
    {
        return arrNResultSymbol;
    }

    /// <summary>
    /// Empties the current list, which any other holder of it also sees. It then adopts the
    /// caller's list by reference, so later changes the caller makes show up in the wheel.
    /// </summary>
    public void SetRenewalReel(List<uint> _liNStreamData)
    {
        //가지고 있는 데이터 비우기

        liNStreamData.Clear();

        liNStreamData = _liNStreamData;
    }

    protected virtual void SetInitOut()
    {

    }

    /// <summary>
    /// Rebuilds slots from this object's first Length children. Each child is wrapped as a Symbol
    /// with id 0 so InsertSymbol treats the slot as occupied, keeps the child's position and
    /// sibling order, and swaps in the pooled symbol with the stream id.
    /// </summary>
    public void SetInitRenewalReel()
    {
        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i] = sReelManager.GetSymbol(trsMy.GetChild(i).gameObject, 0);

            InsertSymbol(i, liNStreamData[i]);
        }
    }

    /// <summary>
    /// Maps a result position to its slot through liNCurrentSymbolIndex; before any result is
    /// registered it returns slot 0 whatever index is passed.
    /// </summary>
    public Symbol GetShowSymbol(int _nSymbolIndex)
    {
        if (liNCurrentSymbolIndex.Count > 0)
        {
            return arrSymbol[liNCurrentSymbolIndex[_nSymbolIndex]];
        }
        else
        {
            return arrSymbol[0];
        }
        
    }

    /// <summary>
    /// y = (index-1)*spacing: index 0 gives -150 and index 2 gives 150 at spacing 150.
    /// </summary>
    public Vector3 GetUnderPos(int _nIndex)
    {
        return Vector3.up * ((_nIndex * fReelSymbolYDis) - fReelSymbolYDis);
    }

    /// <summary>
    /// Dims or undims only the registered result slots, or every slot when _isAllSymbolOff is true.
    /// </summary>
    public void SetAllSymbolDisable(bool _isOn, bool _isAllSymbolOff = false)
    {
        if (_isAllSymbolOff == false)
        {
            for (int i = 0; i < liNCurrentSymbolIndex.Count; i++)
            {
                GetShowSymbol(i).set_show_disable_img(_isOn);
            }
        }
        else
        {
            for (int i = 0; i < arrSymbol.Length; i++)
            {
                arrSymbol[i].set_show_disable_img(_isOn);
            }
        }
    }

    /// <summary>
    /// Switches to the delay-reel speed and clears isDelayReelUse, which SetReelTurnParm reloads
    /// from the parameters.
    /// </summary>
    public void SetChangeReelParamToDelay()
    {
        ChangeCurrentReelSpeed(SpinControlParam.nDelayReelSpeed);

        isDelayReelUse = false;
    }


    /// <summary>
    /// Keeps the speed index and the derived units-per-second speed in step; index 5 gives 3500.
    /// </summary>
    public void ChangeCurrentReelSpeed(float _fSpeed)
    {
        fSpinCurrentSpeed = fBaseSpeed * (_fSpeed * 0.2f);
        fSpinSpeedIndex = _fSpeed;
    }

    /// <summary>
    /// Sets the chasing entry speed. For boxes 0 and 1, chasing type 0 uses that box's nSpinSpeed
    /// and type 1 its type-1 start speed. For other boxes only type 1 changes speed, from the
    /// shared settings. Type 2 keeps the current speed here and sets its own. Returns 0 in every
    /// case.
    /// </summary>
    protected float ChangeChaingParam()
    {
        //Chasing
        if (nThrillBoxType == 0 || nThrillBoxType == 1)
        {
            if (nThrillChasingType == 0)
            {
                ChangeCurrentReelSpeed(sReelControl.arrChasingParam[nThrillBoxType].nSpinSpeed);
            }
            else if(nThrillChasingType == 1)
            {
                ChangeCurrentReelSpeed(sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1StartSpeed);
            }
        }
        else
        {
            if (nThrillChasingType == 1)
            {
                ChangeCurrentReelSpeed(sReelControl.SpecialChasing.fType1StartSpeed);
            }
        }

        return 0f;
    }
    protected bool isSpecialSndOn;

    /// <summary>
    /// Latches once per spin; SetReelTurnParm clears the latch.
    /// </summary>
    public void PlaySoundShowSpecialSymbol()
    {
        if (isSpecialSndOn)
        {
            return;
        }

        isSpecialSndOn = true;
    }

    /// <summary>
    /// Clears the per-spin special flags; chasing type -1 matches no branch in MoveThrill.
    /// </summary>
    public void InitSpecialStopAnimation()
    {
        nScatterOn = -1;
        nBonusOn = -1;
        nJackpotOn = -1;
        nNormalOn = 1;
        nThrillBoxType = -1;
        nThrillChasingType = -1;
    }

    #endregion

    /// <summary>
    /// Stops the chasing sound but keeps the reference, unlike SetThrillBox(false).
    /// </summary>
    protected void StopChasingBgm()
    {
        if (null == asChasingSnd)
        {
            return;
        }

        asChasingSnd.Stop();
    }

    /// <summary>
    /// Overrides the spin countdown; 0 makes CheckCurrentSpinTimer stop on its next frame once the
    /// result check has passed.
    /// </summary>
    public void SetReelCurrentTImer(float _fTime)
    {
        fCurrentSpinTimer = _fTime;
    }

    private GameSoundManager _snd_manager;

    public void set_reel_able_stop(bool is_reel_able_stop_)
    {
        _is_reel_able_stop = is_reel_able_stop_;
    }

    protected bool _is_reel_able_stop = true;

    private Animator _ani_wheel;
    [SerializeField] private AnimationCurve _ani_curve;

    /// <summary>
    /// Stop sequence, started once by CheckCurrentSpinTimer; set_result_index must run first to
    /// supply the result id and the end callback. The result is written next to a new header and
    /// the scroller is swapped for the follower. The header is then tweened to y = spacing over 4 s
    /// on _ani_curve, leaving the result slot one spacing lower at y 0.
    /// </summary>
    protected IEnumerator HeaderMoveCheckRollTime()
    {
        float fReelStopDwonTime = 0f;

        fCurrentThrillTime = 0f;
        InsertCurrentSymbol(GetResultSymbolId(), 23);

        SetCheckHeaderDis(true);

        fReelStopDwonTime = 4f;

        LeanTween.moveLocal(arrSymbol[nMoveHeaderIndex].gameObject, Vector3.up * fReelSymbolYDis, fReelStopDwonTime).setEase(_ani_curve);

        // The end animation plays 2.5 s into the 4 s tween; the next wait lets the tween finish
        // before the win is shown.
        yield return new WaitForSeconds(2.5f);

        _ani_wheel.Play("PuzzleSpiningEnd");

        yield return new WaitForSeconds(1.5f);
        // From here ImmediatelyStopReel returns false.
        isRollEnd = true;
        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i].set_show_disable_img(true);
        }
        // Highlights the first registered result slot over the dimmed ring; click_set_collect
        // undoes both.
        arrSymbol[liNCurrentSymbolIndex[0]].set_win_eff(true, true);
        if (null != _as_wheel_turn)
        {
            _as_wheel_turn.Stop();
        }
        CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[9]);

        yield return new WaitForSeconds(0.3f);
        _ani_wheel.Play("PuzzleSpiningWin");
        CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[10]);

        // Lets the win animation run 4 s before handing control back through the callback.
        yield return new WaitForSeconds(4f);

        _ac_end_event.Invoke();
    }

    /// <summary>
    /// Stores the end callback and the result id; the one-element array is created on first use and
    /// reused after.
    /// </summary>
    public void set_result_index(uint symbol_id_, System.Action ac_end_event_)
    {
        _ac_end_event = ac_end_event_;

        if (null == arrNResultSymbol)
        {
            arrNResultSymbol = new uint[1];
        }

        arrNResultSymbol[0] = symbol_id_;
    }

    /// <summary>
    /// Reverses the stop sequence's highlight and dimming.
    /// </summary>
    public void click_set_collect()
    {
        arrSymbol[liNCurrentSymbolIndex[0]].set_win_eff(false, true);

        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i].set_show_disable_img(false);
        }
    }

    /// <summary>
    /// Recomputes each slot's prize label with the bonus's current total bet, using the same
    /// id-minus-61 lookup as InsertSymbol, which is where the bonus reference is first found.
    /// </summary>
    public void set_new_total_bet()
    {
        for (int i = 0; i < arrSymbol.Length; i++)
        {
            arrSymbol[i].GetComponent<BojphPuzzleSymbol>().show_prize_to_wheel(_private_bonus._bonus_puzzle_multiple_data_arr[arrSymbol[i].get_symbol_id - 61u], _private_bonus.get_total_bet());
            arrSymbol[i].GetComponent<BojphPuzzleSymbol>().set_show_prize(true);
        }
    }

    private System.Action _ac_end_event;
}
