/*
 * Serializable record pairing a key and club name with its sprite.
 */
using UnityEngine;

[System.Serializable]
public class ClubViewData
{
    public string key;
    public string clubName;
    public Sprite clubImage;
}
