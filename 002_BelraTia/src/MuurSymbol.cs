/*
 * Slot symbol for this reel game. It registers with its reel on Awake and plays a stop effect that
 * hides the symbol image for one pass of the stop animator's current state. Dark and normal colors
 * are applied to the image, and GetGoObj hands out the serialized disabled-state animator's
 * object.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using core.foundation;

using BelraTia;
using UnityEngine.UI;

public class MuurSymbol : Symbol  
{
	[SerializeField] private Animator _ani_43_disable;
	
	void Awake()
	{
		MustRegisterReel();
	}
	
    public override void CheckBottomUp()
    {
        
    }



    public override IEnumerator ShowSymbolStopEffect(eSpinType e_spin_type_)
    {
        if(aniStopSymbolEffect == null)
        {
            yield break;
        }

        if(check_use_stop_animation(e_spin_type_) == false)
        {
            yield break;
        }


        goSymbolImg.gameObject.SetActive(false);
        aniStopSymbolEffect.gameObject.SetActive(true);

        // The wait length is layer 0's current state as read right after the effect object is
        // activated.
        yield return new WaitForSeconds(aniStopSymbolEffect.GetCurrentAnimatorStateInfo(0).length);


        aniStopSymbolEffect.gameObject.SetActive(false);
        goSymbolImg.gameObject.SetActive(true);

    }

    public override void SetSymbolColor(bool _isDark, int _nUseType = 0)
    {
		// Symbol 44 keeps its color whatever the dark flag says.
		if(get_symbol_id == 44)
		{
			return;
		}

        if(!_isDark)
        {            
            imgSymbol.color = clNormal;            
        }
        else
        {
            imgSymbol.color = clDisable;
        }      
    }


	public override GameObject GetGoObj()
	{
		return _ani_43_disable.gameObject;
	}

}
