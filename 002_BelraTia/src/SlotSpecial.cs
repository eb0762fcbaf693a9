using UnityEngine;

/// <summary>
/// What the free-spin, re-spin and feature parts of a machine share: the managers they talk to.
/// </summary>
public abstract class SlotSpecial : MonoBehaviour
{
	protected SlotManager _slot_manager;
	protected ReelManager _reel_manager;
	protected SlotObjManager _slot_obj_manager;
	protected SlotFeature _slot_feature;
	protected SlotFreeSpin _slot_free_spin;
	protected SlotReSpin _slot_re_spin;
	protected WaitForSeconds wfs0_02 = new WaitForSeconds(0.02f);

	protected void MustRegister()
	{
		_slot_manager = FindObjectOfType<SlotManager>();
		_reel_manager = FindObjectOfType<ReelManager>();
		_slot_obj_manager = FindObjectOfType<SlotObjManager>();
		_slot_feature = FindObjectOfType<SlotFeature>();
		_slot_free_spin = FindObjectOfType<SlotFreeSpin>();
		_slot_re_spin = FindObjectOfType<SlotReSpin>();
	}

	public virtual void register_symbol_win() { }
}
