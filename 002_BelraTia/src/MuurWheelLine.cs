/*
 * Runs one horizontal reel strip: a fixed ring of pooled symbol slots laid out along local x that
 * scrolls toward negative x. A slot that passes the left edge is moved behind the rightmost slot
 * and refilled from the strip list. One slot, the header, is moved either at the current speed by
 * MoveHeaderSpin or by a tween while CheckHeaderMoveDis copies its per-frame movement to the other
 * slots; the switch methods stop one before starting the other. A spin runs SetReelTurnParm,
 * SpinLine and SpinInterval; CheckCurrentSpinTimer then waits for the slot manager's result flag,
 * runs at speed, slows and hands over to HeaderMoveCheckRollTime. That routine plants the results
 * around the header, tweens it to x = 0 and calls the callback given by set_result_index or
 * set_result_symbol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelraTia;

using core.foundation;

public class MuurWheelLine : MonoBehaviour
{
    #region MEMBER_VAR
    /// <summary>
    /// Scene managers resolved once in MustRegisterReel by type lookup, which returns the first
    /// active instance found.
    /// </summary>
    protected ReelControlManager    sReelControl;
    protected SlotManager           sSlotManager;
    protected ReelManager           sReelManager;
    protected SlotObjManager        sSlotObjManager;
    protected SlotFeature           sSlotFeature;
    protected SlotReSpin            sSlotReSpin;
    protected SlotFreeSpin          sSlotFreeSpin;
    protected ReelEffect            sReelEffect;

    protected int nResultType = -1;
    /// <summary>
    /// Slot moved directly by the spin. It is -1 until InitReelLine sets it to 0, and it is chosen
    /// again in InsertCurrentSymbol.
    /// </summary>
    protected int nMoveHeaderIndex = -1;

    protected Transform trsMy = null;
    /// <summary>
    /// Strip ids. InitReelLine, CheckSymbolBottom and SetInitRenewalReel index it by slot number,
    /// so it needs at least nReelSymbolCnt entries; only SetResultSymbol reads past that, by stop
    /// position.
    /// </summary>
    protected List<uint> liNStreamData = null;
    /// <summary>
    /// Ring of slots: slot i+1 sits one spacing left of slot i, and the last slot wraps to slot 0.
    /// </summary>
    protected Symbol[] arrSymbol = null;

    protected int nReelIndex = 0;
    protected float fSpinDelayTime = 0f;
    protected float fSpinTime = 0f;
    protected float fSpinSpeed = 0f;
    protected float fSpinSpeedIndex = 0f;

    /// <summary>
    /// Live header speed in local x units per second.
    /// </summary>
    protected float fSpinCurrentSpeed   = 0f;
    /// <summary>
    /// Countdown of the slow-down phase in CheckCurrentSpinTimer.
    /// </summary>
    protected float fCurrentSpinTimer   = 0f;
    protected float fCurrentThrillTime  = 0f;
    protected bool isRollEnd = false;

    protected AudioSource asChasingSnd = null;

    /// <summary>
    /// Slot spacings below x = 0 at layout. The wrap edge sits one spacing further, at
    /// -(cnt+1)*spacing, which is -600 with the defaults.
    /// </summary>
    [SerializeField] protected int nSymbolBottmCnt   = 3;
    [SerializeField] protected float fReelSymbolXDis = 150f;
    protected float fSpdIncrease    = -25.0f;
    /// <summary>
    /// Speed steps become units per second as step * 0.2 * fBaseSpeed, which is 700 units/s per
    /// step.
    /// </summary>
    protected float fBaseSpeed      = 3500;
    /// <summary>
    /// arrSymbol is sized from this once in MustRegisterReel, so later changes do not resize the
    /// ring.
    /// </summary>
    [SerializeField] protected int nReelSymbolCnt    = 15;

    protected float fReelStopDowTime = 0f;

    //프리스핀 / 리스핀 카운트에 따른 심볼 에니메이션 하이라이트에 적용할 인덱스 임시 리스트
    protected List<int> liNCurrentSymbolIndex = new List<int>();


    protected ReelControlManager.SpinControlParm SpinControlParam;

    /// <summary>
    /// Target speed held here while fSpinCurrentSpeed stays at 0 until the result arrives.
    /// </summary>
    private float _f_spin_save_max_speed = 0f;

    [HideInInspector] public bool isReelSymbolDark = false;
    protected bool isDelayReelUse = false;


    int _n_insert_symbol_index = 0;

    protected int nThrillChasingType = 0;

    protected uint[] arrNResultSymbol = null;
    int _n_check_index = 0;

    protected bool isSpecialSndOn = false;
    [HideInInspector] public int nScatterOn = -1;
    [HideInInspector] public int nBonusOn = -1;
    [HideInInspector] public int nJackpotOn = -1;
    [HideInInspector] public int nNormalOn = 1;

    protected WaitForSeconds wfs0_02 = new WaitForSeconds(0.02f);
    protected WaitForSeconds wfs_0_025 = new WaitForSeconds(0.025f);

    protected int nThrillBoxType = -1;



    /// <summary>
    /// Ease curve for the final 5 s tween of the header to x = 0.
    /// </summary>
    [SerializeField] AnimationCurve _ani_curve = null;

    #endregion
    protected bool _is_reel_able_stop = true;

    private int _n_stop_index = 0;
    /// <summary>
    /// Called when the stop tween ends. It must be set before HeaderMoveCheckRollTime finishes its
    /// wait.
    /// </summary>
    System.Action _ac_end_event = null;
    #region MONO_FUNC
    void Awake()
    {
        MustRegisterReel();

		
		
    }



	/// <summary>
	/// Forwards the per-turn call to every slot, so every slot must be filled.
	/// </summary>
	protected virtual void SpinTurnInterval()
    {
        for(int i=0;i<arrSymbol.Length;i++)
		{
			arrSymbol[i].SpinTurnInterval();
		}
    }
    #endregion

    #region FUNC   

    /// <summary>
    /// Must run before the other members: it resolves the managers and allocates the result array
    /// and the slot ring.
    /// </summary>
    protected void MustRegisterReel()
    {
        this.trsMy = this.transform;

        this.sReelControl = FindObjectOfType<ReelControlManager>();
        this.sSlotManager = FindObjectOfType<SlotManager>();
        this.sReelManager = FindObjectOfType<ReelManager>();
        this.sSlotObjManager = FindObjectOfType<SlotObjManager>();        

        this.sSlotFeature = FindObjectOfType<SlotFeature>();
        this.sSlotReSpin = FindObjectOfType<SlotReSpin>();
        this.sSlotFreeSpin = FindObjectOfType<SlotFreeSpin>();


        this.sReelEffect = FindObjectOfType<ReelEffect>();

        

        this.liNStreamData = new List<uint>();
        // Sized to the reel manager's visible count; SetResultSymbol writes three entries, so that
        // count must be at least 3.
        arrNResultSymbol = new uint[sReelManager.bShowOneReelSymbolCnt];


        // 기본 사이즈 15로 고정 시켮서 처리 
		this.arrSymbol = new Symbol[nReelSymbolCnt];
    }

    /// <summary>
    /// Rebuilds the ring from a new strip. Slots go back to the pool, one frame passes, the strip
    /// is copied, and filling waits until the slot manager reports the object pool ready.
    /// </summary>
    public IEnumerator InitReelLine(uint[] _arrNStreamData)
    {
        liNStreamData.Clear();

        for (int i = 0; i < arrSymbol.Length; ++i)
        {
            if (arrSymbol[i] == null)
            {
                continue;
            }

            arrSymbol[i].ReturnSymbolPool();

            arrSymbol[i] = null;
        }


        yield return null;

        for (int i = 0; i < _arrNStreamData.Length; ++i)
        {
            liNStreamData.Add(_arrNStreamData[i]);
        }

        while (!sSlotManager.isObjectPoolOn)
        {
            yield return new WaitForEndOfFrame();
        }
        // Slot i takes strip entry i, so the first nReelSymbolCnt ids form the starting ring.
        for (int i = 0; i < nReelSymbolCnt; ++i)
        {
            InsertSymbol(i, liNStreamData[i]);
        }


        for (int i = 0; i < arrSymbol.Length; ++i)
        {
            arrSymbol[i].SetDepthIndex(i);
        }

        // Slot 0 drives the first spin.
        nMoveHeaderIndex = 0;
    }
    
    /// <summary>
    /// Replacing a filled slot keeps its local position and sibling index and returns the old
    /// symbol to the pool. An empty slot gets its layout position instead: with 15 slots, slot 0
    /// goes to 150*14 - 150*3 = 1650 and slot 14 to -450.
    /// </summary>
    public virtual void InsertSymbol(int _nIndex, uint _nID, bool _isImgColorDark = false, bool _isRegisterCurrentSymbol = false)
    {
        Vector3 pos = Vector3.zero;
        int nIndex = -1;

        if (arrSymbol[_nIndex] != null)
        {
            pos = arrSymbol[_nIndex].trsMy.localPosition;
            nIndex = arrSymbol[_nIndex].trsMy.GetSiblingIndex();
            arrSymbol[_nIndex].ReturnSymbolPool();
            

            arrSymbol[_nIndex] = null;
        }
        else
        {
            pos = Vector3.right * ((fReelSymbolXDis * (arrSymbol.Length - 1 - _nIndex)) - (fReelSymbolXDis * nSymbolBottmCnt));
        }

        // The pooled object is fetched under the key "<id> Pool", so each id needs a pool
        // registered under that name.
        arrSymbol[_nIndex] = sReelManager.GetSymbol(CSingleton<GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", _nID)), _nID);
        arrSymbol[_nIndex].InsertReel(pos, this.trsMy);

        arrSymbol[_nIndex].nSymbolIndexToReelLine = _nIndex;

        if (nIndex != -1)
        {
            arrSymbol[_nIndex].SetDepthIndex(nIndex);
        }

        // Registered slots map visible rows to slots for GetShowSymbol, in insertion order.
        if (_isRegisterCurrentSymbol)
        {
            liNCurrentSymbolIndex.Add(_nIndex);
        }
    }


    /// <summary>
    /// A param speed of 10 gives fSpinSpeed 10*0.2 = 2 and a speed of 2*3500 = 7000. That value is
    /// saved as the target and the live speed set to 0, so MoveHeaderSpin moves nothing until
    /// CheckCurrentSpinTimer restores it.
    /// </summary>
    public void SetReelTurnParm(float _fSpinDelay, float _fSpinTime, ReelControlManager.SpinControlParm _Param, float _fThrillTime = 0f)
    {
        this.SpinControlParam = _Param;
        this.fSpinDelayTime = _fSpinDelay;
        this.fSpinTime = _fSpinTime;
        this.fSpinSpeed = (SpinControlParam.fSpinSpeed * 0.2f);
        this.fSpinCurrentSpeed = (fBaseSpeed * fSpinSpeed);
        this.fCurrentThrillTime = _fThrillTime;
        this.fCurrentSpinTimer = fSpinTime;

        isDelayReelUse = SpinControlParam.isDelayReelUse;

        fSpinSpeedIndex = SpinControlParam.fSpinSpeed;

        isSpecialSndOn = false;
		
		_f_spin_save_max_speed = fSpinCurrentSpeed;
		fSpinCurrentSpeed = 0;
    }

    public void SpinLine(bool _isSymbolDark = false)
    {
        isRollEnd = false;
        // Clearing the registered slots sends GetShowSymbol back to slot 0 until new results are
        // inserted.
        liNCurrentSymbolIndex.Clear();
        StartCoroutine(SpinInterval());
    }

    private void SetShowSymbol()
    {

    }

    /// <summary>
    /// After the per-reel delay the others start following the header. After the start-up and
    /// start-down delays the header moves on its own and the stop timer starts.
    /// </summary>
    private IEnumerator SpinInterval()
    {
        yield return new WaitForSeconds(this.fSpinDelayTime);

        SetCheckHeaderDis(true);
        yield return new WaitForSeconds(SpinControlParam.fStartUpTime + SpinControlParam.fStartDownDelayTime);
        StartMoveHeaderSpin();
        SetCheckCurrentSpinTimer();
    } 

    /// <summary>
    /// After 0.05 s, stacked mode marks every slot when no symbol is selected. Otherwise it marks
    /// only slots whose id equals one of the first nSelectedStackedCnt selected ids. Blur applies
    /// to all slots.
    /// </summary>
    private IEnumerator SetOnSymbolSpinTypeParm()
    {
        yield return new WaitForSeconds(0.05f);

        if (SpinControlParam.isTypeStacked)
        {
            if (SpinControlParam.nSelectedStackedCnt == 0)
            {
                for (int i = 0; i < arrSymbol.Length; ++i)
                {
                    arrSymbol[i].SetStacked(SpinControlParam.nSpinStackedCnt, true);
                }
            }
            else
            {
                for (int i = 0; i < arrSymbol.Length; ++i)
                {
                    for (int j = 0; j < SpinControlParam.nSelectedStackedCnt; ++j)
                    {
                        if (SpinControlParam.arrNSelectedStackedSymbold[j] == arrSymbol[i].get_symbol_id)
                        {
                            arrSymbol[i].SetStacked(SpinControlParam.nSpinStackedCnt, true);
                        }
                    }
                }
            }

        }

        if (SpinControlParam.isTypeBolw)
        {
            for (int i = 0; i < arrSymbol.Length; ++i)
            {
                arrSymbol[i].SetBlur(true);
            }
        }
    }

    /// <summary>
    /// Resets stacking and blur on every slot, so every slot must be filled.
    /// </summary>
    protected void SetOffSymbolSpinTypeParm()
    {
        for (int i = 0; i < arrSymbol.Length; ++i)
        {
            arrSymbol[i].SetStacked(0, false);
            arrSymbol[i].SetBlur(false);
        }
    }

    /// <summary>
    /// Coroutines started by name can only be stopped by name, so each switch stops both the header
    /// and follower coroutines before starting one. Running both would move the followers twice per
    /// frame.
    /// </summary>
    void StartMoveHeaderSpin()
    {
        StopCoroutine("CheckHeaderMoveDis");
        StopCoroutine("MoveHeaderSpin");
        StartCoroutine("MoveHeaderSpin");
    }

    /// <summary>
    /// With true, the header stops moving by itself, and whatever moves it, such as a tween, is
    /// copied to the others each frame. With false, only the copying stops.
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
    /// Moves the header and every other slot by the same distance each frame, so the spacing holds.
    /// </summary>
    private IEnumerator MoveHeaderSpin()
    {
        while (true)
        {
            float moveDis = fSpinCurrentSpeed * Time.deltaTime;

            arrSymbol[nMoveHeaderIndex].trsMy.localPosition -= Vector3.right * moveDis;
            moveRillObjs(moveDis);

            yield return null;
        }
    }

    /// <summary>
    /// Waits for the result flag, restores full speed and holds it for 1 to 3 whole seconds. It
    /// then decelerates for 3 to 5 seconds (not after an immediate stop) before the final stop;
    /// int Random.Range excludes the upper bound.
    /// </summary>
    private IEnumerator CheckCurrentSpinTimer()
    {

        while(!sSlotManager.get_end_result_check)
        {
            yield return null;
        }
        // The speed factor falls from 3 to a floor of 0.3, so speed drops linearly to 10% of the
        // target over 2.7 s. With 7000 it is 4667 after 1 s and then stays at 700.
        float f_max_time_speed_time = 3f;
        float f_current_time_speed = f_max_time_speed_time;
        // A stop asked for while the result was awaited keeps its zeroed timer.
        if (fCurrentSpinTimer > 0f)
        {
            fCurrentSpinTimer = Random.Range(3, 6);
        }
        fSpinCurrentSpeed = _f_spin_save_max_speed;

        yield return new WaitForSeconds(Random.Range(1,4));

        while (true)
        {
            fCurrentSpinTimer -= Time.deltaTime;

            f_current_time_speed -= Time.deltaTime;

            if(f_current_time_speed <= 0.3f )
            {
                f_current_time_speed = 0.3f;                
            }

            fSpinCurrentSpeed = _f_spin_save_max_speed * (f_current_time_speed / f_max_time_speed_time);

            // When the timer runs out, control passes to HeaderMoveCheckRollTime and this loop
            // ends. A zeroed timer ends the loop on its first frame after the hold.
            if (fCurrentSpinTimer <= 0f)
            {
                StartCoroutine("HeaderMoveCheckRollTime");
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Reads how far the header moved since the previous frame and moves the others by that much;
    /// on the first frame that is 0.
    /// </summary>
    private IEnumerator CheckHeaderMoveDis()
    {
        float beforeHeaderX = arrSymbol[nMoveHeaderIndex].trsMy.localPosition.x;

        while (true)
        {
            float headerMoveDis = beforeHeaderX - arrSymbol[nMoveHeaderIndex].trsMy.localPosition.x;
            moveRillObjs(headerMoveDis);
            beforeHeaderX = arrSymbol[nMoveHeaderIndex].trsMy.localPosition.x;
            yield return null;
        }
    }
    /// <summary>
    /// Moves every slot except the header, then wraps any slot that crossed the left edge.
    /// </summary>
    private void moveRillObjs(float moveDis)
    {
        for (int i = 0; i < arrSymbol.Length; ++i)
        {
            if (i != nMoveHeaderIndex)
            {
                arrSymbol[i].trsMy.localPosition -= Vector3.right * moveDis;
            }
        }

        CheckSymbolBottom();
    }

    /// <summary>
    /// Walks right from the leftmost slot (index - 1, wrapping). Each slot past
    /// -(nSymbolBottmCnt+1)*spacing is moved to one spacing right of slot index + 1, which is then
    /// the rightmost. The walk stops at the first slot still inside. With the defaults, slot 14 at
    /// -610 moves next to slot 0 at 1640, to 1790.
    /// </summary>
    private void CheckSymbolBottom()
    {
        int checkIndex = FindBottomIndex();

        for (int i = 0; i < arrSymbol.Length; i++)
        {
            if (arrSymbol[checkIndex].trsMy.localPosition.x < -fReelSymbolXDis * (nSymbolBottmCnt + 1))
            {
                int beforIndex = checkIndex + 1;

                if (beforIndex >= arrSymbol.Length)
                {
                    beforIndex = 0;
                }

                arrSymbol[checkIndex].trsMy.localPosition = Vector3.right * (arrSymbol[beforIndex].trsMy.localPosition.x + fReelSymbolXDis);

                arrSymbol[checkIndex].SetDepthIndex(0);

                // A wrapped slot is refilled only when its id differs from the strip entry for
                // that slot, so planted results return to strip ids once they wrap.
                if (arrSymbol[checkIndex].get_symbol_id != liNStreamData[checkIndex])
                {
                    InsertSymbol(checkIndex, liNStreamData[checkIndex]);
                }

                arrSymbol[checkIndex].CheckCommonBottomUp();
            }
            else
            {
                break;
            }

            checkIndex--;

            if (checkIndex < 0) checkIndex = arrSymbol.Length - 1;
        }
    }

    /// <summary>
    /// Returns the leftmost slot (smallest x); on ties the lowest index wins.
    /// </summary>
    protected int FindBottomIndex()
    {
        int result = 0;
        for (int i = 1; i < arrSymbol.Length; i++)
        {
            if (arrSymbol[result].trsMy.localPosition.x > arrSymbol[i].trsMy.localPosition.x)
            {
                result = i;
            }
        }

        return result;
    }
    
    /// <summary>
    /// Adding the offset to the leftmost index wraps past the ring end, so the header becomes the
    /// offset-th slot counted from the right end. Results are written around it. With 15 slots, 3
    /// visible and _nInsertPos 8, the offset is 4 and leftmost 14 gives header 3. Results go to
    /// slots 2, 3 and 4, which the final tween brings to x = 150, 0 and -150.
    /// </summary>
    protected void InsertCurrentSymbol(uint[] _arrNSymbol, int _nInsertPos = 3)
    {
        //심볼이 결과가 보여지잡 인덱스 부분 갱신 
        int nHeaderOffset = arrSymbol.Length - (sReelManager.bShowOneReelSymbolCnt + _nInsertPos);
        nMoveHeaderIndex = MakeArrIndex(arrSymbol.Length, FindBottomIndex() + nHeaderOffset);

        for (int i = 0; i < _arrNSymbol.Length; ++i)
        {
            int nIndex = MakeArrIndex(arrSymbol.Length, nMoveHeaderIndex - _arrNSymbol.Length / 2 + i);
            InsertSymbol(nIndex, _arrNSymbol[i], false, true);
        }
    }

    /// <summary>
    /// Wraps p_index into [0, p_amount): (15, 18) gives 3 and (15, -1) gives 14. Both loops share a
    /// limit of 51 steps, so only inputs within that many lengths of the range come back inside it.
    /// A non-positive amount returns 0.
    /// </summary>
    protected int MakeArrIndex(int p_amount, int p_index)
    {
        if (p_amount <= 0)
        {
            return 0;
        }

        int amount = p_index;

        int limit = 0;
        while(amount >= p_amount)
        {
            limit++;
            amount -= p_amount;

            if(limit > 50)
            {
                break;                
            }
        }

        while (amount < 0)
        {
            limit++;
            amount += p_amount;

            if (limit > 50)
            {
                break;
            }
        }

        return amount;
    }
    public int get_thrill_chasing_type
    {
        get { return nThrillChasingType; }
    }

    /// <summary>
    /// Box type 0 or 1 picks that entry of the control's chasing parameter array; any other type
    /// uses the shared SpecialChasing values.
    /// </summary>
    public void SetThrillBoxType(int _nType, int _nChasingType = 0)
    {
        this.nThrillBoxType = _nType;
        this.nThrillChasingType = _nChasingType;
    }

    /// <summary>
    /// Does anything only when a thrill time was given. It turns the chasing box on and applies the
    /// box speed, then counts the time down (type 0) or hands it to the type 1 or type 2 routine;
    /// other types skip the countdown.
    /// </summary>
    protected virtual IEnumerator MoveThrill()
    {
        if (fCurrentThrillTime > 0)
        {
            SetThrillBox(true);
            ChangeChaingParam();

            if (nThrillChasingType == 0)
            {
                while (fCurrentThrillTime > 0)
                {
                    fCurrentThrillTime -= Time.deltaTime;
                    yield return null;
                }
            }
            else if(nThrillChasingType == 1)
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
    /// Runs at the start speed until the remaining time reaches fType1UseTime, then switches once
    /// to slow chasing at the minimum speed, and returns with fType1DownTime left. With time 4, use
    /// 2 and down 0.5, that is 2 s fast and 1.5 s slow.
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
        while (fCurrentThrillTime - fDownTime > 0)
        {
            fCurrentThrillTime -= Time.deltaTime;

            yield return null;

            if(fCurrentThrillTime > fUseTime)
            {
                continue;
            }

            if(!isChangeSpeed)
            {
                isChangeSpeed = true;

                SetThrillBox(false);
                this.sReelEffect.SetSlowChasing(this.nReelIndex, true);

                // The remaining thrill time is passed to the slow sound along with the clip.
                CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSlow, 0, fCurrentThrillTime);
                ChangeCurrentReelSpeed(fMinimumSpeed);
            }
        }
    }

    /// <summary>
    /// Four phases by remaining time: fast above fType2UseTime, a linear ramp from start to minimum
    /// speed down to fType2EndTime, a held slow phase down to fType2FastStartTime, then fast again
    /// until 0.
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

            if(fCurrentThrillTime > fUseTime)
            {
                continue;
            }

            // The ramp starts from fSpinSpeedIndex, which ChangeCurrentReelSpeed set to the start
            // speed. With start 10, minimum 2, use 3 and end 1, the step falls by 8 over 2 s, so 1
            // s in it is 6 and the speed is 6*0.2*3500 = 4200.
            if(fCurrentThrillTime <= fUseTime && fCurrentThrillTime >= fEndTime)
            {
                fMoveThrillTime += Time.deltaTime;
                fChangeSpeed = fSpinSpeedIndex - (fMoveThrillTime / fMinusTime) * fMinusSpeed;
                fSpinCurrentSpeed = fChangeSpeed * 0.2f * fBaseSpeed;
            }
            else
            {
                // Below the end time the last ramp speed is kept, and the slow effect and sound
                // start once. The sound source is kept so it can be stopped when the fast phase
                // resumes.
                if(!isSlowOn)
                {
                    isSlowOn = true;
                    fSpinCurrentSpeed = fChangeSpeed * 0.2f * fBaseSpeed;
                    SetThrillBox(false);
                    this.sReelEffect.SetSlowChasing(this.nReelIndex, true);
					asSlowChasing = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSlow, 0f);
                }
            }
        }

        fMoveThrillTime = 0;

		if(asSlowChasing != null)
		{
			asSlowChasing.Stop();
		}
        SetThrillBox(true);
        this.sReelEffect.SetSlowChasing(this.nReelIndex, false);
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
    /// For each spin type, turning on starts a chasing sound and keeps its source; turning off
    /// stops that source and forgets it. Each type shows its own chasing effect, and other spin
    /// types do nothing.
    /// </summary>
    protected virtual void SetThrillBox(bool _isOn)
    {
        switch (this.sSlotManager.eSpin)
        {
            case eSpinType.NORMAL:
            case eSpinType.FEATURE_SPECIAL_REEL:
                {
                    if(_isOn)
                    {
                        // The jackpot chasing sound is used only when nJackpotOn was set and that
                        // clip has audio.
                        if(nJackpotOn == -1 || sSlotManager.sSoundMnager.sndChasingJackpot.Audio == null)
                        {
                            asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasing);
                        }
                        else
                        {
                            asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingJackpot);
                        }
                    }
                    else
                    {
                        if(asChasingSnd != null)
                        {
                            asChasingSnd.Stop();
                            asChasingSnd = null;
                        }
                    }
                    this.sReelManager._reel_effect.ShowNormalChasing(this.nReelIndex, _isOn);
                    break;
                }
            case eSpinType.RE_SPIN:
                {                    
                    if(_isOn)
                    {
                        asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSelf);
                    }
                    else
                    {
                        if (asChasingSnd != null)
                        {
                            asChasingSnd.Stop();
                            asChasingSnd = null;
                        }
                    }
                    this.sReelManager._reel_effect.ShowReSpinChasing(this.nReelIndex, _isOn);
                    break;
                }
            case eSpinType.FREE_SPIN:
                {                    
                    if (_isOn)
                    {
                        asChasingSnd = CSingleton<SoundPlayer>.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSelf);
                    }
                    else
                    {
                        if (asChasingSnd != null)
                        {
                            asChasingSnd.Stop();
                            asChasingSnd = null;
                        }
                    }
                    this.sReelManager._reel_effect.ShowFreeSpinChasing(this.nReelIndex, _isOn);
                    break;
                }
        }
    }

    /// <summary>
    /// Refuses once the reel has landed. Zeroing both timers zeroes the thrill time counted by the
    /// thrill loops and ends the slow-down loop; the 1 to 3 s full-speed hold still runs.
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

    public uint[] GetResultSymbolId()
    {
        return arrNResultSymbol;
    }
    /// <summary>
    /// Reads three consecutive strip ids starting one before the stop index, wrapping -1 to the
    /// last entry and the end back to 0. Stop 0 on a 20-entry strip gives entries 19, 0 and 1.
    /// </summary>
    public void SetResultSymbol()
    {
        _n_check_index = _n_stop_index - 1;

        if(_n_check_index == -1)
        {
            _n_check_index = liNStreamData.Count - 1;
        }

        if(arrNResultSymbol == null)
        {
            // Allocated only when none exists; three entries are written below.
            arrNResultSymbol = new uint[3];
        }
        for(int i = 0; i < 3; ++i)
        {
            if(_n_check_index >= liNStreamData.Count)
            {
                _n_check_index = 0;
            }

            arrNResultSymbol[i] = liNStreamData[_n_check_index];

            _n_check_index++;
        }
    }

    /// <summary>
    /// Keeps the caller's list itself, not a copy. The old list is cleared first, so passing the
    /// list already held leaves it empty.
    /// </summary>
    public void SetRenewalReel(List<uint> _liNStreamData)
    {
        this.liNStreamData.Clear();
        this.liNStreamData = _liNStreamData;
    }

    protected virtual void SetInitOut()
    {
    }

    /// <summary>
    /// Takes child i of this transform as slot i with id 0; InsertSymbol then swaps it for a pooled
    /// symbol of strip id i at the same position and sibling index. The transform needs at least as
    /// many children as there are slots.
    /// </summary>
    public void SetInitRenewalReel()
    {
        for (int i = 0; i < arrSymbol.Length; ++i)
        {
            arrSymbol[i] = sReelManager.GetSymbol(this.trsMy.GetChild(i).gameObject, 0);
            InsertSymbol(i, liNStreamData[i]);
        }
    }

    /// <summary>
    /// Maps a visible row to a slot through the indices registered by InsertCurrentSymbol; with
    /// none registered, every row maps to slot 0.
    /// </summary>
    public Symbol GetShowSymbol(int _nSymbolIndex)
    {
        if (liNCurrentSymbolIndex.Count > 0)
        {
            return arrSymbol[liNCurrentSymbolIndex[_nSymbolIndex]];
        }

        return arrSymbol[0];
    }

    /// <summary>
    /// x = index*spacing - spacing/2; index 2 gives 300 - 75 = 225 with the default spacing.
    /// </summary>
    public Vector3 GetUnderPos(int _nIndex)
    {
        return Vector3.right * ((_nIndex * fReelSymbolXDis) - (fReelSymbolXDis*0.5f));
    }


    /// <summary>
    ///  isAllSymbolOff - false 일경우 화면에 보여지는 심볼만, true 일경우 릴라인에 모든 심볼일 경우 
    /// </summary>
    public void SetAllSymbolDisable(bool _isOn, bool _isAllSymbolOff = false)
    {
        if (!_isAllSymbolOff)
        {
            for (int i = 0; i < sReelManager.bShowOneReelSymbolCnt; ++i)
            {
                // Goes through GetShowSymbol, so before results are registered every pass hits
                // slot 0.
                GetShowSymbol(i).set_show_disable_img(_isOn);               
            }
        }
        else
        {
            for (int i = 0; i < arrSymbol.Length; ++i)
            {
                arrSymbol[i].set_show_disable_img(_isOn);                
            }
        }
    }

    /// <summary>
    /// Applies the delay-reel speed step and clears the delay flag.
    /// </summary>
    public void SetChangeReelParamToDelay()
    {
        ChangeCurrentReelSpeed(this.SpinControlParam.nDelayReelSpeed);

        isDelayReelUse = false;
    }

    /// <summary>
    /// Step 5 gives 3500*5*0.2 = 3500 units/s. The raw step is kept as the start of the type 2
    /// ramp.
    /// </summary>
    public void ChangeCurrentReelSpeed(float _fSpeed)
    {
        this.fSpinCurrentSpeed = fBaseSpeed * (_fSpeed * 0.2f);
        this.fSpinSpeedIndex = _fSpeed;  
    }

    /// <summary>
    /// For box 0 or 1, chasing type 0 takes the box's nSpinSpeed and type 1 its type 1 start speed.
    /// Other boxes change speed only for type 1, using the shared values. The return value is
    /// always 0.
    /// </summary>
    protected float ChangeChaingParam()
    {
        if (this.nThrillBoxType == 0 || this.nThrillBoxType == 1)
        {
            if (nThrillChasingType == 0)
            {
                ChangeCurrentReelSpeed(this.sReelControl.arrChasingParam[nThrillBoxType].nSpinSpeed);
            }
            else if (nThrillChasingType == 1)
            {
                ChangeCurrentReelSpeed(this.sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1StartSpeed);
            }
        }
        else
        {
            if (nThrillChasingType == 1)
            {
                ChangeCurrentReelSpeed(this.sReelControl.SpecialChasing.fType1StartSpeed);
            }
        }

        return 0f;
    }

    /// <summary>
    /// Sets the flag once per spin; SetReelTurnParm resets it.
    /// </summary>
    public void PlaySoundShowSpecialSymbol()
    {
        if(isSpecialSndOn)
        {
            return;
        }

        isSpecialSndOn = true;
    }

    /// <summary>
    /// Resets the per-spin special flags. The chasing type becomes -1, which MoveThrill runs
    /// without a countdown.
    /// </summary>
    public void InitSpecialStopAnimation()
    {
        this.nScatterOn = -1;
        this.nBonusOn = -1;
        this.nJackpotOn = -1;
        this.nNormalOn = 1;
        this.nThrillBoxType = -1;
        this.nThrillChasingType = -1;
    }

    /// <summary>
    /// Stops the source but keeps the reference, unlike SetThrillBox(false).
    /// </summary>
    protected void StopChasingBgm()
    {
        if (asChasingSnd == null)
        {
            return;
        }

        asChasingSnd.Stop();       
    }

    /// <summary>
    /// CheckCurrentSpinTimer replaces any positive value with 3 to 5 s once the result arrives, so
    /// a value set before then only lasts if it is 0 or less.
    /// </summary>
    public void SetReelCurrentTImer(float _fTime)
    {
        this.fCurrentSpinTimer = _fTime;
    }

    public void set_reel_able_stop(bool is_reel_able_stop_)
    {
        _is_reel_able_stop = is_reel_able_stop_;
    }
    #endregion


    #region COROUTIN
    protected IEnumerator HeaderMoveCheckRollTime()
    {
        fCurrentThrillTime = 0f;
        // The header is chosen again before follower mode starts in the same frame, so
        // CheckHeaderMoveDis measures from the new header.
        InsertCurrentSymbol(GetResultSymbolId(), 8);
        SetCheckHeaderDis(true);
        // 0, 0 으로 돌림 

        LeanTween.moveLocal(arrSymbol[nMoveHeaderIndex].gameObject , Vector3.zero, 5f).setEase(_ani_curve);
        // The 5.2 s wait covers the 5 s tween before isRollEnd is set and the end callback runs.
        yield return new WaitForSeconds(5.2f);
        isRollEnd = true;
        _ac_end_event();
    }
    #endregion

    /// <summary>
    /// Derives the results from the strip at the given stop index and stores the callback.
    /// </summary>
    public void set_result_index(int n_stop_index_, System.Action ac_end_event_)
    {
        _n_stop_index = n_stop_index_;
        _ac_end_event = ac_end_event_;

        SetResultSymbol();
    }

    /// <summary>
    /// Takes ready-made results without reading the strip; the array is kept by reference.
    /// </summary>
    public void set_result_symbol(uint[] arr_n_result_symbol_, System.Action ac_end_event_)
    {
        _ac_end_event = ac_end_event_;
        arrNResultSymbol = arr_n_result_symbol_;
    }

    /// <summary>
    /// Hides the object each slot returns from GetGoObj; for MuurSymbol that is its disabled-state
    /// animator's object.
    /// </summary>
    public void init_symbol()
    {
        for(int i=0;i<arrSymbol.Length;i++)
        {
            arrSymbol[i].GetGoObj().SetActive(false);
        }
    }
}
