/*
 * Plays the frame light animation that matches a machine color type, restarting the chosen state
 * from its beginning on layer 0; Awake registers the manager and sets up the camera show.
 */
using BelraTia;
using UnityEngine;
using core.foundation;

public class MuurSlotObjManager : SlotObjManager
{
    public Animator aniSlotMachineFrameColor;
    private void Awake()
    {
        MustRegister();
        InitCameraShow(true);
    }

    public override void SetChangeMachineColor(int _nColorType)
    {
        if(aniSlotMachineFrameColor == null)
        {
            // With no animator assigned in the inspector, it is found by object name;
            // GameObject.Find only returns active objects.
            aniSlotMachineFrameColor = GameObject.Find("FrameLightEFF").GetComponent<Animator>();
        }

        // 1 plays Normal, 2 plays Respin, and any other value, 0 or negative included, plays
        // Feature.
        if(_nColorType == 1)
        {
            aniSlotMachineFrameColor.Play("Normal",0,0f);
        }
        else if(_nColorType == 2)
        {
            aniSlotMachineFrameColor.Play("Respin",0,0f);
        }
        else
        {
            aniSlotMachineFrameColor.Play("Feature",0,0f);
        }


    }


}
