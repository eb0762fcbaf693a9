/*
 * Sends data-center requests for ring game matchmaking, table joins, biggest-jackpot values and
 * per-game progressive bonus values, and handles their replies. packet_process is the entry point
 * for inbound packets. It takes only packets whose segment is data_center_worker_segment.seg,
 * leaves the offsets claimed by pass_to_ring_game alone, and routes the rest by offset to the on_
 * handlers. Matchmaking and join replies write the server session key and table number into the
 * shared GlobalInstance data, then ask Networker's ring game worker to join that table.
 * Progressive bonus and egypt replies are decoded into pooled packets, handed to that same ring
 * game worker, and returned to the pool. The matchmaking and join error handlers share a try-again
 * flag kept in PlayerPrefs per player code, and biggest-jackpot replies are matched against a list
 * of pending handles that the request and cancel calls maintain.
 */
using UnityEngine;
using System.Collections.Generic;

using core;
using core.foundation;
using core.net;
using core.net.web;

namespace BelraTia.protocol.frontend.data_center {
        public class data_center_worker {
                /// <summary>
                /// Only ring_game_join_request writes these; matchmaking leaves them unchanged. The
                /// join response and the invite-full popup read them, so they hold the last join
                /// sent, not the table named in a response.
                /// </summary>
                uint _join_theme_id;
                byte _join_game_id;
                /// <summary>
                /// Pending biggest-jackpot requests, one entry per biggest_jackpot_request call, so
                /// repeated calls add repeated entries. A response that reaches the lobby branch
                /// removes every entry whose theme and game ids match it.
                /// cancel_biggest_jackpot_request removes only the entries that also match its
                /// GameObject.
                /// </summary>
                List<JackpotDataEventHandle> _list_biggest_jackpot_event_handle = new List<JackpotDataEventHandle>();

                /// <summary>
                /// Server error codes compared with the error field of matchmaking and join error
                /// packets. INVITE_FULL is tested only by the join error handler; the other two
                /// lead to the same actions in both handlers.
                /// </summary>
                const int NO_REMAIN_CAPACITY = 5;
                const int PLEASE_TRY_AGAIN_LATER = 6;
                const int INVITE_FULL = 28;

                public data_center_worker()
                {
                }
        
                /// <summary>
                /// Registers every request and response type used by this worker with
                /// packet_factory. uninstall_protocols removes the same types in the same order, so
                /// a type added here needs a matching line there.
                /// </summary>
                public void install_protocols()
                {
                        packet_factory.install_protocol<ring_game_match_making_request>();
                        packet_factory.install_protocol<ring_game_match_making_response>();

                        packet_factory.install_protocol<ring_game_join_request>();
                        packet_factory.install_protocol<ring_game_join_response>();

                        packet_factory.install_protocol<biggest_jackpot_request>();
                        packet_factory.install_protocol<biggest_jackpot_response>();
                        packet_factory.install_protocol<egypt_jackpot_data_request>();
                        packet_factory.install_protocol<egypt_jackpot_data_response>();
                        packet_factory.install_protocol<mafia_world_progressive_bonus_response>();
                        packet_factory.install_protocol<goddess_of_greece_progressive_bonus_response>();
                        packet_factory.install_protocol<halloween_party_progressive_bonus_response>();
                        packet_factory.install_protocol<caribbean_progressive_bonus_request>();
                        packet_factory.install_protocol<caribbean_progressive_bonus_response>();
                        packet_factory.install_protocol<lucky_diamond_progressive_bonus_request>();
                        packet_factory.install_protocol<lucky_diamond_progressive_bonus_response>();
                        packet_factory.install_protocol<dazzling_progressive_bonus_request>();
                        packet_factory.install_protocol<dazzling_progressive_bonus_response>();
                        packet_factory.install_protocol<jackpot_star_progressive_bonus_request>();
                        packet_factory.install_protocol<jackpot_star_progressive_bonus_response>();
                        packet_factory.install_protocol<wild_western_progressive_bonus_request>();
                        packet_factory.install_protocol<wild_western_progressive_bonus_response>();
                        packet_factory.install_protocol<steampunk_rewind_progressive_bonus_request>();
                        packet_factory.install_protocol<steampunk_rewind_progressive_bonus_response>();
                        packet_factory.install_protocol<magnet_respin_progressive_bonus_request>();
                        packet_factory.install_protocol<magnet_respin_progressive_bonus_response>();
						packet_factory.install_protocol<beauty_and_the_beast_progressive_bonus_request>();
						packet_factory.install_protocol<beauty_and_the_beast_progressive_bonus_response>();
                        packet_factory.install_protocol<bank_of_wheel_progressive_bonus_request>();
                        packet_factory.install_protocol<bank_of_wheel_progressive_bonus_response>();
    	        }
        
                public void uninstall_protocols()
                {
                        packet_factory.uninstall_protocol<ring_game_match_making_request>();
                        packet_factory.uninstall_protocol<ring_game_match_making_response>();

                        packet_factory.uninstall_protocol<ring_game_join_request>();
                        packet_factory.uninstall_protocol<ring_game_join_response>();

                        packet_factory.uninstall_protocol<biggest_jackpot_request>();
                        packet_factory.uninstall_protocol<biggest_jackpot_response>();
                        packet_factory.uninstall_protocol<egypt_jackpot_data_request>();
                        packet_factory.uninstall_protocol<egypt_jackpot_data_response>();
                        packet_factory.uninstall_protocol<mafia_world_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<goddess_of_greece_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<halloween_party_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<caribbean_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<caribbean_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<lucky_diamond_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<lucky_diamond_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<dazzling_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<dazzling_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<jackpot_star_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<jackpot_star_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<wild_western_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<wild_western_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<steampunk_rewind_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<steampunk_rewind_progressive_bonus_response>();
                        packet_factory.uninstall_protocol<magnet_respin_progressive_bonus_request>();
                        packet_factory.uninstall_protocol<magnet_respin_progressive_bonus_response>();
						packet_factory.uninstall_protocol<beauty_and_the_beast_progressive_bonus_request>();
						packet_factory.uninstall_protocol<beauty_and_the_beast_progressive_bonus_response>();
						packet_factory.uninstall_protocol<bank_of_wheel_progressive_bonus_request>();
						packet_factory.uninstall_protocol<bank_of_wheel_progressive_bonus_response>();
	            }
		
