/*
 * Spins a bonus wheel and pays out the segment it stops on. run spends one spin, refreshes the
 * counter and tweens the wheel. When the tween ends, onComplete rounds the final z angle and maps
 * it through Bonus.getByRotation to money or lives. The reward goes to the shared
 * Main.instance.userVO and is announced with change(), so the UserVO.onChange subscription made in
 * Start refreshes the counter again.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class BonusWhellPanel : MonoBehaviour {

	public GameObject whell;
	public Text whellCountText;
	public GameObject btnRun;
    public GameObject btnBuy;
	
	public void Start ()
    {
        UserVO.onChange+=onChangeUserVO;
        invalidateWhellCount();
	}

    void onChangeUserVO(UserVO userVO)
    {
        invalidateWhellCount();
    }

    public void run()
    {
        Main.instance.userVO.bonusWhellCount--;
        invalidateWhellCount();


		// The -1800 is five full turns plus an offset added to the current angle. The first spin
		// always adds exactly 180, so from 0 it stops at 180, which maps to 15 lives; later spins
		// add 0 to 359 at random.
		float rotation=-1800-(Main.instance.userVO.isFirstBonusWhellRun?180:UnityEngine.Random.Range(0, 360));
		if(Main.instance.userVO.isFirstBonusWhellRun)
		{
			Main.instance.userVO.isFirstBonusWhellRun=false;
		}
		
		// WorldAxisAdd adds to the current rotation, so each spin starts where the last one
		// stopped.
		whell.transform.DORotate(new Vector3(0, 0, rotation), 5, RotateMode.WorldAxisAdd).SetEase(Ease.OutQuart).OnComplete(onComplete);

    }

    private void invalidateWhellCount()
    {
        whellCountText.text = string.Format(LM.get("BonusWhellPanel_whellCountText"), Main.instance.userVO.bonusWhellCount);
        // Buy shows only at zero spins and Run only above zero.
        btnBuy.gameObject.SetActive(Main.instance.userVO.bonusWhellCount == 0);
        btnRun.gameObject.SetActive(Main.instance.userVO.bonusWhellCount>0);
    }

    private void onComplete()
    {
        // Rounding can give 360, which the first check in getByRotation treats like 0.
        Bonus bonus=Bonus.getByRotation(Mathf.RoundToInt(whell.transform.localEulerAngles.z));
        
        // Zero-value segments grant nothing and skip the change notification.
        if(bonus.value>0)
        {
            if(bonus.type==Bonus.TYPE_MONEY)
            {
                Main.instance.userVO.money+=bonus.value;
            }
            else
            {
                Main.instance.userVO.life+=bonus.value;
            }
            Main.instance.userVO.change();
        }
    }

    public struct Bonus
    {        
        public int type;
        public int value;

        public Bonus(int type, int value)
        {
            this.type=type;
            this.value=value;
        }

        public static int TYPE_MONEY = 0;
        public static int TYPE_LIFE = 1;

        private static bool isIn(int x, int start, int end)
        {
            return start<=x && x<=end;
        }

        /// <summary>
        /// Thresholds are tested from highest to lowest: 260 passes rotation&gt;258 and pays 250
        /// money, while 258 falls through and pays nothing.
        /// </summary>
        public static Bonus getByRotation(int rotation)
        {
            if(rotation>=348 || rotation<11)
                return new Bonus(TYPE_LIFE, 50);
        
            if(rotation>326)
                return new Bonus(TYPE_MONEY, 0);

            if(rotation>303)
                return new Bonus(TYPE_LIFE, 30);

             if(rotation>280)
               return new Bonus(TYPE_MONEY, 0);

            if(rotation>258)
                return new Bonus(TYPE_MONEY, 250);

            if(rotation>235)
               return new Bonus(TYPE_MONEY, 0);

            if(rotation>213)
                return new Bonus(TYPE_MONEY, 750);

            if(rotation>190)
                return new Bonus(TYPE_MONEY, 0);

            if(rotation>168)
                return new Bonus(TYPE_LIFE, 15);

            if(rotation>145)
                return new Bonus(TYPE_MONEY, 0);

            if(rotation>122)
                return new Bonus(TYPE_LIFE, 20);

            if(rotation>101)
                return new Bonus(TYPE_MONEY, 0);

            if(rotation>78)
                return new Bonus(TYPE_MONEY, 500);
   
            if(rotation>55)
                return new Bonus(TYPE_MONEY, 0);

            if(rotation>32)
                return new Bonus(TYPE_MONEY, 900);

            if(rotation>11)
                return new Bonus(TYPE_MONEY, 0);

            // Reached only for exactly 11, the one value every earlier check misses.
            return new Bonus(TYPE_MONEY, 0);
        }
    }
}
