/*
 * Feeds a looping scroll list of recommended friends from pooled UserData objects.
 * RecommendFriendDataSource keeps player codes in insertion order, plus a dictionary of each one's
 * name, image and level, and the scroll asks it for the count, for new items and for rebinds by
 * index. Each object taken from the "UserData Pool" gets a RecommendFriendUserDataItem added. That
 * item binds one friend's data, sets its layout size and opens the friend's profile on click. When
 * the object goes back, reset restores it and destroys the item and its LayoutElement, so they are
 * added again on the next use.
 */
namespace BelraTia.Common
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    using System.Collections.Generic;

    using core;
    using core.system.objectpool;
    using core.foundation;

    using BelraTia.UI.Scroll;
    using BelraTia.protocol.frontend.buddy;

    public class RecommendFriendUserDataItem : MonoBehaviour
    {
        private UserData _user_data;
        private ulong _player_code;
        private LayoutElement _layout_element;
        
        /// <summary>
        /// Kept so the click handler can pass the friend's name and image to the profile popup.
        /// </summary>
        private RecommendFriendDataSource.friend_data _data;

        public void ProvideData(int idx, ulong player_code, RecommendFriendDataSource.friend_data data, float preferred_width, float preferred_height)
        {
            _data = data;

            _user_data = GetComponent<UserData>();
            // Halved here and set back to 1 by reset, so the pooled object returns at normal size.
            _user_data.transform.localScale = Vector3.one * 0.5f;
            _player_code = player_code;

            _user_data.LoadProfileImage(data._image_link);
            _user_data.set_top_ranker(_player_code);

            _user_data.GetBtnUser().onClick.AddListener(
                new UnityAction(() =>
                {
                    Networker.Instance._buddy_worker.profile_request(_player_code, (ref profile_response pk) => {
                        // The popup opens only if a response arrived and belongs to the code this
                        // item holds when the reply comes; after a reset that code is 0.
                        if (pk != null && pk._body._player_code == _player_code) {
                            PopOtherUserProfile other_profile_popup = (PopOtherUserProfile)CSingleton<GlobalInstance>.Instance.popupManager.CreatePopup("CommonPopup/OtherUserProfile");
                            if (other_profile_popup != null) {
						        other_profile_popup.Setup(_data._nick_name, _data._image_link, ref pk, 0);
						        other_profile_popup.Show();
                            }
					    }
                    });
                })
            );

            _user_data.DisableAllUserEffect();
            _user_data.EnableInvite(false);
            _user_data.EnableMe(false);
            _user_data.EnableLevel(true);
            _user_data.SetLevel(data._level.ToString());
            _user_data.EnableSelect(false);
            _user_data.EnableStatus(false);
            _user_data.SetName(data._nick_name);

            // An existing LayoutElement is reused and a missing one is added, so the scroll layout
            // gets the preferred size from the data source.
            if (_layout_element == null)
            {
                _layout_element = gameObject.GetComponent<LayoutElement>();
            }
            if (_layout_element == null)
            {
                _layout_element = gameObject.AddComponent<LayoutElement>();
            }
            if (_layout_element != null)
            {
                _layout_element.preferredWidth = preferred_width;
                _layout_element.preferredHeight = preferred_height;
            }
        }

        /// <summary>
        /// Undoes ProvideData and removes this component and its LayoutElement. Unity destroys them
        /// at the end of the frame, so the caller can still use the object in the same call.
        /// </summary>
        public void reset()
        {
            _player_code = 0ul;
            if (_user_data != null)
            {
                _user_data.reset();
                _user_data.transform.localScale = Vector3.one;
            }
            _user_data = null;

            if (_layout_element != null)
            {
                UnityEngine.Object.Destroy(_layout_element);
            }
            _layout_element = null;

            _data = null;

            UnityEngine.Object.Destroy(this);
        }

        /// <summary>
        /// The object goes back to the pool either way; its state is reset only if it still shows
        /// the given player.
        /// </summary>
        public void remove(ulong player_code)
        {
            PooledObject pooled_object = GetComponent<PooledObject>();
            if (pooled_object != null)
            {
                pooled_object.Return();
            }

            if (player_code == _player_code)
            {
                reset();
            }
        }
    }

    public class RecommendFriendDataSource : LoopScrollDataSource
    {
        public class friend_data
        {
            public string _nick_name;
            public string _image_link;
            public uint _level;

            public friend_data(string _nick_name_, string _image_link_, uint _level_)
            {
                _nick_name = _nick_name_;
                _image_link = _image_link_;
                _level = _level_;
            }
        }

        /// <summary>
        /// Sets the display order, one code per entry. _friends holds the data for each code, and
        /// add and clear change the two together.
        /// </summary>
        private List<ulong> _friend_player_code;
        private Dictionary<ulong, friend_data> _friends;

        private float _preferred_width;
        private float _preferred_height;

        public RecommendFriendDataSource(float preferred_width, float preferred_height)
        {
            _pool_name = "UserData Pool";

            _preferred_width = preferred_width;
            _preferred_height = preferred_height;

            _friend_player_code = new List<ulong>();
            _friends = new Dictionary<ulong, friend_data>();
        }

        /// <summary>
        /// This is the live dictionary. An entry added only here is neither counted by total_count
        /// nor shown, since the list drives the order.
        /// </summary>
        public Dictionary<ulong, friend_data> friends
        {
            get
            {
                return _friends;
            }
        }

        /// <summary>
        /// A known code keeps its place and has its data updated in place; a new code is appended.
        /// Example: adding codes 5, 9 and then 5 again leaves the order 5, 9 with 5's new name.
        /// </summary>
        public void add(ulong player_code, string nick_name, string image_link, uint level)
        {
            if (_friend_player_code.Contains(player_code))
            {
                _friends[player_code]._nick_name = nick_name;
                _friends[player_code]._image_link = image_link;
                _friends[player_code]._level = level;
            }
            else
            {
                _friend_player_code.Add(player_code);
                _friends.Add(player_code, new friend_data(nick_name, image_link, level));
            }
        }

        /// <summary>
        /// Removes entries from the end, so the indices still to be visited stay valid.
        /// </summary>
        public void clear()
        {
            if (_friend_player_code != null)
            {
                for (int i = _friend_player_code.Count - 1; i >= 0; i--)
                {
                    _friends.Remove(_friend_player_code[i]);
                    _friend_player_code.RemoveAt(i);
                }
            }
        }

        public override int total_count()
        {
            if (_friend_player_code != null)
            {
                return _friend_player_code.Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Indices past the end are ignored, and the item keeps its current contents.
        /// </summary>
        public override void ProvideData(Transform transform, int item_idx)
        {
            if (item_idx < _friend_player_code.Count)
            {
                transform.GetComponent<RecommendFriendUserDataItem>().ProvideData(item_idx, _friend_player_code[item_idx], _friends[_friend_player_code[item_idx]], _preferred_width, _preferred_height);
            }
        }

        /// <summary>
        /// The component is added on every take from the pool because return_object's reset
        /// destroys it. Parenting keeps local layout values, and past the end of the list null is
        /// returned.
        /// </summary>
        public override RectTransform instantiate_object(int item_idx, RectTransform parent)
        {
            if (item_idx < _friend_player_code.Count)
            {
                RectTransform item = CSingleton<GlobalInstance>.Instance.poolManager.Get(_pool_name).GetComponent<RectTransform>();
                item.gameObject.AddComponent<RecommendFriendUserDataItem>();
                item.transform.SetParent(parent, false);
                item.gameObject.SetActive(true);
                ProvideData(item, item_idx);

                return item;
            }
            else
            {
                return null;
            }
        }

        public override void return_object(Transform item)
        {
            item.GetComponent<RecommendFriendUserDataItem>().reset();
            item.GetComponent<PooledObject>().Return();
        }
    }
}