	            /// <summary>
	            /// Returns true when the packet is in this segment and is not claimed by
	            /// pass_to_ring_game, even if its offset matches no case below. Returns false for
	            /// other segments and for claimed offsets. Any handler runs synchronously before
	            /// the method returns.
	            /// </summary>
	            public bool packet_process(ref inbound pk)
	            {
                        if (pk.segment() == (int)data_center_worker_segment.seg)
				{
		                        // Offsets claimed by pass_to_ring_game are not handled here at
		                        // all; the method returns false, so this worker reports them as
		                        // not handled.
		                        if (pass_to_ring_game(ref pk) == true) 
		                        {
		                                return false;
		                        }
		                        switch (pk.offset())
		                        {

		                        case (int)data_center_worker_offset.ring_game_match_making_response:
		                                on_ring_game_match_making_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.ring_game_match_making_response_error:
		                                on_ring_game_match_making_response_error(ref pk);
		                                break;

		                        case (int)data_center_worker_offset.ring_game_join_response:
		                                on_ring_game_join_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.ring_game_join_response_error:
		                                // The join error handler receives only the numeric error
		                                // code. The matchmaking error handler receives the whole
		                                // packet and reads the code itself.
		                                on_ring_game_join_response_error(pk.error().error);
		                                break;

		                        // Biggest-jackpot replies for any game come through here. The
		                        // per-game progressive cases below cover only offsets that
		                        // pass_to_ring_game does not claim.
		                        case (int)data_center_worker_offset.biggest_jackpot_response:
		                                on_biggest_jackpot_response(ref pk);
		                                break;

		                        case (int)data_center_worker_offset.dazzling_progressive_bonus_response:
		                                on_dazzling_progressive_bonus_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.jackpot_star_progressive_bonus_response:
		                                on_jackpot_star_progressive_bonus_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.wild_western_progressive_bonus_response:
		                                on_wild_western_progressive_bonus_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.steampunk_rewind_progressive_bonus_response:
		                                on_steampunk_rewind_progressive_bonus_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.magnet_respin_progressive_bonus_response:
		                                on_magnet_respin_progressive_bonus_response(ref pk);
		                                break;
		                        case (int)data_center_worker_offset.beauty_and_the_beast_progressive_bonus_response:
								on_beauty_and_the_beast_progressive_bonus_response(ref pk);
								break;
		                        case (int)data_center_worker_offset.bank_of_wheel_progressive_bonus_response:
		                                on_bank_of_wheel_progressive_bonus_response(ref pk);
		                                break;


		                        }
		                        return true;	
				}

		        return false;
	        }
        
		        /// <summary>
		        /// Lists the data-center offsets that belong to the ring game worker: the egypt
		        /// jackpot data, fever 7, mafia world, goddess of greece, halloween party,
		        /// caribbean and lucky diamond replies together with their errors, plus the jackpot
		        /// star error alone. The jackpot star success reply is not in the list, so
		        /// packet_process handles it. The segment check is repeated so the method gives a
		        /// correct answer when called on its own.
		        /// </summary>
		        public bool pass_to_ring_game(ref inbound pk)
	        {  
                        if (pk.segment() != (int)data_center_worker_segment.seg)
			{
		                return false;
			}

	                switch (pk.offset())
	                {
	                // ring_game_worker
	                case (int)data_center_worker_offset.egypt_jackpot_data_response:
	                case (int)data_center_worker_offset.egypt_jackpot_data_response_error:
	                case (int)data_center_worker_offset.fever_7_progressive_bonus_response:
	                case (int)data_center_worker_offset.fever_7_progressive_bonus_response_error:
	                case (int)data_center_worker_offset.mafia_world_progressive_bonus_response:
	                case (int)data_center_worker_offset.mafia_world_progressive_bonus_response_error:
	                case (int)data_center_worker_offset.goddess_of_greece_progressive_bonus_response:
	                case (int)data_center_worker_offset.goddess_of_greece_progressive_bonus_response_error:
	                case (int)data_center_worker_offset.halloween_party_progressive_bonus_response:
	                case (int)data_center_worker_offset.halloween_party_progressive_bonus_response_error:
	                case (int)data_center_worker_offset.caribbean_progressive_bonus_response:
	                case (int)data_center_worker_offset.caribbean_progressive_bonus_response_error:
	                case (int)data_center_worker_offset.lucky_diamond_progressive_bonus_response:
	                case (int)data_center_worker_offset.lucky_diamond_progressive_bonus_response_error:
	                case (int)data_center_worker_offset.jackpot_star_progressive_bonus_response_error:
		                return true;
	                }
	                
	                return false;
	        }
	
