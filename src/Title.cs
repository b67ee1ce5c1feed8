/*
 * Holds an item's sprite and link fields; dispose clears only the sprite reference.
 */
using DG.Tweening;
using UnityEngine;

public class Title
{
    public Sprite sp;
    public string imageurl;
    public string linkto;
    public string linktoswitch;
    public int id;
    public string type;
    public string erweima;


    public void dispose()
    {
        sp = null;
    }
}
