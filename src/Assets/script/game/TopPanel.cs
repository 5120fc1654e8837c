/*
 * Keeps the top bar's rating, level, money and life in step with UserVO.onChange. Each number that
 * changed counts from its last seen value to the new one over two seconds while its icon shakes.
 * The old fields hold the last seen values and start at 0, so the first change counts up from
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TopPanel : MonoBehaviour
{
    public Text ratingText;
    public Text levelText;
    public Text moneyText;
    public Text lifeText;

    public Image levelImage;
    public Image moneyImage;
    public Image lifeImage;

    int oldLevel;
    int oldMoney;
    int oldLife;

    // Use this for initialization
    void Start()
    {
        UserVO.onChange += onChangeUserVO;
    }

    void onChangeUserVO(UserVO userVO)
    {
        // The rating name is set on every change, with no animation.
        ratingText.text = UserVO.getRating(userVO.level).getName();

        if (oldLevel != userVO.level)
        {
            // DOTween.To feeds the interpolated float to the callback, which rounds it for
            // display; for example, going from 3 to 5 shows 4 on the way.
            DOTween.To(levelTweenOnUpdateCallBack, oldLevel, userVO.level, 2f);
            levelImage.transform.DOShakeScale(2f, 1f, 10, 90);
            levelImage.transform.DOShakeRotation(2f, 45, 10, 90);
            // Saved right away, so a later change counts from this target even if the current
            // tween is still running.
            oldLevel = userVO.level;
        }

        if (oldMoney != userVO.money)
        {
            DOTween.To(moneyTweenOnUpdateCallBack, oldMoney, userVO.money, 2f);
            moneyImage.transform.DOShakeScale(2f, 1f, 10, 90);
            moneyImage.transform.DOShakeRotation(2f, 45, 10, 90);
            oldMoney = userVO.money;
        }

        if (oldLife != userVO.life)
        {
            DOTween.To(lifeTweenOnUpdateCallBack, oldLife, userVO.life, 2f);
            lifeImage.transform.DOShakeScale(2f, 1f, 10, 90);
            lifeImage.transform.DOShakeRotation(2f, 45, 10, 90);
            oldLife = userVO.life;
        }
    }

    void levelTweenOnUpdateCallBack(float value)
    {
        // RoundToInt rounds a value halfway between two integers to the even one, so 2.5 shows as
        // 2.
        levelText.text = Mathf.RoundToInt(value).ToString();
    }

    void moneyTweenOnUpdateCallBack(float value)
    {
        moneyText.text = Mathf.RoundToInt(value).ToString();
    }

    void lifeTweenOnUpdateCallBack(float value)
    {
        lifeText.text = Mathf.RoundToInt(value).ToString();
    }
}
