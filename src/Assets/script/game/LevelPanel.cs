/*
 * Whenever UserVO.onChange fires, updates the level label and highlights the background of the
 * current rating; the panel shows nothing until the first change.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelPanel : MonoBehaviour
{
    public Image[] levelsBg;
    public Text levelText;

    // Use this for initialization
    void Start()
    {
        UserVO.onChange += onChangeUserVO;
    }

    void onChangeUserVO(UserVO userVO)
    {
        levelText.text = LM.get("LevelPanel_yourLevel") + UserVO.getRating(userVO.level).getName();

        int levelIndex = UserVO.getRating(userVO.level).index;

        for (int i = 0; i < levelsBg.Length; i++ )
        {
            // The image whose index equals the rating index fades to green over one second, and
            // every other image fades to white.
            levelsBg[i].DOColor(i != levelIndex ? Utils.createColor(255, 255, 255, .9f) : Utils.createColor(0, 255, 0, 0.9f), 1f);
        }
    }
}
