/*
 * Holds the player's state (money, lives, levels, bonus timers and purchases) and the rules that
 * change it. Changes are announced through change, which queues doChangeInMainThread on Invoker so
 * that the static onChange listeners run there. The constructor fills a static table of level
 * thresholds and subscribes onTimer to the per-second tick, which refills lives. getRating picks
 * the highest threshold not above a given level. checkLevelStep, getOpenLevelStepTime and
 * openLevelStep use that rating to gate and time level unlocking.
 */
using System;
using System.Collections.Generic;

public class UserVO {
    public static OnChange onChange;

    public int money = 100;
    public int life = 100;
    public int level = 1;
    public long id = 0;
    public DateTime startLifeTime;
    public DateTime hourBonusTime;
    public int hourBonusMoney;
    public int bonusWhellCount = 2;
    public bool isFirstBonusWhellRun = true;
    public int openedLevel = 0;
    public int openingLevel = 0;
    public DateTime startAutoOpenLevelTime;
    public bool hasSmartBonus;
    public bool hasRemoveAd;
    public bool hasMultTwo;

    public int maxIncLife = 10;
    public int minuteIncLife = 10;
    public int freeMoneyDaySeconds = 86400;
    public int freeMoneyRegularSeconds = 3600;

	/// <summary>
	/// The table is keyed by minimum level, and getRating scans every entry, so insertion order
	/// does not matter.
	/// </summary>
	private static Dictionary<int, Rating> ratings = new Dictionary<int, Rating>();
	
	public UserVO ()
	{
		ratings.Add (2500, new Rating ("Гений", 9,true, 90, 400) );
		ratings.Add (1500, new Rating ("Академик", 8,true, 80, 350) );
		ratings.Add (800, new Rating ("Профессор", 7,true, 70 , 300) );
		ratings.Add (300, new Rating ("Доцент", 6,true, 60, 250) );
		ratings.Add (150, new Rating ("Кандидат наук", 5,true, 50 , 200) );
		ratings.Add (100, new Rating ("Аспирант", 4,true, 40 , 150) );
		ratings.Add (50, new Rating ("Студент", 3,true, 30 , 100) );
		ratings.Add (30, new Rating ("Школьник", 2,false , 0, 0 ));
		ratings.Add (10, new Rating ("Садик", 1, false , 0, 0 ));
		ratings.Add (0, new Rating ("Ясли", 0,false,0,0 ));
		Timer.onSecondTickCallback += onTimer;
    }

    public void change () {
        Invoker.instance.Add(doChangeInMainThread);
    }

    public void changeBuyContent()
    {
        if (hasMultTwo)
        {
            // With this purchase, lives cap at 20 and one refills every 5 minutes, instead of 10
            // and 10.
            maxIncLife = 20;
            minuteIncLife = 5;
        }
    }

    private void doChangeInMainThread () {
        onChange.Invoke(this);
    }

    public void loadFromStorage () {
        Storage.loadUserFromStorage(this);
    }

    public void saveToStorage () {
        Storage.saveUserToStorage(this);
    }
	
	/// <summary>
	/// For level 120, keys 0, 10, 30, 50 and 100 qualify, and the largest (100) wins. If no key is
	/// at or below the level, as with a negative level, the default Rating is returned with index
	/// 0.
	/// </summary>
	public static Rating getRating (int level){
		Rating res = new Rating ();
		int max=-1;
		foreach (KeyValuePair<int, Rating> entry in ratings) { 
	        if(max < entry.Key && entry.Key <= level){
				res = entry.Value;
				max = entry.Key;
			}
		}
		return res;
	}

	public struct Rating{
		public int index;
		public bool isNeedOpenLevel;
		public int openLevelMinute;
		public int openLevelMoney;

		private string name;

		public Rating (string name, int index, bool isNeedOpenLevel, int openLevelMinute, int openLevelMoney)
		{
			this.name = name;
			this.index = index;
			this.isNeedOpenLevel = isNeedOpenLevel;
			this.openLevelMinute = openLevelMinute;
			this.openLevelMoney = openLevelMoney;
		}

		public string getName(){
			return LM.get("UserVO_level" + index);
		}
	}