		    /// <summary>
		    /// 메치메이킹 요청
		    /// </summary>
		    public void ring_game_match_making_request(uint _theme_id, byte _game_id, string call_by = null)
	        {
	                // An unsupported theme/game pair is written to the dev log and the method
	                // returns before anything is sent or stored, so the global ring game ids keep
	                // their previous values. A null call_by is concatenated as an empty string.
	                if (false == CSingleton<StringPack>.Instance.IsSupportedGame(_theme_id, _game_id)) {
	                        CSingleton<TrackingManager>.Instance.track(TrackingManager.tracking_type.tracking_devlog
	                        , () => {
	                                        return "{\"usn\":\"" + CSingleton<GlobalInstance>.Instance.data.mine._user_no + "\""
	                                                + ",\"call by\":\"" + call_by + "\""
	                                                + ",\"game\":\"" + CSingleton<StringPack>.Instance.GameName(_theme_id, _game_id) + "\""
                                                        + ",\"theme_id\":" + _theme_id + ",\"game_id\":" + _game_id
	                                                + "}";
	                                }
	                        );
	                        return;
	                }

	                // The packet is taken from packet_factory's pool and is not returned here; the
	                // local is only cleared after sending.
	                ring_game_match_making_request pk = null;
                    packet_factory.bring_object<ring_game_match_making_request>(ref pk);

	                // The global theme and game ids are set at request time, because the
	                // matchmaking response handler reads only the session key and table number
	                // from the reply.
	                CSingleton<GlobalInstance>.Instance.data._ring_game_theme_id = pk._theme_id = _theme_id;
	                CSingleton<GlobalInstance>.Instance.data._ring_game_id = pk._game_id = _game_id;
	                pk._user_no = CSingleton<GlobalInstance>.Instance.data.mine._user_no;

		            helper.send_formalization_packet<ring_game_match_making_request>(ref pk);

                    pk = null;

		            // The rest of the method keeps a per-player daily count of matchmaking calls
		            // in PlayerPrefs. The count only limits dev-log tracking; the request above
		            // has already been sent whatever the count. A missing or unparsable stored
		            // value leaves last_matchmaking_day at 0, which is below today, so the count
		            // restarts.
		            ulong last_matchmaking_day = 0;
		            ulong today = helper.get_today_utc();
		            ulong.TryParse(PlayerPrefs.GetString(CSingleton<StringPack>.Instance.PREFS_KEY_MATCH_MAKING_REQUEST_LAST_CALL_TIME + CSingleton<GlobalInstance>.Instance.data.mine._playercode, "0"), out last_matchmaking_day);
		
		            int matchmaking_count = 0;
		            // A stored time at or after helper.get_today_utc() keeps today's count, and an
		            // older one resets it to 0. Example: calls that read stored counts of 0, 1 and
		            // 2 each log once and store 1, 2 and 3. A fourth call on the same day reads 3
		            // and logs nothing. On a later day the older stored time resets the count to
		            // 0.
		            if (last_matchmaking_day >= today)
		            {
		                   matchmaking_count = PlayerPrefs.GetInt(CSingleton<StringPack>.Instance.PREFS_KEY_TODAY_MATCH_MAKING_REQUEST_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode, 0);
		            }
		
		            if (matchmaking_count < 3)
		            {
		                    // The stored time is Core's current timestamp, which the next call
		                    // compares with helper.get_today_utc(). The count is pre-incremented,
		                    // so the value written is the new count.
		                    PlayerPrefs.SetString(CSingleton<StringPack>.Instance.PREFS_KEY_MATCH_MAKING_REQUEST_LAST_CALL_TIME + CSingleton<GlobalInstance>.Instance.data.mine._playercode, CSingleton<Core>.Instance.timestamp().ToString());
		                    PlayerPrefs.SetInt(CSingleton<StringPack>.Instance.PREFS_KEY_TODAY_MATCH_MAKING_REQUEST_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode, ++matchmaking_count);
		                    CSingleton<TrackingManager>.Instance.track(TrackingManager.tracking_type.tracking_devlog
		                    , () => {
                                                return "{\"usn\":\"" + CSingleton<GlobalInstance>.Instance.data.mine._user_no + "\""
                                                        + ",\"game\":\"" + CSingleton<StringPack>.Instance.GameName(_theme_id, _game_id) + "\""
                                                        + ",\"theme_id\":" + _theme_id + ",\"game_id\":" + _game_id
                                                        + "}";
		                                }
		                    );
		            }
	    	}
	    	/// <summary>
	    	/// 메치메이킹 응답
	    	/// </summary>
        	public void on_ring_game_match_making_response(ref inbound obj)
	        {
	                // Any matchmaking reply on the success offset clears the try-again flag, so a
	                // later PLEASE_TRY_AGAIN_LATER error gets one reconnect attempt again.
	                if (PlayerPrefs.HasKey(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode))
	                {
	                        PlayerPrefs.DeleteKey(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode);
	                }
	                CSingleton<GlobalInstance>.Instance.popupManager.HideSystemLoading();
	
	                // A reply shorter than the packet size is not decoded. Input is re-enabled and
	                // no table join starts.
	                if (obj.buffer().use_size >= Networker.size<ring_game_match_making_response>())
	                {
		                	ring_game_match_making_response pk = null;
	                        packet_factory.bring_object<ring_game_match_making_response>(ref pk);

		                    converter.decode<ring_game_match_making_response>(ref obj.buffer()._buffer, ref pk, 0);

		                    // The session key and table number go into the global data first, and
		                    // the table join reads them back from there. The theme and game ids in
		                    // the global data were set by the request.
		                    CSingleton<GlobalInstance>.Instance.data._ring_game_server_session_key = pk._server_session_key;
		                    CSingleton<GlobalInstance>.Instance.data._ring_game_table_no = pk._table_no;

	                        // The decoded packet goes back to the pool and pk is nulled before the
	                        // table join, so the join must take its values from the global copies,
	                        // not from pk.
	                        packet_factory.return_object<ring_game_match_making_response>(ref pk);
	                        pk = null;

	                        Networker.Instance._ringgame_worker.table_join_request(CSingleton<GlobalInstance>.Instance.data._ring_game_table_no, CSingleton<GlobalInstance>.Instance.data.mine._user_no, CSingleton<GlobalInstance>.Instance.data._ring_game_server_session_key);

	                        // top player list
	                        BelraTia.BaseScene.TopPlayersManager.Instance.around_my_rank();
	                }
	                else
	                {
		                    CSingleton<GlobalInstance>.Instance.popupManager.EnableInput();
	                }
        	}
                
