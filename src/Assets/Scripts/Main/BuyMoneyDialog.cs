/*
 * Writes the user's money into moneyText whenever UserVO.onChange fires after Start subscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyMoneyDialog : MonoBehaviour
{
    public Text moneyText;

    void Start()
    {
        UserVO.onChange += onChangeUserVO;
	}

    void onChangeUserVO(UserVO userVO)
    {
        moneyText.text = string.Format(LM.get("BuyMoneyDialog_moneyText"), userVO.money);
    }

}
