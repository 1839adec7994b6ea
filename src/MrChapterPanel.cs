/*
 * Assigns consecutive level ids to a chapter's level items, starting from the chapter's first
 * level. The chapter size depends on the game mode, then each item is initialised and recoloured.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MrChapterPanel : MonoBehaviour
{
    public int chapterId;
    public MrLevelItem[] mrLevelItems;
    public Color ItemColor;
    public Color ItemRectColor;
    public GameModel gamemodel;
    private void Awake()
    {
    }
    private void Start()
    {
        Init(chapterId);
    }
    public void Init( int chapterId)
    {
        this.chapterId = chapterId;
        // Chapter n starts at (n-1)*size+1. For example, normal chapter 3 gives 3*16-16+1 = 33.
        // This line covers unmatched modes.
        int levelId = chapterId * 16 - 16 + 1;
        switch (gamemodel)
        {
            case GameModel.normal:
                levelId = chapterId * 16 - 16 + 1;
                break;
            case GameModel.grenade:
                levelId = chapterId * 12 - 12 + 1;
                break;
            case GameModel.task:
                levelId = chapterId * 3 - 3 + 1;
                break;
            default:
                break;
        }

        // Item i gets start+i, so chapter 3 normal yields 33, 34, 35 and so on.
        for (int i = 0; i < mrLevelItems.Length; ++i)
        {
            mrLevelItems[i].Init(levelId, chapterId, gamemodel);
            mrLevelItems[i].UpdateItemSkin(ItemRectColor,ItemColor);
            levelId++;
        }
    }

}
