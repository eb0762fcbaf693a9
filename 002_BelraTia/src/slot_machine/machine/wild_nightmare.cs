/*
 * Runs a 3-row, 5-reel slot machine that lays wild symbols over the spun board. A base spin picks
 * a reel set from the bet's decisions and spins it. If the special reels were chosen, gen_wild
 * writes wilds onto the board before line matching and payout. The feature spin runs a fixed
 * number of free rounds with one feature reel, and a random draw against _feature_probability
 * decides whether each round gets the wild overlay. Both spins fill pooled result objects and hand
 * them to a caller's callback, then return the results and their matched lines to the pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace slot_machine.machine
{
	public class wild_nightmare : base_3_5_machine
	{
		/// <summary>
		/// Byte-valued constants: 3 rows per reel (times 5 reels gives the 15-cell board), 50 lines
		/// and 10 free spins as defaults.
		/// </summary>
		public enum e_size : byte
		{
			_gen_strip_size_       =  3,
			_default_use_line_size_= 50,
			_default_freespin_size_= 10,

			_wild_symbol_id_ = 42,
		};

		/// <summary>
		/// Cumulative table of extra wild counts read by gen_wild. The last entry's rate is taken
		/// as the total, so the entries must be in ascending rate order.
		/// </summary>
		private List<count_per_rate> _wild_rate
		 = new List<count_per_rate>();
		/// <summary>
		/// Threshold for the rand(9999) draw in each free round: draws at or below it get the wild
		/// overlay.
		/// </summary>
		private	ushort _feature_probability;
		/*<內部變數>*/
		private symbol _wild;
		/*<內部變數/>*/
		List<special_spin_result> _feature_tmp_l
		 = new List<special_spin_result>();

		/*<建構/>*/
		public wild_nightmare( ref List<symbol> symbol_l_
							 , ref List<reel<symbol>> reel_l_
							 , ref List<base_reel_decision> base_decision_l_
							 , ref List<reel_decision> reel_decision_l_
							 , ref slot.care_rule_manager care_rule_manager_
							 , ref List<count_per_rate> wild_rate_l_ /*<任務特化>*/
							 , ref ushort feature_probability_
							 , ulong seed_ = 0
							 , byte  use_line_size_ = (byte)e_size._default_use_line_size_
				      )
					   : base( ref symbol_l_
					         , ref reel_l_
					         , ref base_decision_l_
					         , ref reel_decision_l_
					         , ref care_rule_manager_
					         , use_line_size_
					         , seed_
					         )
		{
			// Entries are copied into this machine's own list, so later edits to the caller's list
			// don't change the table.
			foreach( count_per_rate li in wild_rate_l_ )
			{ _wild_rate.Add( li ); }

			/*<任務特化>*/
			//!! 搜尋Wild符號
			_wild = symbol_l_.Find(
				( symbol r )
				=>
				{
					// The first symbol whose is_wild() is true becomes the symbol gen_wild writes.
					// If no symbol matches, Find leaves _wild null.
					return( r.is_wild() );
				}
				);
	        //!!
            _feature_probability = feature_probability_;	
			/*<任務特化/>*/
		}
		/*<建構/>*/

		/*<內部操作>*/
		void gen_wild( mersenne_twister gen_
					 , ref symbol[] symbols_buf_
					 , ref ulong wild_bit_
					 )
		{
			/*<宣告> 建立最終位置 </宣告>*/
			BitArray final_pos_bit = new BitArray( ( int)e_size._gen_strip_size_ * 5 );
			// Board cells are indexed 0 to 14. Cells 2, 7 and 12 are always made wild, then a
			// drawn number of the other twelve cells are added.
			final_pos_bit.SetAll( false );

			//! 將中間設置為全WILD
			final_pos_bit.Set( 2, true ); symbols_buf_[2] = _wild;
			final_pos_bit.Set( 7, true ); symbols_buf_[7] = _wild;
			final_pos_bit.Set( 12, true ); symbols_buf_[12] = _wild;
			//!!

			/*<宣告> 非同行位置 </宣告>*/
			List<byte> other_row_pos_l
			 = new List<byte>{ 0, 1, 3, 4, 5, 6, 8, 9, 10, 11, 13, 14 }; function.shuffle<byte>( gen_, ref other_row_pos_l );
			/*<宣告/>*/

			//!!計算總Rate數
			ulong max_rate
			 = _wild_rate[_wild_rate.Count-1].get_rate();
			//!!

			//!! 抽出符號
			ulong rate
			 = gen_.rand( max_rate );

			// Picks the first entry whose cumulative rate reaches the draw. For example, with
			// entries (1,50), (2,80), (3,100), max_rate is 100 and a draw of 65 stops at (2,80),
			// giving 2 extra wilds.
			byte count	
			 = _wild_rate.Find( ( count_per_rate r_ )
			                        =>
			                        {
			    						return( r_.get_rate() >= rate );
			                        }
			                        ).get_count();
			//!!

			//!!
			wild_bit_ = 0;
			// 取得位置
			for( byte li = 0 ; li < count ; li ++ )
			{
				// Taking the first count items of the shuffled list gives distinct random cells,
				// so count has to stay within 0 to 12. wild_bit_ gets match_line._mask_ bits for
				// these extra cells only, not for cells 2, 7 and 12.
				final_pos_bit.Set( other_row_pos_l[li], true );
				symbols_buf_[other_row_pos_l[li]] = _wild;
				wild_bit_ |= match_line._mask_[other_row_pos_l[li]];
			}
			//!!
		}
		/*<內部操作/>*/

		/*<公開操作>*/
		public bool spin( uint level_
						, ref bet_info bet_info_
						, e_play_type t_
						, base_spin_result_5_rows_callback base_callback_
						, special_spin_result_callback special_callback_
						, ulong seed_ = 0
						)
		{
			//! 驗證bet_info_是否為空。
			if( null == bet_info_ )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//!! 驗證是否為Free
			if( true == is_next_feature() )
			{
				// Reached while is_next_feature() reports true: base spins are refused in that
				// state.
				StackFrame frame = new StackFrame( true );
				log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}
			//!!

			//! 驗證bet_info_是否從get_base_decisions()找的到，若找不到代表沒有這個倍率。
			if( false ==  ( get_base_decisions().ContainsKey( bet_info_.get_id() ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0} ( {1}:{2} )", bet_info_.get_id(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//! 驗證是否有指定隨機種子，若有指定將自定義亂度器種子。
			if( 0 != seed_ )
			{
				// A nonzero seed reseeds the shared generator, so the draws in the rest of this
				// spin repeat for the same seed. A seed of 0 keeps the current sequence.
				get_gen().reset_seed( seed_ );
			}
			//! 開始spin

			//! 取得參考使用賠率。
			uint bet_index = 0;
			// bet_index comes from level and bet id and picks the base, special and feature decisions.
			get_care_rule_manager().is_type_1( level_, bet_info_.get_id(), out bet_index );
			//!

			//! 產生轉輪決策
			/*<宣告> 類型 </宣告>*/
			e_reel_type     type = e_reel_type._invalid_;
			e_reel_strength strength = e_reel_strength._invalid_;

			reel< symbol > reel = null;

			base_reel_decision bdecision = get_base_decisions()[ bet_index ];

			type = e_reel_type._base_;
			// The drawn strength decides which reel set is used below: the base reels, a second
			// draw from the special decisions, or a second draw from the social decisions.
			strength = bdecision.reel_select( t_, get_gen() );
			/*<宣告/>*/

			//! 依照決策取得轉輪。
                switch( strength )
				{
				// Base reels are indexed directly by the strength value.
				default/* not/non special/sb_0/sb_1/sb_2/sb_3/sb_4/sb_5 */:
				{
						if( false == ( get_reel( get_base_reels(), (byte)strength, ref reel ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0}, {1} ( {2}:{3} )", (byte)type, (byte)strength, frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}
					break;
				}
				case e_reel_strength._special_:
					{
						// Marking the type special is what sends this spin down the wild-overlay
						// branch below.
						type = e_reel_type._special_;
			
						//! 特調轉輪決策組沒有此倍率決策
						if( false == ( get_special_decisions().ContainsKey( bet_index ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0} ( {1}:{2} )", bet_info_.get_id(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}
			
						reel_decision deci = get_special_decisions()[ bet_index ];
			
						strength = deci.reel_select( get_gen() );
			
						//! 通用轉輪決策組拿不到轉輪。
						if( false == ( get_reel( get_special_reels(), (byte)strength, ref reel ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)strength, (uint)strength, frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}
					break;
					}
				case e_reel_strength._social_bonus_0_:
				case e_reel_strength._social_bonus_1_:
				case e_reel_strength._social_bonus_2_:
				case e_reel_strength._social_bonus_3_:
				case e_reel_strength._social_bonus_4_:
				case e_reel_strength._social_bonus_5_:
					{
						// Social decisions are keyed by the bet id itself, while the special
						// decisions are keyed by bet_index.
						type = e_reel_type._social_;
			
						//! 特調轉輪決策組沒有此倍率決策
						if( false == ( get_social_decisions().ContainsKey( bet_info_.get_id() ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0} ( {1}:{2} )", bet_info_.get_id(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}
			
						reel_decision deci = get_social_decisions()[ bet_info_.get_id() ];
			
						strength = deci.reel_select( get_gen() );
			
						//! 通用轉輪決策組拿不到轉輪。
						if( false == ( get_reel( get_social_reels(), (byte)strength, ref reel ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)type, (uint)strength, frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}
					}
					break;
				}
			//! 驗證轉輪。
			if ( e_reel_type._special_ == type )
			{
				//!!
				special_spin_result r = null;
				// bring_object already calls init(), and init() runs again below before the spin
				// fills the buffers.
				special_spin_result_pool.bring_object( ref r );
				if( null == r )
				{
					StackFrame frame = new StackFrame( true );
					log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
					return( false );
				}
				//!!
			
				byte[] pos = new byte[ 5 ];
			
				//! 清理撞線
				_match_line_buf_l.Clear();
				//! 清理盤面符號
				Array.Clear( _symbols_buf, 0, _symbols_buf.Length );
			
				r.init();
			//! 轉動轉輪取得符號。
			if( false == ( reel.spin( get_gen(), ref _symbols_buf, ref pos ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)r.get_reel_type(), (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

                ulong wild_bit = 0;
                // Wilds overwrite the spun symbols before matching, so they count toward line
                // wins. pos still holds the reel stops taken before the overlay.
                gen_wild( get_gen(), ref _symbols_buf, ref wild_bit );
			//! 驗證撞線
			if( false == ( get_match_line().match( _symbols_buf, ref _match_line_buf_l ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)r.get_reel_type(), (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}
			
			//! 計算return_coin。
			ulong total = 0;
			foreach( result< symbol> li in _match_line_buf_l )
			{
				// Sums line_per_bet times each matched line's multiple. For example, a line bet of
				// 2 with lines paying 5 and 10 gives 30.
				total += bet_info_.get_line_per_bet() * li.get_per_line().get_multiple();
			}
			//! 處理stop pos
			r.set_reel_type( type );
			r.set_reel_strength( strength );
			r.set_return_coin( total );
			r.set_stop_pos( pos );
			r.set_result_match_line( _match_line_buf_l );
				r.set_wild_bit(wild_bit);
			//! 回傳盤面
			special_callback_( ref r );

			//! 回收撞線
			result< symbol > m = null;
			// After the callback, each matched line and then r go back to their pools, so a
			// callback that keeps the result has to copy it, for example with clone().
			for( int li = 0 ; li < _match_line_buf_l.Count ; li ++ )
			{
				m = _match_line_buf_l[ li ];
				result_pool< symbol >.return_object( ref m );
			}

			_match_line_buf_l.Clear();
			//! 回收盤面符號
			Array.Clear( _symbols_buf, 0, _symbols_buf.Length );

			special_spin_result_pool.return_object( ref r );

			return( true );
			}
			else
			{
				
			//!!
			base_spin_result_5_row< symbol > r = null;
			// The base and social path uses the plain 5-row result without a wild overlay.
			base_spin_result_5_rows_pool< symbol >.bring_object( ref r );
			if( null == r )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}
			//!!
			
			byte[] pos = new byte[ 5 ];
			
			//! 清理撞線
			_match_line_buf_l.Clear();
			//! 清理盤面符號
			Array.Clear( _symbols_buf, 0, _symbols_buf.Length );
			
			r.init();
			//! 轉動轉輪取得符號。
			if( false == ( reel.spin( get_gen(), ref _symbols_buf, ref pos ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)r.get_reel_type(), (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//! 驗證撞線
			if( false == ( get_match_line().match( _symbols_buf, ref _match_line_buf_l ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)r.get_reel_type(), (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}
			
			//! 計算return_coin。
			ulong total = 0;
			foreach( result< symbol > li in _match_line_buf_l )
			{
				total += bet_info_.get_line_per_bet() * li.get_per_line().get_multiple();
			}

			//! 驗證特殊
			if( function.is_hit_bonus( ref _symbols_buf, (int)slot_machine.e_size._defalut_hit_size_ ) )
			{
				// The bonus flag is set from the board against the default hit size, and only on
				// this path.
				r.set_bonus();
			}
			
			//! 處理stop pos
			r.set_reel_type( type );
			r.set_reel_strength( strength );
			r.set_return_coin( total );
			r.set_stop_pos( pos );
			r.set_result_match_line( _match_line_buf_l );

			//! 回傳盤面
			base_callback_( ref r );

			//! 回收撞線
			result< symbol > m = null;
			for( int li = 0 ; li < _match_line_buf_l.Count ; li ++ )
			{
				m = _match_line_buf_l[ li ];
				result_pool< symbol >.return_object( ref m );
			}

			_match_line_buf_l.Clear();

			// The result returns to its pool only after the callback, the same order as the
			// special path.
			base_spin_result_5_rows_pool< symbol >.return_object( ref r );

			return( true );
			}
		}

		public bool spin( uint                                  level_
						, ref bet_info                          bet_info_
						, feature_spin_result_list_callback     callback_
						, ulong                                 seed_ = 0
						, byte                                  freespin_count_ = (byte)e_size._default_freespin_size_
						)
		{
			//! 驗證bet_info是否為空。
			if( null == bet_info_ )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//! 驗證FG次數是否為0。
			if( 0 == freespin_count_ )
			{
				// Zero free rounds is refused before any decision is drawn.
				StackFrame frame = new StackFrame( true );
				log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//! 驗證bet_info是否從get_feature_decisions()找的到，若找不到代表沒有這個倍率。
			if( false ==  ( get_feature_decisions().ContainsKey( bet_info_.get_id() ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0} ( {1}:{2} )", bet_info_.get_id(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//! 驗證是否有指定隨機種子，若有指定將自定義亂度器種子。
			if ( 0 < seed_ )
			{
				// For an unsigned seed, 0 < seed_ is the same as seed_ being nonzero.
				get_gen().reset_seed( seed_ );
			}

			//! 取得參考使用賠率。
			uint bet_index = 0;
			get_care_rule_manager().is_type_1( level_, bet_info_.get_id(), out bet_index );

			//! 產生轉輪決策
			reel_decision decision_ = get_feature_decisions()[ bet_index ];
			
			e_reel_type type_ = e_reel_type._feature_;
			// One strength is drawn for the whole run, so every free round spins the same feature
			// reel.
			e_reel_strength strength_ = decision_.reel_select( get_gen() );

			//! 驗證轉輪決策結果
			reel< symbol > reel_ = null;
			if( false == ( get_reel( get_feature_reels(), (byte)strength_, ref reel_ ) ) )
			{
				StackFrame frame = new StackFrame( true );
				log_tool.log( "{0} ( {1}:{2} )", (uint)strength_, frame.GetFileName(), frame.GetFileLineNumber().ToString() );
				return( false );
			}

			//! 清理結果暫存區。
			_feature_tmp_l.Clear();
			
			//! 產生Free Spin轉輪結果
			//! 迴圈開始
				byte count = freespin_count_;
				
				//! 宣告全體Wild筆數
				ulong total_wild_bit = 0;
				// count-- is post-decrement, so for freespin_count_ 10 the test sees 10 down to 1
				// and the body runs exactly 10 times.
				while( 0 < count -- )
				{
					//!!

					special_spin_result r = null;
					special_spin_result_pool.bring_object( ref r );
					if( null == r ){
						StackFrame frame = new StackFrame( true );
						log_tool.log( "( {0}:{1} )", frame.GetFileName(), frame.GetFileLineNumber().ToString() );
						return( false );
					}

					r.init();

					byte[] pos = new byte[ 5 ];

					//! 清理撞線
					_match_line_buf_l.Clear();

					//! 清理盤面符號
					Array.Clear( _symbols_buf, 0, _symbols_buf.Length );
					
					// Reset every round, so each result carries only its own wild cells, and a
					// round without the overlay records 0. Below, a draw above
					// _feature_probability skips the overlay: with 3000, a draw of 4500 gives a
					// plain round and 1200 runs gen_wild.
					total_wild_bit = 0;
					//! 轉動轉輪取得符號。
					if( false == ( reel_.spin( get_gen(), ref _symbols_buf, ref pos ) ) )
					{
						StackFrame frame = new StackFrame( true );
						log_tool.log( "{0} ( {1}:{2} )", (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
						return( false );
					}

					//!!設定Wild 盤面
					//!! 如果是贏得
					if( get_gen().rand( 9999 ) > _feature_probability )
					{ 
						//! 驗證撞線。
						if( false == ( get_match_line().match( _symbols_buf, ref _match_line_buf_l ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)r.get_reel_type(), (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}

						//! 計算return_coin。
						ulong total = 0;
						foreach( result< symbol> li in _match_line_buf_l )
						{
							total += bet_info_.get_line_per_bet() * li.get_per_line().get_multiple();
						}
						
						r.set_reel_type( type_ );
						r.set_reel_strength( strength_ );
						r.set_return_coin( total );
						r.set_stop_pos( pos );
						r.set_result_match_line( _match_line_buf_l );
						r.set_wild_bit( total_wild_bit );
						
						// Results stay out of the pool in _feature_tmp_l until the callback has
						// seen the whole run.
						_feature_tmp_l.Add( r );
					} //! 未贏得
					else
					{
						//! 設定vvild
						gen_wild( get_gen(), ref _symbols_buf, ref total_wild_bit );
						//!!
						//! 驗證撞線。
						if( false == ( get_match_line().match( _symbols_buf, ref _match_line_buf_l ) ) )
						{
							StackFrame frame = new StackFrame( true );
							log_tool.log( "{0}, {1} ( {2}:{3} )", (uint)r.get_reel_type(), (uint)r.get_reel_strength(), frame.GetFileName(), frame.GetFileLineNumber().ToString() );
							return( false );
						}

						//! 計算return_coin。
						ulong total = 0;
						foreach( result< symbol> li in _match_line_buf_l )
						{
							total += bet_info_.get_line_per_bet() * li.get_per_line().get_multiple();
						}

						r.set_reel_type( type_ );
						r.set_reel_strength( strength_ );
						r.set_return_coin( total );
						r.set_stop_pos( pos );
						r.set_result_match_line( _match_line_buf_l );
						r.set_wild_bit( total_wild_bit );

						// The overlay round fills the result the same way as the plain round but
						// records the wild mask from gen_wild.
						_feature_tmp_l.Add( r );
					}
				}
			
			//! 回傳Free Spin結果。
			callback_( ref _feature_tmp_l );

			//! 清理撞線
			_match_line_buf_l.Clear();

			//! 清理盤面符號
			Array.Clear( _symbols_buf, 0, _symbols_buf.Length );
			
			//! 回收結果。
			foreach( special_spin_result li in _feature_tmp_l )
			{
				// After the callback, each round's matched lines and then the round itself go back
				// to their pools.
				special_spin_result r = li;
				result< symbol > m = null;
				for( int lj = 0 ; lj < li.get_result_match_line().Count ; lj ++ )
				{
					m = li.get_result_match_line()[ lj ];
					result_pool< symbol >.return_object( ref m );
				}
				special_spin_result_pool.return_object( ref r );
			}
			
			return( true );
		}
		/*<公開操作/>*/

		public class count_per_rate
		{
			//! 給定分修改
			readonly private byte _count;

			//! 給定分修改
			readonly private uint _rate;

			/// <summary>
			/// Pairs an extra-wild count with its cumulative rate bound. Both are fixed at
			/// construction.
			/// </summary>
			public count_per_rate( byte count_, uint rate_ )
			{
				_count = count_;
				_rate = rate_;
			}

			public byte get_count()
			{
				return _count;
			}

			public uint get_rate()
			{
				return _rate;
			}
		}
		
		/// <summary>
		/// Base 5-row result plus a mask of the cells gen_wild turned wild.
		/// </summary>
		public class special_spin_result: base_spin_result_5_row< symbol >
		{
			private	ulong _wild_bit;

			public special_spin_result() :base()
			{
				
			}
			
			/// <summary>
			/// Clears the mask so a reused pooled object does not carry an earlier round's wilds.
			/// </summary>
			public override void init()
			{
				base.init();
				_wild_bit = 0;
			}

			public void set_wild_bit( ulong wild_bit_ )
			{
				_wild_bit = wild_bit_;
			}

			public ulong get_wild_bit()
			{
				return _wild_bit;
			}

			/// <summary>
			/// A copy, lines included, that stays valid after this result and its lines go back to
			/// the pools.
			/// </summary>
			public special_spin_result clone()
			{
				special_spin_result c = new special_spin_result();
				c.set_reel_type( get_reel_type() );
				c.set_reel_strength( get_reel_strength() );
				c.set_return_coin( get_return_coin() );
				c.set_stop_pos( get_stop_pos() );
				c.set_result_match_line( get_result_match_line().ConvertAll( m => m.clone() ) );
				c.set_wild_bit( _wild_bit );
				return c;
			}
		}

		public class special_spin_result_pool
		{
			static memory_pool< special_spin_result > _pool;

			static special_spin_result_pool()
			{
				// Single static pool shared by every machine instance, created with the argument
				// 100.
				_pool = new memory_pool< special_spin_result >( 100 );
			}

			public static void bring_object( ref special_spin_result o_ )
			{
				// The object is init()-ed on the way out, so callers always get a cleared result.
				_pool.bring_object( ref o_ );
				o_.init();
			}

			public static void return_object( ref special_spin_result r_ )
			{
				_pool.return_object( ref r_ );
			}
		}
		
		/// <summary>
		/// Both callbacks receive the result by reference while it is still checked out of the
		/// pool.
		/// </summary>
		public delegate void special_spin_result_callback( ref special_spin_result r_ );
		public delegate void feature_spin_result_list_callback( ref List< special_spin_result > l_ );
	}
}
