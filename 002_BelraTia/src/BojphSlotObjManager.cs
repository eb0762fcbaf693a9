/*
 * Switches the frame light animation by colour type: 1 plays Normal, 2 plays Respin, any other
 * value plays Feature, each restarted from its start on layer 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BojphSlotObjManager : SlotObjManager
{
    private void Awake()
    {
        MustRegister();
        InitCameraShow(true);
    }
        
    public override void SetChangeMachineColor(int _nColorType)
    {
		// When no animator is assigned, it is looked up by object name on first call.
		if (null == this.aniSlotMachineFrameColor)
		{
				this.aniSlotMachineFrameColor = GameObject.Find("FrameLightEFF").GetComponent<Animator>();
		}   
		if (_nColorType == 1) {
			this.aniSlotMachineFrameColor.Play("Normal", 0, 0f);
		}
		else if (_nColorType == 2) {
			this.aniSlotMachineFrameColor.Play("Respin", 0, 0f);
		}
		else {
			this.aniSlotMachineFrameColor.Play("Feature", 0, 0f);
		}
	}
	public Animator aniSlotMachineFrameColor;
}
