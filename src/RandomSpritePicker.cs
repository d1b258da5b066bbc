/*
 * PickSprite only raises the dmg event, so the result depends entirely on its listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class RandomSpritePicker : MonoBehaviour
{
    public UnityEvent dmg;

    public void PickSprite()
    {
        dmg.Invoke();
    }
}