	/// <summary>
	/// Rewards grow with the number of correct answers: 8 gives 35 and 2 gives 3. Any other value,
	/// including 0, 1 or more than 8, gives 1.
	/// </summary>
	public int incMoneyByTrueAnswer (int trueAnswer) {
		int addMoney = 0;
		switch (trueAnswer) {
		case 8:
			addMoney = 35;
			break;
		case 7:
			addMoney = 28;
			break;
		case 6:
			addMoney = 21;
			break;
		case 5:
			addMoney = 15;
			break;
		case 4:
			addMoney = 10;
			break;
		case 3:
			addMoney = 6;
			break;
		case 2:
			addMoney = 3;
			break;
		default:
			addMoney = 1;
			break;
		}
		money += addMoney;
		return addMoney;
	}

	public string getAddLifeTime () {
		// At or above the cap no refill runs, so no countdown is shown.
		if (life >= maxIncLife) {
			return "--:--";
		}
		TimeSpan span = startLifeTime.AddMinutes(minuteIncLife) - DateTime.Now;
		return Utils.intToStrWithZero(span.Minutes,2) + ":" + Utils.intToStrWithZero(span.Seconds,2);
	}

	public string getHourBonusTime () {
		// The bonus becomes available again 8 hours after hourBonusTime.
		if (DateTime.Now > hourBonusTime.AddHours(8))
			return String.Empty;
		TimeSpan span = hourBonusTime.AddHours(8) - DateTime.Now;
		return Utils.intToStrWithZero(span.Hours,2)+":"+Utils.intToStrWithZero(span.Minutes,2)+":"+Utils.intToStrWithZero(span.Seconds,2);
	} 

	public bool isHourBonusAvailable () {
		return DateTime.Now > hourBonusTime.AddHours (8);
	}

	public void getHourBonusMoney () {
		if (DateTime.Now > hourBonusTime.AddHours (8)) {
			// Each claim pays the current amount, raises the next amount by one and restarts the
			// 8-hour wait.
			money += hourBonusMoney;
			hourBonusMoney ++;
			hourBonusTime = DateTime.Now;
			change();
		}
	}

	public void decLife () {
		// The refill clock starts only when leaving full lives; below the cap it keeps its running
		// phase.
		if (maxIncLife == life) {
			startLifeTime = DateTime.Now;
        }
        life--;
        change();
	}

	private void onTimer () {
		if (maxIncLife > life) {
			bool isNeedChange = false;
			// This catches up on missed intervals. With 10-minute refills and 25 minutes elapsed,
			// two lives are added and startLifeTime advances by 20 minutes, so the 5 leftover
			// minutes count toward the next life.
			while (DateTime.Now > startLifeTime.AddMinutes (minuteIncLife) && maxIncLife > life) {
				isNeedChange = true;
				life++;
				startLifeTime = startLifeTime.AddMinutes (minuteIncLife);
			}
			if (isNeedChange) {
				change();
			}
		}
	}

	public string getOpenLevelStepTime () {
		var rating = getRating (level);
		// Returns an empty string once the wait for this rating has passed.
		if (startAutoOpenLevelTime.AddMinutes (rating.openLevelMinute) < DateTime.Now)
			return String.Empty;
		TimeSpan span = startAutoOpenLevelTime.AddMinutes (rating.openLevelMinute) - DateTime.Now; 
		return Utils.intToStrWithZero(span.Hours,2)+":"+Utils.intToStrWithZero(span.Minutes,2)+":"+Utils.intToStrWithZero(span.Seconds,2);
	}

	public void openLevelStep () {
		Rating rating = getRating (level);
		// Within the waiting period the unlock costs openLevelMoney, and if money falls short the
		// buy-money dialog opens and nothing changes. After the wait, the unlock is free.
		if (startAutoOpenLevelTime.AddMinutes (rating.openLevelMinute) >= DateTime.Now) {
			if (money >= rating.openLevelMoney) {
				money -= rating.openLevelMoney;
				change();
			} else{
				Dialogs.instance.closeCurrentDialog(true);
				Dialogs.instance.showBuyMoneyDialog();
				return;
			}
		}
		openedLevel = rating.index;
	}

	public bool checkLevelStep () {
		Rating rating = getRating (level);
		UnityEngine.Debug.LogWarning (openedLevel +" "+ level +" "+openingLevel);
		// Progress is blocked when the rating needs unlocking and its index is above openedLevel.
		// The timer restarts only when a different level starts waiting, so returning to the same
		// level keeps the running wait.
		if (rating.isNeedOpenLevel && openedLevel < rating.index) {
			if (openingLevel != level){
				openingLevel = level;
				startAutoOpenLevelTime = DateTime.Now;
			}
			return false;
		}
		return true;
	}
	public delegate void OnChange(UserVO userVO);
}