	        /// <summary>
	        /// The try-again flag is 0 or absent before any retry and 1 after one. Trace: a first
	        /// PLEASE_TRY_AGAIN_LATER with the flag at 0 sets it to 1 and calls TryReconnect(10).
	        /// If the retry brings the same error again, the flag of 1 sends it to the last branch,
	        /// which unjoins with _session_logout_and_stay_, deletes the flag and reports a slow
	        /// network.
	        /// </summary>
	        public void on_ring_game_match_making_response_error(ref inbound obj)
	        {
	                int tryAgain = PlayerPrefs.GetInt(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode, 0);
	                if (obj.error().error == PLEASE_TRY_AGAIN_LATER && tryAgain == 0)
	                {
	                        PlayerPrefs.SetInt(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode, 1);
	                        Networker.Instance.TryReconnect(10);
	                }
	                else if (obj.error().error == NO_REMAIN_CAPACITY)
	                {
	                        // NO_REMAIN_CAPACITY disconnects and loads the Title scene, and the
	                        // try-again flag is left untouched.
	                        Networker.Instance.Disconnect();
	                        BelraTia.BaseScene.SceneManager.Instance.LoadScene("Title", null);
	                }
	                else
	                {
	                        // Any other code, or a repeated PLEASE_TRY_AGAIN_LATER, hides the
	                        // system loading and re-enables input before the slow-network report.
	                        CSingleton<GlobalInstance>.Instance.popupManager.HideSystemLoading();
	                        CSingleton<GlobalInstance>.Instance.popupManager.EnableInput();
	
		                    if (tryAgain == 1)
		                    {
		                            Networker.Instance.unjoin_game(Networker._unjoin_option_._session_logout_and_stay_);
		                            if (PlayerPrefs.HasKey(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode))
		                            {
		                                    PlayerPrefs.DeleteKey(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode);
		                            }
		                    }
	                        // SlowNetwork gets true here and false in the join error handler. The
	                        // message carries the numeric error code.
	                        Networker.Instance.SlowNetwork(true, "ring game match making response error : " + obj.error().error);
	                }
	        }
        
	        // biggest jackpot
	        public void biggest_jackpot_request(uint _theme_id, byte game_id_, GameObject o)
	        {
	                // Sends the request and then records a handle for o. A repeated call with the
	                // same object and ids adds another handle, and each matching response removes
	                // all of them.
	                biggest_jackpot_request pk = null;
	                packet_factory.bring_object<biggest_jackpot_request>(ref pk);
	
	                pk._theme_id = _theme_id;
	                pk._game_id = game_id_;
	                helper.send_formalization_packet<biggest_jackpot_request>(ref pk);
	                pk = null;
	                _list_biggest_jackpot_event_handle.Add(new JackpotDataEventHandle(_theme_id, game_id_, o));
	        }
        
	        public void cancel_biggest_jackpot_request(uint _theme_id, byte _game_id, GameObject o)
	        {
	                // Walks backward so that RemoveAt does not shift entries still to be visited.
	                // Every handle matching all three of object, theme and game is removed, not
	                // just the first.
	                for(int i = _list_biggest_jackpot_event_handle.Count - 1; 0 <= i; i--) {
	                        if(_list_biggest_jackpot_event_handle[i]._obj == o && _list_biggest_jackpot_event_handle[i]._theme_id == _theme_id && _list_biggest_jackpot_event_handle[i]._game_id == _game_id) {
	                                _list_biggest_jackpot_event_handle.RemoveAt(i);
	                        }
	                }
	        }
        
	        public void on_biggest_jackpot_response(ref inbound obj)
	        {
	                biggest_jackpot_response pk = null;
	                packet_factory.bring_object<biggest_jackpot_response>(ref pk);
	
	                // The reply is decoded from offset 0 of the inbound buffer into a pooled
	                // packet.
	                converter.decode<biggest_jackpot_response>(ref obj.buffer()._buffer, ref pk, 0);
	
	                // Responses are applied only while the current manager is the slots lobby and
	                // its scrolls are active. Otherwise the matching handles stay in the list and
	                // wait for a later response with the same ids.
	                var lobbyMgr = BootStrap.Instance.currentManager as BelraTia.SlotsLobbyScene.SlotsLobbyManager;

	                if (lobbyMgr != null)
	                {
	                        if (lobbyMgr.is_activated_scrolls())
	                        {
	                                for(int i = _list_biggest_jackpot_event_handle.Count - 1; 0 <= i; i--) {
	                                        if(pk._theme_id == _list_biggest_jackpot_event_handle[i]._theme_id && pk._game_id == _list_biggest_jackpot_event_handle[i]._game_id) {
	                                                // A destroyed or inactive target is skipped, but its
	                                                // handle is still removed on the next line.
	                                                // SendMessage calls update_jackpot_coin on the
	                                                // object's components, passing the biggest jackpot
	                                                // value.
	                                                if(!helper.is_destroyed(_list_biggest_jackpot_event_handle[i]._obj) && _list_biggest_jackpot_event_handle[i]._obj.activeInHierarchy) {
	                                                        _list_biggest_jackpot_event_handle[i]._obj.SendMessage("update_jackpot_coin", pk._biggest_jackpot);
	                                                }
	                                                _list_biggest_jackpot_event_handle.RemoveAt(i);
	                                        }
	                                }
	                        }
	                }

	                // The packet is returned to the pool whether or not any handle matched.
	                packet_factory.return_object<biggest_jackpot_response>(ref pk);
	        }
	
