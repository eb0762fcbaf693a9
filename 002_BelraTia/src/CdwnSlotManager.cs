using System.Collections.Generic;
using slot_machine;
using slot_machine.machine;

/// <summary>
/// The slot manager of the wild_nightmare machine: it keeps each result its indicator hands over
/// for the reels, and queues the free-spin batch.
/// </summary>
public class CdwnSlotManager : SlotManager
{
	public List<wild_nightmare.special_spin_result> _feature_spin_result = new List<wild_nightmare.special_spin_result>();

	void Awake()
	{
		MustRegister();
	}

	public void SetSpinResult(ref base_spin_result_5_row<symbol> r_)
	{
		set_result(r_);
	}

	public void SetSpinResult(ref wild_nightmare.special_spin_result r_)
	{
		eSpin = eSpinType.FEATURE_SPECIAL_REEL;
		set_result(r_);
	}

	public void SetSpinResult(ref List<wild_nightmare.special_spin_result> l_, SlotSpinRequestParam spin_request_param_)
	{
		// The machine takes the results back into its pools once this returns, so copies are kept.
		_feature_spin_result.AddRange(l_.ConvertAll(r => r.clone()));
		spin_request_param_.eSpin = eSpinType.FREE_SPIN;
		AddSlotSpinRequestParam(spin_request_param_);
	}

	void set_result(base_spin_result_5_row<symbol> r_)
	{
		_gain_coin = r_.get_return_coin();
		if (sReelManager == null) return;
		sReelManager.liBSymbolResultIndex.Clear();
		sReelManager.liBSymbolResultIndex.Add(r_.get_stop_pos());
	}
}
