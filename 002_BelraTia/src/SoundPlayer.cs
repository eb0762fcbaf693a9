/*
 * Plays sound effects through a growing pool of AudioSources on the singleton's object, and
 * background music through one separate source. A pooled source counts as free while its clip is
 * null. play_sound claims one through GetFreeSourceIndex, which also raises that source's play
 * count. EventSetSound then waits the delay, plays unless the sound option is off or mute is set,
 * and clears the clip afterwards. Comparing play counts lets a coroutine that was overtaken by a
 * newer play on the same source leave that source alone.
 */
using UnityEngine;
using core.foundation;
using BelraTia;

public class SoundPlayer : CSingleton<SoundPlayer>
{
	[SerializeField]
	AudioClip[] arrCommonSound;

	/// <summary>
	/// The music source is kept out of the pool, so stop_all_sound leaves it alone unless
	/// include_bgm is set.
	/// </summary>
	AudioSource asBgm = null;

	System.Collections.Generic.List<AudioSource> liAudioSource = new System.Collections.Generic.List<AudioSource>();
	// Plays started per source, so a wait left from an earlier play on a reused source leaves it alone.
	System.Collections.Generic.List<int> liPlayCount = new System.Collections.Generic.List<int>();

	void Awake()
	{
		asBgm = gameObject.AddComponent<AudioSource>();
	}

	public void InitSoundPlayer()
	{
		// Coroutines stop first, so no pending delay starts a clip after the reset.
		StopAllCoroutines();

		for(int i = 0; i < liAudioSource.Count; i++ )
		{
			liAudioSource[i].Stop();
			liAudioSource[i].clip = null;
		}

		asBgm.Stop();
		asBgm.clip = null;
	}

	/// <summary>
	/// Checked only when a play starts; sounds already playing keep going.
	/// </summary>
	bool _mute;
	public bool mute
	{
		set
		{
			_mute = value;
		}
	}

	public AudioSource play_sound(AudioClip _Audioclip, float _fVolume = 1.0f, float _fSndDelay = 0.0f, bool is_loop_ = false)
	{
		if (_Audioclip == null)
			return null;

		// The clip is set at once, which reserves the source during the delay.
		int nPlayNumber = GetFreeSourceIndex();
		liAudioSource[nPlayNumber].clip = _Audioclip;
		liAudioSource[nPlayNumber].volume = _fVolume;
		StartCoroutine(EventSetSound(nPlayNumber, _fSndDelay, 0.0f, is_loop_));

		return liAudioSource[nPlayNumber];
	}

	public AudioSource play_sound(GameSoundManager.SND_PARAM _sndParam, float _fSndDelay = 0.0f, float _fEndTime = 0.0f, bool is_loop_ = false)
	{
		if (_sndParam.Audio == null)
			return null;

		int _nAudioSourceNum = GetFreeSourceIndex();
		liAudioSource[_nAudioSourceNum].clip = _sndParam.Audio;
		liAudioSource[_nAudioSourceNum].volume = _sndParam.fLoundness;
		StartCoroutine(EventSetSound(_nAudioSourceNum, _fSndDelay, _fEndTime, is_loop_));

		return liAudioSource[_nAudioSourceNum];
	}

	public AudioSource play_sound(GameSoundManager.SND_PARM_TIME _SoundParam)
	{
		if (_SoundParam.Audio == null)
			return null;

		int _nAudioSourceNum = GetFreeSourceIndex();
		liAudioSource[_nAudioSourceNum].clip = _SoundParam.Audio;
		liAudioSource[_nAudioSourceNum].volume = _SoundParam.fLoundness;
		StartCoroutine(EventSetSound(_nAudioSourceNum, _SoundParam.fDelayTime));

		return liAudioSource[_nAudioSourceNum];
	}

	public AudioSource play_sound(GameSoundManager.SND_PARM_TIME _SoundParam, bool is_loop_ = false )
	{
		if (_SoundParam.Audio == null)
			return null;

		int _nAudioSourceNum = GetFreeSourceIndex();
		liAudioSource[_nAudioSourceNum].clip = _SoundParam.Audio;
		liAudioSource[_nAudioSourceNum].volume = _SoundParam.fLoundness;
		StartCoroutine(EventSetSound(_nAudioSourceNum, _SoundParam.fDelayTime, 0.0f, is_loop_ ));

		return liAudioSource[_nAudioSourceNum];
	}

	/// <summary>
	/// Stops only the first source holding this clip.
	/// </summary>
	public void stop_sound(GameSoundManager.SND_PARM_TIME _SoundParam )
	{
		if (_SoundParam.Audio != null)
		{
			for (int i = 0; i < liAudioSource.Count; i++)
			{
				if (liAudioSource[i].clip == _SoundParam.Audio)
				{
					liAudioSource[i].Stop();
					liAudioSource[i].clip = null;
					return;
				}
			}
		}
	}

	public void stop_all_sound( bool include_bgm = false )
	{
		for( int i = liAudioSource.Count-1; i>=0; i-- )
		{	
			liAudioSource[i].Stop();
			liAudioSource[i].clip = null;
		}

		if( include_bgm )
		{
			asBgm.Stop();
			asBgm.clip = null;
		}
	}

