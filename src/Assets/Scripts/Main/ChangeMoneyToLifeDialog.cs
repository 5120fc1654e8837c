/*
 * Trades money for lives at ten money per life across six packages, applied to the shared
 * Main.instance.userVO; onChangeUserVO writes userVO.life into moneyText after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeMoneyToLifeDialog : MonoBehaviour {

    public Text moneyText;

    void Start()
    {
        UserVO.onChange += onChangeUserVO;
	}

    void onChangeUserVO(UserVO userVO)
    {
        moneyText.text=string.Format(LM.get("ChangeMoneyToLifeDialog_moneyText"), userVO.life);
    }

    /// <summary>
    /// Indexes 0 to 5 pick the packages listed below; any other index does nothing.
    /// </summary>
    public void changeMoneyToLife(int index)
    {
        //50  - 5  жизней
        //200 - 20 жизней
        //350 - 35 жизней
        //850 - 85 жизней
        //2 000 - 200 жизней
         //5 000 - 500 жизней


        switch(index)
        {
            case 0:
                change(50, 5);
            break;
        
            case 1:
                change(200, 20);
            break;

            case 2:
                change(350, 35);
            break;

            case 3:
                change(850, 85);
            break;

            case 4:
                change(2000, 200);
            break;
   
            case 5:
                change(5000, 500);
            break;
        }
    }

    private void change (int money, int life)
    {
        // Equal money is enough: with 50 money, package 0 leaves 0 money and adds 5 lives.
        if (Main.instance.userVO.money >= money)
        {
            Main.instance.userVO.money -= money;
            Main.instance.userVO.life += life;
            Main.instance.userVO.change();
        }
        else
        {
            // Nothing is deducted; the current dialog is closed before the buy-money dialog opens.
            Dialogs.instance.closeCurrentDialog();
            Dialogs.instance.showBuyMoneyDialog();
        }
    }
}
