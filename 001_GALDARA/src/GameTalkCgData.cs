/*
 * Asset holding a serialized array of CG data path strings.
 */
using UnityEngine;

[System.Serializable]
public class GameTalkCgData : ScriptableObject
{
    public string[] CgDataPath;
}