	        // join request
	        public void ring_game_join_request(uint _theme_id_, byte _game_id_, ulong _table_no_)
	        {
	                // Unlike matchmaking, the ids are also stored in the join fields. The join
	                // response and the invite-full popup read them from there.
	                ring_game_join_request pk = null;
	                packet_factory.bring_object<ring_game_join_request>(ref pk);
	
                    pk._theme_id = _join_theme_id = _theme_id_;
                    pk._game_id = _join_game_id = _game_id_;
	                pk._table_no = _table_no_;
	                pk._user_no = CSingleton<GlobalInstance>.Instance.data.mine._user_no;

		            // The join fields are set before sending, so a join error for this request
		            // already sees these ids.
		            helper.send_formalization_packet<ring_game_join_request>(ref pk);
	
	                // Play tracking fires at most once per day per player code. The prefs key is
	                // "lp" plus the player code and holds the time of the last logged play. A
	                // missing or unparsable value leaves last at 0, so the first join logs.
	                ulong today = helper.get_today_utc();
		            ulong last = 0;

		            ulong.TryParse(PlayerPrefs.GetString("lp" + CSingleton<GlobalInstance>.Instance.data.mine._playercode, "0"), out last);

		            // Only a stored time strictly below today logs and stores the current
		            // timestamp. Matchmaking uses the opposite test (at or after today) to keep
		            // its count.
		            if (last < today)
		            {
		                    PlayerPrefs.SetString("lp" + CSingleton<GlobalInstance>.Instance.data.mine._playercode, CSingleton<Core>.Instance.timestamp().ToString());
                            CSingleton<TrackingManager>.Instance.track(TrackingManager.tracking_type.tracking_play
                            , () => {
                                            // The lambda reads _join_theme_id and _join_game_id
                                            // when it runs, not when it is created. If the tracker
                                            // invokes it after a later join request, it sees that
                                            // later join's ids, while _table_no_ is captured from
                                            // this call.
                                            return "{\"usn\":\"" + CSingleton<GlobalInstance>.Instance.data.mine._user_no + "\""
                                                    + ",\"game\":\"" + CSingleton<StringPack>.Instance.GameName(_join_theme_id, _join_game_id) + "\""
                                                    + ",\"theme_id\":" + _join_theme_id + ",\"game_id\":" + _join_game_id
                                                    + ",\"table\":" + _table_no_
                                                    + "}";
                                    }
                            );

		            }
	        }
		        
	        /// <summary>
	        /// Unlike the matchmaking reply, this one copies the theme and game ids from the join
	        /// fields into the global data. It passes pk's own session key and table number to the
	        /// table join before pk goes back to the pool. A short reply is ignored entirely: input
	        /// is not re-enabled and the try-again flag is not changed.
	        /// </summary>
	        public void on_ring_game_join_response(ref inbound obj)
	        {
	                if (obj.buffer().use_size >= Networker.size<ring_game_join_response>())
	                {
		                	ring_game_join_response pk = null;
                            packet_factory.bring_object<ring_game_join_response>(ref pk);

		                    converter.decode<ring_game_join_response>(ref obj.buffer()._buffer, ref pk, 0);
		
		                    CSingleton<GlobalInstance>.Instance.data._ring_game_server_session_key = pk._server_session_key;
		                    CSingleton<GlobalInstance>.Instance.data._ring_game_table_no = pk._table_no;
	                        CSingleton<GlobalInstance>.Instance.data._ring_game_theme_id = _join_theme_id;
	                        CSingleton<GlobalInstance>.Instance.data._ring_game_id = _join_game_id;

	                        Networker.Instance._ringgame_worker.table_join_request(pk._table_no, CSingleton<GlobalInstance>.Instance.data.mine._user_no, pk._server_session_key);

	                        // top player list
	                        BelraTia.BaseScene.TopPlayersManager.Instance.around_my_rank();

	                        packet_factory.return_object<ring_game_join_response>(ref pk);
	                        pk = null;
	                }
	        }
	
	        /// <summary>
	        /// Follows the same try-again scheme as the matchmaking error handler, but INVITE_FULL
	        /// is checked first, so that code never reaches the retry or slow-network paths.
	        /// </summary>
	        public void on_ring_game_join_response_error(ushort error)
	        {
                int tryAgain = PlayerPrefs.GetInt(
                        CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT
                        + CSingleton<GlobalInstance>.Instance.data.mine._playercode,
                        0);

                if (error == INVITE_FULL)
                {
                        // Slot loading is hidden before the popup is created. If CreatePopup
                        // returns null, nothing is shown and no other recovery runs.
                        BelraTia.BaseScene.SceneManager.Instance.HideSlotLoading();
                        BelraTia.Common.PopInviteFull popup = (BelraTia.Common.PopInviteFull)CSingleton<GlobalInstance>.Instance.popupManager.CreatePopup("CommonPopup/InviteFull");
                        if (popup != null)
                        {
                                popup.Setup(_join_theme_id, _join_game_id);
                                popup.Show();
                        }
                }
                else if (error == PLEASE_TRY_AGAIN_LATER && tryAgain == 0)
                {
                        PlayerPrefs.SetInt(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode, 1);
                        Networker.Instance.TryReconnect(10);
                }
                else if (error == NO_REMAIN_CAPACITY)
                {
                        Networker.Instance.Disconnect();
                        BelraTia.BaseScene.SceneManager.Instance.LoadScene("Title", null);
                }
                else
                {
                        // This branch hides slot loading but does not re-enable input, passes
                        // false to SlowNetwork, and then calls reset_rejoin_data.
                        BelraTia.BaseScene.SceneManager.Instance.HideSlotLoading();
                        if (tryAgain == 1)
                        {
                                Networker.Instance.unjoin_game(Networker._unjoin_option_._session_logout_and_stay_);
                                if (PlayerPrefs.HasKey(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode))
                                {
                                        PlayerPrefs.DeleteKey(CSingleton<StringPack>.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT + CSingleton<GlobalInstance>.Instance.data.mine._playercode);
                                }
                        }
                        Networker.Instance.SlowNetwork(false, "ring game join response error : " + error);
                        Networker.Instance.reset_rejoin_data();
                }
	        }

