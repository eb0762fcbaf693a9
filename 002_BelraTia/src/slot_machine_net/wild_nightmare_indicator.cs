/*
 * Connects the wild_nightmare machine to the game's SlotManager and CdwnSlotManager components.
 * run chooses between a base spin and a ten-round free spin from _is_scatter. A base result sets
 * that flag from is_hit_scatter(), is_hit_free_spin sets it directly, and a successful free-spin
 * run clears it. The result overloads copy coins and line numbers into the shared _spin_request
 * and forward each result during the machine's callback, before the machine recycles it.
 * SetSlotManager has to run before SetReelList, which builds the machine from the manager's lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace slot_machine_net
{
	public class wild_nightmare_indicator
	{	
        private bool _is_scatter;
        public bool _is_bonus;
        public slot_machine.machine.wild_nightmare _machine = null;
		private SlotSpinRequestParam _spin_request = new SlotSpinRequestParam();
		private SlotManager _slot_manager;
		private CdwnSlotManager _cdwn_slot_manager;
		//!!
		public List<slot_machine.machine.wild_nightmare.count_per_rate> _li_count_per_rate
		 = new List<slot_machine.machine.wild_nightmare.count_per_rate>();
		/// <summary>
		/// Both of these are read when SetReelList builds the machine, so they must be set first.
		/// Later edits no longer reach the machine.
		/// </summary>
		public ushort _feature_probability;
		//!!
	
        private void result( ref slot_machine.machine.base_spin_result_5_row< slot_machine.symbol > r_ )
        {
			int scount = r_.get_result_match_line().Count;
			_spin_request.lTotalCoin = r_.get_return_coin();
			_spin_request.lines_arr = null;
			// A fresh array per result, sized to this spin's matched line count.
			_spin_request.lines_arr = new ulong[ scount ];
			for( int li = 0 ; li < scount ; li ++ )
			{
				_spin_request.lines_arr[ li ] = r_.get_result_match_line()[ li ].get_line_no();
            }
			_spin_request.eSpin = _slot_manager.eSpin;
			_slot_manager.AddSlotSpinRequestParam( _spin_request );

			_cdwn_slot_manager.SetSpinResult( ref r_ );

			_is_scatter = r_.is_hit_scatter();
			_is_bonus = r_.is_hit_bonus();
			// The manager's free-spin flag mirrors the scatter hit, which also makes the next run
			// start the free-spin path.
			_slot_manager._is_on_free_spin = _is_scatter;
			_slot_manager._is_on_bonus = _is_bonus;
		}

		private void result( ref slot_machine.machine.wild_nightmare.special_spin_result r_ )
		{
			int scount = r_.get_result_match_line().Count;
			_spin_request.lTotalCoin = r_.get_return_coin();
			_spin_request.lines_arr = null;
			_spin_request.lines_arr = new ulong[ scount ];
			for( int li = 0 ; li < scount ; li ++ )
			{
				_spin_request.lines_arr[ li ] = r_.get_result_match_line()[ li ].get_line_no();
            }
			_spin_request.eSpin = _slot_manager.eSpin;
			_slot_manager.AddSlotSpinRequestParam( _spin_request );
			_cdwn_slot_manager.SetSpinResult( ref r_ );
			
			_is_scatter = r_.is_hit_scatter();
			_is_bonus = r_.is_hit_bonus();
			_slot_manager._is_on_free_spin = _is_scatter;
			_slot_manager._is_on_bonus = _is_bonus;
		}

		private void result( ref List< slot_machine.machine.wild_nightmare.special_spin_result > l_ )
		{
			ulong lTotalCoin = 0;
			int scount = l_.Count;
			// Line numbers from all rounds go into one list. For example, rounds with 2, 0 and 1
			// matched lines give 3 entries, and the coin total is the sum of every round's payout.
			_spin_request._free_spin_lines_l = new List<ulong>();
			for( int li = 0 ; li < scount ; li ++ )
			{
				lTotalCoin += l_[ li ].get_return_coin();
				for( int j = 0 ; j < l_[ li ].get_result_match_line().Count ; j++ )
				{
					_spin_request._free_spin_lines_l.Add( l_[ li ].get_result_match_line()[ j ].get_line_no() );
				}
			}
			_spin_request._free_spin_total_coin = lTotalCoin;

			// Adds the number of rounds played to the manager's running free-spin count.
			_slot_manager._free_spin_cnt += scount;
			_cdwn_slot_manager.SetSpinResult( ref l_, _spin_request );

		}
		public bool run(uint level_, slot_machine.bet_info bet_Info_, ulong l_seed_,slot_machine.e_play_type e_play_type_) 
		{
			//! 設置下注資訊
			slot_machine.bet_info bet_info =bet_Info_;
			_spin_request.nBetId = bet_Info_.get_id();

			_spin_request.lSeed = l_seed_;
			_slot_manager.set_spin_last_seed( l_seed_ );
			//! 執行 SPIN
			if( _is_scatter == false )
			{
				// this.result is passed for both callbacks, and the compiler picks the base or
				// special overload to match each delegate type.
				if( false == ( _machine.spin( level_
											, ref bet_info
											, e_play_type_
											, this.result
											, this.result
											, l_seed_ ) )
				)
				{
					return( false );
				}
			}
			else
			{
				if( false == ( _machine.spin( level_
											, ref bet_info
											, this.result
											, l_seed_
											, (byte)slot_machine.machine.wild_nightmare.e_size._default_freespin_size_ )
											)
				)
				{
					return( false );
				}
				// Cleared only after the free-spin run succeeds, so a failed run leaves the next
				// call on the free-spin path.
				_is_scatter = false;
			}
			return( true );
		}

		public void is_hit_free_spin()  
		{
			_is_scatter = true;
		}

		public void SetSlotManager( SlotManager slot_manager_ ) 
		{ 
			_slot_manager = slot_manager_; 
			// The CdwnSlotManager is taken from the same game object as the SlotManager.
			_cdwn_slot_manager = _slot_manager.GetComponent< CdwnSlotManager >();
		}

		public void SetReelList(List<slot_machine.bet_info> _liBetInfo, ref slot.care_rule_manager care_rule_manager_) 
		{
			_machine
			 = new slot_machine.machine.wild_nightmare( ref _slot_manager.liSymbol
						   							  , ref _slot_manager.liReelStrip
						   							  , ref _slot_manager.liBaseDecision
						   							  , ref _slot_manager.liDecision
			                                          , ref care_rule_manager_
													  , ref _li_count_per_rate
													  , ref _feature_probability
			                                          , 0
			                                          , (byte)slot_machine.machine.wild_nightmare.e_size._default_use_line_size_
			                                          );

			if( _machine.is_loaded() == false )
			{
				return;
			}
		}
	}
}
