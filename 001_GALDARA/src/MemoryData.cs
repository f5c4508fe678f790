/*
 * Memory asset pairing an image path with a story name string.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Memory/CreateData")]
public class MemoryData : BaseData
{
    public string ImagePath;
    public string StoryName;
}