	/// <summary>
	/// Reading the count before the delay tells whether another play_sound has taken this source
	/// since.
	/// </summary>
	System.Collections.IEnumerator EventSetSound(int _nIndex, float _fSndDelay, float _fEndTime = 0.0f, bool is_loop_ = false )
	{
		int nPlayCount = liPlayCount[_nIndex];
		yield return new WaitForSeconds(_fSndDelay);

		if (liPlayCount[_nIndex] != nPlayCount)
			yield break;

		// With sound off the clip is cleared, so the source returns to the pool without playing.
		if (CSingleton<GlobalInstance>.Instance.data.option._sound == false || _mute)
		{
			liAudioSource[_nIndex].clip = null;
			yield break;
		}

		liAudioSource[_nIndex].loop = is_loop_;
		
		liAudioSource[_nIndex].Play();

		// A looping sound keeps its clip, so its source stays reserved until it is stopped.
		if (is_loop_ == true)
			yield break;
		
		// With no end time the clip is cleared 0.1 seconds after its length, unless the source was
		// reused in the meantime.
		if (_fEndTime == 0.0f)
		{
			if (liAudioSource[_nIndex].clip != null)
				yield return new WaitForSeconds(liAudioSource[_nIndex].clip.length + 0.1f);

			if (liPlayCount[_nIndex] == nPlayCount)
				liAudioSource[_nIndex].clip = null;
		}	
		else
		{
			yield return new WaitForSeconds(_fEndTime);
			
			// An end time stops the sound early, unless it already ended or the source was reused.
			if (liPlayCount[_nIndex] == nPlayCount && liAudioSource[_nIndex].clip != null)
			{
				liAudioSource[_nIndex].Stop();
				liAudioSource[_nIndex].clip = null;
			}	
		}
	}

	public AudioSource play_sound(GameSoundManager.SND_PARAM_VOLUME _SoundParam, System.Action onComplete = null)
	{
		AudioSource _as = play_sound(_SoundParam.Audio, _SoundParam.fVolume);

		// The callback waits the clip's length from this call; the delay and the sound option are
		// not counted.
		if (onComplete != null)
			if (_SoundParam.Audio != null)
				StartCoroutine(WaitForComplete(_SoundParam.Audio.length, onComplete));

		return _as;
	}

	public AudioSource play_sound(GameSoundManager.SND_PARM_TIME _SoundParam, System.Action onComplete = null)
	{
		AudioSource _as = play_sound(_SoundParam);

		if (onComplete != null)
			if (_SoundParam.Audio != null)
				StartCoroutine(WaitForComplete(_SoundParam.Audio.length, onComplete));

		return _as;
	}

	System.Collections.IEnumerator WaitForComplete(float waiting, System.Action onComplete)
	{
		yield return new WaitForSeconds(waiting);
		onComplete();
	}

	/// <summary>
	/// Unlike the SND_PARM_TIME overload, this stops every source holding the clip.
	/// </summary>
	public void stop_sound(GameSoundManager.SND_PARAM_VOLUME _SoundParam)
	{
		if (_SoundParam.Audio != null)
		{
			for (int i = 0; i < liAudioSource.Count; i++)
			{
				if (liAudioSource[i].clip == _SoundParam.Audio)
				{
					liAudioSource[i].Stop();
					liAudioSource[i].clip = null;
				}
			}
		}
	}

	/// <summary>
	/// Plays again only while some source still holds this clip, meaning it is pending or still
	/// playing.
	/// </summary>
	public void play_sound_if_not_stopped(GameSoundManager.SND_PARAM_VOLUME _SoundParam, System.Action onComplete)
	{
		if (_SoundParam.Audio != null)
		{
			for (int i = 0; i < liAudioSource.Count; i++)
			{
				if (liAudioSource[i].clip == _SoundParam.Audio)
				{
					play_sound(_SoundParam, onComplete);
                    return;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first source whose clip is null; null sources are skipped.
	/// </summary>
	int GetFreeSourceIndex()
	{
		int _nPlayNumber = -1;

		//사운드가 재생이 끝난 상태로 쌓여있지 않으면 리스트에 추가, 재생중인 오브젝트 중에서 재생이 완료된 오브젝트를 찾자
		for (int i = 0; i < liAudioSource.Count; i++)
		{
			if (liAudioSource[i] == null)
				continue;

			if (liAudioSource[i].clip != null)
				continue;

			_nPlayNumber = i;
			break;
		}

		// Every source is busy, so the pool grows by one source and a matching count entry.
		if (_nPlayNumber == -1)
		{
			liAudioSource.Add(gameObject.AddComponent<AudioSource>());
			liPlayCount.Add(0);
			_nPlayNumber = liAudioSource.Count - 1;
		}

		// Raising the count makes older coroutines on this source ignore it.
		liPlayCount[_nPlayNumber]++;

		return _nPlayNumber;
	}

	public void PlayBgm(AudioClip _Audioclip, float _fVolume = 1.0f, bool _isLoop = true)
	{
		if (CSingleton<GlobalInstance>.Instance.data.option._sound == false || _mute)
			return;

		// A different clip restarts playback with the new volume. The same clip keeps playing and
		// only its loop flag changes.
		if( asBgm.clip == null || asBgm.clip != _Audioclip )
		{
			asBgm.clip = _Audioclip;
			asBgm.volume = _fVolume;
			asBgm.loop = _isLoop;
			asBgm.Play();
		}
		else
		{
			asBgm.loop = _isLoop;

			if( asBgm.isPlaying == false )
				asBgm.Play();
		}
	}

	/// <summary>
	/// The clip stays assigned, so ResumeBgm and get_bgm_name still work.
	/// </summary>
	public void StopBgm()
	{
		asBgm.Stop();
	}


    public void ResumeBgm()
    {
        if (asBgm.clip != null)
        {
            if (!asBgm.isPlaying)
            {
                asBgm.Play();                
            }
        }
    }

	public string get_bgm_name()
	{
		if (asBgm.clip == null )
			return string.Empty;

		return asBgm.clip.name;
	}

	/// <summary>
	/// The current pass finishes, and the music then stops.
	/// </summary>
	public void StopContinueBgm()
	{
		asBgm.loop = false;
	}
}