	        // Egypt
	        // frontend -> gamesvr
	        public void egypt_jackpot_data_request(ushort _bet_id)
	        {
	                // Builds a pooled request carrying only the bet id and sends it. The packet is
	                // not returned to the pool here.
	                egypt_jackpot_data_request pk = null;
	                packet_factory.bring_object<egypt_jackpot_data_request>(ref pk);
	
	                pk._bet_id = _bet_id;
	
		            helper.send_formalization_packet<egypt_jackpot_data_request>(ref pk);
	                pk = null;
	        }
	
	        // gamesvr -> frontend
	        public void on_gold_of_egypt_jackpot_data_response(ref inbound obj)
	        {
	                // Decodes only when the buffer holds at least the full packet size; a shorter
	                // buffer is dropped with no other action. The decoded packet is passed by
	                // reference to the ring game worker and then returned to the pool, so the
	                // worker should not keep a reference to it after its call returns.
	                if (obj.buffer().use_size >= Networker.size<egypt_jackpot_data_response>())
	                {
		                	egypt_jackpot_data_response pk = null;
                            packet_factory.bring_object<egypt_jackpot_data_response>(ref pk);
		
		                    converter.decode<egypt_jackpot_data_response>(ref obj.buffer()._buffer, ref pk, 0);
		
		                    Networker.Instance._ringgame_worker.on_gold_of_egypt_jackpot_data_response(ref pk);

                            packet_factory.return_object<egypt_jackpot_data_response>(ref pk);
	                }
	
	        }

	        // fever 7
	        // frontend -> gamesvr
	        public void fever_7_progressive_bonus_request(ushort _bet_id)
	        {
	                // Same request pattern as the egypt request, with the bet id as the only field
	                // set.
	                fever_7_progressive_bonus_request pk = null;
	                packet_factory.bring_object<fever_7_progressive_bonus_request>(ref pk);
	
	                pk._bet_id = _bet_id;
	                helper.send_formalization_packet<fever_7_progressive_bonus_request>(ref pk);
	        }
	
	        // gamesvr -> frontend
	        public void on_fever_7_progressive_bonus_response(ref inbound obj)
	        {
	                // Same size check and forwarding as the egypt handler. The pooled packet is
	                // returned once the ring game worker's call returns.
	                if (obj.buffer().use_size >= Networker.size<fever_7_progressive_bonus_response>())
	                {
		                	fever_7_progressive_bonus_response pk = null;
                            packet_factory.bring_object<fever_7_progressive_bonus_response>(ref pk);
		
		                    converter.decode<fever_7_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);
		                    Networker.Instance._ringgame_worker.on_fever_7_progressive_bonus_response(ref pk);
                            packet_factory.return_object<fever_7_progressive_bonus_response>(ref pk);
	                }
	        }

	        // mafia world
	
	        // frontend -> gamesvr
	        public void mafia_world_progressive_bonus_request(ushort _BetId)
	        {
	                // Takes a pooled request, sets the bet id and sends it. The progressive bonus
	                // requests below all follow this pattern.
	                mafia_world_progressive_bonus_request pk = null;
	                packet_factory.bring_object<mafia_world_progressive_bonus_request>(ref pk);
	
	                pk._bet_id = _BetId;
	                helper.send_formalization_packet<mafia_world_progressive_bonus_request>(ref pk);
	        }
	
	        // gamesvr -> frontend
	        public void on_mafia_world_progressive_bonus_response(ref inbound obj)
	        {
	                // Decodes from offset 0 of the inbound buffer into a pooled packet, forwards
	                // it to the ring game worker, and returns it to the pool. The progressive
	                // bonus handlers below follow the same three steps.
	                mafia_world_progressive_bonus_response pk = null;
	                packet_factory.bring_object<mafia_world_progressive_bonus_response>(ref pk);
	
	                converter.decode<mafia_world_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);
	
	                Networker.Instance._ringgame_worker.on_mafia_world_progressive_bonus_response(ref pk);

