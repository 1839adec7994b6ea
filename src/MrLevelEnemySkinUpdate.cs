/*
 * Unity component holding serialized references to levels, enemy skin sprites and a player.
 */
using UnityEngine;
using DG.Tweening;

public class MrLevelEnemySkinUpdate : MonoBehaviour{
    public MrLevel[] levels;
    public Sprite[] enemySkinSprites;
    public MrPlayer player;
   
}
