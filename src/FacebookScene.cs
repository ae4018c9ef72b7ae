/*
 * Shows a sliding panel with a Facebook leaderboard of daily coins: one row for the player and one
 * row per friend. Start caches the child UI references, subscribes to SocialManager and
 * GameDataManager events, and then calls CheckInit. OnDestroy removes every handler and the
 * back-key registration. A login toggles the like button and the login row and fetches the avatar.
 * A bind requests friends, the friends-loaded event starts a score download, and the score or
 * cache callbacks build the ranked rows. OnClick(0) slides the panel out and destroys it, and the
 * back key uses the same path.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Language;

public class FacebookScene : MonoBehaviour {

	public Transform FbLoginReward;
	public Transform FirendItem;
	public Sprite[] sp_medals;
	public Sprite sp_facebook;
	public Sprite sp_like;

	private Image me_head;
	private Image me_medal;
	private Text me_name,me_ach,me_no;

	private Transform tab;
	private Transform item_login;
	private Transform container;

	private Image im_like;

	private string Scenekey;

	void Start () {

		tab = transform.Find("tab");
		// The tab starts 700 units below its rest position and tweens up to 0. SetUpdate(true)
		// runs the tween on unscaled time, so it still plays when Time.timeScale is 0.
		tab.localPosition = new Vector3(0,-700,0);
		tab.DOLocalMoveY(0f,0.6f).SetEase(Ease.InOutBack).SetUpdate(true);

		container = transform.Find("tab/tab_mask/container");
		Transform item_me = container.Find("item_me");
		me_head = item_me.Find("head").GetComponent<Image>();
		me_name = item_me.Find("name").GetComponent<Text>();
		me_ach = item_me.Find("achieve").GetComponent<Text>();
		me_name.text = GameDataManager.GameData.PlayerData.TName;

		me_medal = item_me.Find("medal").GetComponent<Image>();
		// Until scores arrive, the player's row shows the first medal sprite with the rank number
		// hidden.
		me_medal.sprite = sp_medals[0];
		me_medal.SetNativeSize();
		me_no = me_medal.transform.Find("no").GetComponent<Text>();
		me_no.gameObject.SetActive(false);
		me_ach.text = GetDailyCoinsStr(GameDataManager.GameData.PlayerData.DailyCoins,me_ach);
		item_login = container.Find("item_login");
		// The login row stays hidden until fbLogin_Changed(false) shows it.
		item_login.gameObject.SetActive(false);

		im_like = tab.Find("footer/btn_like").GetComponent<Image>();
		im_like.sprite = sp_facebook;

		//Social login changed
		SocialManager.Init.LoginChanged += fbLogin_Changed;
		//Social bind changed
		SocialManager.Init.BindChanged += fbBind_Changed;
		//Facebook friends loaded
		SocialManager.Init.FriendsLoaded += fbFriends_Loaded;
		//Friends score loaded
		SocialManager.Init.FScoreLoaded += fbFScore_Loaded;
		//Facebook cache loaded
		SocialManager.Init.CacheLoaded += fbCache_Loaded;

		//Call after the event register
		SocialManager.Init.CheckInit();

		//Game data bound
		GameDataManager.Init.GameDataBound += gameData_Bound;
		// If a bind check is pending, the handler runs at once with isGetFriend true, and the flag
		// is cleared so the check does not run again.
		if(GameDataManager.Init.IsCheckBind){
			gameData_Bound(true);
			GameDataManager.Init.IsCheckBind = false;
		}

        // RescindDelegate in OnDestroy needs the returned key to remove this registration.
        Scenekey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, true, 0f);
    }
	
	// Update is called once per frame
	void Update () {
      
    }

    void OnDestroy(){
        BackKeyManager.Init.RescindDelegate(Scenekey);
        SocialManager.Init.LoginChanged -= fbLogin_Changed;
        SocialManager.Init.BindChanged -= fbBind_Changed;
        SocialManager.Init.FriendsLoaded -= fbFriends_Loaded;
        SocialManager.Init.FScoreLoaded -= fbFScore_Loaded;
        SocialManager.Init.CacheLoaded -= fbCache_Loaded;

       GameDataManager.Init.GameDataBound -= gameData_Bound;
    }


    /// <summary>
    /// Scene关闭拦截返回键回调
    /// </summary>
    /// <returns>
    /// key:<see cref="string"/>唯一标记码
    /// 返回值：<see cref="bool"/>true：不会触发关闭Scene/false：关闭Scene
    /// </returns>
    bool BackKeyPressed(string key) {
        OnClick(0);//关闭Scene
        return false;
    }

	void fbLogin_Changed (bool isLogin) {
		if (isLogin) {
			im_like.sprite = sp_like;

			item_login.gameObject.SetActive(false);

			// The callback replaces the player's head sprite with one built from the downloaded
			// texture.
			SocialManager.Init.CacheAvatar(Provider.Facebook, 0, GameDataManager.GameData.PlayerData.UserId, (int i, string str, Texture2D txr) => {
				me_head.sprite = GameHelper.Init.CreateSprite(txr);
			});
		}else{
			im_like.sprite = sp_facebook;

			item_login.gameObject.SetActive(true);
		}
	}

	void fbCache_Loaded(){

		// Cached data is handled as a bind followed by a score load. fbFScore_Loaded ignores its
		// arguments and reads SocialManager state directly.
		fbBind_Changed(true);

		fbFScore_Loaded(0,null);
	}

	void fbBind_Changed(bool isBind){
		if(isBind){
			if(!string.IsNullOrEmpty(GameDataManager.GameData.PlayerData.Name)){
				me_name.text = GameDataManager.GameData.PlayerData.Name;
			}

			// Friends are not requested again while cached data is in use.
			if(!SocialManager.Init.IsUseCache){
				SocialManager.Init.GetFriends();
			}
		}else{
			me_name.text = GameDataManager.GameData.PlayerData.TName;
		}
	}

	void fbFriends_Loaded(){
		SocialManager.Init.DownloadFriendsScore();
	}

	void fbFScore_Loaded(int index, List<ScoreData> scoreList){
		// The player's own id is entry 0 of FriendSocialIds, so the player's stored profile score
		// is compared with the local DailyCoins.
		string uid = SocialManager.Init.FriendSocialIds[0];
		int coins = GameDataManager.GameData.PlayerData.DailyCoins;
		int lastCoins = SocialManager.Init.FriendsProfile[uid].Score;
		
		// The higher score is kept. For example, coins 50 and lastCoins 80 give 80. A local 0 that
		// is not below the stored score is uploaded as 0.
		if(coins < lastCoins)
            coins = lastCoins;
		else if(coins == 0)
			SocialManager.Init.UploadScore(coins);
		
		SocialManager.Init.FriendsProfile[uid].Score = coins;
		
		// Profiles are ordered by score, highest first. rank counts every entry including the
		// player, while p counts friend rows from 1.
		var items = from item in SocialManager.Init.FriendsProfile orderby item.Value.Score descending select item;

		int p = 1;
		int rank = 0;
		foreach (KeyValuePair<string, UserProfile> item in items)
        {
			if(item.Key == uid){
				me_ach.text = GetDailyCoinsStr(item.Value.Score,me_ach);

				// Ranks 0 to 2 use the first three medal sprites. From rank 3 on, the fourth
				// sprite shows the 1-based place, so rank 4 shows "5".
				switch(rank){
				case 0:case 1:case 2:
					me_medal.sprite = sp_medals[rank];
					me_medal.SetNativeSize();
					break;
				default:
					me_medal.sprite = sp_medals[3];
					me_medal.SetNativeSize();
					me_no.gameObject.SetActive(true);
					me_no.text = (rank+1).ToString();
					break;
				}
			}else{
				Transform friendRow = Instantiate(FirendItem);
				friendRow.SetParent(container);
				friendRow.localScale = Vector3.one;
				
				RectTransform rt = friendRow.GetComponent<RectTransform>();
				// Each friend row sits 90 units below the one before it: p=1 is placed at -110 and
				// p=2 at -200.
				rt.anchoredPosition = new Vector3(0,-p*90-20);
				
				Image avatorImage = friendRow.Find("head").GetComponent<Image>();
				if(item.Value.Pic != null)
					avatorImage.sprite = GameHelper.Init.CreateSprite(item.Value.Pic);
				
				Text userNameText = friendRow.Find("name").GetComponent<Text>();
				userNameText.text = item.Value.Name;
				
				Text scoreText = friendRow.Find("achieve").GetComponent<Text>();
				scoreText.text = GetDailyCoinsStr(item.Value.Score,scoreText);

                Image medal = friendRow.Find("medal").GetComponent<Image>();
				Text no = medal.transform.Find("no").GetComponent<Text>();
				no.gameObject.SetActive(false);

                switch (rank)
                {
                case 0:
                case 1:
                case 2:
                        medal.sprite = sp_medals[rank];
                        medal.SetNativeSize();
                        break;
                default:
                    medal.sprite = sp_medals[3];
                    medal.SetNativeSize();
					no.gameObject.SetActive(true);
					no.text = (rank+1).ToString();
                    break;
                }

                p++;
			}

            rank++;
		}
        
		RectTransform container_rt = container.GetComponent<RectTransform>();
		// p ends one above the number of friend rows. With three or more friends the height is
		// p*90+30; for example, four friends give p=5 and a height of 480. Fewer friends keep a
		// height of 300.
		if(p > 3){//more then 3*90
			container_rt.sizeDelta = new Vector2(440,p*90+30);
		}else{
			container_rt.sizeDelta = new Vector2(440,300);
		}
	}

	void gameData_Bound(bool isGetFriend){
		if (!GameDataManager.GameData.PlayerData.IsLogon) {
			// The login reward is shown only while IsLogon is false, one real second later, and
			// setting the flag prevents it from showing again.
			StartCoroutine(delayShowReward());
			GameDataManager.GameData.PlayerData.IsLogon = true;
		}

		if (isGetFriend)
			SocialManager.Init.GetBinding();
    }

	IEnumerator delayShowReward(){
		// The wait uses real seconds, so a paused timeScale does not hold the reward back.
		yield return StartCoroutine (GameHelper.Init.WaitForRealSeconds(1f));
		Transform reward = Instantiate(FbLoginReward);
		reward.SetParent(transform);
	}

	string GetDailyCoinsStr(int coins,Text txt){
		if (coins > 0){
			// A positive count is shown in brown as a number. Zero or a negative count turns the
			// text grey and shows the FB.ACH1 string from the UI language file.
			txt.color = new Color(118/255f,47/255f,0/255f);
			return coins.ToString();
		}else{
			txt.color = new Color(184/255f,184/255f,184/255f);
			return Language.LanguageService.Instance.GetFromFile("UI", "FB.ACH1");
		}
	}

	public void OnClick (int index){
		switch (index) {
		case 0:
			// The tab slides down 800 units on unscaled time, and the panel is destroyed when the
			// tween finishes.
			tab.DOLocalMoveY(-800f,0.5f).SetEase(Ease.InOutBack).SetUpdate(true).OnComplete(()=>{
				Destroy(gameObject);
			});
			break;
		case 1:
			// Index 1 opens the Facebook fan page when the player is logged in, and otherwise
			// starts a Facebook login.
			if(SocialManager.Init.IsSocialLogon){
				SocialManager.Init.Fanpage(Provider.Facebook);
			}else{
				SocialManager.Init.Login(Provider.Facebook);
			}
			break;

		default:
			break;
		}
	}
}
