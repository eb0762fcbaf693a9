/*
 * Draws a text value as a row of sprite glyphs and can count a number up to a new value over time.
 * On first use it finds or creates an "ImageFont" child and caches that child's Image slots. Every
 * SetString overload follows the same order. AllClear resets the layout, GetStringIndex maps each
 * character to a sprite index and adds to the total width, CalculateWidth picks the start X, and
 * SetShowImage positions the slots and hides the rest. set_text_tween_gold runs the
 * EventSetLabelTween coroutine, which calls SetString every 0.02 seconds with the formatted value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using core.system.text;

public class ImageFont : MonoBehaviour
{
	public float SetTweeningTime { set { fTweeningTime = value; } } //float를 매개변수로 받기위해 property처리

	/// <summary>
	/// Indexed by what GetStringIndex returns: a digit character uses its own value, 0 to 9, and
	/// the other characters use the BONUS_NUMBER_INDEX values.
	/// </summary>
	[Tooltip("-2: reserved space 10:comma 11~14:KMBT 15:dot 16:X 17:% 18:$")]
	[SerializeField]
	Sprite[] arrSprImageNum;
	/// <summary>
	/// Both arrays are filled by MustRegister in reverse child order, so slot 0 is the last child
	/// of the glyph container.
	/// </summary>
	Image[] arrImgFont;
	Transform[] arrTrsFont;

	[SerializeField]
	float fTweeningTime = 1.0f; //트위닝 처리 타임
	[SerializeField]
	float fSpriteWidth = 64f; //각 폰트 가로 길이
	[SerializeField]
	float fSpriteHeight = 84f; //각 폰트 세로 길이
	[SerializeField]
	float fCommaDwonPos; //콤마의 y축 위치

	[SerializeField]
	Color32 clTxt = new Color32(255, 255, 255, 255);

	[SerializeField] public string strInitPrice;

	enum ImageFontAssign
	{
		MIDDLE,
		LEFT,
		RIGHT,
	}

	[SerializeField]
	bool isUseTxtColor;
	[SerializeField]
	ImageFontAssign TxtAssign;
	Transform trsImageNumFont;
	readonly float fCommaStart = 0.75f; //콤마 시작 위치
	readonly float fCommaEnd = 0.75f; //콤마 끝 위치
	readonly float fFullStopStart = 0.75f; //점 시작 위치
	readonly float fFullStopEnd = 0.75f; //점 끝 위치
	float fStartPosX = 0f; //초기 x값
	float fTotalLength = 0f; //폰트가 총 차지하는 x길이
	/// <summary>
	/// Scales the horizontal step between glyphs and the start offset, but not the sprite size that
	/// AllClear sets.
	/// </summary>
	[SerializeField]
	float _f_width_percent = 1.0f;

	/// <summary>
	/// Characters of the string being laid out; CalculateWidth reads its length.
	/// </summary>
	char[] arrCValue = null;
	/// <summary>
	/// Sprite indices waiting for SetShowImage, which dequeues every entry, so the queue is empty
	/// after each layout.
	/// </summary>
	System.Collections.Generic.Queue<int> quNSlotImage = new System.Collections.Generic.Queue<int>();

	bool isRegister;
	string strRegister;
	string _str_prev_value = string.Empty;

	/// <summary>
	/// Current and look-ahead indices, so SetNextPos can narrow a digit's step when a comma or full
	/// stop follows it.
	/// </summary>
	int nSpriteIndex = -1;
	int nNextSpriteIndex = -1;

	ulong lOriginalValue; //기존 값
	ulong lValue; //구할 값

	Vector3 v3ImagePos = Vector3.zero; //이미지 프리팹 절대값 처리용

	readonly string _event_set_label_tween = "EventSetLabelTween";
	float fDelayTime; //트윙 지연 시간

	/// <summary>
	/// Threshold at or above which numberToCredit shortens tweened values; 0 means the tween uses
	/// the money format instead.
	/// </summary>
	ulong _l_use_kmbt = 0;
	System.Action _ac_end_event = null;

	/// <summary>
	/// When nonzero, selects the StringKit format for tweened values and overrides _l_use_kmbt.
	/// </summary>
	int _money_view_type = 0;
	int _max_count = 0;

	/// <summary>
	/// With _money_view_type set, values at or above this switch to the KMBT format with
	/// _kmbt_max_cnt; 0 disables the switch.
	/// </summary>
	ulong _kmbt_start = 0;
	int _kmbt_max_cnt = 0;

	void Awake()
	{
		InsImageFont();
	}

	/// <summary>
	/// Hides every slot, drops any queued indices and stops a running tween. It clears
	/// _str_prev_value so the next SetString always lays out again.
	/// </summary>
	public void Init()
	{
		if (arrImgFont != null)
		{
			for (int i = 0; i < arrImgFont.Length; i++)
				arrImgFont[i].gameObject.SetActive( false );
		}

		quNSlotImage.Clear();

		StopAllCoroutines();
		isEventTweening = false;
		isTweenOnEnable = false;

		_str_prev_value = string.Empty;

		lOriginalValue = 0;
		lValue = 0;
	}

	//처음 오브젝트 생성 처리	
	void InsImageFont()
	{
		// Already set up. SetString calls this when the container is missing, and this method
		// calls SetString in turn, so the early return keeps the two from looping.
		if ( trsImageNumFont != null )
			return;

		Transform trsImageFont = null;
		trsImageFont = transform.Find("ImageFont");

		// A container already placed under this object is reused as is; otherwise the prefab is
		// instantiated and fitted to the local origin.
		if (trsImageFont == null)
		{
			trsImageNumFont = Instantiate(Resources.Load("Base/ImageFont") as GameObject).transform;
			trsImageNumFont.name = "ImageFont";
			trsImageNumFont.SetParent(transform);
			trsImageNumFont.localScale = Vector3.one;
			trsImageNumFont.localPosition = Vector3.zero;
			trsImageNumFont.localEulerAngles = new Vector3( 0, 0, 0 );

			// The inspector colour is applied only to a freshly instantiated container.
			if (isUseTxtColor ) 
			{
				for (int i = 0; i < trsImageNumFont.childCount; i++) 
				{
					trsImageNumFont.GetChild(i).GetComponent<Image> ().color = clTxt;
				}
			}
		}
		else
		{
			trsImageNumFont = trsImageFont;
		}

		trsImageFont = null;

		// Slots must be cached before SetString indexes arrImgFont.
		MustRegister();

		SetString( strInitPrice );
	}

	public void SetTextColor( Color32 _clTxt)
	{
		// Loops over the container's child count, which MustRegister also used to size arrImgFont.
		for (int i = 0; i < trsImageNumFont.childCount; i++) 
		{
			arrImgFont [i].color = _clTxt;
		}
	}

	void MustRegister()
	{
		// Reverses the hierarchy: for 3 children, slot 0 is child 2 and slot 2 is child 0.
		arrTrsFont = new Transform[trsImageNumFont.childCount];
		arrImgFont = new Image[trsImageNumFont.childCount];

		int nChildIndex = 0;
		for (int i = trsImageNumFont.childCount-1; i >= 0; i--)
		{
			arrTrsFont[i] = trsImageNumFont.GetChild(nChildIndex);
			arrImgFont[i] = arrTrsFont[i].GetComponent<Image>();
			nChildIndex++;
		}
	}

	void AllClear()
	{
		// Every slot gets the configured sprite size, and the start X and total width return to
		// zero, because GetStringIndex adds to fTotalLength again.
		v3ImagePos.Set(fSpriteWidth, fSpriteHeight, 0);
		for (int i = 0; i < arrImgFont.Length; i++)
			arrImgFont[i].rectTransform.sizeDelta = v3ImagePos;

		fStartPosX = 0f;
		fTotalLength = 0f;
	}

	/// <summary>
	/// Lays out the number right away with no tween. The none type leaves the string empty, which
	/// hides every slot through SetShowImage.
	/// </summary>
	public void SetString(ulong _lValue, StringKit.MONEY_VIEW_TYPE _type )
	{
		lValue = _lValue;

		if (trsImageNumFont == null)
			InsImageFont();

		AllClear();

		string _strValue = string.Empty;

		if (_type != StringKit.MONEY_VIEW_TYPE.none)
			_strValue = _lValue.numberToString(( int )_type);

		_str_prev_value = _strValue;
		arrCValue = _strValue.ToCharArray();
		int nStringValueIndex = -1;

		// GetStringIndex also adds each glyph's width to fTotalLength, so this loop has to run
		// before CalculateWidth.
		for (int i = 0; i < arrCValue.Length; i++)
		{
			nStringValueIndex = GetStringIndex(arrCValue[i]);

			if (nStringValueIndex == -1)
				continue;

			quNSlotImage.Enqueue(nStringValueIndex);
		}

		CalculateWidth();
		SetShowImage();
	}

	/// <summary>
	/// Same as the enum overload, but the type is a raw int and max_count is passed on to
	/// numberToString. Type 0 gives an empty string.
	/// </summary>
	public void SetString(ulong _lValue, int _type, int _max_count = 0 )
	{
		lValue = _lValue;

		if (trsImageNumFont == null)
			InsImageFont();

		AllClear();

		string _strValue = string.Empty;

		if (_type != 0 )
			_strValue = _lValue.numberToString(_type, _max_count);

		_str_prev_value = _strValue;
		arrCValue = _strValue.ToCharArray();
		int nStringValueIndex = -1;

		for (int i = 0; i < arrCValue.Length; i++)
		{
			nStringValueIndex = GetStringIndex(arrCValue[i]);

			if (nStringValueIndex == -1)
				continue;

			quNSlotImage.Enqueue(nStringValueIndex);
		}

		CalculateWidth();
		SetShowImage();
	}

	public void SetString(string _strValue)
	{
		if (trsImageNumFont == null)
			InsImageFont();

		// An empty string hides all slots and clears the previous value. Then an empty value
		// reaches SetShowImage only through the numeric overloads.
		if (_strValue.CompareTo(string.Empty) == 0 )
		{
			for (int i = 0; i < arrImgFont.Length; i++)
				arrImgFont[i].gameObject.SetActive(false);

			_str_prev_value = string.Empty;

			return;
		}

		// The tween calls this every step, so an unchanged string skips the layout. The numeric
		// overloads store _str_prev_value too.
		if (_str_prev_value.CompareTo(_strValue) == 0)
			return;

		_str_prev_value = _strValue;

		// Reached only when the text changed; the layout runs again from zero.
		AllClear();

		arrCValue = null;
		arrCValue = _strValue.ToCharArray();

		int nStringValueIndex = -1;
		//string 값 처리 할당
		for (int i = 0; i < arrCValue.Length; i++)
		{
			nStringValueIndex = GetStringIndex(arrCValue[i]);

			if (nStringValueIndex == -1)
				continue;

			quNSlotImage.Enqueue(nStringValueIndex);
		}

		//글씨 길이의 중간값 처리
		CalculateWidth();
		//폰트 이미지 보여주는 로직
		SetShowImage();
	}

	/// <summary>
	/// Shows the text now and stores it, so the next OnEnable applies it once more.
	/// </summary>
	public void SetRegisterString(string _strRegister)
	{
		SetString(_strRegister);
		strRegister = _strRegister;
		isRegister = true;
	}

	void CalculateWidth()
	{
        // Example with 64-wide sprites and a percent of 1: "1,234" gives a total of 4×64 + 32 =
        // 288. MIDDLE starts at -(288-64)×0.5 = -112 and RIGHT at -224. LEFT and single characters
        // start at 0.
        if ( arrCValue.Length == 1 || TxtAssign == ImageFontAssign.LEFT )
        {
            fStartPosX = 0;
        }
        else if ( TxtAssign == ImageFontAssign.RIGHT )
        {
            fStartPosX = (( fTotalLength - fSpriteWidth ) * _f_width_percent ) * -1;
        }
        else
        {
            fStartPosX = (( fTotalLength - fSpriteWidth ) * 0.5f * _f_width_percent ) * -1;
        }
	}

	void SetShowImage()
	{
		nSpriteIndex = -1;
		nNextSpriteIndex = -1;

		// Each pass takes the previous look-ahead as the current index. On the last pass nothing
		// is left to dequeue, so the look-ahead keeps its old value.
		int nCount = quNSlotImage.Count;
		for (int i = 0; i < nCount; i++)
		{
			if (nSpriteIndex == -1)
				nSpriteIndex = quNSlotImage.Dequeue();
			else
				nSpriteIndex = nNextSpriteIndex;

			if (quNSlotImage.Count > 0)
				nNextSpriteIndex = quNSlotImage.Dequeue();

			//nSpriteIndex가 0보다 작으면 폰트 이미지를 생성하지 않음
			if (nSpriteIndex >= 0)
			{
				arrImgFont[i].gameObject.SetActive(true);

				// Commas and full stops sit at the fCommaDwonPos height; all other glyphs sit at y
				// 0.
				if (nSpriteIndex != (int)BONUS_NUMBER_INDEX.FULL_STOP && nSpriteIndex != (int)BONUS_NUMBER_INDEX.COMMA)
					v3ImagePos.Set(fStartPosX, 0, 0);
				else
					v3ImagePos.Set(fStartPosX, fCommaDwonPos, 0);

				arrTrsFont[i].localPosition = v3ImagePos;
				arrImgFont[i].sprite = arrSprImageNum[nSpriteIndex];
			}
			else
				arrImgFont[i].gameObject.SetActive(false);

			SetNextPos(nSpriteIndex, nNextSpriteIndex);
		}

		// Slots beyond the character count stay hidden, so a shorter string leaves no stale
		// glyphs.
		for (int i = nCount; i < arrTrsFont.Length; i++)
			arrTrsFont[i].gameObject.SetActive(false);
	}

	void SetNextPos(int _nCurrentIndex, int _nNextIndex)
	{
        // Digits and the reserved space (-2) take this branch. A digit followed by a comma or full
        // stop advances only 0.75 of a width, for example 48 instead of 64, and the comma then
        // advances another 48.
        if ( _nCurrentIndex < 10 ) 
        {
		    if (_nNextIndex == ( int )BONUS_NUMBER_INDEX.FULL_STOP || _nNextIndex == ( int )BONUS_NUMBER_INDEX.COMMA)
		    {
                if (_nNextIndex == ( int )BONUS_NUMBER_INDEX.COMMA)
                    fStartPosX += fSpriteWidth * fCommaStart * _f_width_percent;
                else if (_nNextIndex == ( int )BONUS_NUMBER_INDEX.FULL_STOP)
                    fStartPosX += fSpriteWidth * fFullStopStart * _f_width_percent;
            }
            else
            {
                //폰트 다음 X 위치 값 처리
                if (_nCurrentIndex == (int)BONUS_NUMBER_INDEX.COMMA)
					fStartPosX += fSpriteWidth * fCommaEnd * _f_width_percent;
				else if (_nCurrentIndex == (int)BONUS_NUMBER_INDEX.FULL_STOP)
					fStartPosX += fSpriteWidth * fFullStopEnd * _f_width_percent;
				else if (_nCurrentIndex == (int)BONUS_NUMBER_INDEX.RESERVED_SPACE) //-2
					fStartPosX += fSpriteWidth * _f_width_percent *0.5f;
                else
					fStartPosX += fSpriteWidth * _f_width_percent;
            }
        }
        else
        {
            //폰트 다음 X 위치 값 처리
            if (_nCurrentIndex == (int)BONUS_NUMBER_INDEX.COMMA)
				fStartPosX += fSpriteWidth * fCommaEnd * _f_width_percent;
			else if (_nCurrentIndex == (int)BONUS_NUMBER_INDEX.FULL_STOP)
				fStartPosX += fSpriteWidth * fFullStopEnd * _f_width_percent;
			else if (_nCurrentIndex == (int)BONUS_NUMBER_INDEX.RESERVED_SPACE) //-2
				fStartPosX += fSpriteWidth * _f_width_percent * 0.5f;
            else
				fStartPosX += fSpriteWidth * _f_width_percent;
        }
	}

	/// <summary>
	/// Digits and K, M, B and T add a full sprite width to fTotalLength; the comma, full stop, X,
	/// %, $ and space add half a width.
	/// </summary>
	int GetStringIndex(char _cValue)
	{
		int _nStringValue = -1;
		switch (_cValue)
		{
			case 'K':
				_nStringValue = (int)BONUS_NUMBER_INDEX.NUM_KMBT_K;
				fTotalLength += fSpriteWidth;
				break;
			case 'M':
				_nStringValue = (int)BONUS_NUMBER_INDEX.NUM_KMBT_M;
				fTotalLength += fSpriteWidth;
				break;
			case 'B':
				_nStringValue = (int)BONUS_NUMBER_INDEX.NUM_KMBT_B;
				fTotalLength += fSpriteWidth;
				break;
			case 'T':
				_nStringValue = (int)BONUS_NUMBER_INDEX.NUM_KMBT_T;
				fTotalLength += fSpriteWidth;
				break;
			case ',':
				_nStringValue = (int)BONUS_NUMBER_INDEX.COMMA;
				fTotalLength += fSpriteWidth * 0.5f;
				break;
			case '.':
				_nStringValue = (int)BONUS_NUMBER_INDEX.FULL_STOP;
				fTotalLength += fSpriteWidth * 0.5f;
				break;
			case 'X':
				_nStringValue = (int)BONUS_NUMBER_INDEX.X;
				fTotalLength += fSpriteWidth * 0.5f;
				break;
			case '%':
				_nStringValue = (int)BONUS_NUMBER_INDEX.PERSENT;
				fTotalLength += fSpriteWidth * 0.5f;
				break;
			case '$':
				_nStringValue = (int)BONUS_NUMBER_INDEX.DOLLAR;
				fTotalLength += fSpriteWidth * 0.5f;
				break;
			default: //reserved space
				if (_cValue == ' ')
				{
					_nStringValue = (int)BONUS_NUMBER_INDEX.RESERVED_SPACE;
					fTotalLength += fSpriteWidth * 0.5f;
				}
				else
				{
					// A digit character parses to its own value, which is also its sprite index.
					int.TryParse(_cValue.ToString(), out _nStringValue);
					fTotalLength += fSpriteWidth;
				}
				break;
		}
		return _nStringValue;
	}


	/// <summary>
	/// A nonzero money_view_type takes precedence and turns numberToCredit off. Otherwise
	/// l_use_kmbt_ is the threshold from which numberToCredit shortens values; 0 means never.
	/// </summary>
	public void set_text_tween_gold(ulong _lValue, float _fDelayTime = 0, bool _isTweenSave = false, ulong l_use_kmbt_ = 0, System.Action ac_end_event_ = null , 
		int money_view_type = 0, int max_count = 0, ulong kmbt_start_ = 0, int kmbt_max_cnt_ = 0)
	{
		// Stops any running tween first, so each call replaces the last.
		StopAllCoroutines();

		isEventTweening = false;

		if( money_view_type != 0 )
		{
			_money_view_type = money_view_type;
			_max_count = max_count;
			_l_use_kmbt = 0;
		}
		else
		{
			_l_use_kmbt = l_use_kmbt_;
			_money_view_type = 0;
			_max_count = 0;
		}

		fDelayTime = _fDelayTime;

		// Without _isTweenSave the count starts from 0. With it, the count starts from lValue,
		// which a tween that was cut off leaves at its last shown value.
		if (!_isTweenSave)
            lValue = 0;

		lOriginalValue = lValue;
		lValue = _lValue;
		_ac_end_event = ac_end_event_;

		_kmbt_start = kmbt_start_;
		_kmbt_max_cnt = kmbt_max_cnt_;

		// A coroutine starts only on an object active in the hierarchy; on any other, OnEnable
		// starts this tween.
		isTweenOnEnable = !gameObject.activeInHierarchy;
		if ( gameObject.activeInHierarchy )
			StartCoroutine(_event_set_label_tween, false);
	}

	void OnEnable()
	{
		if (isRegister)
		{
			SetString(strRegister);
			isRegister = false;
		}

		// Disabling the object stops its coroutines but leaves isEventTweening true. The retry
		// keeps lBaseValue and lSubValue and replays the full duration from the base value,
		// including the delay. A tween asked for while inactive starts here from the beginning.
		if (isEventTweening == false && isTweenOnEnable == false)
			return;

		// A true argument means a resumed tween that keeps its saved base and difference.
		StartCoroutine(_event_set_label_tween, !isTweenOnEnable);
		isTweenOnEnable = false;
	}

	public bool is_event_tweening()
	{
		return isEventTweening;
	}

	/// <summary>
	/// Cached, so each tween step reuses one wait object.
	/// </summary>
	WaitForSeconds _wfs_0_02f = new WaitForSeconds(0.02f);

	public string numberToCredit(ulong coin_)
	{
		string _str_result = string.Empty;

		// Example: 1,234,567 has 7 digits, so the unit index is 6/3-1 = 1 (M) and the whole part
		// is 1. The first digit is removed and 3 are kept, giving "1.234M". 12,345 gives index 0,
		// whole 12, two decimals: "12.34K".
		if (coin_ >= _l_use_kmbt)
		{
			string _str_number = coin_.ToString();
			int _n_whole = 0;
			int _n_len = _str_number.Length - 1;
			int _n_unit_index = 0;
			// 4–6 digits give K, 7–9 M, 10–12 B and 13–15 T.
			_n_unit_index = _n_len / 3 - 1;

			string _str_second = string.Empty;

			if (_n_unit_index == 0)
				_n_whole = (int)(coin_ * 0.001);
			else if (_n_unit_index == 1)
				_n_whole = (int)(coin_ * 0.000001);
			else if (_n_unit_index == 2)
				_n_whole = (int)(coin_ * 0.000000001);
			else if (_n_unit_index == 3)
				_n_whole = (int)(coin_ * 0.000000000001);

			_str_second = coin_.ToString();

			// Fewer whole digits leave room for more decimals, so the output always has four
			// digits.
			if (_n_whole < 10)
			{
				_str_second = _str_second.Remove(0, 1);
				_str_second = _str_second.Remove(3);
			}
			else if (_n_whole < 100)
			{
				_str_second = _str_second.Remove(0, 2);
				_str_second = _str_second.Remove(2);
			}
			else
			{
				_str_second = _str_second.Remove(0, 3);
				_str_second = _str_second.Remove(1);
			}

			char[] _KMBT = { 'K', 'M', 'B', 'T' };

			_str_result = string.Format("{0}.{1}{2}", _n_whole, _str_second, _KMBT[_n_unit_index]);
		}
		else
		{
			// Values under the threshold are grouped with commas, for example 9999 gives "9,999".
			_str_result = string.Format("{0}{1:#,##0}", string.Empty, coin_);
		}

		return _str_result;
	}
	/// <summary>
	/// Counts from lBaseValue to lBaseValue + lSubValue. fdurationTime grows by the frame's
	/// deltaTime on each pass, and the label refreshes between 0.02-second waits.
	/// </summary>
	IEnumerator EventSetLabelTween(bool _isRetry)
	{
		isEventTweening = true;

		float fDuration = fTweeningTime; //트위닝이 완료될 때까지 시간

		fdurationTime = 0;

		if (_isRetry == false)
		{
			// Counts upward from the old value. Example: 200 to 500 gives base 200 and a
			// difference of 300.
			if (lValue >= lOriginalValue)
			{
				lSubValue = lValue - lOriginalValue; //차이값 저장
				lBaseValue = lOriginalValue; //기존값 저장
			}
			else
			{
				// A lower target counts up from 0 instead. Example: 500 to 300 shows 0 rising to
				// 300.
				lSubValue = lValue; //차이값 저장
				lOriginalValue = 0;
				lBaseValue = lOriginalValue; //기존값 저장
			}
		}

		//트위닝 지연 시간이 있으면 해당 시간 만큼 대기
		if (fDelayTime != 0)
			yield return new WaitForSeconds(fDelayTime);

		while (fdurationTime < fDuration)
		{
			fdurationTime += Time.deltaTime;
			float fDurationPer = fdurationTime / fDuration; // 0~1 : 100%

			if (fDurationPer > 1)
				fDurationPer = 1;

			// Multiplying by the float fraction can fall short of the target, so the value is set
			// again exactly after the loop.
			lValue = (ulong)(lSubValue * fDurationPer) + lBaseValue;
			// The same format choice as the final display below, so the last step matches the
			// tween's look.
			if (_money_view_type != 0 )
			{
				if (_kmbt_start == 0 || lValue < _kmbt_start)
				{
					SetString(StringKit.numberToString(lValue, _money_view_type, _max_count));
				}
				else
				{
					SetString(StringKit.numberToString(lValue, (int)StringKit.MONEY_VIEW_TYPE.KMBT, _kmbt_max_cnt));
				}
			} 
			else if (_l_use_kmbt == 0)
			{
				SetString(StringKit.numberToString(lValue, ((int)StringKit.MONEY_VIEW_TYPE.money)));
			}
			else
			{
				SetString(numberToCredit(lValue));
			}
			yield return _wfs_0_02f;
		}

		// Ends on the exact target, whatever the float steps gave.
		lValue = lBaseValue + lSubValue;

		if (_money_view_type != 0 ) 
		{
			if (_kmbt_start == 0 || lValue < _kmbt_start)
			{
				SetString(StringKit.numberToString(lValue, _money_view_type, _max_count));
			}
			else
			{
				SetString(StringKit.numberToString(lValue, (int)StringKit.MONEY_VIEW_TYPE.KMBT, _kmbt_max_cnt));
			}
		} 
		else if (_l_use_kmbt == 0)
		{
			SetString(StringKit.numberToString(lValue, ((int)StringKit.MONEY_VIEW_TYPE.money)));
		}
		else
		{
			SetString(numberToCredit(lValue));
		}

		// The callback is cleared after it runs, so it fires at most once per set_text_tween_gold
		// call.
		if (_ac_end_event != null)
		{
			_ac_end_event();
			_ac_end_event = null;
		}
		
		isEventTweening = false;
	}

	public ulong GetValue()
	{
		return lValue;
	}

	/// <summary>
	/// Kept in fields so a tween resumed from OnEnable reuses them.
	/// </summary>
	ulong lSubValue; //기존 값과 구할 값의 차
	ulong lBaseValue; //float를 곱한 값 넣어줄 곳

	bool isEventTweening;
	bool isTweenOnEnable;

	/// <summary>
	/// Public so set_duration_max can push it to the end, which makes the running loop exit on its
	/// next pass.
	/// </summary>
	[HideInInspector]
	public float fdurationTime;

	public void set_duration_max()
	{
        // Shows the final value now, using only the money or numberToCredit choice.
        fdurationTime = fTweeningTime;

        lValue = lBaseValue + lSubValue;
        if (_l_use_kmbt == 0)
        {
            SetString(StringKit.numberToString(lValue, ((int)StringKit.MONEY_VIEW_TYPE.money)));
        }
        else
        {
            SetString(numberToCredit(lValue));
        }
	}
}

/// <summary>
/// The sprite index of each ImageFont character that is not a digit.
/// </summary>
public enum BONUS_NUMBER_INDEX { RESERVED_SPACE = -2, COMMA = 10, NUM_KMBT_K = 11, NUM_KMBT_M = 12, NUM_KMBT_B = 13, NUM_KMBT_T = 14, FULL_STOP = 15, X = 16, PERSENT = 17, DOLLAR = 18 }