                    packet_factory.return_object<mafia_world_progressive_bonus_response>(ref pk);
	        }

	        // goddess of greece

	        // frontend -> gamesvr
	        public void goddess_of_greece_progressive_bonus_request(ushort _BetId)
	        {
	                // Bet id is the only request field.
	                goddess_of_greece_progressive_bonus_request pk = null;
	                packet_factory.bring_object<goddess_of_greece_progressive_bonus_request>(ref pk);
	
	                pk._bet_id = _BetId;
	                helper.send_formalization_packet<goddess_of_greece_progressive_bonus_request>(ref pk);
	        }
	        // gamesvr -> frontend
	        public void on_goddess_of_greece_progressive_bonus_response(ref inbound obj)
	        {
	                // The decoded packet is valid only until return_object, so the worker should
	                // not keep it.
	                goddess_of_greece_progressive_bonus_response pk = null;
	                packet_factory.bring_object<goddess_of_greece_progressive_bonus_response>(ref pk);
	
	                converter.decode<goddess_of_greece_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);
	                Networker.Instance._ringgame_worker.on_goddess_of_greece_progressive_bonus_response(ref pk);

                    packet_factory.return_object<goddess_of_greece_progressive_bonus_response>(ref pk);
	        }
	
	        //halloween party
	
	        // frontend -> gamesvr
	        public void halloween_party_progressive_bonus_request(ushort bet_id_)
	        {
	                // Sends the halloween party request; its reply is decoded by
	                // on_halloween_party_progressive_bonus_response further down.
	                halloween_party_progressive_bonus_request pk = null;
	                packet_factory.bring_object<halloween_party_progressive_bonus_request>(ref pk);
	
	                pk._bet_id = bet_id_;
	                helper.send_formalization_packet<halloween_party_progressive_bonus_request>(ref pk);
	        }

            // caribbean

            // frontend -> gamesvr
            public void caribbean_progressive_bonus_request(ushort bet_id_)
            {
                    // Sends the caribbean request carrying only the bet id.
                    caribbean_progressive_bonus_request pk = null;
                    packet_factory.bring_object<caribbean_progressive_bonus_request>(ref pk);

                    pk._bet_id = bet_id_;
                    helper.send_formalization_packet<caribbean_progressive_bonus_request>(ref pk);
            }

			        // lucky diamond
			        // frontend -> gamesvr
			        public void lucky_diamond_progressive_bonus_request(ushort bet_id_)
			        {
					        // Sends the lucky diamond request carrying only the bet id.
					        lucky_diamond_progressive_bonus_request pk = null;
					        packet_factory.bring_object<lucky_diamond_progressive_bonus_request>(ref pk);
			
					        pk._bet_id = bet_id_;
					        helper.send_formalization_packet<lucky_diamond_progressive_bonus_request>(ref pk);
			        }


	                // jackpot star
	                // frontend -> gamesvr
	                public void jackpot_star_progressive_bonus_request(ushort bet_id_)
	                {
	                        // Sends the jackpot star request; packet_process routes its success
	                        // reply to on_jackpot_star_progressive_bonus_response.
	                        jackpot_star_progressive_bonus_request pk = null;
	                        packet_factory.bring_object<jackpot_star_progressive_bonus_request>(ref pk);

	                        pk._bet_id = bet_id_;
	                        helper.send_formalization_packet<jackpot_star_progressive_bonus_request>(ref pk);
	                }

			// wild western gunman
			// frontend -> gamesvr
			public void wild_western_progressive_bonus_request(ushort bet_id_)
			{
				// Sends the wild western request; its reply goes through
				// on_wild_western_progressive_bonus_response.
				wild_western_progressive_bonus_request pk = null;
				packet_factory.bring_object<wild_western_progressive_bonus_request>(ref pk);

				pk._bet_id = bet_id_;
				helper.send_formalization_packet<wild_western_progressive_bonus_request>(ref pk);
			}

	
	        // gamesvr -> frontend
	        public void on_halloween_party_progressive_bonus_response(ref inbound obj)
	        {
	                // Decodes the halloween party reply and hands it to the ring game worker.
	                halloween_party_progressive_bonus_response pk = null;
	                packet_factory.bring_object<halloween_party_progressive_bonus_response>(ref pk);
	
	                converter.decode<halloween_party_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);

	                Networker.Instance._ringgame_worker.on_halloween_party_progressive_bonus_response(ref pk);
	
                    packet_factory.return_object<halloween_party_progressive_bonus_response>(ref pk);
	        }
        
	        // gamesvr -> frontend
	        public void on_caribbean_progressive_bonus_response(ref inbound obj)
	        {
	                // Decodes the caribbean reply and hands it to the ring game worker before
	                // pooling it again.
	                caribbean_progressive_bonus_response pk = null;
	                packet_factory.bring_object<caribbean_progressive_bonus_response>(ref pk);
	
	                converter.decode<caribbean_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);
	
	                Networker.Instance._ringgame_worker.on_caribbean_progressive_bonus_response(ref pk);
	
                    packet_factory.return_object<caribbean_progressive_bonus_response>(ref pk);
	        }
        
	        // gamesvr -> frontend
	        public void on_lucky_diamond_progressive_bonus_response(ref inbound obj)
	        {
	                // Decodes the lucky diamond reply and hands it to the ring game worker before
	                // pooling it again.
	                lucky_diamond_progressive_bonus_response pk = null;
	                packet_factory.bring_object<lucky_diamond_progressive_bonus_response>(ref pk);
	
	                converter.decode<lucky_diamond_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);
	
	                Networker.Instance._ringgame_worker.on_lucky_diamond_progressive_bonus_response(ref pk);

                    packet_factory.return_object<lucky_diamond_progressive_bonus_response>(ref pk);
	        }

	        // Dazzling Dragon
	        // frontend -> gamesvr
	        public void dazzling_progressive_bonus_request(ushort bet_id_)
	        {
	                // Sends the dazzling request; packet_process routes its reply to the handler
	                // below.
	                dazzling_progressive_bonus_request pk = null;
	                packet_factory.bring_object<dazzling_progressive_bonus_request>(ref pk);
	
	                pk._bet_id = bet_id_;
	                helper.send_formalization_packet<dazzling_progressive_bonus_request>(ref pk);
	        }
		        
	        // gamesvr -> frontend
	        public void on_dazzling_progressive_bonus_response(ref inbound obj)
	        {
	                // Reached from packet_process on the dazzling offset; decodes and forwards to
	                // the ring game worker.
	                dazzling_progressive_bonus_response pk = null;
	                packet_factory.bring_object<dazzling_progressive_bonus_response>(ref pk);
	
	                converter.decode<dazzling_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);
	
	                Networker.Instance._ringgame_worker.on_dazzling_progressive_bonus_response(ref pk);

                    packet_factory.return_object<dazzling_progressive_bonus_response>(ref pk);
	        }

	        // gamesvr -> frontend
	        public void on_jackpot_star_progressive_bonus_response(ref inbound obj)
	        {
	                // Reached from packet_process on the jackpot star success offset; only the
	                // error offset is left to the ring game.
	                jackpot_star_progressive_bonus_response pk = null;
	                packet_factory.bring_object<jackpot_star_progressive_bonus_response>(ref pk);

	                converter.decode<jackpot_star_progressive_bonus_response>(ref obj.buffer()._buffer, ref pk, 0);

	                Networker.Instance._ringgame_worker.on_jackpot_star_progressive_bonus_response(ref pk);

                    packet_factory.return_object<jackpot_star_progressive_bonus_response>(ref pk);
	        }

	        /// <summary>
	        /// Reached from packet_process on the wild western offset.
	        /// </summary>
	        public void on_wild_western_progressive_bonus_response(ref inbound obj_)
	        {
		                wild_western_progressive_bonus_response pk = null;
                        packet_factory.bring_object<wild_western_progressive_bonus_response>(ref pk);

		                converter.decode<wild_western_progressive_bonus_response>(ref obj_.buffer()._buffer, ref pk, 0);

		                // Forwarded to on_wild_gunman_progressive_bonus_response on the ring game
		                // worker.
		                Networker.Instance._ringgame_worker.on_wild_gunman_progressive_bonus_response(ref pk);

                        packet_factory.return_object<wild_western_progressive_bonus_response>(ref pk);
	        }

	        // steampunk_rewind_progressive_bonus_request
	        public void steampunk_rewind_progressive_bonus_request(ushort bet_id_)
	        {
		                // Sends the steampunk rewind request with the bet id.
		                steampunk_rewind_progressive_bonus_request pk = null;
                        packet_factory.bring_object<steampunk_rewind_progressive_bonus_request>(ref pk);
	
		                pk._bet_id = bet_id_;
		                helper.send_formalization_packet<steampunk_rewind_progressive_bonus_request>(ref pk);
	        }

	        public void on_steampunk_rewind_progressive_bonus_response(ref inbound obj_)
	        {
		                // Reached from packet_process on the steampunk rewind offset; decodes,
		                // forwards and pools.
		                steampunk_rewind_progressive_bonus_response pk = null;
		                packet_factory.bring_object<steampunk_rewind_progressive_bonus_response>(ref pk);
	
		                converter.decode<steampunk_rewind_progressive_bonus_response>(ref obj_.buffer()._buffer, ref pk, 0);
	
		                Networker.Instance._ringgame_worker.on_steampunk_rewind_progressive_bonus_response(ref pk);

                        packet_factory.return_object<steampunk_rewind_progressive_bonus_response>(ref pk);
	        }

	        // magnet_respin_progressive_bonus_request
	        public void magnet_respin_progressive_bonus_request(ushort bet_id_)
	        {
		                // Sends the magnet respin request with the bet id.
		                magnet_respin_progressive_bonus_request pk = null;
		                packet_factory.bring_object<magnet_respin_progressive_bonus_request>(ref pk);
	
		                pk._bet_id = bet_id_;
		                helper.send_formalization_packet<magnet_respin_progressive_bonus_request>(ref pk);
	        }
	
	        public void on_magnet_respin_progressive_bonus_response(ref inbound obj_)
	        {
		                // Reached from packet_process on the magnet respin offset; decodes,
		                // forwards and pools.
		                magnet_respin_progressive_bonus_response pk = null;
		                packet_factory.bring_object<magnet_respin_progressive_bonus_response>(ref pk);
	
		                converter.decode<magnet_respin_progressive_bonus_response>(ref obj_.buffer()._buffer, ref pk, 0);
	
		                Networker.Instance._ringgame_worker.on_magnet_respin_progressive_bonus_response(ref pk);

                        packet_factory.return_object<magnet_respin_progressive_bonus_response>(ref pk);
	        }

			// beauty and the beast progressive
			public void beauty_and_the_beast_progressive_bonus_request(ushort bet_id_)
			{
					// Sends the beauty and the beast request with the bet id.
					beauty_and_the_beast_progressive_bonus_request pk = null;
					packet_factory.bring_object<beauty_and_the_beast_progressive_bonus_request>(ref pk);

					pk._bet_id = bet_id_;
					helper.send_formalization_packet<beauty_and_the_beast_progressive_bonus_request>(ref pk);
			}

			public void on_beauty_and_the_beast_progressive_bonus_response(ref inbound obj_)
			{
					// Reached from packet_process on the beauty and the beast offset; decodes,
					// forwards and pools.
					beauty_and_the_beast_progressive_bonus_response pk = null;
					packet_factory.bring_object<beauty_and_the_beast_progressive_bonus_response>(ref pk);

					converter.decode<beauty_and_the_beast_progressive_bonus_response>(ref obj_.buffer()._buffer, ref pk, 0);

					Networker.Instance._ringgame_worker.on_beauty_and_the_beast_progressive_bonus_response(ref pk);

					packet_factory.return_object<beauty_and_the_beast_progressive_bonus_response>(ref pk);
			}

            // bank of wheel
            // frontend -> gamesvr
            public void bank_of_wheel_progressive_bonus_request(ushort bet_id_)
            {
                    // Sends the bank of wheel request with the bet id.
                    bank_of_wheel_progressive_bonus_request pk = null;
                    packet_factory.bring_object<bank_of_wheel_progressive_bonus_request>(ref pk);

                    pk._bet_id = bet_id_;
                    helper.send_formalization_packet<bank_of_wheel_progressive_bonus_request>(ref pk);

                    // The request packet goes back to the pool right after sending, so pk must not
                    // be used after this call.
                    packet_factory.return_object<bank_of_wheel_progressive_bonus_request>(ref pk);
            }

            // gamesvr -> frontend
            public void on_bank_of_wheel_progressive_bonus_response(ref inbound obj_)
            {
                    // Reached from packet_process on the bank of wheel offset; decodes, forwards
                    // and pools.
                    bank_of_wheel_progressive_bonus_response pk = null;
                    packet_factory.bring_object<bank_of_wheel_progressive_bonus_response>(ref pk);

                    converter.decode<bank_of_wheel_progressive_bonus_response>(ref obj_.buffer()._buffer, ref pk, 0);

                    Networker.Instance._ringgame_worker.on_bank_of_wheel_progressive_bonus_response(ref pk);

                    packet_factory.return_object<bank_of_wheel_progressive_bonus_response>(ref pk);
            }

	    /// <summary>
	    /// Pairs a theme and game id with the GameObject that asked for a biggest-jackpot value.
	    /// Responses match on the two ids alone, while cancel also compares the object reference,
	    /// so two objects waiting on the same game are cancelled separately.
	    /// </summary>
	    private class JackpotDataEventHandle {
                public uint _theme_id;
                public byte _game_id;
                public GameObject _obj;
	
	            public JackpotDataEventHandle (uint _theme_id_, byte game_id_, GameObject _obj_)
	            {
                    _theme_id = _theme_id_;
                    _game_id = game_id_;
                    _obj = _obj_;
	            }
	    }
    }
}
